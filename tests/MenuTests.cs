/*
 * Runs the menu's features end to end through Play and the in-process server, then calls the
 * components directly for the rules behind them. Menu starts the session and taps one menu button,
 * and On tells whether GameObject.Find finds a path. Call invokes a non-public instance method by
 * reflection. Friend registers a server player whose Parrain is this device's short id, so the
 * device counts as its sponsor. Tests that change the language or bundle set them back in finally
 * where they do, as Config and i18n instances are shared.
 */
using System.Collections.Generic;
using System.Reflection;
using UnityEngine;
using UnityEngine.UI;
using Xunit;

/// The menu's features through the Main scene and the server; then the rules they rest on.
public class MenuTests
{
	const string Grid = "UI/PanelAlbumPopup/ScrollView/Grid/";
	static string T(string key) { return i18n.GetInstance().getTranslation(key); }
	/// Starts the session, opens the menu and taps one of its buttons.
	static Play Menu(Play play, string button) { return play.Do("wait 5", "tap UI/MenuBtn", "wait 1", "tap UI/PanelMenu/" + button, "wait 1"); }
	static bool On(string path) { return GameObject.Find(path) != null; }
	/// <summary>
	/// Only non-public instance methods are searched, so a public or static name gives a null
	/// MethodInfo and the Invoke throws.
	/// </summary>
	static object Call(object o, string method, params object[] args) { return o.GetType().GetMethod(method, BindingFlags.Instance | BindingFlags.NonPublic).Invoke(o, args); }

	/// A player of the server whose sponsor is this device.
	static void Friend(string id)
	{
		// Added straight into the dictionary the server's Handle looks players up in, without a
		// request.
		Play.Server.Players[id] = new GameServer.Player { LongId = id, UserId = id, Parrain = UniqueId.GetUniqueIdShort() };
	}

	[Fact]
	public void AlbumListsTheImagesTheServerAndFriendsUnlockAndZooms()
	{
		using (Play play = new Play())
		{
			// friend1 is registered before the session starts. gain1 is added after loading, and
			// the album is closed and reopened before its captions are read.
			Friend("friend1");
			play.Do("wait 5");
			play.Player.Images.Add("gain1");
			play.Do("tap UI/MenuBtn", "wait 1", "tap UI/PanelMenu/AlbumBtn", "wait 1", "tap UI/PanelAlbumPopup/CloseBtn", "tap UI/PanelMenu/AlbumBtn", "wait 1");
			string screen = play.Screen;
			Assert.Contains("AlbumItem/Desc: " + T("AMIS_INVITE_DESC_OK"), screen);
			Assert.Contains("AlbumItem/Title: Obtained in chapter 0", screen);
			Assert.Contains("AlbumItem/Title: Hidden in chapter 1", screen);

			RectTransform zoom = (RectTransform)GameObject.Find("UI/PanelZoomImage").transform;
			// Two taps on the same magnifier leave the zoom panel at zero with viral-5_off.
			// Tapping the image and closing the album moves it back to (0, 1000).
			play.Do("tap " + Grid + "AlbumItem/Image/Loupe#2", "tap " + Grid + "AlbumItem/Image/Loupe#2");
			Assert.Equal(Vector2.zero, zoom.anchoredPosition);
			Assert.Equal("viral-5_off", GameObject.Find("UI/PanelZoomImage/ZoomImage").GetComponent<Image>().sprite.name);
			play.Do("tap UI/PanelZoomImage/ZoomImage", "tap UI/PanelAlbumPopup/CloseBtn");
			Assert.Equal(new Vector2(0, 1000), zoom.anchoredPosition);

			// Logo taps in bursts of three and two, each followed by 1.2 s, open the zoom on the
			// easteregg image.
			play.Do("tap UI/PanelMenu/Logo", "tap UI/PanelMenu/Logo", "tap UI/PanelMenu/Logo", "wait 1.2", "tap UI/PanelMenu/Logo", "tap UI/PanelMenu/Logo", "wait 1.2");
			Assert.Equal(Vector2.zero, zoom.anchoredPosition);
			Assert.Equal("easteregg", GameObject.Find("UI/PanelZoomImage/ZoomImage").GetComponent<Image>().sprite.name);
		}
	}

