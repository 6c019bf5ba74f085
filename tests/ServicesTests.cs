/*
 * Drives the game through Play runs to check each outside service it uses, such as Facebook, Play
 * Games, ads, analytics, push tags, expansion files and the OSX plugins. Each service is checked
 * by what it prints or what the screen shows, and the later tests call single rules on the
 * services' singletons directly. Time passes only through "wait" commands in simulated seconds,
 * and scene objects are tapped by their path. Printed drains the log, so each check sees only the
 * output since the previous call. Tests that change Device.Platform set it back to Android in a
 * finally block, so a failed assertion cannot leak the platform into later tests.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Text.RegularExpressions;
using UnityEngine;
using UnityEngine.UI;
using Xunit;

/// Services and device; then their rules.
public class ServicesTests
{
	/// <summary>
	/// Counts the literal occurrences of what; Escape stops the brackets in log tags such as
	/// "[facebook]" from being read as regex syntax.
	/// </summary>
	static int Count(string s, string what) { return Regex.Matches(s, Regex.Escape(what)).Count; }

	/// A run whose player stands on that screen of chapter 1.
	static Play At(int scene, int phrase)
	{
		return new Play(player: p => { p.Scene = scene; p.Phrase = phrase; });
	}

	[Fact]
	public void FacebookConnectsLinksFromThePopupSharesInvitesAndTracks()
	{
		// Tapping the text on this screen and waiting brings in the Facebook connect panel, which
		// is where the linking flow starts.
		using (Play play = At(2, 4))
		{
			play.Do("wait 3", "tap UI/Interface/PnjTexte", "wait 4");
			Assert.Contains("panel UI/PanelFBConnect in", play.Screen);
			play.Do("tap UI/PanelFBConnect/container/FBConnect", "wait 1");
			// The connect button links the account: the server-side player now holds the id that
			// the login returned.
			Assert.Equal("fb-user-1", play.Player.FacebookId);
			Assert.Contains("panel UI/PanelFBConnect out", play.Screen);
			// The player is connected at this point, so the first tap on FBBtn logs out and the
			// label offers Connect; the second tap logs back in.
			play.Do("tap UI/MenuBtn", "wait 1", "tap UI/PanelMenu/FBBtn");
			Assert.Contains("FBBtn/Text: Connect Facebook", play.Screen);
			play.Do("tap UI/PanelMenu/FBBtn");
			Assert.Contains("FBBtn/Text: Disconnect Facebook", play.Screen);
			play.Do("tap UI/PanelMenu/InviteBtn", "wait 1", "tap UI/PanelInvite/AppInviteBtn");
			// The paying store is plugged in before the bank taps, so both packs are paid and
			// reach the Facebook purchase tracking.
			Unibill.Unibiller.Store = new PayingStore();
			play.Do("tap UI/EnergieBtn", "wait 1", "tap UI/PanelBankPopup/container/Pack2", "wait 1", "tap UI/PanelBankPopup/container/Pack3", "wait 1");
			string printed = play.Printed();
			Assert.Contains("[facebook] event fb_mobile_level_achieved {\"fb_level\":1}", printed);
			Assert.Contains("[facebook] app invite http://app.example/", printed);
			Assert.Contains("[facebook] event fb_mobile_initiated_checkout 3.493 {\"fb_currency\":\"EUR\"}", printed);
			// Two purchases are printed but FirstTimeSpender appears once, so only the first paid
			// purchase counts as a first-time spend.
			Assert.Equal(2, Count(printed, "[facebook] purchase "));
			Assert.Equal(1, Count(printed, "[facebook] event FirstTimeSpender"));
		}
	}

	[Fact]
	public void FacebookLoginAtStartSharesTheLink()
	{
		using (Play play = new Play())
		{
			// Play's constructor has no FacebookLogin option, so the engine is reset and Main is
			// loaded again with settings that ask for a login at start.
			Engine.Reset();
			Scenes.Register(new Settings { Server = Play.Server.Url, FacebookLogin = true });
			Engine.LoadScene("Main");
			Assert.Contains("[facebook] share link https://itunes.apple.com/app/sample-app/idAPP_STORE_ID", play.Printed());
		}
	}

	[Fact]
	public void PlayGamesSignsInOncePostsStatsAndTheButtonTogglesTheList()
	{
		using (Play play = new Play())
		{
			play.Do("wait 5", "tap UI/MenuBtn", "wait 1");
			// Opening the menu after the start must not sign in a second time; the count proves
			// there was exactly one sign-in.
			Assert.Equal(1, Count(play.Printed(), "[games] signed in as gp-player-1"));
			// Posting the stats after sign-in fills the player's Churn on the server.
			Assert.NotEqual("", play.Player.Churn);
			Assert.Contains("GPGSBtn/Text: Sign out", play.Screen);
			play.Do("tap UI/PanelMenu/GPGSBtn");
			Assert.Contains("GPGSBtn/Text: Sign in", play.Screen);
			Assert.DoesNotContain("AchievementsBtn", play.Screen);
			// After the user signs out, switching the language and reopening the menu must not
			// sign in again on its own.
			play.Do("tap UI/PanelMenu/LanguageBtn", "wait 1", "tap UI/PanelLanguage/EN", "wait 5", "tap UI/MenuBtn", "wait 1");
			Assert.DoesNotContain("signed in", play.Printed());
			// Signing back in brings the achievements button back, and it lists the signed-in
			// player's achievements.
			play.Do("tap UI/PanelMenu/GPGSBtn", "tap UI/PanelMenu/AchievementsBtn");
			Assert.Contains("[games] achievements of gp-player-1", play.Printed());
		}
	}

	[Fact]
	public void InterstitialShowsOnThePlayTimer()
	{
		using (Play play = new Play())
		{
			// Nothing is shown in the first 149 s and exactly one ad appears in the next 2 s, so
			// the play timer fires once at about 150 s.
			play.Do("wait 149");
			Assert.DoesNotContain("[ad] interstitial", play.Printed());
			play.Do("wait 2");
			Assert.Equal(1, Count(play.Printed(), "[ad] interstitial"));
		}
	}

	[Fact]
	public void AnalyticsAndPushTagsArePrinted()
	{
		// The platform is set before the run starts, so the scene loads with iPhone behaviour;
		// finally puts Android back even when an assertion throws.
		Device.Platform = RuntimePlatform.IPhonePlayer;
		try
		{
			using (Play play = new Play())
			{
				play.Do("wait 5", "tap UI/Interface/PnjTexte", "tap UI/Interface/PnjTexte", "wait 2");
				string printed = play.Printed();
				Assert.Contains("[analytics] appsflyer tracking " + Config.GetInstance().Bundle, printed);
				Assert.Contains("[analytics] event Progress Cat=Progress", printed);
				Assert.Contains("[notification] push tags: lang=EN, chapter=1", printed);
			}
		}
		finally { Device.Platform = RuntimePlatform.Android; }
	}

	[Fact]
	public void ServerTimeIsAskedEveryTenSeconds()
	{
		using (Play play = new Play())
		{
			play.Do("wait 1");
			GetTimeStamp ts = GetTimeStamp.GetInstance();
			// Feeds a server time of 1 by hand. It stays 1 through the next 8 s and is replaced
			// after 10 s, which shows the time is asked only every ten seconds. GetServerTime then
			// hands back the last known time.
			GetTimeStamp.CallbackGetServerTime(new SortedDictionary<string, string> { { "time", "1" } });
			play.Do("wait 8");
			Assert.Equal(1, ts.GetLastServerTime());
			play.Do("wait 2");
			Assert.True(ts.GetLastServerTime() > 1);
			int got = 0;
			ts.StartCoroutine(ts.GetServerTime(t => got = t));
			play.Do("wait 1");
			Assert.Equal(ts.GetLastServerTime(), got);
		}
	}

	[Fact]
	public void VisualsWorkOverSimulatedTime()
	{
		using (Play play = new Play("accueil"))
		{
			play.Do("wait 1", "tap UI/PlayBtn", "wait 0.3");
			// The pixel-perfect camera sets its size to half the screen height divided by 100. For
			// example, a 1000-pixel-high screen gives 1000 / 200 = 5.
			Assert.Equal(Screen.height / 200f, Camera.main.orthographicSize); // PixelPerfect
			// The menu background scrolls left, and the loading spinner turns while Main loads.
			Assert.True(GameObject.Find("Background").transform.position.x < -1f);
			Assert.NotEqual(Quaternion.identity, GameObject.Find("UI/PopupLoading/Spinner").transform.localRotation);
		}
		using (Play play = At(1, 3))
		{
			play.Do("wait 3");
			Assert.Equal(4f, Camera.main.orthographicSize);
			// Two taps up and one down take the size from 4 to 4.5.
			play.Do("tap FPS/ScaleMoreBtn", "tap FPS/ScaleMoreBtn", "tap FPS/ScaleLessBtn");
			Assert.Equal(4.5f, Camera.main.orthographicSize);
			Assert.Contains("gui label: ", play.Screen);
			// TextBoxBtn swaps the text box sprite for its opaque version; the menu buttons take
			// the highlighted color from Config.
			play.Do("tap UI/MenuBtn", "wait 1", "tap UI/PanelMenu/TextBoxBtn");
			Assert.Equal("textbox_opaque", GameObject.Find("UI/Interface/PnjTexte").GetComponent<Image>().sprite.name);
			Assert.Equal(Config.GetInstance().HighlightedButtonColor, GameObject.Find("UI/PanelMenu/AlbumBtn").GetComponent<Button>().colors.highlightedColor);
			Assert.DoesNotContain("ScreenshotBtn", play.Screen);
			// Closing the menu animates the panel, so 0.25 s later it sits partway, strictly
			// between -1999 and -1 on y.
			play.Do("tap UI/MenuBtn", "wait 0.25");
			Assert.InRange(((RectTransform)GameObject.Find("UI/PanelMenu").transform).anchoredPosition.y, -1999f, -1f);
		}
		using (Play play = At(1, 8))
		{
			GameObject red = Config.GetInstance().timerRedScreen;
			// Waits in 0.1 s steps, up to 20 s, until the red screen turns on. Its alpha then
			// pulses: near 0 after 0.7 s and between 0.1 and 0.16 after a further 0.8 s.
			for (int i = 0; i < 200 && !red.activeInHierarchy; i++) play.Do("wait 0.1");
			play.Do("wait 0.7");
			Assert.InRange(red.GetComponent<Image>().color.a, 0f, 0.05f);
			play.Do("wait 0.8");
			Assert.InRange(red.GetComponent<Image>().color.a, 0.1f, 0.16f);
		}
	}

	[Fact]
	public void AutoplayClicksTheFirstChoiceOfEachBoard()
	{
		using (Play play = new Play(autoplay: true))
		{
			// With autoplay on, the menu stays hidden, and 20 s of first choices bring the player
			// to chapter 2 with influence 3.
			play.Do("wait 20");
			Assert.DoesNotContain("UI/MenuBtn", play.Screen);
			Assert.Equal(2, play.Player.Chapitre);
			Assert.Equal(3, play.Player.Influence);
		}
	}

	[Fact]
	public void ExpansionFilesScreenFollowsThePlatformAndTheMainObb()
	{
		using (Play play = new Play("obb"))
		{
			// Deleting the obb folder in finally means other runs start with no main obb file. The
			// label read afterwards still shows the file the fetch found.
			string obb = Path.Combine(Application.persistentDataPath, "obb");
			try
			{
				play.Do("wait 1");
				Assert.Contains("gui label: Main = ... NOT AVAILABLE", play.Screen);
				play.Do("gui Fetch OBBs", "wait 2");
				Assert.Contains("[store] fetching the expansion files", play.Printed());
			}
			finally { Directory.Delete(obb, true); }
			Assert.Contains("gui label: Main = .../main.1.obb", play.Screen);
			Assert.DoesNotContain("Fetch OBBs", play.Screen);
		}
		// On OSX the expansion screen refuses to work and only shows its Android-only message.
		Device.Platform = RuntimePlatform.OSXPlayer;
		try
		{
			using (Play play = new Play("obb"))
			{
				play.Do("wait 1");
				Assert.Contains("gui label: Use GooglePlayDownloader only on Android device!", play.Screen);
			}
		}
		finally { Device.Platform = RuntimePlatform.Android; }
	}

	[Fact]
	public void OSXGameCenterAndMarketAnswerTheirButtonsAndBackReturns()
	{
		using (Play play = new Play("osx_gamecenter"))
		{
			// Each "dialog Ok" closes the plugin's alert so that the next GUI button can be
			// pressed.
			play.Do("wait 1", "dialog Ok", "gui Report Score LB2", "dialog Ok", "gui Get Score LB 2");
			Assert.Contains("alert Leader Board your.leaderbord2.id.here: Score: 201", play.Screen);
			play.Do("dialog Ok", "gui Send Challenge", "gui Send Challenge#2", "gui FriendsLoad examples", "wait 1");
			string printed = play.Printed();
			Assert.Contains("[games] challenge on your.leaderbord2.id.here", printed);
			Assert.Contains("[games] challenge on your.achievement.id1.here", printed);
			play.Do("gui Back", "wait 1");
			// After Back, the loaded level is osx_gamecenter again.
			Assert.Equal("osx_gamecenter", Application.loadedLevelName);
		}
		using (Play play = new Play("osx_market"))
		{
			// The store answers the buy with Failed and the restore with success; the verify shows
			// the status code the checks expect.
			play.Do("wait 1", "dialog Ok", "gui Perfrom Buy");
			Assert.Contains("state: Failed", play.Screen);
			play.Do("dialog Ok", "gui Restore Purshases");
			Assert.Contains("Restore Success", play.Screen);
			play.Do("dialog Ok", "gui Verifay Last Purshase");
			Assert.Contains("21002", play.Screen);
		}
	}

	// ---- rules ----

	[Fact]
	public void UnlockChapterReportsTheChaptersBeforeAndOnlyTheFirstMaySignIn()
	{
		// With no sign-in and no silent login, UnlockChapter(3) prints nothing. Once
		// SilentLoginMaybeAvailable is set, it signs in once and unlocks the achievements of
		// chapters 1 and 2, but not chapter 3's.
		using (Play play = new Play())
		{
			play.Do("wait 2", "tap UI/MenuBtn", "wait 1", "tap UI/PanelMenu/GPGSBtn");
			MyGPGS gpgs = MyGPGS.GetInstance();
			// Drains the start-up output so only what UnlockChapter prints is checked.
			play.Printed();
			gpgs.UnlockChapter(3);
			Assert.Equal("", play.Printed());
			gpgs.SilentLoginMaybeAvailable = true;
			gpgs.UnlockChapter(3);
			string printed = play.Printed();
			Assert.Equal(1, Count(printed, "signed in"));
			Assert.Equal(1, Count(printed, "CgkIkpjRnrMeEAIQAA 100% unlocked"));
			Assert.Contains("CgkIkpjRnrMeEAIQAQ 100% unlocked", printed);
			Assert.DoesNotContain("CgkIkpjRnrMeEAIQAg", printed);
		}
	}

	[Fact]
	public void TrackPurchaseSendsFractionalAmountsToTheCentAndWholeOnesAsCents()
	{
		using (Play play = new Play())
		{
			play.Do("wait 1");
			play.Printed();
			// 2.793 has a fraction, so it is sent to the cent as 2.79. 499 is whole, so it is read
			// as cents and sent as 4.99.
			MyGameAnalytics.TrackPurchase("inapp1", "EUR", 2.793f);
			MyGameAnalytics.TrackPurchase("inapp2", "EUR", 499f);
			string printed = play.Printed();
			Assert.Contains("[analytics] transaction inapp1 2.79 EUR", printed);
			Assert.Contains("[analytics] transaction inapp2 4.99 EUR", printed);
		}
	}

	[Fact]
	public void InterstitialWaitsForTheCoolDown()
	{
		using (Play play = new Play())
		{
			play.Do("wait 1");
			AdsManager ads = AdsManager.GetInstance();
			// The second call, right after the first, is swallowed. A call 119 s later is still
			// too early, and one at 121 s shows, so the cooldown ends between 119 and 121 s after
			// an ad.
			ads.showInterstitial();
			ads.showInterstitial();
			play.Do("wait 119");
			ads.showInterstitial();
			Assert.Equal(1, Count(play.Printed(), "[ad] interstitial"));
			play.Do("wait 2");
			ads.showInterstitial();
			Assert.Contains("[ad] interstitial", play.Printed());
		}
	}

	[Fact]
	public void CameraShakeThenRestoresSizeAndPosition()
	{
		using (Play play = new Play())
		{
			play.Do("wait 1");
			Camera cam = Camera.main;
			Vector3 rest = cam.transform.localPosition;
			float size = cam.orthographicSize;
			// Shake runs for 0.5 s. Midway the size is 0.9 times the original; 0.6 s after the
			// start, the position and size are back exactly.
			cam.gameObject.SendMessage("Shake", 0.5f);
			play.Do("wait 0.1");
			Assert.NotEqual(rest, cam.transform.localPosition);
			Assert.Equal(size * 0.9f, cam.orthographicSize, 3);
			play.Do("wait 0.5");
			Assert.Equal(rest, cam.transform.localPosition);
			Assert.Equal(size, cam.orthographicSize);
		}
	}

	[Fact]
	public void ParallaxFollowsTheTiltUpToItsBounds()
	{
		using (Play play = new Play())
		{
			Transform bg = GameObject.Find("Backgrounds").transform;
			// The backgrounds move opposite to the tilt on x only and stop within 0.01 of 0.8 on
			// either side; a y tilt leaves y at 0.
			play.Do("tilt 3 4", "wait 6");
			Assert.InRange(bg.position.x, -0.8f, -0.79f);
			Assert.Equal(0f, bg.position.y);
			play.Do("tilt -1 0", "wait 10");
			Assert.InRange(bg.position.x, 0.79f, 0.8f);
		}
	}

	[Fact]
	public void OSXSocialManagerHandsThePluginsResultToItsCallbacks()
	{
		using (Play play = new Play("obb"))
		{
			OSX_Result twitter = null, mail = null;
			// The assertions follow the calls directly, so each result must reach its callback
			// before TwitterPost or SendMail returns.
			OSXSocialManager.instance.OnTwitterPostResult = r => twitter = r;
			OSXSocialManager.instance.OnMailResult = r => mail = r;
			OSXSocialManager.instance.TwitterPost("");
			Assert.True(twitter.IsFailed);
			OSXSocialManager.instance.SendMail("Hi", "", "friend@example.com");
			Assert.True(mail.IsSucceeded);
		}
	}
}
