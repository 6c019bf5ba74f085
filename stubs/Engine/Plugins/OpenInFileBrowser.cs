// Stand-in for the OpenInFileBrowser helper: shows a file in the desktop's file browser (printed).
using System.IO;
using UnityEngine;

public static class OpenInFileBrowser
{
	public static void Open(string path)
	{
		bool exists = File.Exists(path) || Directory.Exists(path);
		Device.Print("files", "show " + path + (exists ? "" : " (missing)"));
	}
}
