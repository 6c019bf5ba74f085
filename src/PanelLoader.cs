using UnityEngine;

/// <summary>
/// The loading panel shown while a scene starts; the fade-out hides it once the scene is up.
/// </summary>
public class PanelLoader : MonoBehaviour {

	private static PanelLoader Instance;

	void Awake()
	{
		Instance = this;
	}

	public static PanelLoader GetInstance()
	{
		return Instance;
	}

	public void hide()
	{
		gameObject.SetActive(false);
	}
}
