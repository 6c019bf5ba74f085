/*
 * Drives the game through Play, with the server's player record shaped before the first request,
 * and checks energy, the bank's packs, the free buy, the early bird offer and the long and secret
 * stories. The tests after the rules divider call components such as LongStory,
 * DisplayInAppEnergieBonus, Config and Earlybird directly to pin their rules down. Start builds
 * each session: a starting energy, an optional setup of the server's player, optionally
 * PayingStore so purchases succeed, then five seconds of waiting. LongStoryScreen builds on Start.
 * Assertions read play.Screen, the text from play.Printed() and the server's Player.
 */
using System;
using System.Collections.Generic;
using Unibill;
using Unibill.Impl;
using UnityEngine;
using UnityEngine.UI;
using Xunit;

/// Energy, bank and offers; then their rules.
public class BankTests
{
	/// The current language's text for a key. (The paying store that tests plug in is PayingStore, in Play.cs.)
	static string T(string key) { return i18n.GetInstance().getTranslation(key); }

	/// Starts Main with the server's player set up by the given action before the first request.
	static Play Start(int energy, Action<GameServer.Player> setup = null, bool paying = false)
	{
		// A null setup becomes an empty action, so Play always receives one.
		Play play = new Play(energy: energy, player: setup ?? (p => { }));
		// The store is swapped before the first wait, so every purchase the test makes goes
		// through PayingStore; tests without it expect the store's "failed" line.
		if (paying) Unibiller.Store = new PayingStore();
		// Five seconds lets the session load; each test then acts on the state it reached.
		play.Do("wait 5");
		return play;
	}

	[Fact]
	public void EnergyShowsAndAt100TheVideoOfTheDayGivesEnergy()
	{
		using (Play play = Start(100))
		{
			// With 100 of 150 energy the video-of-the-day offer shows. Accepting it prints a
			// rewarded video, and the server player's EnergieBonus becomes 20.
			Assert.Contains("ENERGY 100/150", play.Screen);
			Assert.Contains(T("VIDEO_DU_JOUR"), play.Screen);
			play.Do("dialog " + T("OUI"), "wait 1");
			Assert.Contains("[ad] rewarded video", play.Printed());
			Assert.Contains("You won 20 energy!", play.Screen);
			Assert.Equal(20, play.Player.EnergieBonus);
		}
	}

	[Fact]
	public void NoEnergyLeftAlertsThenOpensTheBank()
	{
		using (Play play = Start(0))
		{
			// At zero energy, tapping the dialogue text raises the not-enough-energy alert, and
			// its OK opens the bank popup.
			play.Do("tap UI/Interface/PnjTexte", "wait 1");
			Assert.Contains(T("PAS_ASSEZ_ENERGIE"), play.Screen);
			play.Do("dialog OK", "wait 1");
			Assert.Contains("panel UI/PanelBankPopup in", play.Screen);
		}
	}

	[Fact]
	public void BankShowsPacksBuysUnpaidAndShowsAnAdOnClose()
	{
		using (Play play = Start(150))
		{
			play.Do("tap UI/EnergieBtn", "wait 1");
			string screen = play.Screen;
			Assert.Contains("Pack2/Content/Price: 4,99 €", screen);
			Assert.Contains("Pack2/Content/Energie: Energy +150", screen);
			Assert.Contains("Pack2/Content/Bonus: +20%", screen);
			Assert.Contains("button UI/PanelBankPopup/container/FreeOne", screen);
			// Pack1 is absent while FreeOne is offered; FreeBuyGivesEnergyOnce shows Pack1 at 3,99
			// € once the free buy is gone.
			Assert.DoesNotContain("Pack1", screen);
			// Read once here so the next read holds only the purchase and the close.
			play.Printed();
			// With the default store the pack 2 purchase fails, so no bonus is credited, and
			// closing the bank shows an interstitial ad.
			play.Do("tap UI/PanelBankPopup/container/Pack2", "tap UI/PanelBankPopup/CloseBtn", "wait 1");
			string printed = play.Printed();
			Assert.Contains("[store] purchase of net.isitlove.cartercorp.gabriel.inapp2 failed", printed);
			Assert.Contains("[ad] interstitial", printed);
			Assert.Equal(0, play.Player.EnergieBonus);
		}
	}

