/*
 * Manages the full-screen fader. Display marks stray faders, reactivates the tracked fader, runs
 * an instant FadeIn followed by a 2 s FadeOut on Fader, and then hides the loading UI. Extra
 * objects named ScreenFader are renamed ScreenFader_old and deactivated.
 */
using UnityEngine;
using System.Collections;

public class FadeOut : MonoBehaviour {

	public GameObject ScreenFaderGO;
	
	private static FadeOut Instance;
 
	void Awake()
	{
		Instance = this;
	}

	public static FadeOut GetInstance()
	{
		// When no instance exists in the scene, a container object is created here, and its
		// ScreenFaderGO is looked up by name.
		if ( Instance == null ) {
			Instance = new GameObject("FadeOutContainer").AddComponent<FadeOut>();
			if ( Instance.ScreenFaderGO == null ) {
				Instance.ScreenFaderGO = GameObject.Find("ScreenFader");
			}
		}
		return Instance;
	}

	public IEnumerator Display()
	{
		TagOldFadersAsOld();
		RestoreFader();

		Fader.Instance.StopAllFadings();
		Fader.Instance.FadeIn(0f)
			.StartCoroutine(GetInstance(), DestroyOldFaders())
			.FadeOut(2f);
		
		yield return new WaitForSeconds( 0.2f );

		GameObject tGo = GameObject.Find("UI_fadeout");
		if ( tGo ) {
			tGo.SetActive( false );
		}

		if ( PanelLoader.GetInstance() != null ) {
			PanelLoader.GetInstance().hide();
		}
	}

	public void RestoreFader()
	{
		ScreenFaderGO.SetActive(true);
	}

	public IEnumerator DestroyFader()
	{
		ScreenFaderGO.SetActive(false);

		StartCoroutine( DestroyOldFaders() );
		yield break;
	}
	
	public void TagOldFadersAsOld()
	{
		GameObject tGo = GameObject.Find("ScreenFader");
		// GameObject.Find matches only active objects by name, so renaming each match ends the
		// loop. The tracked fader passes through the name ScreenFader_real so that it can get its
		// original name back.
		while( tGo != null ) {
			if ( tGo == ScreenFaderGO ) {
				tGo.name = "ScreenFader_real";
			} else {
				tGo.name = "ScreenFader_old";
			}
			tGo = GameObject.Find("ScreenFader");
		}
		tGo = GameObject.Find("ScreenFader_real");
		if ( tGo != null ) {
			tGo.name = "ScreenFader";
		}
	}
	
	public IEnumerator DestroyOldFaders() {
		
		GameObject tGo = GameObject.Find("ScreenFader_old");
		// Find does not see deactivated objects, so each pass removes one match and the loop ends.
		while( tGo != null ) {
			tGo.SetActive(false);
			tGo = GameObject.Find("ScreenFader_old");
		}
		yield break;
	}
}
