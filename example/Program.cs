// The start of the game: reads the settings, registers the scenes, loads the first one and runs the typed commands.
using System;
using UnityEngine;

public static class Program
{
	public static void Main(string[] args)
	{
		Settings s = new Settings();
		string scene = "preloader";
		// Arguments are read as flag/value pairs, so i steps by two; a flag at the very end with
		// no value after it gets "" as its value.
		for (int i = 0; i < args.Length; i += 2)
		{
			string v = i + 1 < args.Length ? args[i + 1] : "";
			switch (args[i])
			{
				case "--server": s.Server = v; break;
				case "--key": s.Key = v; break;
				case "--device": Device.DeviceId = v; break;
				// Enum.Parse is called with ignoreCase true, so "french" matches French; an
				// unknown name throws, as int.Parse does for a non-number after --sdk.
				case "--lang": Device.Language = (SystemLanguage)Enum.Parse(typeof(SystemLanguage), v, true); break;
				case "--sdk": Device.AndroidSdk = int.Parse(v); break;
				case "--scene": scene = v; break;
				// Only the exact value "on" turns the option on; "On", "yes" or a missing value
				// leave it off.
				case "--autoplay": s.Autoplay = v == "on"; break;
				case "--fblogin": s.FacebookLogin = v == "on"; break;
				case "--platform": Device.Platform = (RuntimePlatform)Enum.Parse(typeof(RuntimePlatform), v, true); break;
				// Any unrecognised flag prints the usage and returns before a scene is registered
				// or loaded.
				default:
					Console.Error.WriteLine("usage: [--server URL] [--key KEY] [--device ID] [--lang LANGUAGE] [--sdk LEVEL] [--scene NAME] [--autoplay on|off] [--fblogin on|off] [--platform NAME]");
					return;
			}
		}
		// Registration must come before LoadScene so that the start scene name, "preloader" unless
		// --scene changed it, has a builder.
		Scenes.Register(s);
		Engine.LoadScene(scene);
		Engine.Run(Console.In);
	}
}
