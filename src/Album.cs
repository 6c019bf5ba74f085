/*
 * Builds the album of reward images for the current story. LoadImageDebloquable merges the image
 * lists of the story and its fallback from JSON, keeping only entries at or below Config
 * ChapitreMax. LoadImageGain_local then refills the shared HistoireGoogleFU tables: unlock flags
 * from player prefs, translated captions, and display order. ToggleAlbum reloads both and rebuilds
 * the popup grid from those tables: one item per image, then the invitation panel, with keyboard
 * and gamepad navigation wired between them. LoadImageDebloquable must run before
 * LoadImageGain_local, which enumerates its dictionary.
 */
using System;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.Events;
using UnityEngine.EventSystems;

using Facebook.MiniJSON;
using SimpleJSON;

public class Album: MonoBehaviour
{

	/// <summary>
	/// Start points this at the popup's close button, and each magnifier click replaces it with the
	/// button that was clicked.
	/// </summary>
	public Button LastBtnNavigation;

	public HorizontalLayoutGroup AlbumPopupGrid;
	public GameObject prefabItemAlbum;
	public GameObject prefabAlbumViral;

	private GameObject InstanceAlbumViralGO;
	private HistoireGoogleFU HGFInstance;

	/// <summary>
	/// Maps an image name to its chapter number, for images whose chapter is at most ChapitreMax;
	/// it is rebuilt on each call to LoadImageDebloquable.
	/// </summary>
	private Dictionary<string, int> ImagesDebloquables;

	private static Album instance;
	private i18n Translator;
	/// <summary>
	/// The last Album to wake becomes the one GetInstance returns.
	/// </summary>
	private void Awake()
	{
		instance = this;
	}
	public static Album GetInstance()
	{
		return instance;
	}
	private void Start()
	{
		// The close button is a sibling found two levels above the grid; ToggleAlbum repeats this
		// same lookup for its navigation links.
		LastBtnNavigation = AlbumPopupGrid.transform.parent.parent.Find("CloseBtn").gameObject.GetComponent<Button>();

		HGFInstance = HistoireGoogleFU.GetInstance();
		Translator = i18n.GetInstance();

        LoadImageDebloquable();

        LoadImageGain_local();
    }
    public void LoadImageDebloquable()
    {
        ImagesDebloquables = new Dictionary<string, int>();
        // Loads Resources/HISTOIRE/<story>_images as a TextAsset, whose ToString gives the JSON
        // text, so the asset must exist for this call to succeed.
        JSONNode parameters = JSON.Parse((Resources.Load("HISTOIRE/" + HGFInstance.histoire + "_images") as TextAsset).ToString());
        for (int i = 0; i < parameters["images"].Count; ++i)
        {
            // With ChapitreMax 12, an entry at chapter 13 is left out. Names in the story's own
            // file must be distinct, because Dictionary.Add throws on a repeated key.
            if (parameters["images"][i]["chapitre"].AsInt <= Config.GetInstance().ChapitreMax)
            {
                ImagesDebloquables.Add(parameters["images"][i]["name"].Value.ToString(), parameters["images"][i]["chapitre"].AsInt);
            }
        }
        // The fallback file is read only when the story differs from its fallback, so nothing is
        // loaded twice.
        if (HGFInstance.histoire != HGFInstance.histoireFallback)
        {
            parameters = JSON.Parse((Resources.Load("HISTOIRE/" + HGFInstance.histoireFallback + "_images") as TextAsset).ToString());
            for (int i = 0; i < parameters["images"].Count; ++i)
            {
                // The story's own entry wins over the fallback's, under the same chapter limit.
                if (parameters["images"][i]["chapitre"].AsInt <= Config.GetInstance().ChapitreMax && !ImagesDebloquables.ContainsKey(parameters["images"][i]["name"].Value.ToString()))
                {
                    ImagesDebloquables.Add(parameters["images"][i]["name"].Value.ToString(), parameters["images"][i]["chapitre"].AsInt);
                }
            }
        }
    }
    public void Close()
	{
		GameObject.Find("PanelAlbumPopup").GetComponent<TweenUIPosition>().PlayReverse();
		EventSystem.current.SetSelectedGameObject(GameObject.Find("MenuBtn"));
	}

