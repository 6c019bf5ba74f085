using UnityEngine;

public class CameraShake : MonoBehaviour {//Camera Shake
	private Transform camTransform;
	
	// How long the object should shake for.
	public float shake = 0;
	
	// Amplitude of the shake. A larger value shakes the camera harder.
	public float shakeAmount = 0.7f;
	public float decreaseFactor = 1.0f;

	Vector3 originalPos;

	public Camera cam;

	float camSize;

	void Start()
	{
		// Initiate the Camera transform variabe.
		if (camTransform == null) {
			camTransform = GetComponent(typeof(Transform)) as Transform;
		}
		// OnEnable ran before camTransform was set, so the rest position is taken here the first time.
		originalPos = camTransform.localPosition;

		if (cam == null) {
			cam = Camera.main;
		}

		// Captured once. Every frame without a shake restores this size and overwrites other size
		// changes.
		camSize = cam.orthographicSize;
	}

	void OnEnable()
	{

		// Initialize the original position of the Camera.
		if (camTransform != null) {
			// Captured on each enable, so re-enabling after a move takes the new rest position.
			originalPos = camTransform.localPosition;
		}
	}

	void Update()	{

		// If it has a shake.
		if (shake > 0) {

			// Sets the local position of the camera transform.
			camTransform.localPosition = originalPos + new Vector3(Random.Range(-1f,1f),0,0) * shakeAmount;

			// Deacreses the amount of shake.
			shake -= Time.deltaTime * decreaseFactor;
		}
		else {

			// Stop the shake.
			shake = 0.0f;

			// To match with the original position.
			camTransform.localPosition = originalPos;
			
			// ZOOM BACK

			cam.orthographicSize = camSize;
		}
	}


	/// <summary>
	/// Zooms in by 10% and shakes for s divided by decreaseFactor seconds, so 0.5 at factor 1 lasts
	/// about half a second.
	/// </summary>
	void Shake(float s) {
		cam.orthographicSize *= 0.9f;
		Debug.Log (cam.orthographicSize);

		// If it has a shake.
		shake = s;
	}
}