	[Fact]
	public void MiniGameWinsTakesAVideoAndSavesTheEnergyThenLosesAndIsPlayedOnceADay()
	{
		using (Play play = new Play())
		{
			Menu(play, "MiniGameBtn").Do("tap UI/PanelMiniGame/StartBtn", "wait 5");
			Assert.Contains("PanelMiniGame/Expli: " + T("MINIGAME_CHOOSE"), play.Screen);
			// Card1 wins, so the take-or-play-on dialog shows. After Play on, the test taps the
			// first card whose Slots entry is false and expects a loss.
			play.Do("tap UI/PanelMiniGame/Cards/Card1", "wait 1");
			Assert.Contains("[Take it|Play on]", play.Screen);
			play.Do("dialog Play on");
			MiniGame game = MiniGame.GetInstance();
			play.Do("tap UI/PanelMiniGame/Cards/Card" + System.Array.FindIndex(game.Slots, s => !s), "wait 1");
			Assert.Contains(T("MINIGAME_STEP_LOSE"), play.Screen);
			// A second game takes the first win. The video gives 50 energy to EnergieBonus and
			// clears the mini-game badge, and a later open says the game was already played today.
			play.Do("dialog OK", "tap UI/PanelMiniGame/StartBtn", "wait 5", "tap UI/PanelMiniGame/Cards/Card1", "wait 1", "dialog Take it", "wait 1");
			play.Printed();
			play.Do("dialog Yes", "wait 2");
			Assert.Contains("[ad] rewarded video", play.Printed());
			Assert.Contains("You won 50 energy!", play.Screen);
			Assert.Equal(50, play.Player.EnergieBonus);
			Assert.False(On("UI/PanelMenu/MiniGameBtn/Pastille"));
			play.Do("dialog OK", "tap UI/PanelMenu/MiniGameBtn", "wait 1");
			Assert.Contains(T("ERROR_MINIGAME_DEJA_JOUE"), play.Screen);
		}
	}

	[Fact]
	public void WheelSpinsToTheServersGainAndReopens()
	{
		using (Play play = new Play())
		{
			Menu(play, "WheelBtn");
			// The chrono starts at 04:5x, a little under five minutes, and shows that again after
			// 60 s and a reopen.
			Assert.Contains("PanelWheel/Chrono: 04:5", play.Screen);
			play.Do("wait 60", "tap UI/PanelWheel/CloseBtn");
			Menu(play, "WheelBtn"); // a new game counts its own delay
			Assert.Contains("PanelWheel/Chrono: 04:5", play.Screen);
			// The gain is read from the server player before launching; the wheel must show that
			// amount and credit it to EnergieBonus, and its launch button shows again afterwards.
			int gain = play.Player.WheelGain;
			play.Do("tap UI/PanelWheel/LaunchBtn", "wait 7");
			Assert.Contains("You won " + gain + " energy!", play.Screen);
			Assert.Equal(gain, play.Player.EnergieBonus);
			play.Do("dialog OK", "wait 1");
			Assert.True(On("UI/PanelWheel/LaunchBtn"));
		}
	}

	[Fact]
	public void ChangeChapterRebootsAReachedOneAndRefusesALockedOne()
	{
		// Phrase 3, so the reboot's return to phrase 1 can be seen. ChapitreBtn#2 (Chapter 1) is
		// not reached and is refused; #1, the tutorial, is confirmed and restarts on its opening
		// line.
		using (Play play = new Play(player: p => p.Phrase = 3))
		{
			Menu(play, "ChapterBtn");
			Assert.Contains("ChapitreBtn/Text: Tutorial", play.Screen);
			Assert.Contains("ChapitreBtn/Text: Chapter 1", play.Screen);
			play.Do("tap UI/PanelChapitre/ScrollView/VLG/ChapitreBtn#2");
			Assert.Contains(T("CHAPITRE_ORDRE"), play.Screen);
			play.Do("dialog OK", "tap UI/PanelChapitre/ScrollView/VLG/ChapitreBtn#1", "dialog " + T("OUI"), "wait 5");
			Assert.Equal(1, play.Player.Phrase);
			Assert.Contains("PnjTexte/Text: Welcome to the academy.", play.Screen);
		}
	}

