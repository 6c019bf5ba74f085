// Stand-in for the Facebook SDK for Unity: init, log in as the device's local user, log out, dialogs and app events, each printed.
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using System.Text.Json;
using UnityEngine;

namespace Facebook.Unity
{
	public delegate void InitDelegate();
	public delegate void HideUnityDelegate(bool isUnityShown);
	public delegate void FacebookDelegate<T>(T result) where T : IResult;

	public interface IResult
	{
		/// <summary>
		/// IResult here exposes only RawResult; the Facebook SDK's also carries Error, Cancelled
		/// and ResultDictionary, so callers here read the outcome from the JSON text.
		/// </summary>
		string RawResult { get; }
	}
	public interface ILoginResult : IResult { }
	public interface IAppRequestResult : IResult { }
	public interface IShareResult : IResult { }
	public interface IAppInviteResult : IResult { }
	public interface IAppLinkResult : IResult { }

	class Result : ILoginResult, IAppRequestResult, IShareResult, IAppInviteResult, IAppLinkResult
	{
		public string RawResult { get; set; }
		public override string ToString() { return RawResult; }

		/// A result whose raw form is the JSON of the given fields.
		internal static Result Of(Dictionary<string, object> fields) { return new Result { RawResult = JsonSerializer.Serialize(fields) }; }
	}

	public class AccessToken
	{
		public static AccessToken CurrentAccessToken { get; internal set; }
		public string UserId { get; private set; }
		public string TokenString { get; private set; }
		internal AccessToken(string userId)
		{
			UserId = userId;
			// TokenString is built from the user id rather than issued by Facebook.
			TokenString = "token-" + userId;
		}
	}

	public static class FB
	{
		public static bool IsInitialized { get; private set; }
		public static bool IsLoggedIn { get { return AccessToken.CurrentAccessToken != null; } }
		static int requests, posts;

		public static void Init(InitDelegate onInitComplete, HideUnityDelegate onHideUnity = null)
		{
			IsInitialized = true;
			Device.Print("facebook", "initialised");
			// onInitComplete runs synchronously and onHideUnity is ignored in this stub, whereas
			// the SDK finishes init asynchronously.
			if (onInitComplete != null) onInitComplete();
		}

		public static void ActivateApp() { Device.Print("facebook", "app activated"); }

		/// Logs in as the device's Facebook user; with none set, the login is cancelled.
		public static void LogInWithReadPermissions(IEnumerable<string> permissions, FacebookDelegate<ILoginResult> callback)
		{
			// No login dialog appears and the permissions are only printed: the user comes from
			// Device.FacebookUserId, where the SDK asks the person through Facebook's own dialog.
			string user = Device.FacebookUserId;
			Result result;
			if (string.IsNullOrEmpty(user))
			{
				Device.Print("facebook", "login cancelled");
				result = Result.Of(new Dictionary<string, object> { { "cancelled", true } });
			}
			else
			{
				AccessToken.CurrentAccessToken = new AccessToken(user);
				Device.Print("facebook", "logged in as " + user + (permissions == null ? "" : " (" + string.Join(", ", permissions) + ")"));
				result = Result.Of(new Dictionary<string, object> { { "user_id", user }, { "access_token", AccessToken.CurrentAccessToken.TokenString } });
			}
			if (callback != null) callback(result);
		}

		public static void LogOut()
		{
			if (AccessToken.CurrentAccessToken != null) Device.Print("facebook", "logged out " + AccessToken.CurrentAccessToken.UserId);
			AccessToken.CurrentAccessToken = null;
		}

		public static void AppRequest(string message, IEnumerable<string> to, IEnumerable<object> filters, IEnumerable<string> excludeIds,
			int? maxRecipients, string data, string title, FacebookDelegate<IAppRequestResult> callback)
		{
			Result result;
			if (!IsLoggedIn) result = Result.Of(new Dictionary<string, object> { { "error", "not logged in" } });
			else
			{
				string id = "request-" + (++requests);
				List<object> recipients = to == null ? new List<object>() : to.Cast<object>().ToList();
				Device.Print("facebook", "app request " + id + " from " + AccessToken.CurrentAccessToken.UserId + ": " + message
					+ (recipients.Count == 0 ? " (friends chosen in the dialog)" : " to " + string.Join(", ", recipients)));
				result = Result.Of(new Dictionary<string, object> { { "request", id }, { "to", recipients } });
			}
			if (callback != null) callback(result);
		}

		public static void ShareLink(Uri contentURL, string contentTitle, string contentDescription, Uri photoURL, FacebookDelegate<IShareResult> callback)
		{
			string id = "post-" + (++posts);
			Device.Print("facebook", "share link " + contentURL + (string.IsNullOrEmpty(contentTitle) ? "" : " \"" + contentTitle + "\"")
				+ (photoURL == null ? "" : " image " + photoURL));
			Result result = Result.Of(new Dictionary<string, object> { { "postId", id } });
			if (callback != null) callback(result);
		}

		public static void LogPurchase(float logPurchase, string currency, Dictionary<string, object> parameters = null)
		{
			Device.Print("facebook", "purchase " + logPurchase.ToString(CultureInfo.InvariantCulture) + " " + currency
				+ (parameters == null ? "" : " " + JsonSerializer.Serialize(parameters)));
		}

		public static void LogAppEvent(string logEvent, float? valueToSum = null, Dictionary<string, object> parameters = null)
		{
			Device.Print("facebook", "event " + logEvent + (valueToSum.HasValue ? " " + valueToSum.Value.ToString(CultureInfo.InvariantCulture) : "")
				+ (parameters == null || parameters.Count == 0 ? "" : " " + JsonSerializer.Serialize(parameters)));
		}

		public static class Mobile
		{
			public static void AppInvite(Uri appLinkUrl, Uri previewImageUrl = null, FacebookDelegate<IAppInviteResult> callback = null)
			{
				Device.Print("facebook", "app invite " + appLinkUrl + (previewImageUrl == null ? "" : " image " + previewImageUrl));
				if (callback != null) callback(Result.Of(new Dictionary<string, object> { { "didComplete", true } }));
			}
		}

		internal static void Reset() { IsInitialized = false; AccessToken.CurrentAccessToken = null; requests = 0; posts = 0; }
	}
}

namespace Facebook.MiniJSON
{
	/// The scripts import this namespace and use nothing from it.
	internal static class Unused { }
}
