/*
 * Holds platform identity and screen measurements. Awake always sets the platform to Android and
 * picks the Android or Android TV names from IsAndroidTV, which queries the Android runtime once
 * and caches the answer. The other members derive a screen scale and a physical size from Unity's
 * Screen values.
 */
using UnityEngine;

public class GameEngineDevice : GameEngineSingleton<GameEngineDevice> {

    public static float screenScaleFactor {
        get {
            // Ratio of 1136 to the current width: a 568-pixel-wide screen gives 2, and a 2272-wide
            // one gives 0.5.
            return 1136f / Screen.width;
        }
    }

	public enum Platform
	{
		iOS,
		Android,
        Amazon,
        WSA,
        WebGL,
        MacOS,
        XboxOne,
    }

	public Platform platform;
	public string platformName;
	public string platformReadableName;

    private bool didCheckAndroidTV;
	private bool isAndroidTV;

	void Awake() {
        if(IsAndroidTV()) {
            platform = Platform.Android;
            platformName = "androidtv";
            platformReadableName = "AndroidTV";
        } else {
            platform = Platform.Android;
    		platformName = "android";
    		platformReadableName = "Android";
        }
	}

	void Start() {
	}

    public bool IsAndroidTV() {
        if (didCheckAndroidTV) {
            return isAndroidTV;
        }

		// The flag is set before the native calls, so a failure that reaches the empty catch still
		// caches false, and later calls skip the query.
		didCheckAndroidTV = true;
		isAndroidTV = false;

		try {
			// Amazon builds report false without any native call.
			if (GameEngine.buildConfiguration.buildTarget == GameEngineBuildConfiguration.ZendatorBuildTarget.Amazon) {
				return isAndroidTV;
			}
			AndroidJavaClass unityPlayer = new AndroidJavaClass("com.unity3d.player.UnityPlayer");
			AndroidJavaObject currentActivity = unityPlayer.GetStatic<AndroidJavaObject>("currentActivity");
			AndroidJavaClass context = new AndroidJavaClass("android.content.Context");
			AndroidJavaObject UI_MODE_SERVICE = context.GetStatic<AndroidJavaObject>("UI_MODE_SERVICE");
			AndroidJavaObject uiModeManager = currentActivity.Call<AndroidJavaObject>("getSystemService", UI_MODE_SERVICE);
			int uiModeType = uiModeManager.Call<int>("getCurrentModeType");

			AndroidJavaClass configuration = new AndroidJavaClass("android.content.res.Configuration");
			int UI_MODE_TYPE_TELEVISION = configuration.GetStatic<int>("UI_MODE_TYPE_TELEVISION");

			isAndroidTV = UI_MODE_TYPE_TELEVISION == uiModeType;

			// When the UI mode is not television, the leanback or television system features still
			// count as a TV.
			if (!isAndroidTV) {
				using (var applicationContext = currentActivity.Call<AndroidJavaObject>("getApplicationContext")) {
					using (var packageManager = applicationContext.Call<AndroidJavaObject>("getPackageManager")) {
						isAndroidTV = packageManager.Call<bool>("hasSystemFeature", "android.software.leanback") ||
							packageManager.Call<bool>("hasSystemFeature", "android.hardware.type.television");
					}
				}
			}
		} catch {}

		return isAndroidTV;
	}

	public bool HasWebCam() {
		// Returns true without querying any hardware.
		return true;
	}

	public float GetDiagonalSizeInInches() {
		// Width and height in inches, then Pythagoras: 1920 by 1080 pixels at 440 dpi gives about
		// 4.36 and 2.45 inches, a diagonal of about 5.0.
		var x = Screen.width / Screen.dpi;
		var y = Screen.height / Screen.dpi;
		return Mathf.Sqrt((Mathf.Pow(x, 2) + Mathf.Pow(y, 2)));
	}
}
