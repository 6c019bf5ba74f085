// Stand-in for the Google Play Games plugin: sign-in as the device's local player, achievements, events and player stats, each printed.
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using GooglePlayGames.BasicApi;
using UnityEngine;

namespace GooglePlayGames
{
	public class PlayGamesPlatform
	{
		static PlayGamesPlatform instance;
		public static PlayGamesPlatform Instance { get { if (instance == null) instance = new PlayGamesPlatform(); return instance; } }

		public PlayGamesLocalUser localUser { get; private set; }
		public EventsClient Events { get; private set; }
		Dictionary<string, double> achievements = new Dictionary<string, double>();

		PlayGamesPlatform()
		{
			localUser = new PlayGamesLocalUser();
			Events = new EventsClient(localUser);
		}

		/// Keeps the highest progress reported for the achievement (percent); signed-out reports fail.
		public void ReportProgress(string achievementId, double progress, Action<bool> callback)
		{
			bool ok = localUser.authenticated;
			if (ok)
			{
				double old;
				achievements.TryGetValue(achievementId, out old);
				// Progress is kept in memory only, never sent to Google Play.
				double now = Math.Min(100, Math.Max(old, progress));
				achievements[achievementId] = now;
				Device.Print("games", "achievement " + achievementId + " " + now.ToString("0.#", CultureInfo.InvariantCulture) + "%"
					+ (now >= 100 && old < 100 ? " unlocked" : ""));
			}
			if (callback != null) callback(ok);
		}

		public void ShowAchievementsUI()
		{
			if (!localUser.authenticated) { Device.Print("games", "achievements need a signed-in player"); return; }
			Device.Print("games", "achievements of " + localUser.id + ": " + (achievements.Count == 0 ? "none" :
				string.Join(", ", achievements.Select(a => a.Key + " " + a.Value.ToString("0.#", CultureInfo.InvariantCulture) + "%"))));
		}

		public void SignOut()
		{
			if (localUser.authenticated) Device.Print("games", "signed out " + localUser.id);
			localUser.SignOut();
		}

		internal static void Reset() { instance = null; }
	}

	public class PlayGamesLocalUser
	{
		public bool authenticated { get; private set; }
		public string id { get; private set; }
		int sessions;

		internal PlayGamesLocalUser() { id = ""; }

		/// Signs in as the device's Play Games player; with none set, sign-in fails.
		public void Authenticate(Action<bool> callback)
		{
			if (!authenticated)
			{
				// The player comes from Device.PlayGamesPlayerId with no sign-in UI, where the
				// plugin signs in through Google Play services.
				string player = Device.PlayGamesPlayerId;
				if (string.IsNullOrEmpty(player)) Device.Print("games", "sign-in failed: no player on this device");
				else
				{
					authenticated = true;
					id = player;
					sessions++;
					Device.Print("games", "signed in as " + player);
				}
			}
			if (callback != null) callback(authenticated);
		}

		internal void SignOut() { authenticated = false; id = ""; }

		/// The player's stats; the churn probability falls with the sessions played.
		public void GetStats(Action<CommonStatusCodes, PlayerStats> callback)
		{
			PlayerStats stats = new PlayerStats();
			// The churn probability is derived from the session count, so one session gives 0.5
			// and three give 0.25, while Play Games computes it on its servers.
			if (authenticated) stats.ChurnProbability = 1f / (1 + sessions);
			callback(authenticated ? CommonStatusCodes.Success : CommonStatusCodes.SignInRequired, stats);
		}
	}
}

namespace GooglePlayGames.BasicApi
{
	public enum CommonStatusCodes { Success, SignInRequired }

	public class PlayerStats
	{
		public float ChurnProbability = -1;
	}

	public class EventsClient
	{
		GooglePlayGames.PlayGamesLocalUser user;
		Dictionary<string, ulong> counts = new Dictionary<string, ulong>();
		internal EventsClient(GooglePlayGames.PlayGamesLocalUser user) { this.user = user; }

		public void IncrementEvent(string eventId, uint stepsToIncrement)
		{
			if (!user.authenticated) return;
			ulong n;
			counts.TryGetValue(eventId, out n);
			counts[eventId] = n + stepsToIncrement;
			Device.Print("games", "event " + eventId + " now " + counts[eventId]);
		}
	}
}
