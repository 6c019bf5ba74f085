// Stand-in for the OSX native plugin: Game Center, StoreKit purchases (never paid here), native messages and social posts, answered through its events.
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using UnityEngine;

public class OSX_Error
{
	public int code;
	public string description;
}

public class OSX_Result
{
	public OSX_Error error;
	bool succeeded;
	public OSX_Result(bool succeeded) { this.succeeded = succeeded; }
	public bool IsSucceeded { get { return succeeded; } }
	public bool IsFailed { get { return !succeeded; } }
}

public class GCScore
{
	public string leaderboardId;
	public long score;
	public int rank;
}

public class AchievementTemplate
{
	public string id;
	public float progress;
}

public class GameCenterPlayerTemplate
{
	public string playerId, displayName, alias;
	public Texture2D avatar;
}

public class OSX_PlayerScoreLoadedResult : OSX_Result
{
	public GCScore loadedScore;
	public OSX_PlayerScoreLoadedResult(GCScore score) : base(score != null) { loadedScore = score; }
}

public class OSX_AcheivmentProgressResult : OSX_Result
{
	public AchievementTemplate info;
	public OSX_AcheivmentProgressResult(AchievementTemplate info) : base(info != null) { this.info = info; }
}

public enum GCBoardTimeSpan { TODAY, ALL_TIME }
public enum GCCollectionType { GLOBAL }

/// A native message box with one OK button.
public class OSXMessage
{
	public static OSXMessage Create(string title, string message)
	{
		NativeAlert.Open(title, message, new[] { "Ok" }, null, null);
		return new OSXMessage();
	}
}

/// Game Center for the device's local games player (Device.PlayGamesPlayerId); scores and achievements are kept for the run.
public static class OSXGameCenterManager
{
	public static event Action<OSX_Result> OnAuthFinished, OnAchievementsReset, OnScoreSubmited;
	public static event Action<OSX_PlayerScoreLoadedResult> OnPlayerScoreLoaded;
	public static event Action<OSX_AcheivmentProgressResult> OnAchievementsProgress;

	public static GameCenterPlayerTemplate player { get; private set; }
	static Dictionary<string, float> achievements = new Dictionary<string, float>();
	static Dictionary<string, List<KeyValuePair<long, DateTime>>> scores = new Dictionary<string, List<KeyValuePair<long, DateTime>>>();

	static void Raise<T>(Action<T> e, T result) { if (e != null) e(result); }

	public static void registerAchievement(string id) { if (!achievements.ContainsKey(id)) achievements[id] = 0; }

	public static void init()
	{
		string id = Device.PlayGamesPlayerId;
		if (!string.IsNullOrEmpty(id))
		{
			player = new GameCenterPlayerTemplate { playerId = id, displayName = id, alias = id };
			Device.Print("games", "Game Center player " + id);
		}
		else Device.Print("games", "Game Center sign-in failed: no player on this device");
		Raise(OnAuthFinished, new OSX_Result(player != null));
	}

	public static void showLeaderBoards()
	{
		// Prints each board's best score instead of opening the Game Center leaderboard view.
		Device.Print("games", "leaderboards: " + (scores.Count == 0 ? "none" : string.Join(", ", scores.Select(s => s.Key + " " + s.Value.Max(v => v.Key)))));
	}

	public static void showLeaderBoard(string id) { showLeaderBoard(id, GCBoardTimeSpan.ALL_TIME); }
	public static void showLeaderBoard(string id, GCBoardTimeSpan span)
	{
		GCScore s = Best(id, span);
		Device.Print("games", "leaderboard " + id + " (" + span + "): " + (s == null ? "no score" : player.alias + " " + s.score));
	}

	public static void reportScore(long score, string leaderboardId)
	{
		if (player != null)
		{
			if (!scores.ContainsKey(leaderboardId)) scores[leaderboardId] = new List<KeyValuePair<long, DateTime>>();
			// Scores stay in memory for the run with their local time and are never sent to Game
			// Center; Best filters them by that time.
			scores[leaderboardId].Add(new KeyValuePair<long, DateTime>(score, DateTime.Now));
			Device.Print("games", "score " + score + " on " + leaderboardId);
		}
		Raise(OnScoreSubmited, new OSX_Result(player != null));
	}

	/// The player's best score on the board in the time span (the only player here, so rank 1).
	public static void loadCurrentPlayerScore(string leaderboardId, GCBoardTimeSpan span, GCCollectionType collection)
	{
		Raise(OnPlayerScoreLoaded, new OSX_PlayerScoreLoadedResult(Best(leaderboardId, span)));
	}

	static GCScore Best(string id, GCBoardTimeSpan span)
	{
		List<KeyValuePair<long, DateTime>> list;
		if (player == null || !scores.TryGetValue(id, out list)) return null;
		// TODAY here means since local midnight, whereas Game Center's today scope covers the past
		// 24 hours; a score reported at 23:50 drops out here ten minutes later.
		DateTime since = span == GCBoardTimeSpan.TODAY ? DateTime.Today : DateTime.MinValue;
		List<long> kept = list.Where(s => s.Value >= since).Select(s => s.Key).ToList();
		return kept.Count == 0 ? null : new GCScore { leaderboardId = id, score = kept.Max(), rank = 1 };
	}

	public static void issueLeaderboardChallenge(string leaderboardId, string message)
	{
		// Challenges are only printed; none reaches another player.
		Device.Print("games", "challenge on " + leaderboardId + ": " + message);
	}

	public static void issueAchievementChallenge(string achievementId, string message)
	{
		Device.Print("games", "challenge on " + achievementId + ": " + message);
	}

