/*
 * Plays each screen type of the server's story from a player placed at a chosen chapter, scene and
 * phrase. Each test checks the screen, the server-side player and the printed log. The types
 * covered are dialogue, choice, name input, timed choice, cutscene with its QTE, viral, time wall,
 * chapter end and image gain. The tests expect one energy point to be spent per screen left and
 * none on a refused move. The rules half calls HistoireGoogleFU directly, and the Refused helper
 * taps Next against each block it checks.
 */
using System.Globalization;
using UnityEngine;
using UnityEngine.UI;
using Xunit;

/// Each screen type of the server's story, played through the Main scene; then the rules they rest on.
public class StoryTests
{
	/// <summary>
	/// Story is the HistoireGoogleFU singleton; T translates a key in the current language, so the
	/// checks follow whatever language i18n picked.
	/// </summary>
	static HistoireGoogleFU Story { get { return HistoireGoogleFU.GetInstance(); } }
	static string T(string key) { return i18n.GetInstance().getTranslation(key); }

	/// A run whose player is already at that screen of the server's story.
	static Play At(int chapitre, int scene, int phrase)
	{
		// ChapitreReached is set to the same chapter, so the player starts there having reached
		// nothing beyond it.
		return new Play(player: p => { p.Chapitre = chapitre; p.Scene = scene; p.Phrase = phrase; p.ChapitreReached = chapitre; });
	}

	[Fact]
	public void ADialogueTypesOutPlacesItsArtAndTheSecondTapSpendsEnergyAndGoesOn()
	{
		CultureInfo culture = CultureInfo.CurrentCulture;
		// With a comma as decimal separator, any parsing that follows the current culture would
		// misread story values such as 1.5. finally restores the culture for later tests.
		CultureInfo.CurrentCulture = new CultureInfo("de-DE"); // a phone whose decimal separator is a comma
		try
		{
			using (Play play = new Play())
			{
				// At 1.5 s the name shows but the text is still typing; the first tap completes it
				// and spends no energy.
				play.Do("wait 1.5");
				Assert.Contains("PnjName/Text: Alice", play.Screen);
				Assert.DoesNotContain("Welcome to the academy.", play.Screen);
				play.Do("tap UI/Interface/PnjTexte");
				Assert.Contains("PnjTexte/Text: Welcome to the academy.", play.Screen);
				Assert.Equal(150, play.Player.Energie);
				string printed = play.Printed();
				Assert.Contains("[sound] play theme on Sound1", printed);
				Assert.Contains("[vibrate]", printed);
				Assert.Equal("BG", GameObject.Find("Backgrounds").transform.GetChild(0).GetComponent<SpriteRenderer>().sortingLayerName);
				Transform alice = GameObject.Find("Characters").transform.GetChild(0);
				Assert.Equal("CH", alice.GetComponent<SpriteRenderer>().sortingLayerName);
				Assert.NotNull(alice.GetComponent<FX>());
				// the story's slide (time 1.5) ends where the character was placed; the camera stays where the scene put it
				play.Do("wait 1");
				Assert.Equal(new Vector3(0, -2.5f, -0.5f), alice.position);
				Assert.Equal(new Vector3(0, 0, -10), Camera.main.transform.position);

				// The second tap leaves the dialogue: energy goes 150 to 149 and phrase 2, an
				// input screen, opens.
				play.Do("tap UI/Interface/PnjTexte", "wait 1");
				Assert.Equal(149, play.Player.Energie);
				Assert.Equal(2, play.Player.Phrase);
				Assert.Contains("button UI/Interface/PnjInput/SubmitBtn", play.Screen);
			}
		}
		finally { CultureInfo.CurrentCulture = culture; }
	}

	[Fact]
	public void ChoiceBFollowsItsBranchShakesTheCameraAndSwapsTheBlurredBackground()
	{
		using (Play play = At(1, 1, 4))
		{
			play.Do("wait 2");
			Assert.Contains("PnjTexteChoix1/Text: A) Follow Alice.", play.Screen);
			Assert.Contains("PnjTexteChoix2/Text: B) Stay in the hall.", play.Screen);
			// Choice B jumps to phrase 7 instead of the next phrase. The camera shakes off x = 0,
			// and a blurred copy "BG 1 tmp" stands in for the background.
			play.Do("tap UI/Interface/PnjChoix/PnjTexteChoix2", "wait 0.2");
			Assert.Equal(7, play.Player.Phrase);
			Assert.NotEqual(0f, Camera.main.transform.position.x);
			Assert.NotNull(GameObject.Find("Backgrounds/BG 1 tmp"));
			play.Do("wait 3");
			Assert.Contains("PnjTexte/Text: Alice leaves without you.", play.Screen);
			Assert.Contains("[sound] play door on Sound2", play.Printed());
		}
	}

