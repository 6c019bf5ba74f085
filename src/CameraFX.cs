/*
 * Animates the main camera's zoom or position when a flag is set: Update turns MustBoth into both
 * flags, clears each flag once its routine starts, and each routine tweens from the camera's
 * current value to orthographicSize or TranslateFinish over one second through an iTween onupdate
 * callback.
 */
using UnityEngine;

public class CameraFX : MonoBehaviour {

	public bool MustZoom = false;
	public bool MustTranslate = false;
	public bool MustBoth = false;
	public float orthographicSize = 10;
	public Vector3 TranslateFinish;

	CameraShake CS;

	static CameraFX instance;
	
	public static CameraFX GetInstance(){
		return instance;
	}

	void Start(){
		instance = this;
	}

	void Update () {
		// MustBoth is used up in the same frame, so both tweens start together.
		if (MustBoth) {
			MustTranslate = MustBoth;
			MustZoom = MustBoth;
			MustBoth = false;
		}

		if (MustZoom) {
			StartCoroutine ("Zooming");
			MustZoom = false;
		}

		if (MustTranslate) {
			StartCoroutine ("Translating");
			MustTranslate = false;
		}
	}

	/// <summary>
	/// CameraShake is disabled because, while idle, its Update resets the camera size and position
	/// to their rest values every frame, which would undo the tween.
	/// </summary>
	void Zooming(){
		CS = gameObject.GetComponent<CameraShake>();
		CS.enabled = false;

		iTween.ValueTo(gameObject, iTween.Hash("from", Camera.main.orthographicSize, "to", orthographicSize, "time", 1, "onupdate", "AnimateCameraZoom", "easetype", "easeinoutcubic"));
	}

	void AnimateCameraZoom(float size){
		Camera.main.orthographicSize = size;
	}

	void Translating(){
		CS = gameObject.GetComponent<CameraShake>();
		CS.enabled = false;
		
		iTween.ValueTo(gameObject, iTween.Hash("from", Camera.main.transform.position, "to", TranslateFinish, "time", 1, "onupdate", "AnimateCameraTranslate", "easetype", "easeinoutcubic"));
	}

	void AnimateCameraTranslate(Vector3 v){
		Camera.main.transform.position = v;
	}
}
