// The scenes as the engine loads them: each builder makes the objects, attaches the scripts, sets their
// inspector fields, builds the prefabs and wires each button to its handler.
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.Events;
using UnityEngine.EventSystems;
using UnityEngine.UI;

/// The start settings the scenes need.
public class Settings
{
	/// <summary>
	/// MakeConfig adds the trailing slash when it is missing, so --server may be given with or
	/// without it.
	/// </summary>
	public string Server = "http://127.0.0.1:8080/";
	/// <summary>
	/// MakeConfig copies this unchanged into Config.CryptoKey; --key replaces it.
	/// </summary>
	public string Key = "YOUR_CRYPTO_KEY";
	/// <summary>
	/// Both flags stay false unless Program reads the exact value "on" for --autoplay or --fblogin.
	/// </summary>
	public bool Autoplay;
	public bool FacebookLogin;
}

public static class Scenes
{
	/// <summary>
	/// Each scene name is mapped to a builder. The accueil and Main lambdas keep s and read it only
	/// when that scene is built. The names must match those passed to LoadScene, Preloader.lvlName
	/// ("splash") and AutoSwitchScene.nextScene ("accueil").
	/// </summary>
	public static void Register(Settings s)
	{
		Engine.RegisterScene("preloader", BuildPreloader);
		Engine.RegisterScene("splash", BuildSplash);
		Engine.RegisterScene("accueil", () => BuildAccueil(s));
		Engine.RegisterScene("Main", () => BuildMain(s));
		Engine.RegisterScene("osx_gamecenter", BuildGameCenter);
		Engine.RegisterScene("osx_market", BuildMarket);
		Engine.RegisterScene("obb", BuildObb);
		Engine.RegisterScene("FriendsLoadExamples", () => { }); // the Game Center demo's friends screen: its scripts are not in the project
	}

	// ---- the shapes every scene uses ----

	static GameObject Go(string name, GameObject parent = null)
	{
		GameObject go = new GameObject(name);
		// With worldPositionStays false the child keeps its local position under the parent
		// instead of its world position.
		if (parent != null) go.transform.SetParent(parent.transform, false);
		return go;
	}

	/// <summary>
	/// Returns its argument, so creation and deactivation fit in one expression, as in
	/// Off(Go(...)).
	/// </summary>
	static GameObject Off(GameObject go)
	{
		go.SetActive(false);
		return go;
	}

	/// A text; with a key, MyLocalize fills it from the localization table ("" for none).
	static Text Txt(GameObject parent, string name, string key = null)
	{
		Text t = Go(name, parent).AddComponent<Text>();
		// A null key and "" both skip MyLocalize, so the text stays whatever the scripts later
		// write.
		if (!string.IsNullOrEmpty(key)) t.gameObject.AddComponent<MyLocalize>().key = key;
		return t;
	}

	/// <summary>
	/// The Image gives the button a graphic to receive clicks. Listeners are added in argument
	/// order, so one click runs them in that order; the menu's AlbumBtn toggles the album first and
	/// then slides its popup in.
	/// </summary>
	static Button Btn(GameObject parent, string name, params UnityAction[] onClick)
	{
		GameObject go = Go(name, parent);
		go.AddComponent<Image>();
		Button b = go.AddComponent<Button>();
		foreach (UnityAction a in onClick) b.onClick.AddListener(a);
		return b;
	}

	/// A button with its label in a child "Text" (key "" for a label the scripts fill).
	static Button Btn(GameObject parent, string name, string key, params UnityAction[] onClick)
	{
		// A string third argument selects this overload, because a string can't convert to
		// UnityAction. The label goes on a child named "Text" under the button.
		Button b = Btn(parent, name, onClick);
		Txt(b.gameObject, "Text", key);
		return b;
	}

	/// A popup that slides in from below the screen (TweenUIPosition) and back out.
	static GameObject Panel(GameObject parent, string name, bool backButton = false)
	{
		GameObject go = Go(name, parent);
		go.AddComponent<Image>();
		TweenUIPosition tw = go.AddComponent<TweenUIPosition>();
		tw.Origine = new Vector2(0, -2000);
		tw.Destination = Vector2.zero;
		tw.Duration = 0.5f;
		// Only PanelTransfert and PanelParrain pass true. The anchored position is then set to
		// Origine by hand, so the panel starts 2000 units below centre, where the tween begins,
		// rather than on screen.
		tw.backButtonRegister = backButton;
		((RectTransform)go.transform).anchoredPosition = tw.Origine;
		return go;
	}

	/// <summary>
	/// Every object passed here was made by Panel, so the TweenUIPosition exists; on any other
	/// object GetComponent would return null.
	/// </summary>
	static TweenUIPosition Slide(GameObject panel)
	{
		return panel.GetComponent<TweenUIPosition>();
	}

	/// A vertical list in the popup's ScrollView, which scrolls to the selected button.
	static GameObject List(GameObject popup, string name)
	{
		// The list is a child of the ScrollView and is set as ScrollRect.content, so the
		// ScrollRect moves it. Callers get back the list to fill, not the ScrollView.
		GameObject scroll = Go("ScrollView", popup), list = Go(name, scroll);
		list.AddComponent<VerticalLayoutGroup>();
		scroll.AddComponent<ScrollRect>().content = (RectTransform)list.transform;
		scroll.AddComponent<VerticalScrollToSelected>();
		return list;
	}

	static Sprite Spr(string name)
	{
		// Each sprite gets a fresh 256×256 texture named after the art, with the rect covering the
		// whole texture and the pivot at its centre (0.5, 0.5).
		Texture2D t = new Texture2D(256, 256);
		t.name = name;
		return Sprite.Create(t, new Rect(0, 0, 256, 256), new Vector2(0.5f, 0.5f));
	}

	static GameObject MainCamera(string name)
	{
		GameObject cam = Go(name);
		// Camera.main finds the camera through this tag.
		cam.tag = "MainCamera";
		// At z -10 the camera sits in front of everything the scenes place: Backgrounds at 0,
		// Characters at -0.5 and Foregrounds at -1.
		cam.transform.position = new Vector3(0, 0, -10);
		cam.AddComponent<Camera>();
		return cam;
	}

