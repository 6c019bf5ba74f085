// Stand-in for the Prime31 Etcetera Android plugin: native alert dialogs, the share intent and the store review page.
using System;
using System.IO;
using UnityEngine;

namespace Prime31
{
	public static class EtceteraAndroid
	{
		public static void setAlertDialogTheme(int themeId) { }

		public static void showAlert(string title, string message, string positiveButton)
		{
			Open(title, message, new[] { positiveButton });
		}

		public static void showAlert(string title, string message, string positiveButton, string negativeButton)
		{
			Open(title, message, new[] { positiveButton, negativeButton });
		}

		static void Open(string title, string message, string[] buttons)
		{
			NativeAlert.Open(title, message, buttons, EtceteraAndroidManager.ButtonClicked, EtceteraAndroidManager.Cancelled);
		}

		public static void shareWithNativeShareIntent(string subject, string text, string chooserTitle, string filePath)
		{
			string file = string.IsNullOrEmpty(filePath) ? "" : " with " + filePath + (File.Exists(filePath) ? "" : " (missing)");
			// Only prints a line; the Prime31 plugin opens Android's share chooser, and
			// openReviewPageInPlayStore below likewise only prints where the plugin opens the
			// store page.
			Device.Print("share", chooserTitle + ": " + subject + " / " + text + file);
		}

		public static void openReviewPageInPlayStore(bool useAmazonAppStore)
		{
			Device.Print("store", "review page of this app on " + (useAmazonAppStore ? "the Amazon Appstore" : "Google Play"));
		}
	}

	/// The answers of the native dialogs.
	public static class EtceteraAndroidManager
	{
		public static event Action<string> alertButtonClickedEvent;
		public static event Action alertCancelledEvent;

		internal static void ButtonClicked(string label) { if (alertButtonClickedEvent != null) alertButtonClickedEvent(label); }
		internal static void Cancelled() { if (alertCancelledEvent != null) alertCancelledEvent(); }
		internal static void Reset() { alertButtonClickedEvent = null; alertCancelledEvent = null; }
	}
}
