using System;
using System.IO;
using System.Reflection;
using UnityEngine;

/// A run of the game as example/ starts it: the server stand-in in this process, the scenes of example/,
/// typed commands, and what the phone printed.
public sealed class Play : IDisposable
{
	static GameServer.Server server;
	public static GameServer.Server Server { get { return server ?? (server = GameServer.Server.Start(0, "YOUR_CRYPTO_KEY", 150)); } }
	readonly StringWriter printed = new StringWriter();
	readonly TextWriter console = Console.Out;

	/// The player's server state may be set up before the scene loads.
	public Play(string scene = "Main", int energy = 150, string minVersion = "0", bool autoplay = false, Action<GameServer.Player> player = null)
	{
		Engine.Reset();
		Server.Players.Clear();
		Server.StartEnergy = energy;
		Server.MinVersion = minVersion;
		if (player != null)
		{
			GameServer.Player p = new GameServer.Player { LongId = SystemInfo.deviceUniqueIdentifier, UserId = "1", Energie = energy };
			Server.Players[p.LongId] = p;
			player(p);
		}
		Console.SetOut(printed);
		// a fresh start of the app: the translator is made anew from the prefs and the system language, the server time is unknown
		typeof(i18n).GetField("Instance", BindingFlags.NonPublic | BindingFlags.Static).SetValue(null, null);
		typeof(GetTimeStamp).GetField("lastServerTime", BindingFlags.NonPublic | BindingFlags.Static).SetValue(null, 0);
		Scenes.Register(new Settings { Server = Server.Url, Autoplay = autoplay });
		Engine.LoadScene(scene);
	}

	public Play Do(params string[] commands)
	{
		foreach (string c in commands) Engine.Command(c);
		return this;
	}

	/// What the device printed since the last call.
	public string Printed()
	{
		string s = printed.ToString();
		printed.GetStringBuilder().Clear();
		return s;
	}

	public string Screen { get { return Engine.Show(); } }
	public GameServer.Player Player { get { return Server.Players[SystemInfo.deviceUniqueIdentifier]; } }
	public void Dispose() { Console.SetOut(console); }
}

/// A store that pays every purchase, with a receipt naming the product: only the tests may plug it into Unibill.
public class PayingStore : Unibill.Impl.IBillingStore
{
	int n;
	public void Purchase(Unibill.PurchasableItem item, string developerPayload, Action<string> paid, Action<Unibill.PurchaseFailureReason> failed) { paid("receipt " + ++n + " for " + item.Id); }
}