	/// The settings object of the accueil and Main scenes.
	static Config MakeConfig(Settings s)
	{
		Config c = Go("Config").AddComponent<Config>();
		c.host = s.Server.EndsWith("/") ? s.Server : s.Server + "/";
		c.CryptoKey = s.Key;
		// TrimEnd removes every trailing dot, not just one: a root "a.b.." gives "a.b".
		c.Bundle = c.inAppRoot.TrimEnd('.');
		c.HighlightedButtonColor = new Color(1f, 0.8f, 0.3f, 1f);
		c.FBConnectAvailable = true;
		c.activateABTesting = true;
		c.BanquePalierEnergie = new int[] { 20, 50, 110, 240, 550, 1500, 3500, 8000 };
		c.BanquePalierEnergieEarlybird = 300;
		return c;
	}

	// ---- start ----

	static void BuildPreloader()
	{
		Go("MessengerHelper").AddComponent<MessengerHelper>();
		Preloader p = Go("Preloader").AddComponent<Preloader>();
		// Together with the splash builder this forms the chain preloader → splash → accueil; the
		// splash moves on after AutoSwitchScene's Delay of 2.
		p.lvlName = "splash";
		p.fadeTexture = new Texture2D(4, 4);
	}

	static void BuildSplash()
	{
		AutoSwitchScene a = Go("AutoSwitchScene").AddComponent<AutoSwitchScene>();
		a.nextScene = "accueil";
		a.Delay = 2;
	}

	static void BuildAccueil(Settings s)
	{
		// The accueil scene builds its own Config from the same Settings that Main uses.
		MakeConfig(s);
		MainCamera("Main Camera").AddComponent<PixelPerfect>();

		GameObject background = Go("Background");
		SpriteRenderer cloud = Go("Cloud", background).AddComponent<SpriteRenderer>();
		cloud.sprite = Spr("cloud");
		// The scroller sits on the parent and is handed the cloud child as the object it moves, at
		// speed 1.
		InfiniteScroll scroll = background.AddComponent<InfiniteScroll>();
		scroll.InfiniteGO = cloud.gameObject;
		scroll.speed = 1;

		Go("ConfirmTextPopup").AddComponent<Confirm>();

		GameObject gameCenter = Go("MyGameCenter");
		gameCenter.AddComponent<MyGameCenter>();
		gameCenter.AddComponent<dontdestroyonload>();

		GameObject ui = Go("UI");
		Txt(ui, "Title").gameObject.AddComponent<GetEpisodeName>();
		// The loading popup starts hidden and holds a localized label plus a rotating spinner;
		// Accueil receives it as PopupLoading.
		GameObject loading = Off(Go("PopupLoading", ui));
		Txt(loading, "Text", "CHARGEMENT");
		Go("Spinner", loading).AddComponent<TweenUIRotate>();

		Accueil accueil = Go("Scripts").AddComponent<Accueil>();
		accueil.PopupLoading = loading;
		// Accueil has to exist before this line, because its LaunchGame is bound as the click
		// action at creation.
		Btn(ui, "PlayBtn", "JOUER", accueil.LaunchGame);

		GameObject moreApps = Panel(ui, "MoreAppsPanel");
		GameObject icon = Go("MoreAppsIcon", moreApps);
		icon.AddComponent<Image>();
		MoreApps more = icon.AddComponent<MoreApps>();
		// The icon is built by hand rather than with Btn because the listener needs the MoreApps
		// instance, which must be added to the same object first.
		icon.AddComponent<Button>().onClick.AddListener(more.OpenUrl);

		GameObject credits = Go("Credits", ui);
		Txt(credits, "Title", "CREDITS");
		Credit credit = credits.AddComponent<Credit>();
		credit.TextIdee = Txt(credits, "Idee").gameObject;
		credit.TextBible = Txt(credits, "Bible").gameObject;
		credit.TextAuteurs = Txt(credits, "Auteurs").gameObject;
		// All three credit fields get the same string.
		credit.idee = credit.bible = credit.auteurs = "the studio";
	}

	// ---- the story ----

