// Stands in for Google's Play OBB Downloader plug-in: finds expansion files already in place, cannot download them.
using System.IO;
using UnityEngine;

public class GooglePlayDownloader
{
	const string package = "com.lanbetra.clarc"; // the game's id, as its store products name it

	public static bool RunningOnAndroid()
	{
		return Application.platform == RuntimePlatform.Android;
	}

	public static string GetExpansionFilePath()
	{
		return Application.persistentDataPath + "/Android/obb/" + package;
	}

	public static string GetMainOBBPath(string expansionFilePath) { return find(expansionFilePath, "main"); }
	public static string GetPatchOBBPath(string expansionFilePath) { return find(expansionFilePath, "patch"); }

	// <kind>.<version>.<package>.obb, where such a file is
	static string find(string folder, string kind)
	{
		if (!Directory.Exists(folder))
			return null;
		string[] files = Directory.GetFiles(folder, kind + ".*." + package + ".obb");
		return files.Length > 0 ? files[0] : null;
	}

	public static void FetchOBB()
	{
		Debug.Log("GooglePlayDownloader: expansion files cannot be downloaded here; put main.<version>." + package + ".obb in " + GetExpansionFilePath());
	}
}
