/*
 * Keeps the game's persistent key/value save data in a property list file, along with the
 * play-time and install bookkeeping derived from it. Awake finds where an existing save lives,
 * loads it, and migrates first-launch and version-upgrade fields. It then caches the install dates
 * and the stored play time, and saves at once. Save writes to the current storage path, so a save
 * found at a legacy location is rewritten there. OnAppConfigDownloaded fills in the install type
 * once remote config is available, and pause or quit store the running play-time total before
 * saving; the static path helpers and WriteToFileAtomically can be called without an instance.
 */
using System;
using UnityEngine;
using System.IO;

[Prefab]
public class GameEngineStorage : GameEngineSingleton<GameEngineStorage>
{
	// Valid Values for install type
	public enum InstallType
	{
		UNKNOWN,
		FREE,
		PAID,
	};

	// Reference to the storage file
	public string storageFileName = string.Empty;

	// Reference to the property list.
	public GameEnginePropertyList plist;

	// Install type
	public InstallType appFirstInstallType;

	// Install version date
	public DateTime installVersionDate;

	// Install date
	public DateTime installDate;

	// During this session, we measured this start date.
	public DateTime startDate;

	// LastPlayed seconds
	public int lastPlayedSeconds;

	/// <summary>
	/// Starts from persistentDataPath, then asks the Android activity for
	/// getFilesDir().getAbsolutePath() through raw JNI and uses that directory when a string comes
	/// back. If any JNI step throws, the exception is only logged and the persistentDataPath result
	/// is kept; only a null string from getAbsolutePath switches to the fallback path.
	/// </summary>
	public static string GetInternalStoragePath(string fileName)
	{
		String storagePath = Path.Combine(Application.persistentDataPath, fileName);

		String fallbackPath = storagePath;
		// Used only when the JNI lookup yields a null path; it replaces the value assigned on the
		// previous line.
		fallbackPath = "/data/data/" + Application.identifier + "/files/" + fileName;
		try
		{
			IntPtr contextWrapperClass = AndroidJNI.FindClass("android/content/ContextWrapper");
			IntPtr method_getFilesDir = AndroidJNIHelper.GetMethodID(contextWrapperClass, "getFilesDir", "()Ljava/io/File;");
			using (AndroidJavaClass unityPlayer = new AndroidJavaClass("com.unity3d.player.UnityPlayer"))
			{
				using (AndroidJavaObject currentActivity = unityPlayer.GetStatic<AndroidJavaObject>("currentActivity"))
				{
					// getFilesDir is looked up on ContextWrapper, a base class of the activity, so
					// the method ID resolves on the activity object.
					IntPtr filesDir = AndroidJNI.CallObjectMethod(currentActivity.GetRawObject(), method_getFilesDir,
						new jvalue[] { });

					IntPtr fileClass = AndroidJNI.FindClass("java/io/File");
					IntPtr method_getAbsolutePath = AndroidJNIHelper
						.GetMethodID(fileClass, "getAbsolutePath", "()Ljava/lang/String;");
					storagePath = AndroidJNI.CallStringMethod(filesDir, method_getAbsolutePath,
						new jvalue[] { });
					if (storagePath != null)
					{
						storagePath = Path.Combine(storagePath, fileName);
					}
				}
			}
		}
		catch (Exception e)
		{
			Debug.Log(e.ToString());
		}

		if (storagePath == null)
			storagePath = fallbackPath;

		return storagePath;
	}


	public static string GetAbsoluteStoragePath(string fileName)
	{
		return GetInternalStoragePath(fileName);
	}