	static void BuildMain(Settings s)
	{
		// Objects wake in the order they are made: the settings and the analytics host first.
		Config config = MakeConfig(s);
		// Without an EventSystem in the scene, Unity UI buttons receive no pointer or navigation
		// events.
		Go("EventSystem").AddComponent<EventSystem>();
		// gav4 is kept so that both analytics wrappers further down point at this same instance.
		GoogleAnalyticsV4 gav4 = Go("GAv4").AddComponent<GoogleAnalyticsV4>();

		GameObject cam = MainCamera("Main Camera");
		// autoScale is kept because the FPS object's scale buttons call its scaleMore and
		// scaleLess.
		AutoScale autoScale = cam.AddComponent<AutoScale>();
		cam.AddComponent<CameraShake>();
		cam.AddComponent<CameraFX>();

		GameObject sounds = Go("Sounds");
		sounds.AddComponent<SoundManager>();
		// The dictionary maps each child name to its object, so the story's GOSound fields can be
		// set by name at the end.
		Dictionary<string, GameObject> sound = new Dictionary<string, GameObject>();
		foreach (string n in new[] { "Sound1", "Sound1b", "Sound2", "Sound3", "Sound4", "Sound_ui" })
		{
			sound[n] = Go(n, sounds);
			sound[n].AddComponent<AudioSource>();
		}

		GameObject backgrounds = Go("Backgrounds");
		backgrounds.AddComponent<Parallax>();
		GameObject foregrounds = Go("Foregrounds");
		GameObject characters = Go("Characters");
		// Foregrounds at z -1 sit closest to the camera, Characters at -0.5 between them and the
		// Backgrounds at 0.
		foregrounds.transform.position = new Vector3(0, 0, -1);
		characters.transform.position = new Vector3(0, 0, -0.5f);

		GameObject screenFader = Go("ScreenFader");
		// This Image object is handed to FadeOut as ScreenFaderGO a few lines below.
		screenFader.AddComponent<Image>();

		// Autoplay reads the story's state before the story updates it each frame.
		autoplay auto = s.Autoplay ? Go("Autoplay").AddComponent<autoplay>() : null;
		GameObject scripts = Go("Scripts");
		// Components kept in locals are needed later to bind button handlers or fill fields; the
		// others are only added to the object.
		HistoireGoogleFU story = scripts.AddComponent<HistoireGoogleFU>();
		ChangeChapitre chapters = scripts.AddComponent<ChangeChapitre>();
		Energie energie = scripts.AddComponent<Energie>();
		Album album = scripts.AddComponent<Album>();
		scripts.AddComponent<Joueur>();
		scripts.AddComponent<SaveParrain>();
		scripts.AddComponent<BackButton>();
		scripts.AddComponent<FadeOut>().ScreenFaderGO = screenFader;
		scripts.AddComponent<GetTimeStamp>();
		scripts.AddComponent<AdsManager>();
		scripts.AddComponent<MyIronSource>();
		scripts.AddComponent<BanqueCallback>();
		Rater rater = scripts.AddComponent<Rater>();
		Screenshot screenshot = scripts.AddComponent<Screenshot>();
		Actu actu = scripts.AddComponent<Actu>();
		MiniGame miniGame = scripts.AddComponent<MiniGame>();
		Support support = scripts.AddComponent<Support>();
		PastillePointer pastilles = scripts.AddComponent<PastillePointer>();
		ChangeLanguage language = scripts.AddComponent<ChangeLanguage>();
		invite invite = scripts.AddComponent<invite>();
		MoreAppsPopup moreAppsPopup = scripts.AddComponent<MoreAppsPopup>();
		scripts.AddComponent<UniqueId>();
		scripts.AddComponent<AndroidBugFixes>();

		Go("Banque").AddComponent<Banque>();
		FBCaller fb = Go("FBCaller").AddComponent<FBCaller>();
		fb.FBLoginEnable = s.FacebookLogin;
		Go("MyGPGS").AddComponent<MyGPGS>();
		GameObject analytics = Go("Analytics");
		// Both wrappers share the one GoogleAnalyticsV4 made at the top.
		analytics.AddComponent<MyGameAnalytics>().googleAnalytics = gav4;
		analytics.AddComponent<MyGA>().googleAnalytics = gav4;
		analytics.AddComponent<AppsFlyerTracking>();
		analytics.AddComponent<MyOneSignal>();
		GameObject fpsGO = Go("FPS");
		fpsGO.AddComponent<fps>();
		// These two buttons have no label child; they only call the camera's AutoScale.
		Btn(fpsGO, "ScaleMoreBtn", autoScale.scaleMore);
		Btn(fpsGO, "ScaleLessBtn", autoScale.scaleLess);

		// alertGO and confirmGO are kept because several scripts share them: energie and the story
		// get the alert, chapters and the app-store button get the confirm.
		GameObject alertGO = Go("AlertTextPopup");
		alertGO.AddComponent<Alert>();
		GameObject confirmGO = Go("ConfirmTextPopup");
		confirmGO.AddComponent<Confirm>();

		GameObject prefabs = Go("Prefabs");
		// The Prefabs root exists from here on, but its children (album item, album viral, chapter
		// button, question) are only added near the end of this builder.
		Engine.Prefab(prefabs);

		GameObject ui = Go("UI");
		Go("UI_fadeout", ui).AddComponent<Image>();

		// The story's boards.
		GameObject gui = Go("Interface", ui);
		Txt(Go("PnjName", gui), "Text");
		// The key "" leaves the text for the story to fill. The same ClickOnPnjTexte handler is
		// also bound to PnjViral, WaitBtn and FilleulBtn.
		Button pnjTexte = Btn(gui, "PnjTexte", "", story.ClickOnPnjTexte);
		// textBox is kept so the menu's TextBoxBtn can call its Toggle.
		SwitchBackgroundImage textBox = pnjTexte.gameObject.AddComponent<SwitchBackgroundImage>();
		textBox.DefaultImage = Spr("textbox");
		textBox.ChangedImage = Spr("textbox_opaque");
		GameObject choix = Off(Go("PnjChoix", gui));
		// Each choice passes a fixed index, 0 or 1, to ClickOnChoix.
		Btn(choix, "PnjTexteChoix1", "", () => story.ClickOnChoix(0));
		Btn(choix, "PnjTexteChoix2", "", () => story.ClickOnChoix(1));
		GameObject pnjInput = Off(Go("PnjInput", gui));
		GameObject field = Go("InputField", pnjInput);
		field.AddComponent<Image>();
		// The InputField shows its value through the child Text that Txt returns.
		field.AddComponent<InputField>().textComponent = Txt(field, "Text");
		Btn(pnjInput, "SubmitBtn", "OK", story.SubmitInputPnjTexte);
		// PnjViral is itself a hidden clickable board; its InviteBtn child opens the invite popup.
		GameObject pnjViral = Off(Btn(gui, "PnjViral", "", story.ClickOnPnjTexte).gameObject);
		Btn(pnjViral, "InviteBtn", "INVITER_AMIS", invite.Open);
		GameObject pnjTime = Off(Go("PnjTime", gui));
		Txt(pnjTime, "Text");
		Button wait = Btn(pnjTime, "WaitBtn", story.ClickOnPnjTexte);
		// WaitBtn and FilleulBtn start non-interactable; their child texts carry
		// TimeConsumingChrono and TimeConsumingFilleul.
		wait.interactable = false;
		Txt(wait.gameObject, "Chrono").gameObject.AddComponent<TimeConsumingChrono>();
		Button friends = Btn(pnjTime, "FilleulBtn", story.ClickOnPnjTexte);
		friends.interactable = false;
		Txt(friends.gameObject, "Progress").gameObject.AddComponent<TimeConsumingFilleul>();
		Button buyTime = Btn(pnjTime, "BuyBtn");
		// The button is created with no actions so the buyOnclick can be added first and then
		// bound. The bare id "timeconsuming" has no inAppRoot prefix.
		buyOnclick timeProduct = buyTime.gameObject.AddComponent<buyOnclick>();
		timeProduct.productId = "timeconsuming";
		buyTime.onClick.AddListener(timeProduct.OnClick);

		// Timers and the QTE button of the cut scenes.
		GameObject timerBar = Off(Go("TimerBar", ui));
		TweenUIScale barFill = Go("fill", timerBar).AddComponent<TweenUIScale>();
		barFill.Origine = Vector2.one;
		// The fill scales from (1, 1) to (0, 1), so only x shrinks and the bar empties sideways
		// while keeping its height.
		barFill.Destination = new Vector2(0, 1);
		GameObject redScreen = Off(Go("TimerRedScreen", ui));
		redScreen.AddComponent<Image>();
		redScreen.AddComponent<TweenUIRedAlpha>();
		TweenUIScale redFill = Go("fill", redScreen).AddComponent<TweenUIScale>();
		redFill.Origine = Vector2.one;
		// The red screen's fill grows from 1 to 1.1 on both axes with Duration 0.4; the timer
		// bar's fill keeps the tween's default duration.
		redFill.Destination = new Vector2(1.1f, 1.1f);
		redFill.Duration = 0.4f;
		Button qte = Btn(ui, "QTEBtn", "", story.TapOnQTE);
		Off(qte.gameObject);
		// Config holds the timer bar, the red screen and the QTE button, so scripts that reach
		// them through Config rely on these three assignments.
		config.timerBar = timerBar;
		config.timerRedScreen = redScreen;
		config.QTEBtn = qte.gameObject;

		// The screen's buttons.
		Button energieBtn = Btn(ui, "EnergieBtn", "ENERGIE", energie.PopupBanque);
		// A second text, not localized, sits beside the label child "Text" that Btn created.
		Txt(energieBtn.gameObject, "TextEnergieBonus");
		// EarlyBirdBtn and BtnLongStory start hidden with no actions; they get earlyBird.Toggle
		// and longExpli.Open only once those popups exist.
		GameObject earlyBirdBtn = Off(Btn(ui, "EarlyBirdBtn", "OFFRE_SPECIALE").gameObject);
		GameObject longStoryBtn = Off(Btn(ui, "BtnLongStory", "LA_SCENE_SECRETE").gameObject);
		// menuBtn gets its two actions only after the menu panel and the badge exist.
		GameObject menuBtn = Btn(ui, "MenuBtn", "MENU").gameObject;
		GameObject menuPastille = Off(Go("Pastille", menuBtn));
		// Only the menu's badge sets MenuPastille; the mini-game badge leaves it at its default.
		menuPastille.AddComponent<Pastille>().MenuPastille = true;
		Txt(menuPastille, "Text");
		GameObject loader = Off(Go("Loader", ui));
		Go("Spinner", loader).AddComponent<TweenUIRotate>();
		// A click anywhere on the new-chapter popup calls story.HideNewChapitre.
		GameObject newChapter = Off(Btn(ui, "PopupNewChapitre", story.HideNewChapitre).gameObject);
		Txt(newChapter, "Title", "NOUVEAU_CHAPITRE");
		Txt(newChapter, "Text");
		GameObject viralPic = Off(Go("ViralPic", ui));
		Txt(viralPic, "Code", "$userid");
		config.ViralPic = viralPic;

		// The menu and its features.
		GameObject menu = Panel(ui, "PanelMenu");
		// One click toggles the menu slide and then resets the badge on the server side, in that
		// order.
		menuBtn.GetComponent<Button>().onClick.AddListener(Slide(menu).PlayToggle);
		menuBtn.GetComponent<Button>().onClick.AddListener(menuPastille.GetComponent<Pastille>().ResetBadgeServer);
		// The close button only reverses the slide, while the menu button toggles it either way.
		Btn(menu, "CloseBtn", "FERMER", Slide(menu).PlayReverse);

		GameObject albumPopup = Panel(ui, "PanelAlbumPopup");
		Btn(albumPopup, "CloseBtn", "FERMER", album.Close);
		GameObject albumScroll = Go("ScrollView", albumPopup);
		GameObject albumGrid = Go("Grid", albumScroll);
		// The album needs a horizontal grid, so it builds its own ScrollRect with
		// HorizontalScrollToSelected instead of using List, which is vertical.
		album.AlbumPopupGrid = albumGrid.AddComponent<HorizontalLayoutGroup>();
		albumScroll.AddComponent<ScrollRect>().content = (RectTransform)albumGrid.transform;
		albumScroll.AddComponent<HorizontalScrollToSelected>();

		// The zoom panel is a plain object, not a Panel: it has no tween and is parked at (0,
		// 1000).
		GameObject zoomPanel = Go("PanelZoomImage", ui);
		((RectTransform)zoomPanel.transform).anchoredPosition = new Vector2(0, 1000);
		GameObject zoomImage = Go("ZoomImage", zoomPanel);
		zoomImage.AddComponent<Image>();
		ClickToZoom zoomClose = zoomImage.AddComponent<ClickToZoom>();
		// Clicking the zoomed image calls ClickToZoom.Close on that same object.
		zoomImage.AddComponent<Button>().onClick.AddListener(zoomClose.Close);

		GameObject logo = Go("Logo", menu);
		logo.AddComponent<Image>();
		logo.AddComponent<ClickToZoom>().Img = Spr("easteregg");
		logo.AddComponent<EasterEgg>().sequence = new int[] { 3, 2 };

		// Two actions in order: ToggleAlbum, then slide the album popup in.
		Btn(menu, "AlbumBtn", "ALBUM", album.ToggleAlbum, Slide(albumPopup).PlayForward);

		GameObject miniGamePanel = Panel(ui, "PanelMiniGame");
		Button miniGameBtn = Btn(menu, "MiniGameBtn", "MINIJEU", miniGame.LaunchGame);
		GameObject miniGamePastille = Off(Go("Pastille", miniGameBtn.gameObject));
		miniGamePastille.AddComponent<Pastille>();
		Txt(miniGamePastille, "Text");
		miniGame.Panel = miniGamePanel;
		miniGame.Pastille = miniGamePastille;
		miniGame.Expli = Txt(miniGamePanel, "Expli", "MINIGAME_EXPLI");
		// StartBtn runs Turn and then hides itself. The lambda reads miniGame.StartBtn at click
		// time, when it is already assigned.
		miniGame.StartBtn = Btn(miniGamePanel, "StartBtn", "MINIJEU_COMMENCER", miniGame.Turn).gameObject;
		miniGame.StartBtn.GetComponent<Button>().onClick.AddListener(() => miniGame.StartBtn.SetActive(false));
		GameObject cards = Go("Cards", miniGamePanel);
		miniGame.CardSlots = new GameObject[5];
		// card copies i on each pass, so every lambda keeps its own index 0..4; a capture of i
		// itself would see 5 in every lambda after the loop. Positions step by 120 from -240,
		// giving x = -240, -120, 0, 120, 240, centred on zero.
		for (int i = 0; i < 5; i++)
		{
			int card = i;
			miniGame.CardSlots[i] = Btn(cards, "Card" + i, () => miniGame.Choose(card)).gameObject;
			miniGame.CardSlots[i].transform.localPosition = new Vector3(-240 + 120 * i, 0, 0);
			miniGame.CardSlots[i].AddComponent<MiniGameCardSlotFX>();
		}
		miniGame.GoodDrawSprite = Spr("card_good");
		miniGame.BadDrawSprite = Spr("card_bad");
		miniGame.BackSprite = Spr("card_back");
		Btn(miniGamePanel, "CloseBtn", "FERMER", miniGame.Close);
		// ToHide gets the story board and the menu button.
		miniGame.ToHide = new GameObject[] { gui, menuBtn };
		// Only the menu's badge is given to PastillePointer; the mini-game badge goes to
		// miniGame.Pastille instead.
		pastilles.pastille = new GameObject[] { menuPastille };

		GameObject wheelPanel = Panel(ui, "PanelWheel");
		Wheel wheel = wheelPanel.AddComponent<Wheel>();
		wheel.Roue = Go("Roue", wheelPanel);
		wheel.Roue.AddComponent<Image>();
		wheel.LaunchBtn = Btn(wheelPanel, "LaunchBtn", "ROUE_LANCER", wheel.Launch).gameObject;
		// LaunchedBtn and Chrono start hidden, while LaunchBtn and CloseBtn start visible.
		wheel.LaunchedBtn = Off(Btn(wheelPanel, "LaunchedBtn").gameObject);
		wheel.Chrono = Off(Txt(wheelPanel, "Chrono").gameObject);
		wheel.Chrono.AddComponent<Chrono>();
		wheel.CloseBtn = Btn(wheelPanel, "CloseBtn", "FERMER", wheel.Close).gameObject;
		Btn(menu, "WheelBtn", "ROUE", wheel.Open);

		GameObject chapterPopup = Panel(ui, "PanelChapitre");
		Txt(chapterPopup, "Title", "CHAPITRE");
		Btn(chapterPopup, "CloseBtn", "FERMER", chapters.Close);
		List(chapterPopup, "VLG");
		chapters.ChapitrePopup = chapterPopup;
		chapters.ConfirmTextPopup = confirmGO;
		// Two actions in order: fill the chapter list via Open, then slide the popup in.
		Btn(menu, "ChapterBtn", "CHANGER_CHAPITRE", chapters.Open, Slide(chapterPopup).PlayForward);

		// true sets the tween's backButtonRegister; only this panel and PanelParrain pass it.
		GameObject transfer = Panel(ui, "PanelTransfert", true);
		TransfertCompte account = transfer.AddComponent<TransfertCompte>();
		Txt(transfer, "Title", "VOTRE_CODE");
		account.MyCode = Txt(transfer, "Code");
		Btn(transfer, "EmailBtn", "ENVOYER_CODE_EMAIL", account.AutoEmail);
		Btn(transfer, "FusionBtn", account.Fusion);
		Btn(transfer, "CloseBtn", "FERMER", Slide(transfer).PlayReverse);

		GameObject languagePopup = Panel(ui, "PanelLanguage");
		Btn(languagePopup, "CloseBtn", "FERMER", language.Close);
		GameObject flag = Go("Flag", languagePopup);
		ChangeImageWithLanguage flagImage = flag.AddComponent<ChangeImageWithLanguage>();
		flagImage.img = flag.AddComponent<Image>();
		flagImage.lg = new string[] { "EN", "FR", "ES", "DE", "IT", "PT", "PL" };
		// sprite_lg is sized from lg, so the two arrays stay index-aligned: sprite_lg[i] is the
		// flag for lg[i], and there are seven of each.
		flagImage.sprite_lg = new Sprite[flagImage.lg.Length];
		for (int i = 0; i < flagImage.lg.Length; i++)
		{
			// code is a fresh variable on each pass, so every button passes its own code; the
			// second button passes "FR".
			string code = flagImage.lg[i];
			flagImage.sprite_lg[i] = Spr("flag_" + code);
			Btn(languagePopup, code, () => language.Change(code));
		}
		language.LanguagePopup = languagePopup;
		// This button slides in the transfer panel, which is why PanelTransfert is built before
		// the language popup.
		language.TransfertButton = Btn(languagePopup, "TransfertBtn", "TRANSFERT_COMPTE", Slide(transfer).PlayForward).gameObject;
		Btn(menu, "LanguageBtn", "LANGUE", language.Open);

		GameObject supportPopup = Panel(ui, "PanelSupport");
		Txt(supportPopup, "Title", "SUPPORT_TITLE");
		Btn(supportPopup, "CloseBtn", "FERMER", support.Close);
		GameObject supportGrid = List(supportPopup, "Grid");
		GameObject answer = Off(Go("PanelReponse", supportPopup));
		support.SupportPopup = supportPopup;
		support.SupportPopupGrid = supportGrid;
		support.PanelReponse = answer;
		support.Text_question = Txt(answer, "Question").gameObject;
		support.Text_reponse = Txt(answer, "Reponse").gameObject;
		support.SiCela = Txt(answer, "SiCela", "SUPPORT_SI_CELA").gameObject;
		support.BtnContactUs = Btn(answer, "ContactUsBtn", "CONTACTEZ_NOUS").gameObject;
		// ContactUs is added inside the same expression as the listener, so it exists before its
		// OnClick is bound.
		support.BtnContactUs.GetComponent<Button>().onClick.AddListener(support.BtnContactUs.AddComponent<ContactUs>().OnClick);
		// Bank access from support reuses energie.PopupBanque, as the energy button and the menu's
		// BankBtn do.
		support.BtnBanque = Btn(answer, "BanqueBtn", "BANQUE", energie.PopupBanque).gameObject;
		support.BtnFBPage = Btn(answer, "FBPageBtn").gameObject;
		OpenUrlBtn fbPage = support.BtnFBPage.AddComponent<OpenUrlBtn>();
		fbPage.url = "https://www.facebook.com/";
		fbPage.url_fr = "https://fr-fr.facebook.com/";
		support.BtnFBPage.GetComponent<Button>().onClick.AddListener(fbPage.Open);
		support.BtnFBLiaison = Btn(answer, "FBLiaisonBtn", "FB_CONNECT").gameObject;
		FBConnectBtn fbLink = support.BtnFBLiaison.AddComponent<FBConnectBtn>();
		fbLink.LinkAccount = true;
		// LinkAccount is set true here and on the FB popup's button, but not on the menu's FBBtn.
		support.BtnFBLiaison.GetComponent<Button>().onClick.AddListener(fbLink.Toggle);
		Btn(answer, "CloseBtn", "FERMER", support.CloseReponse);
		Btn(menu, "SupportBtn", "SUPPORT", support.Open);

		GameObject sponsor = Panel(ui, "PanelParrain", true);
		Txt(sponsor, "Title", "CODE_PARRAIN");
		GameObject sponsorField = Go("InputField", sponsor);
		sponsorField.AddComponent<Image>();
		sponsorField.AddComponent<InputField>().textComponent = Txt(sponsorField, "Text");
		GameObject saved = Off(Txt(sponsor, "Saved", "CODE_ENREGISTRE").gameObject);
		Desactivate savedToast = saved.AddComponent<Desactivate>();
		Button sendSponsor = Btn(sponsor, "SaveBtn", "ENVOYER");
		// Three listeners in order: save the code, show the Saved text, then call
		// DesactivateAfter(3) on it.
		sendSponsor.onClick.AddListener(sendSponsor.gameObject.AddComponent<SaveParrainBtn>().OnClick);
		sendSponsor.onClick.AddListener(() => saved.SetActive(true));
		sendSponsor.onClick.AddListener(() => savedToast.DesactivateAfter(3));
		Btn(sponsor, "CloseBtn", "FERMER", Slide(sponsor).PlayReverse);
		Btn(menu, "SponsorBtn", "PARRAINAGE", Slide(sponsor).PlayForward);

		GameObject invitePopup = Panel(ui, "PanelInvite");
		invite.InvitePopup = invitePopup;
		Btn(invitePopup, "InviteFbBtn", "INVITER_AMIS", invite.LaunchInvitFb);
		Btn(invitePopup, "AppInviteBtn", fb.AppInviteTest);
		Btn(invitePopup, "CloseBtn", "FERMER", invite.Close);
		Btn(menu, "InviteBtn", "INVITER_AMIS", invite.Open);

		Btn(menu, "BankBtn", "BANQUE", energie.PopupBanque);
		Btn(menu, "ScreenshotBtn", "PARTAGER", () => screenshot.Execute("")).gameObject.AddComponent<ScreenshotHideOnAndroid6>();
		Button soundBtn = Btn(menu, "SoundBtn", "SON");
		SoundMute mute = soundBtn.gameObject.AddComponent<SoundMute>();
		mute.sound_on = Spr("sound_on");
		mute.sound_off = Spr("sound_off");
		soundBtn.onClick.AddListener(mute.ToggleSound);
		Button vibrationBtn = Btn(menu, "VibrationBtn", "VIBRATION");
		VibrationMute vibration = vibrationBtn.gameObject.AddComponent<VibrationMute>();
		vibration.sound_on = Spr("vibration_on");
		vibration.sound_off = Spr("vibration_off");
		vibrationBtn.onClick.AddListener(vibration.ToggleVibration);
		Btn(menu, "TextBoxBtn", textBox.Toggle);
		Button fbBtn = Btn(menu, "FBBtn", "FB_CONNECT");
		fbBtn.onClick.AddListener(fbBtn.gameObject.AddComponent<FBConnectBtn>().Toggle);
		Button gpgsBtn = Btn(menu, "GPGSBtn", "CONNECT");
		MyGPGSBtn gpgs = gpgsBtn.gameObject.AddComponent<MyGPGSBtn>();
		gpgsBtn.onClick.AddListener(gpgs.Toggle);
		// The achievements button is handed to the GPGS button script as listBtn.
		gpgs.listBtn = Btn(menu, "AchievementsBtn", "SUCCES", gpgs.ShowAchievementsList).gameObject;
		Button moreGames = Btn(menu, "MoreGamesBtn", "PLUS_DE_JEUX");
		moreGames.gameObject.AddComponent<HideIfAmazon>();
		OpenAppStore store = moreGames.gameObject.AddComponent<OpenAppStore>();
		store.ConfirmTextPopup = confirmGO;
		// The store opens through ConfirmBeforeOpen, which uses the shared confirm popup set just
		// above.
		moreGames.onClick.AddListener(store.ConfirmBeforeOpen);
		Button website = Btn(menu, "WebsiteBtn");
		MoreAppsBtn site = website.gameObject.AddComponent<MoreAppsBtn>();
		site.url = "https://www.example.com/";
		website.onClick.AddListener(site.Open);
		List<GameObject> menuButtons = new List<GameObject>();
		// Iterating a Transform walks only its direct children; those with a Button, in creation
		// order, become ColorButton.Buttons. This has to run after the last menu button is added,
		// and Logo gets no Button here.
		foreach (Transform t in menu.transform) if (t.GetComponent<Button>() != null) menuButtons.Add(t.gameObject);
		menu.AddComponent<ColorButton>().Buttons = menuButtons.ToArray();

		// Popups the story, the server or the energy open.
		GameObject fbPopup = Panel(ui, "PanelFBConnect");
		FBConnectPopup fbConnectPopup = fbPopup.AddComponent<FBConnectPopup>();
		GameObject fbBox = Go("container", fbPopup);
		Txt(fbBox, "Text", "FB_POPUP_TEXTE");
		Button fbConnect = Btn(fbBox, "FBConnect", "FB_CONNECT");
		FBConnectBtn fbPopupLink = fbConnect.gameObject.AddComponent<FBConnectBtn>();
		fbPopupLink.LinkAccount = true;
		// This is the third FBConnectBtn; each has its own instance bound to its own button.
		fbConnect.onClick.AddListener(fbPopupLink.Toggle);
		Btn(fbPopup, "CloseBtn", "FERMER", fbConnectPopup.Close);

		GameObject actuPanel = Panel(ui, "PanelActu");
		Txt(Go("container", actuPanel), "Text");
		Btn(actuPanel, "CloseBtn", "FERMER", actu.Close);
		actu.ActuPanel = actuPanel;

		GameObject raterPopup = Panel(ui, "PanelRater");
		Txt(raterPopup, "Title", "RATER_QUESTION");
		Btn(raterPopup, "RateBtn", "NOTER_JEU", rater.OpenRater);
		Btn(raterPopup, "MailBtn", "ECRIRE_AVIS", rater.OpenMailer);
		Btn(raterPopup, "CloseBtn", "PLUS_TARD", rater.Close);
		rater.RaterPopup = raterPopup;

		GameObject moreAppsPanel = Panel(ui, "PanelMoreAppsPopup");
		moreAppsPopup.MoreAppsPopupGO = moreAppsPanel;
		// The popup's image is itself a button that calls openOtherGame.
		moreAppsPopup.MoreAppsPopupImg = Btn(moreAppsPanel, "Image", moreAppsPopup.openOtherGame).gameObject;
		Btn(moreAppsPanel, "CloseBtn", "FERMER", moreAppsPopup.Close);

		GameObject earlyBirdPopup = Panel(ui, "PanelEarlyBirdPopup");
		Earlybird earlyBird = earlyBirdPopup.AddComponent<Earlybird>();
		Txt(earlyBirdPopup, "Title", "OFFRE_SPECIALE");
		GameObject earlyBirdBox = Go("container", earlyBirdPopup);
		Off(Txt(earlyBirdBox, "EnProfiter", "EN_PROFITER").gameObject);
		earlyBird.Display1 = Txt(earlyBirdBox, "Timer").gameObject;
		earlyBird.EarlyBirdBtn = earlyBirdBtn;
		// The early-bird pack passes palier -1, while the bank packs below pass 1 to 5.
		Pack(earlyBirdBox, "BoutonPrix", "earlybird", -1);
		Btn(earlyBirdPopup, "CloseBtn", "FERMER", earlyBird.Close);
		// The early-bird button, hidden since it was made, gets its action only now that earlyBird
		// exists.
		earlyBirdBtn.GetComponent<Button>().onClick.AddListener(earlyBird.Toggle);

		GameObject bankPopup = Panel(ui, "PanelBankPopup");
		BanquePopup bank = bankPopup.AddComponent<BanquePopup>();
		Txt(bankPopup, "Title", "BANQUE");
		GameObject bankBox = Go("container", bankPopup);
		GameObject[] packs = new GameObject[5];
		// Packs 1..5 get the ids "inapp1".."inapp5" and a palier equal to their number; packs[i -
		// 1] keeps the array zero-based, so Pack1 is packs[0].
		for (int i = 1; i <= 5; i++) packs[i - 1] = Pack(bankBox, "Pack" + i, "inapp" + i, i);
		// Only Pack1 is listed in HideIfFreeOne.
		bank.HideIfFreeOne = new GameObject[] { packs[0] };
		Button freeOne = Btn(bankBox, "FreeOne", "OFFRE_GRATUITE");
		freeOne.onClick.AddListener(freeOne.gameObject.AddComponent<freeBuy>().OnClick);
		bank.freeOneGO = Off(freeOne.gameObject);
		// Close is private: the close button reaches it by message, as the back key does through BackButton.
		Btn(bankPopup, "CloseBtn", "FERMER", () => bankPopup.SendMessage("Close"));

		// energie gets its button and popups only here, after the bank and early-bird popups
		// exist.
		energie.EnergieBtn = energieBtn.gameObject;
		energie.AlertTextPopup = alertGO;
		energie.BanquePopup = bankPopup;
		energie.EarlyBirdPopup = earlyBirdPopup;
		energie.Loader = loader;

		GameObject gainPopup = Panel(ui, "PanelGainImage");
		Txt(gainPopup, "Title", "IMAGE_GAGNEE");
		GameObject gainImage = Go("Image", gainPopup);
		gainImage.AddComponent<Image>();
		gainImage.AddComponent<ImageFill>();
		// Sharing from the gain popup uses ExecuteNoViralPic, unlike the menu's screenshot button,
		// which uses Execute.
		Btn(gainPopup, "ShareBtn", "PARTAGER", () => screenshot.ExecuteNoViralPic(""));
		Btn(gainPopup, "CloseBtn", "FERMER", Slide(gainPopup).PlayReverse);

		GameObject secretPopup = Panel(ui, "PanelSecretStory");
		Txt(secretPopup, "Title", "LA_SCENE_SECRETE");
		Button secretBuy = Btn(secretPopup, "SecretStoryButton");
		SecretStoryBtn secret = secretBuy.gameObject.AddComponent<SecretStoryBtn>();
		// This is the only product id prefixed with config.inAppRoot; the other buyers here use
		// bare ids such as "longstory1" and "inapp1".
		secret.productId = config.inAppRoot + "secretstory1";
		secretBuy.onClick.AddListener(secret.OnClick);
		Btn(secretPopup, "CloseBtn", "FERMER", Slide(secretPopup).PlayReverse);

		GameObject longExpliPopup = Panel(ui, "PanelLongStoryExpli");
		LongStoryExpli longExpli = longExpliPopup.AddComponent<LongStoryExpli>();
		longExpli.expliGO = Txt(longExpliPopup, "Expli", "HISTOIRE_LONGUE_EXPLI_1").gameObject;
		Btn(longExpliPopup, "NextBtn", "SUIVANT", longExpli.OnClick);
		Btn(longExpliPopup, "CloseBtn", "FERMER", longExpli.Close);
		GameObject longPopup = Panel(ui, "PanelLongStory");
		LongStory longStory = longPopup.AddComponent<LongStory>();
		// The two long-story popups point at each other: longStory.ExpliGO is the explanation
		// popup and longExpli.expliConfirm is the long-story popup, so both must exist before
		// either field is set.
		longStory.ExpliGO = longExpliPopup;
		longStory.productId = "longstory1";
		longExpli.expliConfirm = longPopup;
		Txt(longPopup, "Expli");
		Btn(longPopup, "SecretStoryButton", "HISTOIRE_LONGUE_GO_HISTOIRE_SECRETE", longStory.ClickOnEtapeSecrete);
		Btn(longPopup, "NormalBtn", "HISTOIRE_NORMALE", longStory.LetsGoEtapeNormale);
		Btn(longPopup, "CloseBtn", "FERMER", longStory.Close);
		// The long-story button opens the explanation popup first, not the long-story popup.
		longStoryBtn.GetComponent<Button>().onClick.AddListener(longExpli.Open);

		// The prefabs the scripts instantiate.
		GameObject albumItem = Go("AlbumItem", prefabs);
		GameObject itemImage = Go("Image", albumItem);
		itemImage.AddComponent<Image>();
		// ClickToZoom sits on the Image, and its Click is bound to the Loupe child button.
		Btn(itemImage, "Loupe", itemImage.AddComponent<ClickToZoom>().Click);
		Txt(albumItem, "Title");
		Txt(albumItem, "Desc");
		Btn(albumItem, "ShareBtn", "PARTAGER", () => screenshot.ExecuteNoViralPic(""));
		album.prefabItemAlbum = albumItem;
		GameObject albumViral = Go("AlbumViral", prefabs);
		GameObject viralField = Go("InputField", albumViral);
		viralField.AddComponent<Image>();
		viralField.AddComponent<InputField>().textComponent = Txt(viralField, "Text");
		Button viralSend = Btn(albumViral, "Button", "ENVOYER");
		// The album viral prefab has the same kind of save-code button as the sponsor panel, but
		// without the Saved text.
		viralSend.onClick.AddListener(viralSend.gameObject.AddComponent<SaveParrainBtn>().OnClick);
		Btn(albumViral, "ShareBtn", "PARTAGER", () => screenshot.Execute(""));
		album.prefabAlbumViral = albumViral;

		GameObject chapterBtn = Go("ChapitreBtn", prefabs);
		chapterBtn.AddComponent<Image>();
		// ChangeChapitreBtn is added inside the same expression as the listener, so it exists
		// before OnClick is bound.
		chapterBtn.AddComponent<Button>().onClick.AddListener(chapterBtn.AddComponent<ChangeChapitreBtn>().OnClick);
		Txt(chapterBtn, "Text");
		chapters.prefabChoixChapitreBtn = chapterBtn;

		GameObject question = Go("Question", prefabs);
		Txt(question, "Question");
		// SupportViewReponse is added to the question root and bound to its child button.
		Btn(question, "Btn", question.AddComponent<SupportViewReponse>().OnClick);
		support.prefabChoixQuestion = question;

		// The story's inspector fields.
		story.MainCamera = cam;
		// The story's fields are set last, once every object they point to has been built.
		story.Backgrounds = backgrounds;
		story.Foregrounds = foregrounds;
		story.Characters = characters;
		// The sounds are looked up by the names used when they were created; a key not in that
		// list would throw KeyNotFoundException.
		story.GOSound1 = sound["Sound1"];
		story.GOSound1b = sound["Sound1b"];
		story.GOSound2 = sound["Sound2"];
		story.GOSound3 = sound["Sound3"];
		story.GOSound4 = sound["Sound4"];
		story.GainImagePopup = gainPopup;
		story.InterfaceGUI = gui;
		story.PopupSecretGO = secretPopup;
		story.PopupLongueGO = longExpliPopup;
		story.PopupLongueConfirmGO = longPopup;
		story.PopupNewChapitre = newChapter;
		story.BtnPopupLongStoryGO = longStoryBtn;
		story.EnergieScript = energie;
		story.AlertTextPopup = alertGO;
		// cutSceneHideGO, screenshot.ToHide and auto.ToHide each get their own array, even where
		// the contents overlap.
		story.cutSceneHideGO = new GameObject[] { menuBtn, energieBtn.gameObject };
		screenshot.ToHide = new GameObject[] { gui, energieBtn.gameObject, menuBtn, menu };
		// auto is null unless --autoplay was on, so its ToHide is set only then.
		if (auto != null) auto.ToHide = new GameObject[] { menuBtn, energieBtn.gameObject };
	}

