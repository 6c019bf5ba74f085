/*
 * Checks the side features around the story end to end through Play: the sound and vibration
 * toggles, the news popup, the rater, screenshots, the back key, badges, outbound links and friend
 * invites. Each test starts a Play, waits for the session, taps, types or presses keys through Do,
 * then reads play.Screen, the text from play.Printed(), player preferences or the server's Player.
 * Count counts the occurrences of a substring in printed output.
 */
using System.Collections.Generic;
using System.IO;
using UnityEngine;
using UnityEngine.UI;
using Xunit;

/// Sound and vibration, news, rater, screenshot, back key, badges, links, invite friends.
public class LinksTests
{
	/// <summary>
	/// Splitting on the part gives one more piece than there are matches: "x[share] y[share] "
	/// splits into 3 pieces, so the count is 2.
	/// </summary>
	static int Count(string s, string part) { return s.Split(part).Length - 1; }

	[Fact]
	public void SoundAndVibrationTogglesAreKeptAndHonoured()
	{
		using (Play play = new Play())
		{
			// Turning both off and then pausing and resuming checks that the mute outlasts an app
			// pause: AudioListener.pause stays true, the icon is sound_off and sound_mute is saved
			// as 1.
			play.Do("wait 5", "tap UI/MenuBtn", "wait 1", "tap UI/PanelMenu/SoundBtn", "tap UI/PanelMenu/VibrationBtn", "pause", "resume");
			Assert.True(AudioListener.pause);
			Assert.Equal("sound_off", GameObject.Find("UI/PanelMenu/SoundBtn").GetComponent<Image>().sprite.texture.name);
			Assert.Equal(1, MyPlayerPrefs.GetInt("sound_mute", 0));
			play.Printed();
			// With vibration off, FX.Vibrate prints nothing. After vibration is turned back on, it
			// prints [vibrate].
			FX.Vibrate();
			Assert.DoesNotContain("[vibrate]", play.Printed());
			play.Do("tap UI/PanelMenu/SoundBtn", "tap UI/PanelMenu/VibrationBtn");
			Assert.False(AudioListener.pause);
			FX.Vibrate();
			Assert.Contains("[vibrate]", play.Printed());
		}
	}

	[Fact]
	public void NewsShowsAtStartAndCloses()
	{
		using (Play play = new Play())
		{
			play.Do("wait 5");
			// The server's news shows once the session loads; closing it saves its id, 1, as
			// last_actu.
			Assert.Contains("panel UI/PanelActu in", play.Screen);
			Assert.Contains("text UI/PanelActu/container/Text: A new chapter is coming soon!", play.Screen);
			play.Do("tap UI/PanelActu/CloseBtn", "wait 1");
			Assert.Contains("panel UI/PanelActu out", play.Screen);
			Assert.Equal(1, MyPlayerPrefs.GetInt("last_actu", 0));
		}
	}

	[Fact]
	public void NewsShowsOncePerId()
	{
		using (Play play = new Play())
		{
			play.Do("wait 5", "tap UI/PanelActu/CloseBtn", "wait 1");
			// After closing, a reply with the same id 1 keeps the panel out; id 2 is newer and
			// shows its text.
			Actu.GetInstance().CallbackGetActu(new SortedDictionary<string, string> { { "actu_id", "1" }, { "actu_text", "again" } });
			play.Do("wait 1");
			Assert.Contains("panel UI/PanelActu out", play.Screen);
			Actu.GetInstance().CallbackGetActu(new SortedDictionary<string, string> { { "actu_id", "2" }, { "actu_text", "newer" } });
			play.Do("wait 1");
			Assert.Contains("text UI/PanelActu/container/Text: newer", play.Screen);
		}
	}

