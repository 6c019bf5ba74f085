/*
 * Builds small scenes by hand and steps the engine clock to check the timing of single scripts: a
 * sound fade, a delayed deactivation and the error path of a POST. Scene resets the engine,
 * registers and loads a one-off scene from the builder, runs one frame and returns the Scripts
 * object. Scripts adds Config, BackButton and Confirm, plus a Sound object with an AudioSource.
 * The assembly attribute turns off xUnit's parallel runs, since the tests share static engine
 * state and GetInstance singletons.
 */
using System.Collections.Generic;
using UnityEngine;
using Xunit;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

/// The scripts run frame by frame in small scenes built as the engine would load them.
public class EngineTests
{
	static GameObject Scene(System.Action build)
	{
		Engine.Reset();
		Engine.RegisterScene("test", build);
		Engine.LoadScene("test");
		Engine.Frame();
		return GameObject.Find("Scripts");
	}

	static void Scripts()
	{
		GameObject scripts = new GameObject("Scripts");
		// The POST test expects this host to give no answer, so its error callback runs.
		scripts.AddComponent<Config>().host = "http://127.0.0.1:9/";
		scripts.AddComponent<BackButton>();
		scripts.AddComponent<Confirm>();
		new GameObject("Sound").AddComponent<AudioSource>();
	}

	[Fact]
	public void SoundFadesInThenOut()
	{
		Scene(() => { Scripts(); GameObject.Find("Scripts").AddComponent<SoundManager>(); });
		GameObject sound = GameObject.Find("Sound");
		AudioSource source = sound.GetComponent<AudioSource>();

		// Fading in to 0.6: about halfway (0.25 to 0.35) after one second and exactly 0.6 after
		// three, so the fade ends between one and three seconds.
		SoundManager.LaunchSoundIfNeeded("theme", "", sound, 0.6f);
		Engine.RunFor(1);
		Assert.True(source.isPlaying);
		Assert.InRange(source.volume, 0.25f, 0.35f);
		Engine.RunFor(2);
		Assert.Equal(0.6f, source.volume);

		// Fading out the same track: about halfway after one second, stopped after three.
		SoundManager.LaunchSoundIfNeeded("", "theme", sound, 0);
		Engine.RunFor(1);
		Assert.InRange(source.volume, 0.25f, 0.35f);
		Engine.RunFor(2);
		Assert.False(source.isPlaying);
	}

	[Fact]
	public void DesactivateHidesItsObjectAfterTheDelay()
	{
		Scene(() => { Scripts(); new GameObject("Popup").AddComponent<Desactivate>(); });
		GameObject popup = GameObject.Find("Popup");
		// Two seconds: still active at 1.9 s and inactive by 2.1 s.
		popup.GetComponent<Desactivate>().DesactivateAfter(2);
		Engine.RunFor(1.9f);
		Assert.True(popup.activeInHierarchy);
		Engine.RunFor(0.2f);
		Assert.False(popup.activeInHierarchy);
	}

	[Fact]
	public void PostToADeadAddressReachesTheErrorCallback()
	{
		Scene(Scripts);
		bool failed = false, answered = false;
		// The callbacks only set flags; 0.1 s of engine time is enough for the failure to be
		// reported.
		GetWWWCrypt.GetInstance().POST("gateway.php?action=version", new SortedDictionary<string, string>(),
			reply => answered = true, () => failed = true);
		Engine.RunFor(0.1f);
		Assert.True(failed);
		Assert.False(answered);
	}
}