	[Fact]
	public void TheNameTypedIsSavedAndShownInPlaceOfFirstnameWithTheCameraMoved()
	{
		using (Play play = At(1, 1, 2))
		{
			// The name is typed with spaces around it and a "$"; the saved and shown value is
			// plain "Emma".
			play.Do("wait 2", "type UI/Interface/PnjInput/InputField  Emma$ ", "tap UI/Interface/PnjInput/SubmitBtn", "wait 3");
			Assert.Equal("Emma", MyPlayerPrefs.GetString("firstname", ""));
			Assert.Equal("Emma", play.Player.Tokens["firstname"]);
			Assert.Contains("PnjTexte/Text: Nice to meet you, Emma.", play.Screen);
			Assert.Equal(4f, Camera.main.orthographicSize);
			Assert.Equal(new Vector3(1, 0, 0), Camera.main.transform.position);
		}
	}

	[Fact]
	public void TheTimedChoiceTurnsRedInItsLastSecondsAndTakesTheTimeoutPhrase()
	{
		using (Play play = At(1, 1, 8))
		{
			// The timer bar shows at once; the red screen and heartbeat come in the last seconds,
			// and at the end the timeout phrase 13 takes over.
			play.Do("wait 2");
			Assert.True(Config.GetInstance().timerBar.activeInHierarchy);
			Assert.False(Config.GetInstance().timerRedScreen.activeInHierarchy);
			play.Do("wait 6");
			Assert.True(Config.GetInstance().timerRedScreen.activeInHierarchy);
			Assert.Contains("[sound] play coeur on Sound_ui", play.Printed());
			play.Do("wait 4");
			Assert.Equal(13, play.Player.Phrase);
			Assert.Contains("PnjTexte/Text: Too slow!", play.Screen);
		}
	}

	[Fact]
	public void ACutsceneHidesTheInterfaceAndItsTappedQTELeadsToTheQTEPhrase()
	{
		using (Play play = At(1, 1, 11))
		{
			// The cutscene hides the menu and text box and offers the QTE button. A tap on it
			// leads to phrase 12 and brings the interface back.
			play.Do("wait 2.5");
			Assert.DoesNotContain("UI/MenuBtn", play.Screen);
			Assert.DoesNotContain("UI/Interface/PnjTexte", play.Screen);
			Assert.Contains("button UI/QTEBtn", play.Screen);
			play.Do("tap UI/QTEBtn", "wait 6");
			Assert.Equal(12, play.Player.Phrase);
			Assert.Contains("button UI/MenuBtn", play.Screen);
			Assert.Contains("PnjTexte/Text: You stopped him!", play.Screen);
		}
	}

	[Fact]
	public void ACutsceneWhoseQTEIsMissedGoesOnOnceAndSpendsOneEnergy()
	{
		using (Play play = At(1, 1, 11))
		{
			// A missed QTE lets the cutscene run to the next scene and spends exactly one point,
			// 150 to 149.
			play.Do("wait 10");
			Assert.Equal(2, play.Player.Scene);
			Assert.Equal(149, play.Player.Energie);
		}
	}

	[Fact]
	public void ACutsceneOrAChoiceRefusedForLackOfEnergyGoesOnAsPlayedOnceEnergyComes()
	{
		// With 0 energy, the cutscene is refused. Once 20 bonus points arrive it goes on within 1
		// s, and the bonus drops to 19, so the bonus pays when base energy is 0. The choice case
		// works the same way after the refusal dialog is closed.
		using (Play play = new Play(energy: 0, player: p => p.Phrase = 11))
		{
			play.Do("wait 10");
			Assert.Contains(T("PAS_ASSEZ_ENERGIE"), play.Printed());
			play.Player.EnergieBonus = 20;
			play.Do("wait 1");
			Assert.Equal(2, play.Player.Scene);
			Assert.Equal(19, play.Player.EnergieBonus);
		}
		using (Play play = new Play(energy: 0, player: p => p.Phrase = 4))
		{
			play.Do("wait 2", "tap UI/Interface/PnjChoix/PnjTexteChoix2", "dialog OK");
			play.Player.EnergieBonus = 20;
			play.Do("tap UI/Interface/PnjChoix/PnjTexteChoix1", "wait 3");
			Assert.Contains("PnjTexte/Text: Alice smiles at you.", play.Screen);
		}
	}