	[Fact]
	public void RaterOpensAfterThePlayTimeAndRatesOrMails()
	{
		// Chapter 2 with chapter 2 reached, past the tutorial; the next test stays in chapter 1
		// and expects no rater.
		using (Play play = new Play(player: p => { p.Chapitre = 2; p.Scene = 5; p.ChapitreReached = 2; }))
		{
			PlayerPrefs.SetString("rater", "0"); // a later session
			// A five-second play timer lets the rater open within the seven seconds waited.
			Object.FindObjectOfType<Rater>().playTimer = 5;
			play.Do("wait 7");
			Assert.Contains("panel UI/PanelRater in", play.Screen);
			play.Printed();
			play.Do("tap UI/PanelRater/RateBtn", "tap UI/PanelRater/MailBtn", "wait 1");
			string printed = play.Printed();
			Assert.Contains("[store] review page", printed);
			Assert.Contains("[url] mailto:", printed);
			Assert.Contains("panel UI/PanelRater out", play.Screen);
			// After rating, the rater key holds the current bundle version.
			Assert.Equal(CurrentBundleVersion.version, PlayerPrefs.GetString("rater"));
		}
	}

	[Fact]
	public void RaterDoesNotCountInTheTutorial()
	{
		using (Play play = new Play())
		{
			PlayerPrefs.SetString("rater", "0");
			Object.FindObjectOfType<Rater>().playTimer = 5;
			// The same timer and ten seconds of waiting, yet in chapter 1, the tutorial, the rater
			// stays closed.
			play.Do("wait 10");
			Assert.Equal(1, HistoireGoogleFU.GetInstance().chapitre);
			Assert.Contains("panel UI/PanelRater out", play.Screen);
		}
	}

	[Fact]
	public void ScreenshotHidesWritesSharesAndShowsAgain()
	{
		using (Play play = new Play())
		{
			play.Do("wait 5", "tap UI/MenuBtn", "wait 1");
			string png = Path.Combine(Application.persistentDataPath, "myImage.png");
			// The old image is deleted first, so File.Exists shows that this run wrote it.
			File.Delete(png);
			play.Printed();
			play.Do("tap UI/PanelGainImage/ShareBtn");
			// Right after the tap, before any wait, the menu button is gone while the capture
			// runs. Three seconds later it is back, a share is printed and nbScreenshot is 1.
			Assert.Null(GameObject.Find("UI/MenuBtn"));
			play.Do("wait 3");
			Assert.Contains("[share] ", play.Printed());
			Assert.True(File.Exists(png));
			Assert.NotNull(GameObject.Find("UI/MenuBtn"));
			Assert.Equal(1, MyPlayerPrefs.GetInt("nbScreenshot", 0));
		}
	}

	[Fact]
	public void ScreenshotDropsASecondCallWhileOneRuns()
	{
		using (Play play = new Play())
		{
			play.Do("wait 5");
			play.Printed();
			// Two calls in a row give one share. A third call after the first one finished gives
			// another single share, counted in output read after the previous check.
			Screenshot.GetInstance().Execute("");
			Screenshot.GetInstance().Execute("");
			play.Do("wait 3");
			Assert.Equal(1, Count(play.Printed(), "[share] "));
			Screenshot.GetInstance().Execute("");
			play.Do("wait 3");
			Assert.Equal(1, Count(play.Printed(), "[share] "));
		}
	}

	[Fact]
	public void BackKeyClosesTheLastPopupThenAsksToQuit()
	{
		using (Play play = new Play())
		{
			// At start the more-apps popup sits over the news. The first escape closes the popup,
			// the second closes the news and the third asks to quit; Yes prints [quit].
			play.Do("wait 5", "key escape", "wait 1");
			Assert.Contains("panel UI/PanelMoreAppsPopup out", play.Screen);
			Assert.Contains("panel UI/PanelActu in", play.Screen);
			play.Do("key escape", "wait 1", "key escape");
			Assert.Contains("panel UI/PanelActu out", play.Screen);
			Assert.Contains(i18n.GetInstance().getTranslation("QUITTER_JEU"), play.Screen);
			play.Printed();
			play.Do("dialog " + i18n.GetInstance().getTranslation("OUI"));
			Assert.Contains("[quit]", play.Printed());
		}
	}

	[Fact]
	public void BadgesComeFromTheRepliesAndClearOnTheServer()
	{
		using (Play play = new Play())
		{
			play.Do("wait 5");
			// After loading, the menu badge shows 2 and the mini-game badge inside the menu shows
			// 1. Opening the menu sets the server player's Pastille to 0.
			Assert.Contains("text UI/MenuBtn/Pastille/Text: 2", play.Screen);
			play.Do("tap UI/MenuBtn", "wait 1");
			Assert.Contains("text UI/PanelMenu/MiniGameBtn/Pastille/Text: 1", play.Screen);
			Assert.Equal(0, play.Player.Pastille);
		}
	}