	/// <summary>
	/// In the editor the internal path is returned as is. Elsewhere the internal path and then
	/// three legacy locations are probed in order, and the first existing file wins. When none
	/// exists, or a file check throws, the current storage path is returned, which is also where
	/// Save writes.
	/// </summary>
	public static string GetAbsoluteExistingStoragePath(string fileName)
	{
		string path = null;
		path = GetInternalStoragePath(fileName);

		try
		{
			if (!Application.isEditor && !File.Exists(path))
			{
				// legacy
				path = "/data/data/" + Application.identifier + "/files/" + fileName;
				if (!File.Exists(path))
				{
					// legacy
					path = "/data/data/" + Application.identifier + "/" + fileName;
					if (!File.Exists(path))
					{
						// legacy
						path = Application.persistentDataPath + "/" + fileName;
						if (!File.Exists(path))
						{
							path = GetAbsoluteStoragePath(fileName);
						}
					}
				}
			}
		}
		catch
		{
			path = GetAbsoluteStoragePath(fileName);
		}

		return path;
	}

	void Awake()
	{
		storageFileName = "gameData.plist";

		// Load or create property list
		plist = new GameEnginePropertyList();
		// Save passes the same key string to SaveToFile, so both sides of the file format agree.
		plist.LoadFromFile(GetAbsoluteExistingStoragePath(storageFileName), "STORAGE_SECRET_PLACEHOLDER");

		// Perform migration 
		if (plist.getString("LastPlayedVersion", string.Empty) == string.Empty)
		{
			// An empty LastPlayedVersion marks a save with no version record, such as a first
			// launch. Storing 0.0 means the version check below sees an upgrade and stamps
			// InstallVersionDate, unless the build version is itself 0.0.
			plist.setString("LastPlayedVersion", "0.0");
			plist.setDate("InstallDate", DateTime.Now);
			plist.setString("InstallType", "UNKNOWN");
			appFirstInstallType = InstallType.UNKNOWN;
		}
		else
		{
			// Only FREE and PAID are recognized; any other stored value, including UNKNOWN, leaves
			// appFirstInstallType as it was.
			string installType = plist.getString("InstallType", string.Empty);
			if (installType == "FREE")
				appFirstInstallType = InstallType.FREE;
			else if (installType == "PAID")
				appFirstInstallType = InstallType.PAID;
		}

		var lastPlayedVersion = GameEngine.buildConfiguration.gameVersion;
		var previousVersion = plist.getString("LastPlayedVersion", "0.0");

		// If version detected has changed, that means we've performed an app upgrade (presumedly)
		if (lastPlayedVersion != plist.getString("LastPlayedVersion", string.Empty))
		{
			// Perform update
			Debug.Log("GameEngineStorage: Version upgrade from " +
			          plist.getString("LastPlayedVersion", string.Empty) + " to " + lastPlayedVersion);
			// Example: a stored 1.2 with build 1.3 logs the upgrade, stores 1.3, stamps
			// InstallVersionDate and resets the rate-app prompt; the next launch of 1.3 skips this
			// block.
			plist.setString("LastPlayedVersion", lastPlayedVersion);
			plist.setDate("InstallVersionDate", DateTime.Now);
			GameEngine.ResetAskToRateApp();
		}

		// If no install date, set it now
		if (!plist.ContainsKey("InstallDate"))
			plist.setDate("InstallDate", DateTime.Now);
		// These checks cover saves that have a version but lack the dates, so both keys exist
		// before they are read below.
		if (!plist.ContainsKey("InstallVersionDate"))
			plist.setDate("InstallVersionDate", DateTime.Now);

		installVersionDate = plist.getDate("InstallVersionDate", DateTime.MinValue);
		installDate = plist.getDate("InstallDate", DateTime.MinValue);
		startDate = DateTime.Now;
		lastPlayedSeconds = plist.getInt("PlayTimeSeconds", 0);
		// A negative stored total is clamped to zero, so playedSeconds never starts below the
		// session time.
		if (lastPlayedSeconds < 0)
			lastPlayedSeconds = 0;

		// Quick save
		Save();
	}

	/// <summary>
	/// Stored total plus whole seconds since startDate: 100 stored and 42.7 s into the session
	/// gives 142. Saving changes neither lastPlayedSeconds nor startDate, so repeated saves write
	/// the running total without counting time twice.
	/// </summary>
	public int playedSeconds
	{
		get
		{
			return lastPlayedSeconds + (int) DateTime.Now.Subtract(startDate).TotalSeconds;
		}
	}

