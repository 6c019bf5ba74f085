// Stand-in for the Google Play expansion-file (OBB) downloader: the OBB folder lives under the app's data path.
using System.IO;
using System.Linq;
using UnityEngine;

public static class GooglePlayDownloader
{
	public static bool RunningOnAndroid() { return Application.platform == RuntimePlatform.Android; }

	/// The expansion folder, or null off Android.
	public static string GetExpansionFilePath()
	{
		if (!RunningOnAndroid()) return null;
		return Path.Combine(Application.persistentDataPath, "obb");
	}

	/// The main OBB file in the folder, or null while none is there.
	public static string GetMainOBBPath(string expansionFilePath)
	{
		if (expansionFilePath == null || !Directory.Exists(expansionFilePath)) return null;
		return Directory.GetFiles(expansionFilePath, "main.*.obb").OrderBy(f => f).FirstOrDefault();
	}

	/// Does what the store's download does: the main OBB (blank here) lands in the expansion folder.
	public static void FetchOBB()
	{
		string folder = GetExpansionFilePath();
		Device.Print("store", "fetching the expansion files into " + folder);
		Directory.CreateDirectory(folder);
		File.WriteAllBytes(Path.Combine(folder, "main.1.obb"), new byte[0]);
	}
}