	[Fact]
	public void LanguageChangeReloadsInFrenchAndTransferShowsOnlyWithoutFacebook()
	{
		using (Play play = new Play())
		{
			try
			{
				Menu(play, "LanguageBtn");
				Assert.True(On("UI/PanelLanguage/TransfertBtn"));
				// Choosing FR reloads the game in French: the saved langue, the dialogue line, the
				// Close label and the flag. After the Facebook login, TransfertBtn is no longer
				// shown.
				play.Do("tap UI/PanelLanguage/FR", "wait 5");
				Assert.Equal("FR", MyPlayerPrefs.GetString("langue", ""));
				Assert.Contains("PnjTexte/Text: Bienvenue à l'académie.", play.Screen);
				Assert.Equal("Fermer", GameObject.Find("UI/PanelMenu/CloseBtn/Text").GetComponent<Text>().text);
				Assert.Equal("flag_FR", GameObject.Find("UI/PanelLanguage/Flag").GetComponent<Image>().sprite.name);
				play.Do("tap UI/MenuBtn", "wait 1", "tap UI/PanelMenu/FBBtn", "wait 1", "tap UI/PanelMenu/LanguageBtn", "wait 1");
				Assert.False(On("UI/PanelLanguage/TransfertBtn"));
			}
			finally { i18n.GetInstance().setLang("EN"); }
		}
	}

	[Fact]
	public void SupportListsTheFaqAndContactUsMailsTheDeviceAndProgress()
	{
		using (Play play = new Play())
		{
			Menu(play, "SupportBtn");
			Assert.Contains("Grid/Question/Question: Something else?", play.Screen);
			play.Do("tap UI/PanelSupport/ScrollView/Grid/Question/Btn#3", "tap UI/PanelSupport/PanelReponse/ContactUsBtn");
			Assert.Contains("PanelReponse/Reponse: Write to us.", play.Screen);
			string url = play.Printed();
			// The mail is URL-encoded (%20 for spaces) and carries the device id, bundle, OS,
			// device, H as 1/1/1 (the player's default chapter, scene and phrase) and the
			// language.
			Assert.Contains("[url] mailto:" + Config.GetInstance().supportEmail + "?subject=Support%20request", url);
			foreach (string part in new[] { "Id%20:%20" + SystemInfo.deviceUniqueIdentifier, "Bundle%20:%20net.isitlove.cartercorp.gabriel%20/%20", "OS%20:%20", "Device%20:%20", "H%20:%201/1/1", "Lang%20:%20EN" })
				Assert.Contains(part, url);
		}
		using (Play play = new Play())
		{
			try
			{
				// the server has no questions yet in Polish: the popup opens empty
				Menu(play, "LanguageBtn").Do("tap UI/PanelLanguage/PL", "wait 5", "tap UI/MenuBtn", "wait 1", "tap UI/PanelMenu/SupportBtn", "wait 1");
				Assert.Contains("panel UI/PanelSupport in", play.Screen);
				Assert.DoesNotContain("Grid/Question", play.Screen);
			}
			finally { i18n.GetInstance().setLang("EN"); }
		}
	}

	[Fact]
	public void SponsorCodeIsSentAndShownReadOnlyNextTime()
	{
		using (Play play = new Play())
		{
			Menu(play, "SponsorBtn").Do("type UI/PanelParrain/InputField " + UniqueId.GetUniqueIdShort(), "tap UI/PanelParrain/SaveBtn", "wait 1");
			Assert.Equal("", play.Player.Parrain); // one's own code is refused
		}
		using (Play play = new Play())
		{
			Friend("godfather");
			// The friend's code is the first seven hex characters of the MD5 of its id, from the
			// server's own helper. Once the code is saved, SaveBtn is gone, and the album's viral
			// field shows the code without its button.
			string code = GameServer.Server.Md5("godfather").Substring(0, 7);
			Menu(play, "SponsorBtn").Do("type UI/PanelParrain/InputField " + code, "tap UI/PanelParrain/SaveBtn", "wait 1");
			Assert.Equal(code, play.Player.Parrain);
			Assert.False(On("UI/PanelParrain/SaveBtn"));
			play.Do("tap UI/PanelParrain/CloseBtn", "tap UI/PanelMenu/AlbumBtn", "wait 1");
			Assert.Contains("AlbumViral/InputField/Text: " + code, play.Screen);
			Assert.False(On(Grid + "AlbumViral/Button"));
		}
	}

