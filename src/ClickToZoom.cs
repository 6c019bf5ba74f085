/*
 * Shows a sprite full screen on a double click by moving the shared ZoomImage panel into view.
 * Close hides it again, and the back button can also trigger Close while the zoom is open.
 */
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.EventSystems;

public class ClickToZoom : MonoBehaviour {
	
	private GameObject ZoomImage;
	private GameObject SoundUI;
	private float lastClick;
	public AudioClip sonOuverture;

	public Sprite Img;

	void Start() {
		ZoomImage = GameObject.Find("ZoomImage");
		SoundUI = GameObject.Find("Sounds/Sound_ui");

	}
	
	public void Click() {
		// Two clicks less than 0.4 s apart count as a double click. Every click, whether it zooms
		// or not, becomes the new reference time.
		if ( Time.time - lastClick < 0.4 ) {
			Zoom();
		}
		lastClick = Time.time;
	}

	public void Zoom () {
		Sprite tSprite;

		// When Img is not set, the sprite already on this object's Image is shown enlarged.
		if ( Img == null ) {
			tSprite = this.gameObject.GetComponent<Image>().sprite;
		} else {
			tSprite = Img;
		}

		SoundUI.GetComponent<AudioSource>().PlayOneShot(sonOuverture );
		// The panel's parent sits off screen at y 1000 while hidden and is brought to the origin
		// here.
		ZoomImage.transform.parent.gameObject.GetComponent<RectTransform>().anchoredPosition = Vector2.zero;
		ZoomImage.GetComponent<Image>().sprite = tSprite;
		
		BackButton.GetInstance().Register( Close );
	
		EventSystem.current.SetSelectedGameObject(this.gameObject);
	}

	public void Close() {
		ZoomImage.transform.parent.gameObject.GetComponent<RectTransform>().anchoredPosition = new Vector2( 0, 1000 );
		
		BackButton.GetInstance().Unregister( Close );
		
		EventSystem.current.SetSelectedGameObject(Album.GetInstance().LastBtnNavigation.gameObject);
	}
}