	public void ToggleAlbum()
	{
        // Both tables are rebuilt on every opening, so the grid reflects the current story, prefs
        // and config.
        LoadImageDebloquable();
        LoadImageGain_local();

        BackButton.GetInstance().Register(Close);

		// load gallery
		LoadImageGain();

		// clean HorizontalLayoutGroup

		for (int i = AlbumPopupGrid.transform.childCount - 1; i >= 0; i--)
		{
			Destroy(AlbumPopupGrid.transform.GetChild(i).gameObject);
		}

		// get list of all gain images
		Sprite[] SpriteGallery = Resources.LoadAll<Sprite>("GAIN/");
		string[] SpriteGalleryFile = new string[SpriteGallery.Length];
		for (int i = 0; i < SpriteGalleryFile.Length; i++)
		{
			SpriteGalleryFile[i] = SpriteGallery[i].name;
		}

		// display gallery
		GameObject[] arrAlbumItems = new GameObject[HGFInstance.arrImagesGains.Count];
		// Every listed name needs a GAIN sprite under that name, or under the name plus _off;
		// otherwise IndexOf gives -1 and the array access throws.
		for (int i = 0; i < HGFInstance.arrImagesGains.Count; i++)
		{
			string key_gain_image = "";
			string desc_gain_image = "";
			Sprite curSprite;
			string gain_image_name = HGFInstance.arrImagesGains[i];
			// A flag of 1 means unlocked and shows the sprite with the plain name. Any other value
			// shows the _off variant, for example viral-5_off.
			if (HGFInstance.hashImagesGains[gain_image_name] == 1)
			{
				curSprite = SpriteGallery[System.Array.IndexOf(SpriteGalleryFile, gain_image_name)];
				key_gain_image = HGFInstance.hashImagesGainsCondition[gain_image_name];
				desc_gain_image = HGFInstance.hashImagesGainsConditionDesc[gain_image_name];
			}
			else
			{
                Debug.LogError(gain_image_name + "_off");
				curSprite = SpriteGallery[System.Array.IndexOf(SpriteGalleryFile, gain_image_name + "_off")];
				key_gain_image = HGFInstance.hashImagesGainsCondition[gain_image_name];
				desc_gain_image = HGFInstance.hashImagesGainsConditionDesc[gain_image_name];
			}

			GameObject instanceAlbumItemGO = Instantiate(prefabItemAlbum);
			instanceAlbumItemGO.transform.Find("Image").gameObject.GetComponent<Image>().sprite = curSprite;
			instanceAlbumItemGO.transform.Find("Title").GetComponent<Text>().text = key_gain_image;
			instanceAlbumItemGO.transform.Find("Desc").GetComponent<Text>().text = desc_gain_image;
			// Assigning parent keeps the world transform, so the scale is reset afterwards to
			// match the grid.
			instanceAlbumItemGO.transform.parent = AlbumPopupGrid.transform;
			instanceAlbumItemGO.transform.localScale = Vector3.one;

			arrAlbumItems[i] = instanceAlbumItemGO;

		}

		// The invitation panel is added after all items, so it is the last element of the
		// horizontal layout.
		InstanceAlbumViralGO = Instantiate(prefabAlbumViral);
		InstanceAlbumViralGO.transform.parent = AlbumPopupGrid.transform;
		InstanceAlbumViralGO.transform.localScale = Vector3.one;

		// Navigation and ColorBlock are structs, so each one is copied, changed and assigned back;
		// otherwise the change is lost. Magnifier buttons and share buttons form two separate
		// left-right rows, and only the magnifiers go up to the close button.
		for (int i = 0; i < HGFInstance.arrImagesGains.Count; i++)
		{
			Navigation Nav;

			Nav = arrAlbumItems[i].transform.Find("Image/Loupe").GetComponent<Button>().navigation;
			if (i > 0)
			{
				Nav.selectOnLeft = arrAlbumItems[i - 1].transform.Find("Image/Loupe").gameObject.GetComponent<Button>();
			}
			if (i < HGFInstance.arrImagesGains.Count - 1)
			{
				Nav.selectOnRight = arrAlbumItems[i + 1].transform.Find("Image/Loupe").gameObject.GetComponent<Button>();
			}
			Nav.selectOnUp = AlbumPopupGrid.transform.parent.parent.Find("CloseBtn").gameObject.GetComponent<Button>();
			arrAlbumItems[i].transform.Find("Image/Loupe").GetComponent<Button>().navigation = Nav;
			ColorBlock colors = arrAlbumItems[i].transform.Find("Image/Loupe").GetComponent<Button>().colors;
			colors.highlightedColor = Config.GetInstance().HighlightedButtonColor;
			arrAlbumItems[i].transform.Find("Image/Loupe").GetComponent<Button>().colors = colors;

			Nav = arrAlbumItems[i].transform.Find("ShareBtn").GetComponent<Button>().navigation;
			if (i > 0)
			{
				Nav.selectOnLeft = arrAlbumItems[i - 1].transform.Find("ShareBtn").gameObject.GetComponent<Button>();
			}
			if (i < HGFInstance.arrImagesGains.Count - 1)
			{
				Nav.selectOnRight = arrAlbumItems[i + 1].transform.Find("ShareBtn").gameObject.GetComponent<Button>();
			}
			arrAlbumItems[i].transform.Find("ShareBtn").GetComponent<Button>().navigation = Nav;
			colors = arrAlbumItems[i].transform.Find("ShareBtn").GetComponent<Button>().colors;
			colors.highlightedColor = Config.GetInstance().HighlightedButtonColor;
			arrAlbumItems[i].transform.Find("ShareBtn").GetComponent<Button>().colors = colors;

			// _Btn is declared inside the loop, so each listener captures its own button rather
			// than the last one.
			Button _Btn = arrAlbumItems[i].transform.Find("Image/Loupe").GetComponent<Button>();
			arrAlbumItems[i].transform.Find("Image/Loupe").GetComponent<Button>().onClick.AddListener(() =>
			{
				GetInstance().LastBtnNavigation = _Btn;
				EventSystem.current.SetSelectedGameObject(GameObject.Find("PanelZoomImage/ZoomImage"));
			});

		}
		// arrAlbumItems always has at least two entries, because LoadImageGain_local always adds
		// viral-1 and viral-5; this makes indices 0 and Count - 1 valid.
		Navigation Nav2;
		Nav2 = AlbumPopupGrid.transform.parent.parent.Find("CloseBtn").gameObject.GetComponent<Button>().navigation;
		Nav2.selectOnDown = arrAlbumItems[0].transform.Find("Image/Loupe").GetComponent<Button>();
		AlbumPopupGrid.transform.parent.parent.Find("CloseBtn").gameObject.GetComponent<Button>().navigation = Nav2;

		GameObject input = InstanceAlbumViralGO.transform.Find("InputField").gameObject;
		GameObject sendBtn = InstanceAlbumViralGO.transform.Find("Button").gameObject;
		GameObject shareRefBtn = InstanceAlbumViralGO.transform.Find("ShareBtn").gameObject;

		Navigation myNav = input.GetComponent<InputField>().navigation;
		myNav.selectOnUp = AlbumPopupGrid.transform.parent.parent.Find("CloseBtn").gameObject.GetComponent<Button>();
		// From the input field, moving left returns to the last magnifier button; the block below
		// links that button back to the input field going right.
		myNav.selectOnLeft = arrAlbumItems[HGFInstance.arrImagesGains.Count - 1].transform.Find("Image/Loupe").GetComponent<Button>();
		input.GetComponent<InputField>().navigation = myNav;

		Nav2 = arrAlbumItems[HGFInstance.arrImagesGains.Count - 1].transform.Find("Image/Loupe").GetComponent<Button>().navigation;
		Nav2.selectOnRight = input.GetComponent<InputField>();
		arrAlbumItems[HGFInstance.arrImagesGains.Count - 1].transform.Find("Image/Loupe").GetComponent<Button>().navigation = Nav2;
		ColorBlock colors2 = input.GetComponent<InputField>().colors;
		colors2.highlightedColor = Config.GetInstance().HighlightedButtonColor;
		input.GetComponent<InputField>().colors = colors2;

		myNav = sendBtn.GetComponent<Button>().navigation;
		myNav.selectOnUp = AlbumPopupGrid.transform.parent.parent.Find("CloseBtn").gameObject.GetComponent<Button>();
		sendBtn.GetComponent<Button>().navigation = myNav;
		colors2 = sendBtn.GetComponent<Button>().colors;
		colors2.highlightedColor = Config.GetInstance().HighlightedButtonColor;
		sendBtn.GetComponent<Button>().colors = colors2;

		myNav = shareRefBtn.GetComponent<Button>().navigation;
		myNav.selectOnLeft = arrAlbumItems[HGFInstance.arrImagesGains.Count - 1].transform.Find("ShareBtn").GetComponent<Button>();
		shareRefBtn.GetComponent<Button>().navigation = myNav;
		colors2 = shareRefBtn.GetComponent<Button>().colors;
		colors2.highlightedColor = Config.GetInstance().HighlightedButtonColor;
		shareRefBtn.GetComponent<Button>().colors = colors2;

		// The share row continues in the same way: the last item's share button leads right to the
		// panel's share button, which leads back left.
		Nav2 = arrAlbumItems[HGFInstance.arrImagesGains.Count - 1].transform.Find("ShareBtn").GetComponent<Button>().navigation;
		Nav2.selectOnRight = shareRefBtn.GetComponent<Button>();
		arrAlbumItems[HGFInstance.arrImagesGains.Count - 1].transform.Find("ShareBtn").GetComponent<Button>().navigation = Nav2;

		LoadImageGain();

	}