	[Fact]
	public void TransferShowsTheCodeEmailsItAndConfirmsTheFusion()
	{
		using (Play play = new Play())
		{
			Menu(play, "LanguageBtn").Do("tap UI/PanelLanguage/TransfertBtn", "wait 1", "tap UI/PanelTransfert/EmailBtn");
			// The transfer code is the device's unique identifier, and the mail puts it in the
			// body after an encoded newline, %0a.
			Assert.Contains("PanelTransfert/Code: " + SystemInfo.deviceUniqueIdentifier, play.Screen);
			Assert.Contains("[url] mailto:?subject=Otome1&body=(Otome1%20net.isitlove.cartercorp.gabriel)%0aYour%20code%20:%20" + SystemInfo.deviceUniqueIdentifier, play.Printed());
			play.Do("tap UI/PanelTransfert/FusionBtn");
			Assert.Contains(T("CONFIRM_FUSION_COMPTE"), play.Screen);
		}
	}

	// ---- the rules ----

	[Fact]
	public void ChapterTitlesCountFromTheTutorialAndSplitIntoSeasons()
	{
		using (new Play())
		{
			Config c = Config.GetInstance();
			// Numbers count from the tutorial, so 5 is Chapter 4. With ChapitreMax 20, 12 is
			// Season 1 Chapter 11 and 13 starts Season 2 at Chapter 1; under another bundle, 20
			// stays plain Chapter 19, and with ChapitreMax 30 its 27 is Season 2 Chapter 1.
			Assert.Equal("Tutorial", ChangeChapitre.ChapitreTitre(1));
			Assert.Equal("Chapter 4", ChangeChapitre.ChapitreTitre(5));
			c.ChapitreMax = 20;
			Assert.Equal("Season 1\nChapter 11", ChangeChapitre.ChapitreTitre(12));
			Assert.Equal("Season 2\nChapter 1", ChangeChapitre.ChapitreTitre(13));
			c.Bundle = "net.talritor.fallenroad";
			Assert.Equal("Chapter 19", ChangeChapitre.ChapitreTitre(20));
			c.ChapitreMax = 30;
			Assert.Equal("Season 2\nChapter 1", ChangeChapitre.ChapitreTitre(27));
		}
	}

	[Fact]
	public void AlbumCaptionsFollowLockObtainedFriendsAndSeasons()
	{
		using (Play play = new Play())
		{
			play.Do("wait 5");
			Album album = Album.GetInstance();
			HistoireGoogleFU h = HistoireGoogleFU.GetInstance();
			// Reflection sets the private map: a and b in chapter 3, c and d in chapter 14, with b
			// and d marked obtained. Chapter 3 reads as chapter 2, and 14 as chapter 2 (Season 2),
			// as 13 starts Season 2 in the test above.
			typeof(Album).GetField("ImagesDebloquables", BindingFlags.Instance | BindingFlags.NonPublic).SetValue(album, new Dictionary<string, int> { { "a", 3 }, { "b", 3 }, { "c", 14 }, { "d", 14 } });
			MyPlayerPrefs.SetInt("imagegain_b", 1);
			MyPlayerPrefs.SetInt("imagegain_d", 1);
			Call(album, "LoadImageGain_local");
			Assert.Equal("Hidden in chapter 2", h.hashImagesGainsCondition["a"]);
			Assert.Equal("Obtained in chapter 2", h.hashImagesGainsCondition["b"]);
			Assert.Equal("", h.hashImagesGainsConditionDesc["b"]);
			Assert.Equal("Hidden in chapter 2 (Season 2)", h.hashImagesGainsCondition["c"]);
			Assert.Equal("Play chapter 2 to find this image. (Season 2)", h.hashImagesGainsConditionDesc["c"]);
			Assert.Equal("Obtained in chapter 2 (Season 2)", h.hashImagesGainsCondition["d"]);

			// One friend unlocks viral-1 while viral-5 keeps the invite text. Five friends store
			// imagegain_viral-5 and switch it to the OK text.
			album.CallbackLoadNbFilleuls(new SortedDictionary<string, string> { { "nb", "1" } });
			Assert.Equal(1, h.hashImagesGains["viral-1"]);
			Assert.Equal(T("AMIS_INVITE_DESC"), h.hashImagesGainsConditionDesc["viral-5"]);
			album.CallbackLoadNbFilleuls(new SortedDictionary<string, string> { { "nb", "5" } });
			Assert.Equal(1, MyPlayerPrefs.GetInt("imagegain_viral-5", 0));
			Assert.Equal(T("AMIS_INVITE_DESC_OK"), h.hashImagesGainsConditionDesc["viral-5"]);
		}
	}