	/// A bank pack: the button buys the product; its price, energy and bonus show below it.
	static GameObject Pack(GameObject parent, string name, string productId, int palier)
	{
		// The button is created with no actions so buyOnclick can be added first and then bound.
		Button b = Btn(parent, name);
		buyOnclick buy = b.gameObject.AddComponent<buyOnclick>();
		buy.productId = productId;
		b.onClick.AddListener(buy.OnClick);
		GameObject content = Go("Content", b.gameObject);
		Txt(content, "Price").gameObject.AddComponent<DisplayInAppPrice>();
		// The Energie and Bonus texts share the pack's palier; only the bonus also gets the
		// product id.
		Txt(content, "Energie").gameObject.AddComponent<DisplayInAppEnergie>().palier = palier;
		DisplayInAppEnergieBonus bonus = Txt(content, "Bonus").gameObject.AddComponent<DisplayInAppEnergieBonus>();
		bonus.palier = palier;
		bonus.productId = productId;
		return b.gameObject;
	}

	// ---- the demo screens of the plugins ----

	static void BuildGameCenter()
	{
		Go("OSXGameCenterExample").AddComponent<OSXGameCenterExample>();
		// The back button is created only when FindObjectOfType finds none; both plugin demo
		// scenes run the same check.
		if (Object.FindObjectOfType<OSXNativePreviewBackButton>() == null) OSXNativePreviewBackButton.Create();
	}

	static void BuildMarket()
	{
		Go("OSXMarketExample").AddComponent<OSXMarketExample>();
		if (Object.FindObjectOfType<OSXNativePreviewBackButton>() == null) OSXNativePreviewBackButton.Create();
	}

	static void BuildObb()
	{
		Go("MyOBB").AddComponent<MyOBB>();
	}
}