	public string urlGetUnlockedImg = "gateway.php?action=imagegain_get";
	/// <summary>
	/// Rebuilds the local tables first; the request to urlGetUnlockedImg is sent only when Config
	/// saveServer is set, and it posts an empty parameter set.
	/// </summary>
	private void LoadImageGain()
	{
		LoadImageGain_local();

		if (!Config.GetInstance().saveServer)
		{
			return;
		}

		GetWWWCrypt GWWWC = GetWWWCrypt.GetInstance();
		SortedDictionary<string, string> SD = new SortedDictionary<string, string>();

		GWWWC.POST(urlGetUnlockedImg, SD,
		delegate (SortedDictionary<string, string> SD2)
		{
		},
		delegate ()
		{
		});
	}

	public void CallbackGetImageGain(SortedDictionary<string, string> SD2)
	{

		// "image" holds comma-separated names: "a,b" marks a and b as unlocked in memory and
		// stores 1 under imagegain_a and imagegain_b.
		string[] images = SD2["image"].Split(","[0]);
		for (int i2 = 0; i2 < images.Length; i2++)
		{
			// on met l'image actuelle a debloquée
			HGFInstance.hashImagesGains[images[i2]] = 1;
			MyPlayerPrefs.SetInt("imagegain_" + images[i2], 1);
		}
	}

