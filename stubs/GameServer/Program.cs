// The stand-in for the game's server: command line start.
using System;
using System.Threading;

namespace GameServer
{
	public static class Program
	{
		public static void Main(string[] args)
		{
			int port = 0, energy = 150;
			string key = "YOUR_CRYPTO_KEY";
			for (int i = 0; i + 1 < args.Length; i += 2)
			{
				if (args[i] == "--port") port = int.Parse(args[i + 1]);
				else if (args[i] == "--key") key = args[i + 1];
				else if (args[i] == "--energy") energy = int.Parse(args[i + 1]);
			}
			Server server = Server.Start(port, key, energy);
			Console.WriteLine("Game server listening on " + server.Url);
			Thread.Sleep(Timeout.Infinite);
		}
	}
}