	[Fact]
	public void TheViralScreenShowsItsTextAndTheTimeWallCountsFromTheServerTimeAtOnce()
	{
		using (Play play = At(1, 2, 1))
		{
			play.Do("wait 2");
			Assert.Contains("PnjViral/Text: Share the story with your friends!", play.Screen);
		}
		using (Play play = At(2, 5, 2))
		{
			// Progress shows 0 of 5 friends, the template's {X} and {Y} filled in.
			play.Do("wait 2"); // the wall shows before the first periodic ask of the server time
			Assert.Contains("PnjTime/Text: Come back a little later.", play.Screen);
			Assert.Contains("Progress: " + T("TIME_CONSUMING_FILLEUL").Replace("{X}", "0").Replace("{Y}", "5"), play.Screen);
			Text chrono = GameObject.Find("UI/Interface/PnjTime/WaitBtn/Chrono").GetComponent<Text>();
			string before = chrono.text;
			play.Do("wait 2");
			// After 2 s the countdown reads just under 20 hours, and the wait button stays
			// disabled while it runs.
			Assert.StartsWith("19:59:5", chrono.text);
			Assert.NotEqual(before, chrono.text);
			Assert.False(chrono.transform.parent.GetComponent<Button>().interactable);
			// Reaching five friends enables FilleulBtn by the next frame.
			Story.TimeConsumingNbFilleul = 5;
			play.Do("wait 0.1");
			Assert.True(GameObject.Find("UI/Interface/PnjTime/FilleulBtn").GetComponent<Button>().interactable);
			int end = Story.TimeConsumingTimeStamp;
			// The real clock moves on 1.1 s before Main reloads. An end time recomputed from the
			// server time would then differ, but the stored one must stay equal.
			System.Threading.Thread.Sleep(1100); // the server's clock moves on
			Application.LoadLevel("Main"); // the app started again: the wall's end is read back, not set anew
			play.Do("wait 3");
			Assert.Equal(end, Story.TimeConsumingTimeStamp);
		}
	}

	[Fact]
	public void TheEndOfAChapterFadesAndShowsTheNewChapterWithItsAchievementAndTracking()
	{
		using (Play play = At(1, 2, 4))
		{
			// The fade has started. A tap during it is ignored, so energy ends at 149, and chapter
			// 2 opens with its title and the Facebook panel.
			play.Do("wait 3", "tap UI/Interface/PnjTexte", "wait 1");
			Assert.True(Fader.Instance.alpha > 0);
			play.Do("tap UI/Interface/PnjTexte", "wait 3"); // a tap during the fade goes nowhere
			Assert.Equal(2, play.Player.Chapitre);
			Assert.Equal(149, play.Player.Energie);
			Assert.Contains("PopupNewChapitre/Text: " + ChangeChapitre.ChapitreTitre(2), play.Screen);
			Assert.Contains("panel UI/PanelFBConnect in", play.Screen);
			string printed = play.Printed();
			Assert.Contains("[games] achievement", printed);
			Assert.Contains("af_level_achieved af_level=2", printed);
			// The new chapter is also saved locally under "chapitre".
			Assert.Equal(2, MyPlayerPrefs.GetInt("chapitre", 0));
		}
	}

	[Fact]
	public void AnImageGainOpensThePopupFillsItsFrameAndUnlocksIt()
	{
		using (Play play = At(1, 1, 8))
		{
			// Choice 1 at phrase 8 wins image gain1. The popup's frame is still filling, and the
			// gain is recorded both in prefs and on the server player.
			play.Do("wait 2", "tap UI/Interface/PnjChoix/PnjTexteChoix1", "wait 1");
			Assert.Contains("panel UI/PanelGainImage in", play.Screen);
			Image image = GameObject.Find("UI/PanelGainImage/Image").GetComponent<Image>();
			Assert.Equal("gain1", image.sprite.texture.name);
			Assert.InRange(image.fillAmount, 0.01f, 0.99f);
			Assert.Equal(1, MyPlayerPrefs.GetInt("imagegain_gain1", 0));
			Assert.Contains("gain1", play.Player.Images);
		}
	}

	// ---- the rules ----