	public static void showAchievements()
	{
		Device.Print("games", "achievements: " + (achievements.Count == 0 ? "none" :
			string.Join(", ", achievements.Select(a => a.Key + " " + a.Value.ToString("0.###", CultureInfo.InvariantCulture) + "%"))));
	}

	public static void resetAchievements()
	{
		if (player != null) foreach (string id in achievements.Keys.ToList()) achievements[id] = 0;
		Raise(OnAchievementsReset, new OSX_Result(player != null));
	}

	public static float getAchievementProgress(string id)
	{
		float p;
		return achievements.TryGetValue(id, out p) ? p : 0;
	}

	public static void submitAchievement(float percent, string id) { submitAchievement(percent, id, true); }

	/// Keeps the progress (at most 100%); a banner shows on completion when asked.
	public static void submitAchievement(float percent, string id, bool notifyOnComplete)
	{
		AchievementTemplate info = null;
		if (player != null)
		{
			float p = Mathf.Min(100, percent);
			achievements[id] = p;
			Device.Print("games", "achievement " + id + " " + p.ToString("0.###", CultureInfo.InvariantCulture) + "%"
				+ (p >= 100 && notifyOnComplete ? " completed" : ""));
			info = new AchievementTemplate { id = id, progress = p };
		}
		Raise(OnAchievementsProgress, new OSX_AcheivmentProgressResult(info));
	}

	internal static void Reset()
	{
		OnAuthFinished = null; OnAchievementsReset = null; OnScoreSubmited = null; OnPlayerScoreLoaded = null; OnAchievementsProgress = null;
		player = null; achievements.Clear(); scores.Clear();
	}
}

public enum OSXInAppPurchaseState { Purchased, Restored, Failed }

public class OSXStoreKitResponse
{
	public string productIdentifier;
	public OSXInAppPurchaseState state;
}

public class OSXStoreKitVerificationResponse
{
	public int status;
	public string originalJSON;
}

/// StoreKit: there is no payment service here, so a purchase always fails and nothing is ever restored.
public class OSXInAppPurchaseManager
{
	static OSXInAppPurchaseManager manager;
	public static OSXInAppPurchaseManager instance { get { if (manager == null) manager = new OSXInAppPurchaseManager(); return manager; } }

	public event Action<OSXStoreKitResponse> OnTransactionComplete;
	public event Action<OSX_Result> OnRestoreComplete, OnStoreKitInitComplete;
	public event Action<OSXStoreKitVerificationResponse> OnVerificationComplete;

	List<string> productIds = new List<string>();
	public List<string> products { get; private set; }

	OSXInAppPurchaseManager() { products = new List<string>(); }

	public void addProductId(string id) { if (!productIds.Contains(id)) productIds.Add(id); }

	/// Lists the registered products as the store's.
	public void loadStore()
	{
		// The products are the ids passed to addProductId, not ones fetched from the App Store, so
		// init succeeds whenever at least one was added.
		products = new List<string>(productIds);
		if (OnStoreKitInitComplete != null) OnStoreKitInitComplete(new OSX_Result(products.Count > 0));
	}

	public void buyProduct(string productId)
	{
		string why = products.Contains(productId) ? "payments are not available" : "unknown product";
		Device.Print("store", "purchase of " + productId + " failed: " + why);
		OSXStoreKitResponse r = new OSXStoreKitResponse
		{
			productIdentifier = productId,
			state = OSXInAppPurchaseState.Failed
		};
		if (OnTransactionComplete != null) OnTransactionComplete(r);
	}

	public void restorePurchases()
	{
		Device.Print("store", "restore: no purchases");
		// Restore reports success with no transactions, as if nothing had ever been bought.
		if (OnRestoreComplete != null) OnRestoreComplete(new OSX_Result(true));
	}

	/// Nothing is ever bought here, so there is no receipt to check: the check fails as malformed (21002).
	public void verifyLastPurchase(string verificationURL)
	{
		int status = 21002;
		Device.Print("store", "receipt check at " + verificationURL + ": no receipt, status " + status);
		if (OnVerificationComplete != null)
			OnVerificationComplete(new OSXStoreKitVerificationResponse { status = status, originalJSON = "{\"status\":" + status + "}" });
	}

	internal static void Reset() { manager = null; }
}

/// The native share sheet and posts the OSX social manager calls: each answers done(ok, "code,description" on failure).
public static class OSXNativeSocial
{
	public static void ShareMedia(string text, Texture2D texture, Action<bool, string> done) { Post("share sheet", text, texture, done); }
	public static void TwitterPost(string text, Texture2D texture, Action<bool, string> done) { Post("Twitter", text, texture, done); }
	public static void FacebookPost(string text, Texture2D texture, Action<bool, string> done) { Post("Facebook", text, texture, done); }

	public static void SendMail(string subject, string body, string recipients, Texture2D texture, Action<bool, string> done)
	{
		bool ok = !string.IsNullOrEmpty(recipients) || !string.IsNullOrEmpty(subject) || !string.IsNullOrEmpty(body);
		if (ok) Device.Print("share", "mail to " + recipients + ": " + subject + " / " + body + (texture == null ? "" : " with image " + texture.width + "x" + texture.height));
		if (done != null) done(ok, ok ? "" : "1,Empty mail");
	}

	static void Post(string where, string text, Texture2D texture, Action<bool, string> done)
	{
		// No sheet or post dialog opens; the post counts as done whenever there is text or an
		// image, and otherwise fails with this stub's own error text.
		bool ok = !string.IsNullOrEmpty(text) || texture != null;
		if (ok) Device.Print("share", where + ": " + text + (texture == null ? "" : " with image " + texture.width + "x" + texture.height));
		if (done != null) done(ok, ok ? "" : "1,Nothing to post");
	}
}