	[Fact]
	public void PaidPackIsCheckedCreditedTrackedAndSkipsTheAd()
	{
		using (Play play = Start(150, paying: true))
		{
			// Pack 3 credits 300 to EnergieBonus, shows "+300 bonus" and logs a purchase event;
			// after this paid purchase, closing the bank shows no interstitial.
			play.Do("tap UI/EnergieBtn", "wait 1", "tap UI/PanelBankPopup/container/Pack3", "wait 1");
			Assert.Equal(300, play.Player.EnergieBonus);
			Assert.Contains("+300 bonus", play.Screen);
			Assert.Contains("[facebook] purchase ", play.Printed());
			play.Do("tap UI/PanelBankPopup/CloseBtn", "wait 1");
			Assert.DoesNotContain("[ad] interstitial", play.Printed());
		}
	}

	[Fact]
	public void PaidTimeWallSkipStaysAfterAReload()
	{
		// Chapter 2, scene 5, phrase 2 puts the player where the PnjTime buy and wait buttons
		// show. The skip is bought, the Main level reloads, and five seconds later WaitBtn must
		// still be interactable, so the bought skip has to outlast the reload.
		using (Play play = Start(150, p => { p.Chapitre = 2; p.Scene = 5; p.Phrase = 2; }, paying: true))
		{
			play.Do("tap UI/Interface/PnjTime/BuyBtn", "wait 1");
			Application.LoadLevel("Main");
			play.Do("wait 5");
			Assert.True(GameObject.Find("UI/Interface/PnjTime/WaitBtn").GetComponent<Button>().interactable);
		}
	}

	[Fact]
	public void FreeBuyGivesEnergyOnce()
	{
		using (Play play = Start(150))
		{
			// The first FreeOne tap shows the purchase message and credits 20. A second tap in the
			// same bank session gives the already-used message. After the bank is closed and
			// reopened, FreeOne is gone and Pack1 takes its place.
			play.Do("tap UI/EnergieBtn", "wait 1", "tap UI/PanelBankPopup/container/FreeOne", "wait 1");
			Assert.Contains(T("ACHAT_EFFECTUE"), play.Screen);
			Assert.Equal(20, play.Player.EnergieBonus);
			play.Do("dialog OK", "tap UI/PanelBankPopup/container/FreeOne", "wait 1");
			Assert.Contains(T("ACHAT_FREE_DEJA"), play.Screen);
			play.Do("dialog OK", "tap UI/PanelBankPopup/CloseBtn", "wait 1", "tap UI/EnergieBtn", "wait 1");
			Assert.DoesNotContain("FreeOne", play.Screen);
			Assert.Contains("Pack1/Content/Price: 3,99 €", play.Screen);
		}
	}

	[Fact]
	public void EarlyBirdStartsWhenEnergyRunsOutOpensInsteadOfTheBankAndHidesOnceBought()
	{
		// One energy with FreeBuyUsed already set: one tap spends the last energy, and within the
		// 21 seconds exactly one 24-hour promo notification is printed.
		using (Play play = Start(1, p => p.FreeBuyUsed = true, paying: true))
		{
			play.Do("tap UI/Interface/PnjTexte", "wait 21");
			// The regex accepts any notification number and delay, so only the count and the promo
			// text are checked.
			Assert.Single(System.Text.RegularExpressions.Regex.Matches(play.Printed(), @"\[notification\] #\d+ in \d+ s: " + T("PROMO_24H")));
			Assert.Contains("button UI/EarlyBirdBtn", play.Screen);
			// Submitting a name at the prompt and dismissing the alert that follows opens the
			// early bird popup, with more than a day left on its timer.
			play.Do("type UI/Interface/PnjInput/InputField Sam", "tap UI/Interface/PnjInput/SubmitBtn", "wait 1", "dialog OK", "wait 1");
			Assert.Contains("panel UI/PanelEarlyBirdPopup in", play.Screen);
			Assert.Contains("container/Timer: >1 " + T("JOUR_S"), play.Screen);
			// While the popup is open, the early bird button closes it. A second tap reopens it,
			// and BoutonPrix buys: PromoBought is set, the button is hidden and the popup closes.
			play.Do("tap UI/EarlyBirdBtn", "wait 1");
			Assert.Contains("panel UI/PanelEarlyBirdPopup out", play.Screen);
			play.Do("tap UI/EarlyBirdBtn", "wait 1", "tap UI/PanelEarlyBirdPopup/container/BoutonPrix", "wait 1");
			Assert.True(play.Player.PromoBought);
			Assert.DoesNotContain("EarlyBirdBtn", play.Screen);
			Assert.Contains("panel UI/PanelEarlyBirdPopup out", play.Screen);
		}
	}