	[Fact]
	public void MenuBadgeAddsTheMiniGameBadge()
	{
		using (Play play = new Play())
		{
			play.Do("wait 5");
			Pastille menu = PastillePointer.GetInstance().pastille[0].GetComponent<Pastille>();
			// The menu badge adds the mini-game's count to its own. With its own set to 0 it shows
			// the mini-game's 1, and after the mini-game badge is set to 0 and Refresh runs it is
			// hidden.
			menu.SetBadge(0);
			Assert.Contains("text UI/MenuBtn/Pastille/Text: 1", play.Screen);
			MiniGame.GetInstance().Pastille.GetComponent<Pastille>().SetBadge(0);
			menu.Refresh();
			Assert.DoesNotContain("UI/MenuBtn/Pastille", play.Screen);
		}
	}

	[Fact]
	public void MoreAppsIconSlidesInAndOpensTheOtherGame()
	{
		// The accueil scene slides in the more-apps panel within two seconds, with an icon 200
		// pixels wide; tapping the icon opens the other game's store page.
		using (Play play = new Play("accueil"))
		{
			play.Do("wait 2");
			Assert.Contains("panel UI/MoreAppsPanel in", play.Screen);
			Assert.Equal(200, GameObject.Find("UI/MoreAppsPanel/MoreAppsIcon").GetComponent<Image>().sprite.texture.width);
			play.Printed();
			play.Do("tap UI/MoreAppsPanel/MoreAppsIcon");
			Assert.Contains("[url] https://play.google.com/store/apps/details?id=com.example.othergame", play.Printed());
		}
	}

	[Fact]
	public void LinksOfTheMainScene()
	{
		using (Play play = new Play())
		{
			play.Do("wait 5");
			Assert.Contains("panel UI/PanelMoreAppsPopup in", play.Screen);
			play.Printed();
			// One chain opens the popup's game, closes the popup, confirms More games and opens
			// the website; the three URLs are then checked in one read.
			play.Do("tap UI/PanelMoreAppsPopup/Image", "tap UI/PanelMoreAppsPopup/CloseBtn", "tap UI/MenuBtn", "wait 1",
				"tap UI/PanelMenu/MoreGamesBtn", "dialog " + i18n.GetInstance().getTranslation("OUI"), "tap UI/PanelMenu/WebsiteBtn");
			string printed = play.Printed();
			Assert.Contains("[url] https://play.google.com/store/apps/details?id=com.example.othergame", printed);
			Assert.Contains("[url] https://play.google.com/store/apps/dev?id=", printed);
			Assert.Contains("[url] https://www.example.com/", printed);
			Assert.Contains("panel UI/PanelMoreAppsPopup out", play.Screen);
			OpenUrlBtn fbPage = GameObject.Find("UI/PanelSupport").transform.Find("PanelReponse/FBPageBtn").GetComponent<OpenUrlBtn>();
			try
			{
				// In French the page button opens the French Facebook site. The finally block sets
				// English back, since later tests share the i18n instance and compare English
				// texts.
				i18n.GetInstance().setLang("FR");
				fbPage.Open();
				Assert.Contains("[url] https://fr-fr.facebook.com/", play.Printed());
			}
			finally { i18n.GetInstance().setLang("EN"); }
		}
	}

	[Fact]
	public void InviteFriendsPopupSendsAnAppRequest()
	{
		using (Play play = new Play())
		{
			// Logging in through FBBtn and waiting two seconds comes before the invite popup,
			// which sends an app request and then closes.
			play.Do("wait 5", "tap UI/MenuBtn", "wait 1", "tap UI/PanelMenu/FBBtn", "wait 2", "tap UI/PanelMenu/InviteBtn", "wait 1");
			Assert.Contains("panel UI/PanelInvite in", play.Screen);
			play.Printed();
			play.Do("tap UI/PanelInvite/InviteFbBtn", "tap UI/PanelInvite/CloseBtn", "wait 1");
			Assert.Contains("[facebook] app request", play.Printed());
			Assert.Contains("panel UI/PanelInvite out", play.Screen);
		}
	}
}