	/// <summary>
	/// Replaces hashImagesGains and arrImagesGains with new collections. The two condition tables
	/// are kept, and their entries are overwritten key by key. The display order is viral-1, then
	/// viral-5, then the unlockable images in dictionary order.
	/// </summary>
	private void LoadImageGain_local()
	{

		string s = "";

		HGFInstance.hashImagesGains = new Dictionary<string, int>();
		HGFInstance.arrImagesGains = new List<string>();


		// invitation
		s = "viral-1";

		// The prefs key is imagegain_ plus the name; a missing key counts as 0, which means
		// locked.
		HGFInstance.hashImagesGains[s] = MyPlayerPrefs.GetInt("imagegain_" + s, 0);
		HGFInstance.hashImagesGainsCondition[s] = Translator.getTranslation("IMAGE_INEDITE_X_AMIS").Replace("{X}", "1");
		if (HGFInstance.hashImagesGains[s] == 1)
		{
			HGFInstance.hashImagesGainsConditionDesc[s] = Translator.getTranslation("AMIS_INVITE_DESC_OK");
		}
		else
		{
			HGFInstance.hashImagesGainsConditionDesc[s] = Translator.getTranslation("AMIS_INVITE_DESC");
		}
		HGFInstance.arrImagesGains.Add(s);

		s = "viral-5";

		HGFInstance.hashImagesGains[s] = MyPlayerPrefs.GetInt("imagegain_" + s, 0);
		HGFInstance.hashImagesGainsCondition[s] = Translator.getTranslation("IMAGE_INEDITE_X_AMIS").Replace("{X}", "5");
		if (HGFInstance.hashImagesGains[s] == 1)
		{
			HGFInstance.hashImagesGainsConditionDesc[s] = Translator.getTranslation("AMIS_INVITE_DESC_OK");
		}
		else
		{
			HGFInstance.hashImagesGainsConditionDesc[s] = Translator.getTranslation("AMIS_INVITE_DESC");
		}
		HGFInstance.arrImagesGains.Add(s);

		// The referral count arrives through CallbackLoadNbFilleuls, which can set both invitation
		// entries to unlocked.
		LoadNbFilleuls();

        
		int c = 0;
        
		foreach (string key in ImagesDebloquables.Keys)
		{
            s = key;
            c = ImagesDebloquables[s];

            // Chapters above 12 count as season 2 and are shifted down by 11. For example, c = 15
            // becomes season 2, c = 4, and the caption shows chapter 3; c = 5 stays season 1 and
            // shows chapter 4.
            int season = 1;
            if (c>12)
            {
                season = 2;
                c = c - 11;
            }
       

			// Entries with an empty or null name, or the literal name "string", are skipped and
			// never reach the grid.
			if (s != "" && s != null && s != "string")
			{
				HGFInstance.hashImagesGains[s] = MyPlayerPrefs.GetInt("imagegain_" + s, 0);
				if (HGFInstance.hashImagesGains[s] == 0)
				{
					// The chapter is shown as c - 1, the same offset ChapitreTitre uses, where
					// chapter 1 is the tutorial.
					HGFInstance.hashImagesGainsCondition[s] = Translator.getTranslation("CACHEE_CHAPITRE_X").Replace("{X}", (c - 1).ToString());
					HGFInstance.hashImagesGainsConditionDesc[s] = Translator.getTranslation("CACHEE_CHAPITRE_X_DESC").Replace("{X}", (c - 1).ToString());

                    if(season > 1)
                    {
                        HGFInstance.hashImagesGainsCondition[s] += " (" + i18n.GetInstance().getTranslation("SAISON") + " "+season+")";
                        HGFInstance.hashImagesGainsConditionDesc[s] += " (" + i18n.GetInstance().getTranslation("SAISON") + " " + season + ")";
                    }
				}
				else
				{
					HGFInstance.hashImagesGainsCondition[s] = Translator.getTranslation("OBTENUE_CHAPITRE_X").Replace("{X}", (c - 1).ToString());
					// An unlocked image gets an empty description; only its title gains the season
					// suffix.
					HGFInstance.hashImagesGainsConditionDesc[s] = "";

                    if (season > 1)
                    {
                        HGFInstance.hashImagesGainsCondition[s] += " (" + i18n.GetInstance().getTranslation("SAISON") + " " + season + ")";
                    }
                }
				HGFInstance.arrImagesGains.Add(s);
			}
		}
	}

