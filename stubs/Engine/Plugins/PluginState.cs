// The plugin stand-ins' run state: forgets it all, as Engine.Reset does for the engine (tests).
namespace UnityEngine
{
	internal static class Plugins
	{
		internal static void Reset()
		{
			Prime31.EtceteraAndroidManager.Reset();
			Unibill.Unibiller.Reset();
			Facebook.Unity.FB.Reset();
			GooglePlayGames.PlayGamesPlatform.Reset();
			IronSource.Reset();
			AppsFlyer.Reset();
			OneSignal.Reset();
			Messenger.Cleanup();
			LocalNotification.Reset();
			iTween.Reset();
			OSXGameCenterManager.Reset();
			OSXInAppPurchaseManager.Reset();
		}
	}
}
