/*
 * Static helpers for camera bounds, reversible scrambling of control-scheme values, bulk
 * destruction of child objects, comma lists, atlas UVs, time and version checks, and saving
 * textures as PNG files or Base64 text. None of the methods keep state between calls. They read
 * only their arguments, the main camera, the persistent data folder or the build configuration.
 * TextureToString is the only multi-step routine: it shrinks and re-encodes an image until its
 * Base64 text fits a length limit.
 */
using UnityEngine;
using System.Collections.Generic;

using System.IO;
using System;

using UnityEngine.UI;

public class GameEngineMisc : MonoBehaviour {

    /// <summary>
    /// x is the left edge but y is the top edge. Example: orthographic size 5, aspect 1.6 and
    /// camera at (0,0) give x -8, y 5, width 16, height 10.
    /// </summary>
    public static Rect GetMainCameraWorldRect() {
        float height = Camera.main.orthographicSize * 2.0f;
        float width = height * Camera.main.aspect;

        return new Rect( Camera.main.transform.position.x - width * 0.5f,
                         Camera.main.transform.position.y + height * 0.5f,
                        width, height );
    }

    /// <summary>
    /// Computes ~(3·scheme), which ResetControlScheme undoes: 5 becomes ~15 = -16, and ~(-16) = 15,
    /// 15 / 3 = 5. Values whose triple overflows int do not round-trip.
    /// </summary>
    public static int ApplyControlScheme(int scheme)
    {
        return ~(scheme * 3);
    }

    public static int ResetControlScheme(int scheme)
    {
        return ~scheme / 3;
    }
    /// <summary>
    /// The float overloads truncate to int first, so fractions are lost: 2.7 becomes ~6 = -7, and
    /// resetting -7 gives 2, not 2.7.
    /// </summary>
    public static float ApplyControlScheme(float scheme)
    {
        return ~((int)scheme * 3);
    }

    public static float ResetControlScheme(float scheme)
    {
        return ~(int)scheme / 3;
    }

    /// <summary>
    /// Children are deactivated at once because Destroy acts later, after 0.1 s when the workaround
    /// flag is set. So they leave rendering and layout this frame. unlink detaches them so
    /// childCount reads zero immediately. The return value counts every direct child.
    /// </summary>
    public static int DestroyChildGameObjects( Transform transform, bool unlink = false, bool delayedDestroyBugWorkaround = true, bool removeFromInitialMenuSelection = true ) {
        int count = 0;
        GameEngineMenu engineMenu = null;
        if (removeFromInitialMenuSelection)
        {
            engineMenu = transform.GetComponentInParent<GameEngineMenu>();
        }
        foreach( Transform tchild in transform ) {
            count++;
            if (engineMenu != null && removeFromInitialMenuSelection)
            {
                engineMenu.RemoveInitialSelectable(tchild.GetComponent<Selectable>());
            }
            tchild.gameObject.SetActive( false );
            if (delayedDestroyBugWorkaround) {
                Destroy( tchild.gameObject, 0.1f );
            } else {
                Destroy( tchild.gameObject );
            }
        }

        if( unlink ) {
            transform.DetachChildren();
        }
        return count;
    }

    /// <summary>
    /// Only children with a component of the given type are counted and destroyed. Matching
    /// children are reparented to the root after the loop, so the hierarchy is not changed while it
    /// is being enumerated.
    /// </summary>
    public static int DestroyChildGameObjectsOfType( Transform transform, System.Type type, bool unlink = false, bool delayedDestroyBugWorkaround = true, bool removeFromInitialMenuSelection = true ) {
        int count = 0;
        GameEngineMenu engineMenu = null;
        List<Transform> unlinkList = new List<Transform>();
        if (removeFromInitialMenuSelection)
        {
            engineMenu = transform.GetComponentInParent<GameEngineMenu>();
        }
        foreach (Transform tchild in transform) {
            if( tchild.GetComponent(type) == null ) {
                continue;
            }
            count++;
            if (engineMenu != null && removeFromInitialMenuSelection)
            {
                engineMenu.RemoveInitialSelectable(tchild.GetComponent<Selectable>());
            }
            tchild.gameObject.SetActive( false );
            if (delayedDestroyBugWorkaround) {
                Destroy( tchild.gameObject, 0.1f );
            } else {
                Destroy( tchild.gameObject );
            }
            if( unlink ) {
                unlinkList.Add( tchild );
            }
        }

        if( unlink ) {
            foreach( Transform tchild in unlinkList ) {
                tchild.SetParent( null );
            }
        }
        return count;
        
    }