	private void LoadNbFilleuls()
	{

		// The count is requested from Joueur, and the reply goes to CallbackLoadNbFilleuls.
		Joueur.GetInstance().GetNbFilleuls(CallbackLoadNbFilleuls);
	}

	public void CallbackLoadNbFilleuls(SortedDictionary<string, string> SD)
	{
		string myViralCode = "";
		// "nb" must parse as an integer, or int.Parse throws. With nb = 3 only viral-1 unlocks;
		// with nb = 5 or more, both unlock. Each unlock is written to prefs so it holds on later
		// loads.
		int nbFilleuls = int.Parse(SD["nb"]);
		if (nbFilleuls >= 1)
		{
			myViralCode = "viral-1";
			MyPlayerPrefs.SetInt("imagegain_" + myViralCode, 1);
			HGFInstance.hashImagesGains[myViralCode] = 1;
			HGFInstance.hashImagesGainsConditionDesc[myViralCode] = Translator.getTranslation("AMIS_INVITE_DESC_OK");

		}
		if (nbFilleuls >= 5)
		{
			myViralCode = "viral-5";
			MyPlayerPrefs.SetInt("imagegain_" + myViralCode, 1);
			HGFInstance.hashImagesGains[myViralCode] = 1;
			HGFInstance.hashImagesGainsConditionDesc[myViralCode] = Translator.getTranslation("AMIS_INVITE_DESC_OK");
		}
	}
}