	/// The server's player stands on the long story's screen 1/2/2 ("secret,4,wall,>=,3").
	static Play LongStoryScreen(int influence)
	{
		// Chapter 1, scene 2, phrase 2. The tests pass influence 0 and 3, so the >= 3 condition
		// fails for one and holds for the other.
		Play play = Start(150, p => { p.Scene = 2; p.Phrase = 2; p.Influence = influence; });
		// Two Next taps reach the explanation's third page, checked before the last tap.
		play.Do("tap UI/PanelLongStoryExpli/NextBtn", "tap UI/PanelLongStoryExpli/NextBtn");
		Assert.Contains(T("HISTOIRE_LONGUE_EXPLI_3"), play.Screen);
		play.Do("tap UI/PanelLongStoryExpli/NextBtn", "wait 1");
		return play;
	}

	[Fact]
	public void LongStoryWithoutInfluenceBuysThenTheWebPurchasePollOpensTheSecretScene()
	{
		using (Play play = LongStoryScreen(0))
		{
			// Without influence, the not-enough text shows and the store purchase fails. The test
			// then adds the screen's key 1_2_2 to the server's SecretPaid, as a web purchase
			// would. The 15 seconds give the poll time to see it and open the secret scene.
			Assert.Contains("PanelLongStory/Expli: " + T("HISTOIRE_LONGUE_PAS_ASSEZ_INFLUENCE"), play.Screen);
			play.Do("tap UI/PanelLongStory/SecretStoryButton", "wait 1");
			Assert.Contains("[store] purchase of net.isitlove.cartercorp.gabriel.longstory1 failed", play.Printed());
			play.Player.SecretPaid.Add("1_2_2");
			play.Do("wait 15");
			Assert.Contains("The secret garden, just for us.", play.Screen);
		}
	}

	[Fact]
	public void LongStoryNormalWayAfterTheConfirm()
	{
		using (Play play = LongStoryScreen(3))
		{
			// Influence 3 meets >= 3. Choosing the normal way and confirming plays the usual line
			// and closes the panel.
			Assert.Contains("PanelLongStory/Expli: " + T("HISTOIRE_LONGUE_ASSEZ_INFLUENCE"), play.Screen);
			play.Do("tap UI/PanelLongStory/NormalBtn", "dialog " + T("OUI"), "wait 3");
			Assert.Contains("You take the usual path.", play.Screen);
			Assert.Contains("panel UI/PanelLongStory out", play.Screen);
		}
	}

	[Fact]
	public void SecretStoryPopupBuysTheSecretStory()
	{
		using (Play play = Start(150, p => p.Chapitre = 2))
		{
			// Chapter 2 opens the secret story popup at start. The first buy fails with the
			// default store. PayingStore is swapped in mid-test, and the same button then buys and
			// closes the popup, so the popup stays usable after a failed purchase.
			Assert.Contains("panel UI/PanelSecretStory in", play.Screen);
			play.Do("tap UI/PanelSecretStory/SecretStoryButton", "wait 1");
			Assert.Contains("[store] purchase of net.isitlove.cartercorp.gabriel.secretstory1 failed", play.Printed());
			Unibiller.Store = new PayingStore();
			play.Do("tap UI/PanelSecretStory/SecretStoryButton", "wait 1");
			Assert.Contains("panel UI/PanelSecretStory out", play.Screen);
		}
	}

	// ---- rules ----

	[Fact]
	public void LongStoryInfluenceConditionsAndTheBoughtFlag()
	{
		using (Play play = Start(150, p => p.Influence = 3))
		{
			LongStory ls = GameObject.Find("UI/PanelLongStory").GetComponent<LongStory>();
			Text expli = ls.transform.Find("Expli").GetComponent<Text>();
			// Each case compares the player's influence 3 (left) with the value (right): ("<", 4)
			// is 3 < 4, true, so the enough text shows; (">=", 4) is 3 >= 4, false, so the
			// not-enough text shows.
			var cases = new (string op, int value, bool ok)[] { ("<", 3, false), ("<", 4, true), ("<=", 3, true), (">", 3, false), (">", 2, true), (">=", 3, true), (">=", 4, false) };
			foreach (var c in cases)
			{
				ls.Init(5, c.op, c.value);
				ls.Open();
				Assert.Equal(T(c.ok ? "HISTOIRE_LONGUE_ASSEZ_INFLUENCE" : "HISTOIRE_LONGUE_PAS_ASSEZ_INFLUENCE"), expli.text);
			}
			// With the bought flag set in preferences, Open shows the enough text although the
			// last case, >= 4, fails for 3.
			MyPlayerPrefs.SetInt("histoire_longue_5_4", 1);
			ls.Open();
			Assert.Equal(T("HISTOIRE_LONGUE_ASSEZ_INFLUENCE"), expli.text);
		}
	}