    /// <summary>
    /// Only spaces are stripped, and the comparison ignores case: "Red, blue" matches "BLUE".
    /// "a,,b" also matches an empty string. A null or empty list always gives false.
    /// </summary>
    public static bool CommaSeparatedStringMatches(string str, string match)
    {
        if (string.IsNullOrEmpty(str))
        {
            return false;
        }

        // remove whitespaces
        str = str.Replace(" ", string.Empty);

        // split list on commas
        string[] entries = str.Split( ',' );

        // iterate through options and check for matches
        foreach( string v in entries ) {
            if( v.Equals( match, StringComparison.OrdinalIgnoreCase ) ) {
                return true;
            }
        }
        return false;
    }

    /// <summary>
    /// Converts the sprite's pixel rect into normalised offset and scale. In a 1024-wide atlas, a
    /// rect at x 256 with width 128 gives offset 0.25 and scale 0.125.
    /// </summary>
    public static void SpriteFromAtlasToMaterial( Sprite sprite, Material material ) {
        Vector2 offset = new Vector2( 1.0f / sprite.texture.width  * sprite.textureRect.x,
                                   1.0f / sprite.texture.height * sprite.textureRect.y );
        Vector2 scale = new Vector2( 1.0f / sprite.texture.width  * sprite.textureRect.width,
                                     1.0f / sprite.texture.height * sprite.textureRect.height );
        material.mainTexture = sprite.texture;
        material.mainTextureOffset = offset;
        material.mainTextureScale = scale;
    }

    /// <summary>
    /// Rounds up to whole minutes: 61 s gives 2 min and 120 s gives 2 min. Fractions are dropped
    /// first, so 60.5 s gives 1 min.
    /// </summary>
    public static string GetMins(double seconds)
    {
        int mins = (int)(seconds / 60);
        int remsec = (int)seconds % 60;
        if (remsec > 0)
        {
            mins++;
        }
        return string.Empty + mins + " min";
    }

	/// utility
	public static void SaveTextureToFile(Texture2D texture,
	                                            string fileName)
	{
		// Any exception is caught and discarded, so a failed write gives the caller no signal.
		try
		{
			File.WriteAllBytes(Application.persistentDataPath + "/" + fileName, texture.EncodeToPNG());
		}
		catch(Exception ex)
		{
		}
	}
	
	public static Texture2D LoadTextureFromFile(string filename)
	{
		try
		{
			// LoadImage resizes the 1×1 placeholder to the image's size. If the read throws, for
			// example because the file is missing, the method returns null.
			byte[] bytes = File.ReadAllBytes(Application.persistentDataPath + "/" + filename);
			Texture2D tex = new Texture2D(1, 1);
			tex.LoadImage(bytes);
			return tex;
		}
		catch(Exception ex)
		{
		}
		return null;
	}

	public static void RemoveTexture(string filename)
	{
		try
		{
            {
				File.Delete(Application.persistentDataPath + "/" + filename);
			}
		}
		catch(Exception ex)
		{
		}
	}

    /// <summary>
    /// When maxLength is positive and exceeded, the image is retried at 90%, 80% and so on down to
    /// 10% of the original size. At step 3, 1000×500 becomes 700×350. If 10% is still too long, the
    /// loop breaks at step 10 and null is returned, as it is on any exception.
    /// </summary>
    public static string TextureToString(Texture2D texture, TextureFormat format, bool jpeg = false, int maxLength = 0) {

        if (texture == null) return null;

        try {
            int maxsteps = 10;
            int width = texture.width;
            int height = texture.height;
            Texture2D tex2d = texture;

            if( format != texture.format ) {
                tex2d = new Texture2D( texture.width, texture.height, format, false );
                tex2d.SetPixels( texture.GetPixels() );
            }

            int steps = 0;
            while (true) {
                if( steps != 0 ) {
                    int newwidth = (int)(width * ((float)(maxsteps - steps) / maxsteps));
                    int newheight = (int)(height * ((float)(maxsteps - steps) / maxsteps));

                    GameEngineTextureScale.Bilinear( tex2d, newwidth, newheight );
                }

                byte[] imageBytes;
                if (jpeg) {
                    imageBytes = tex2d.EncodeToJPG();
                } else {
                    imageBytes = tex2d.EncodeToPNG();
                }

                string encoded = Convert.ToBase64String(imageBytes);
                if (maxLength > 0 && encoded.Length > maxLength) {
                    Debug.Log( "TextureToString: image to big ( " + encoded.Length + "), allowed is " + maxLength + ", scale down..." );
                    steps ++;
                    // The first shrink works on an instantiated copy, so rescaling leaves the
                    // caller's texture untouched.
                    if( steps == 1 ) {
                        tex2d = GameObject.Instantiate( tex2d );
                    }
                    if (steps == maxsteps) {
                        break; // should never happen...
                    }
                    continue;
                }

                if( steps != 0 ) {
                    Debug.Log( "TextureToString: image was too big, scaled down by " + (float)(maxsteps - steps) / maxsteps + ", final size: " + encoded.Length  );
                }
                return encoded;
            }
        } catch (Exception e) {
            Debug.LogError( "GameEngineMisc: TextureToString failed with " + e.ToString() );
        }
        return null;
    }