	/// <summary>
	/// Whole seconds since Awake set startDate.
	/// </summary>
	public int playedSecondsSession
	{
		get
		{
			return (int) DateTime.Now.Subtract(startDate).TotalSeconds;
		}
	}

	/// <summary>
	/// Acts only while no install type has been decided, so the first config download fixes it for
	/// the life of the save. The remote value Pricing/AppIsFreeOnAppStore, defaulting to false,
	/// picks FREE or PAID. The choice is stored in the list and sent as one analytics design event
	/// tagged with the build version, and reaches disk on the next Save.
	/// </summary>
	public void OnAppConfigDownloaded()
	{
		string installType = plist.getString("InstallType", string.Empty);
		if (installType == string.Empty || installType == "UNKNOWN")
		{
			bool free = System.Convert.ToBoolean(GameEngineAppConfig.Instance.appConfig.GetValueForPath("Pricing/AppIsFreeOnAppStore", false));
			if (free)
			{
				appFirstInstallType = InstallType.FREE;
				plist.setString("InstallType", "FREE");
				Debug.Log("GameEngineStorage: mark game as FREE install");
				GameEngineAnalytics.Instance.DesignEvent("App:Install:Version:" + GameEngine.buildConfiguration.gameVersion + ":Free");
			}
			else
			{
				appFirstInstallType = InstallType.PAID;
				plist.setString("InstallType", "PAID");
				Debug.Log("GameEngineStorage: mark game as PAID install");
				GameEngineAnalytics.Instance.DesignEvent("App:Install:Version:" + GameEngine.buildConfiguration.gameVersion + ":Paid");
			}
		}
	}

	// Use this for initialization
	void Start()
	{
	}

	// OnApplicationPause
	void OnApplicationPause(bool pause)
	{
		// Only the move into pause saves; resuming does nothing.
		if (pause)
			Save(true);
	}

	// OnApplicationQuit
	void OnApplicationQuit()
	{
		Save(true);
	}

	/// <summary>
	/// With setPlayTime the running total from playedSeconds is stored under PlayTimeSeconds before
	/// writing; Save() alone writes the list as it is.
	/// </summary>
	public void Save(bool setPlayTime)
	{
		// Update play time seconds
		if (setPlayTime)
			plist.setInt("PlayTimeSeconds", playedSeconds);
		Save();
	}

	public void Save()
	{
		// Writes to the current storage path rather than the path the save was loaded from, so a
		// legacy save moves to the new location.
		plist.SaveToFile(GetAbsoluteStoragePath(storageFileName), "STORAGE_SECRET_PLACEHOLDER");
	}

	/// <summary>
	/// Writes data to path.tmp, flushes and closes it, then moves it over path with overwrite
	/// enabled; a failure before the move leaves any existing file at path unchanged. Returns true
	/// only when the move completes, otherwise logs and returns false.
	/// </summary>
	public static bool WriteToFileAtomically(string path, byte[] data)
	{
		bool success = false;

		// Write to tmp
		string tmpPath = path + ".tmp";

		// Remove old temporary file
		try
		{
			// Clears a leftover temp file; errors are ignored because FileMode.Create below
			// truncates an existing file anyway.
			File.Delete(tmpPath);
		}
		catch (Exception)
		{

		}

		FileStream fs = null;

		try
		{
			fs = new FileStream(tmpPath, FileMode.Create, FileAccess.Write);

			if (fs != null)
			{
				fs.Write(data, 0, data.Length);
				fs.Flush();
				fs.Close();
				// Cleared after closing so the catch block does not close the stream a second
				// time.
				fs = null;

				// atomically move, replacing a file with the same name
				File.Move(tmpPath, path, true);
				success = true;
			}
		}
		catch (Exception)
		{
			if (fs != null)
				fs.Close();
		}

		if (!success)
		{
			Debug.Log("GameEngineStorage: failed to save " + path);
			return false;
		}

		return true;
	}
}