	/// <summary>
	/// Builds a standalone Text with a DisplayInAppEnergieBonus for one pack level and product,
	/// then runs the engine 0.1 s so the component can write its text.
	/// </summary>
	static string Bonus(int palier, string productId)
	{
		GameObject go = new GameObject("Bonus");
		go.AddComponent<Text>();
		DisplayInAppEnergieBonus b = go.AddComponent<DisplayInAppEnergieBonus>();
		b.palier = palier;
		b.productId = productId;
		Engine.RunFor(0.1f);
		return go.GetComponent<Text>().text;
	}

	[Fact]
	public void EnergyBonusPercentageAgainstTheSmallestPackCappedAbove150()
	{
		using (Play play = Start(150))
		{
			// 150 for 4,99 € against 100 for 3,99 €: +20%; the early bird's 400 for 9,99 €: +60%
			Assert.Equal("+20%", Bonus(2, "inapp2"));
			Assert.Equal("+60%", Bonus(-1, "earlybird"));
			// At 5000 energy the level 5 pack goes past the cap, and its text keeps only "+ %"
			// with no number.
			Config.GetInstance().BanquePalierEnergie[5] = 5000;
			Assert.Equal("+ %", Bonus(5, "inapp5"));
		}
	}

	[Fact]
	public void AbBankSetsFreeBuyPaliersAndTheCohortsProducts()
	{
		using (Play play = Start(150, p => p.UserId = "2")) // the server puts its second player in cohort 2
		{
			Config c = Config.GetInstance();
			// Cohort 2 gives abBanque "b", and pack 2's product id gets that letter as a suffix
			// (inapp2b).
			Assert.Equal("b", c.abBanque);
			play.Printed();
			play.Do("tap UI/PanelBankPopup/container/Pack2");
			Assert.Contains("purchase of net.isitlove.cartercorp.gabriel.inapp2b failed", play.Printed());
			// The reply sets palier0 to palier6 to 0, 10, …, 60, and palier_early to 99. freebuy
			// "1" turns freeBuy off, and "0" turns it on again further down. max_nrj becomes
			// MaxNrj. The eighth value of the levels is not in this reply.
			var sd = new SortedDictionary<string, string> { { "freebuy", "1" }, { "max_nrj", "200" }, { "palier6", "60" } };
			for (int i = 0; i <= 5; i++) sd["palier" + i] = (i * 10).ToString();
			sd["palier_early"] = "99";
			c.CallbackGetAbBanque(sd);
			Assert.False(c.freeBuy);
			Assert.Equal(200, c.MaxNrj);
			Assert.Equal(new[] { 0, 10, 20, 30, 40, 50, 60, 8000 }, c.BanquePalierEnergie);
			Assert.Equal(99, c.BanquePalierEnergieEarlybird);
			// A reply with cohorte 3 switches abBanque to "c".
			c.CallbackGetAbBanque(new SortedDictionary<string, string> { { "cohorte", "3" }, { "freebuy", "0" } });
			Assert.Equal("c", c.abBanque);
			Assert.True(c.freeBuy);
			// With A/B testing off, a cohort reply leaves abBanque empty.
			c.activateABTesting = false;
			c.CallbackGetAbBanque(new SortedDictionary<string, string> { { "cohorte", "2" } });
			Assert.Equal("", c.abBanque);
		}
	}

	[Fact]
	public void EarlyBirdWithNoPromoLeftStaysHiddenAndTheBankOpens()
	{
		using (Play play = Start(0, p => p.FreeBuyUsed = true))
		{
			play.Printed();
			// Same start as the early bird test, but first comes a promo reply whose end equals
			// its timestamp. Running out of energy then prints no notification, keeps the button
			// hidden and opens the bank.
			Earlybird.GetInstance().CallbackGetServerPromo(new SortedDictionary<string, string> { { "promo", "true" }, { "fin", "5000" }, { "timestamp", "5000" } });
			play.Do("wait 1", "tap UI/Interface/PnjTexte", "wait 1", "dialog OK", "wait 1");
			Assert.DoesNotContain("[notification]", play.Printed());
			Assert.DoesNotContain("EarlyBirdBtn", play.Screen);
			Assert.Contains("panel UI/PanelEarlyBirdPopup out", play.Screen);
			Assert.Contains("panel UI/PanelBankPopup in", play.Screen);
		}
	}
}
