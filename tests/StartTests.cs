/*
 * Runs the app from its first scenes: the preloader hands over to accueil and then to Main. The
 * session connects to the server with the default minimum version, and a version below the
 * server's minimum is refused.
 */
using UnityEngine;
using Xunit;

/// The launch reaches Main, and the session starts with the server.
public class StartTests
{
	[Fact]
	public void LaunchGoesFromThePreloaderThroughTheMenuToTheStory()
	{
		using (Play play = new Play("preloader"))
		{
			play.Do("wait 3");
			Assert.Equal("accueil", Application.loadedLevelName);
			// the clouds are laid end to end across the screen
			Transform clouds = GameObject.Find("Background").transform;
			Assert.True(clouds.childCount > 2);
			// Cloud i sits i cloud-widths right of the first one. With a width of 4, for example,
			// the third cloud (i = 2) is 8 further right.
			for (int i = 1; i < clouds.childCount; i++)
				Assert.Equal(clouds.GetChild(0).GetComponent<SpriteRenderer>().bounds.size.x * i, clouds.GetChild(i).position.x - clouds.GetChild(0).position.x, 3);
			play.Do("tap UI/PlayBtn", "wait 6");
			Assert.Equal("Main", Application.loadedLevelName);
		}
	}

	[Fact]
	public void SessionStartsAndTheFirstScreenShows()
	{
		using (Play play = new Play())
		{
			play.Do("wait 5");
			// After 5 s the session has connected, and version 0 as the minimum lets the app
			// through.
			Assert.True(Config.GetInstance().Connected);
			Assert.True(Config.GetInstance().VersionOK);
			Assert.Contains("text UI/Interface/PnjTexte/Text: Welcome to the academy.", play.Screen);
			Assert.Contains("ENERGY 150/150", play.Screen);
			// the bank A/B settings of the server reach Config
			Assert.True(Config.GetInstance().abBanqueInit);
			// The bank's A/B values come from the server, so index 1 of the energy levels holds
			// the server's 100.
			Assert.Equal(100, Config.GetInstance().BanquePalierEnergie[1]);
		}
	}

	[Fact]
	public void TooOldVersionAsksToDownloadTheNewOne()
	{
		using (Play play = new Play(minVersion: "9.9"))
		{
			play.Do("wait 3");
			Assert.False(Config.GetInstance().VersionOK);
			Assert.Contains(i18n.GetInstance().getTranslation("VERSION_OUT_OF_DATE"), play.Screen);
			// Drains the log so the "[url]" check sees only what the Yes answer printed.
			play.Printed();
			play.Do("dialog " + i18n.GetInstance().getTranslation("OUI"));
			Assert.Contains("[url] ", play.Printed());
		}
	}
}