	[Fact]
	public void ScreenTypeAndCharacterPresenceFollowTheRowColumns()
	{
		using (Play play = new Play())
		{
			// Loads a small table over the story. A "var" column turns the cutscene row into input
			// but leaves the viral row viral, and the timer row comes back as dialogue.
			play.Do("wait 0.1");
			Story.H.LoadJSON("{\"HistoireDB\":[" +
				"{\"chapitre\":1,\"scene\":1,\"phrase\":1,\"type\":\"viral\",\"var\":\"$x\"}," +
				"{\"chapitre\":1,\"scene\":1,\"phrase\":2,\"type\":\"cutscene,5\",\"var\":\"$x\"}," +
				"{\"chapitre\":1,\"scene\":1,\"phrase\":3,\"type\":\"cutscene,5\"}," +
				"{\"chapitre\":1,\"scene\":1,\"phrase\":4,\"type\":\"timer,10,13\",\"pnj1img\":\"a\",\"pnj1translation\":\"horizontalout|16|3\"}," +
				"{\"chapitre\":1,\"scene\":1,\"phrase\":5,\"pnj1img\":\"a\",\"pnj1translation\":\"horizontalout|16|3\",\"pnj2img\":\"b\"}]}");
			Assert.Equal(new[] { "viral", "input", "cutscene", "dialogue" }, System.Array.ConvertAll(new[] { 1, 2, 3, 4 }, p => Story.EcranType(1, 1, p)));
			// Row 4's only character slides out, so no character counts as present; row 5 also has
			// pnj2, so one does. A null row gives false.
			Assert.False(Story.PersonnageSurCetEcran(Story.H.GetRow("PHRASE_1_1_4")));
			Assert.True(Story.PersonnageSurCetEcran(Story.H.GetRow("PHRASE_1_1_5")));
			Assert.False(Story.PersonnageSurCetEcran(null));
		}
	}

	[Fact]
	public void TokensSavedOnTheServerReplaceTheirNamesAndUnsetOnesVanish()
	{
		using (Play play = At(1, 1, 3))
		{
			play.Player.Tokens["firstname"] = "Emma";
			play.Do("wait 4");
			Assert.Contains("PnjTexte/Text: Nice to meet you, Emma.", play.Screen);
			// $firstname takes the saved value and $name, which has no value, becomes empty, while
			// $other is left as written; null in gives null out.
			Assert.Equal("Emma and  and $other", Story.ReplaceTokensInString("$firstname and $name and $other"));
			Assert.Null(Story.ReplaceTokensInString(null));
		}
	}

	[Fact]
	public void InfluenceAddsUpInTheChapterOfItsScreenAndCountsChaptersUpToTheCurrentOne()
	{
		using (Play play = At(1, 1, 4))
		{
			// Chapter 2's preset 5 is not counted by GetInfluence_local or GetInfluence: choice 1
			// adds 2 to chapter 1, the player's current chapter, so both give 2.
			MyPlayerPrefs.SetInt("influence_Otome-histoire1_chapitre_2", 5);
			play.Do("wait 2", "tap UI/Interface/PnjChoix/PnjTexteChoix1", "wait 1");
			Assert.Equal(6, play.Player.Phrase);
			Assert.Equal(2, MyPlayerPrefs.GetInt("influence_Otome-histoire1_chapitre_1", 0));
			Assert.Equal(2, Story.GetInfluence_local());
			Assert.Equal(2, Story.GetInfluence());
		}
	}

	[Fact]
	public void NextIsRefusedWhileOfflineOutOfDatePastTheLastChapterAndAtTheEndOfTheStory()
	{
		using (Play play = At(1, 2, 4))
		{
			play.Do("wait 3");
			Config config = Config.GetInstance();
			config.Connected = false;
			// Next is refused in turn for being offline, for an out-of-date version and for being
			// past ChapitreMax. At 2,5,3 it is refused because the story ends there.
			Refused(play, "CONNEXION_EN_COURS");
			config.Connected = true;
			config.VersionOK = false;
			Refused(play, "VERSION_OUT_OF_DATE");
			config.VersionOK = true;
			config.ChapitreMax = 1;
			Refused(play, "FIN_ACTUELLE_HISTOIRE");
		}
		using (Play play = At(2, 5, 3))
		{
			play.Do("wait 3");
			Refused(play, "FIN_ACTUELLE_HISTOIRE");
		}
	}

	static void Refused(Play play, string key)
	{
		// Records the phrase and energy, taps Next and expects the translated refusal. After
		// cancelling the dialog, neither the phrase nor the energy may have changed.
		int phrase = play.Player.Phrase, energie = play.Player.Energie;
		play.Printed();
		play.Do("tap UI/Interface/PnjTexte", "wait 1");
		Assert.Contains(T(key), play.Printed());
		play.Do("dialog cancel");
		Assert.Equal(phrase, play.Player.Phrase);
		Assert.Equal(energie, play.Player.Energie);
	}
}