    public static string TextureToString( Texture2D texture ) {
        if( texture == null ) return null;
        return TextureToString(texture, texture.format);
    }

    /// <summary>
    /// LoadImage replaces the 128×128 placeholder size with the decoded size. Passing true marks
    /// the texture non-readable. Invalid Base64 is caught and gives null.
    /// </summary>
    public static Texture2D StringToTexture(string encoded) {
        if (string.IsNullOrEmpty(encoded)) {
            return null;
        }
        try {
            Texture2D texture = new Texture2D(128, 128);
            texture.LoadImage(Convert.FromBase64String(encoded), true);
            return texture;
        } catch {
        }
        return null;
    }

    public static Sprite StringToSprite(string encoded) {
        Texture2D texture = StringToTexture(encoded);
        if (texture == null) return null;
        return Sprite.Create(texture, new Rect(0, 0, texture.width, texture.height), new Vector2());
    }

    /// <summary>
    /// An empty or null list yields item alone. "a" plus "b" gives "a,b".
    /// </summary>
    public static string AddStringList(string list, string item) {
        if( string.IsNullOrEmpty( list ) ) {
            return item;
        }
        return list + "," +item;
    }

    public static Vector2 Vector2FromString(string str)
    {
        // Extra parts are ignored. A null string, fewer than two parts or unparsable numbers
        // throw. Convert.ToSingle follows the current culture.
        string[] parts = str.Split(',');

        float x = System.Convert.ToSingle(parts[0]);
        float y = System.Convert.ToSingle(parts[1]);

        return new Vector2(x, y);
    }

    /// <summary>
    /// Returns -1 when utcTime is null or already past; in that case, and at exactly zero, the text
    /// is "00:00:00". Under two days the hours include whole days, so 1 d 3 h 4 m 5 s gives
    /// "27:04:05". Two days or more gives "2d, 03:04:05".
    /// </summary>
    public static double GetTimeUntilString(DateTime? utcTime, out string timeRemaining)
    {
        double delayInSeconds = -1;
        if (utcTime != null)
        {
            DateTime now = DateTime.UtcNow;
            if (utcTime.Value.CompareTo(now) >= 0)
            {
                delayInSeconds = (utcTime.Value - now).TotalSeconds;
            }
        }
        if (delayInSeconds == -1)
        {
            timeRemaining = "00:00:00";
        }
        else if (delayInSeconds == 0)
        {
            timeRemaining = "00:00:00";
        }
        else
        {
            TimeSpan ts = TimeSpan.FromSeconds(delayInSeconds);
            if (ts.Days >= 2)
            {
                timeRemaining = string.Empty + ts.Days + "d, " + ts.Hours.ToString("00") + ":" +
                    ts.Minutes.ToString("00") + ":" +
                    ts.Seconds.ToString("00");
            }
            else
            {
                timeRemaining = ((ts.Hours + (ts.Days * 24)).ToString("00") + ":" +
                    ts.Minutes.ToString("00") + ":" +
                    ts.Seconds.ToString("00"));
            }
        }
        return delayInSeconds;
    }

    // game version
    public static bool IsVersionGreaterOrEqual(string version)
    {
        // System.Version throws on malformed strings and compares components numerically, so
        // "1.10" is greater than "1.9".
        Version gameVersion = new Version(GameEngine.buildConfiguration.gameVersion);
        Version compareVersion = new Version(version);
        if (gameVersion.CompareTo(compareVersion) >= 0)
        {
            return true;
        }
        return false;
    }

    public static bool IsVersionLowerOrEqual(string version)
    {
        Version gameVersion = new Version(GameEngine.buildConfiguration.gameVersion);
        Version compareVersion = new Version(version);
        if (gameVersion.CompareTo(compareVersion) <= 0)
        {
            return true;
        }
        return false;
    }

}