	[Fact]
	public void EachFaqActionShowsItsButtons()
	{
		using (Play play = new Play())
		{
			Menu(play, "SupportBtn");
			// Each entry lists, space-separated, the buttons OpenReponse(i) must show, and the
			// other buttons of the five must be hidden: i = 0 shows FBLiaisonBtn, ContactUsBtn and
			// SiCela, and i = 5 shows none.
			string[] shown = { "FBLiaisonBtn ContactUsBtn SiCela", "FBLiaisonBtn", "ContactUsBtn SiCela", "FBPageBtn", "BanqueBtn", "" };
			for (int i = 0; i < shown.Length; i++)
			{
				Support.GetInstance().OpenReponse(i);
				foreach (string part in new[] { "FBLiaisonBtn", "ContactUsBtn", "SiCela", "FBPageBtn", "BanqueBtn" })
					Assert.Equal(System.Array.IndexOf(shown[i].Split(' '), part) >= 0, On("UI/PanelSupport/PanelReponse/" + part));
			}
		}
	}

	[Fact]
	public void MiniGameRefusesACardBeforeTheTurnAndTheSameCardTwice()
	{
		using (Play play = new Play())
		{
			// Before Start a card tap only shows MINIGAME_EXPLI. After a winning Card1 and Play
			// on, tapping Card1 again opens no alert and keeps the choose text.
			Menu(play, "MiniGameBtn").Do("tap UI/PanelMiniGame/Cards/Card1", "wait 1");
			Assert.Contains("Expli: " + T("MINIGAME_EXPLI"), play.Screen);
			play.Do("tap UI/PanelMiniGame/StartBtn", "wait 5", "tap UI/PanelMiniGame/Cards/Card1", "wait 1", "dialog Play on");
			play.Do("tap UI/PanelMiniGame/Cards/Card1", "wait 1");
			Assert.False(NativeAlert.IsOpen);
			Assert.Contains("Expli: " + T("MINIGAME_CHOOSE"), play.Screen);
		}
	}

	[Fact]
	public void LanguageNamesAndCodesFallBackPerGame()
	{
		using (new Play())
		{
			i18n lang = i18n.GetInstance();
			try
			{
				// Names become codes: Polish gives PL and Japanese the fallback. The fallback also
				// depends on the bundle: PT falls to EN under one bundle, and German to FR under
				// another.
				lang.setLang("Polish");
				Assert.Equal("PL", lang.GetLangue());
				lang.setLang("Japanese");
				Assert.Equal(Config.LangFallBack, lang.GetLangue());
				Config.GetInstance().Bundle = "net.isitlove.blueswan";
				lang.setLang("PT");
				Assert.Equal("EN", lang.GetLangue());
				Config.GetInstance().Bundle = "net.isitlove.cartercorp.mark";
				lang.setLang("German");
				Assert.Equal("FR", lang.GetLangue());
			}
			finally
			{
				Config.GetInstance().Bundle = "net.isitlove.cartercorp.gabriel";
				lang.setLang("EN");
			}
		}
	}
}
