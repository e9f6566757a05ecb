using System;
using System.Collections;
using System.IO;
using UnityEngine;

/// <summary>
/// Downloaded patch property list (values that override built-in ones, e.g. the latest version per
/// platform). The last download is kept in a file, so it applies before a new one arrives or
/// when there is no connection.
/// </summary>
public class GameEnginePatch : GameEngineSingleton<GameEnginePatch>
{
	string patchFile;
	public GameEnginePropertyList plist;
	public bool isDownloading = false;
	public bool hasDownloaded = false;

	public static event Action patchDownloadedDelegate;

	string CachePath
	{
		get
		{
			return Path.Combine(Application.persistentDataPath, "patch.plist");
		}
	}

	void Awake()
	{
		plist = new GameEnginePropertyList();
		plist.LoadFromFile(CachePath, null);

		if (!GameEngine.buildConfiguration.supportsPatchDownload)
			return;

		patchFile = "https://" + GameEngine.buildConfiguration.appConfigBucket + ".s3.amazonaws.com/patch_v" + GameEngine.buildConfiguration.appConfigVersion + ".plist";
		isDownloading = true;
		StartCoroutine(DownloadPatch());
	}

	IEnumerator DownloadPatch()
	{
		WWW download = new WWW(patchFile);

		yield return download;
		if (string.IsNullOrEmpty(download.error))
		{
			plist = new GameEnginePropertyList();
			plist.LoadFromString(download.text);
			GameEngineStorage.WriteToFileAtomically(CachePath, download.bytes);
			hasDownloaded = true;
			isDownloading = false;

			if (patchDownloadedDelegate != null)
				patchDownloadedDelegate();
		}
		else
		{
			Debug.Log("GameEnginePatch: Failed to download patch, " + download.error);
			isDownloading = false;
		}
	}
}
