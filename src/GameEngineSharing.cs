/*
 * Opens the Android share sheet through Prime31's EtceteraAndroid plugin, for text alone or for
 * text with an image. IsSupported returns true in every case.
 */
using UnityEngine;

[Prefab]
public class GameEngineSharing : GameEngineSingleton<GameEngineSharing> 
{
    public bool IsSupported()
    {
        return true;
    }

    public void ShareText(string subject, string text) 
    {
        Prime31.EtceteraAndroid.shareWithNativeShareIntent(text, subject, "Choose app to share with");
    }

    public RenderTexture rt;

    /// <summary>
    /// Encodes the texture as PNG and writes it under persistentDataPath with a fixed name,
    /// overwriting any earlier share image. It then passes that file path to the share intent.
    /// </summary>
    public void ShareTexture2D(string subject, string text, Texture2D texture)
    {
        string tmpFile = System.IO.Path.Combine(Application.persistentDataPath, "shareImage.png");

        System.IO.File.WriteAllBytes(tmpFile, UnityEngine.ImageConversion.EncodeToPNG(texture));

        Prime31.EtceteraAndroid.shareWithNativeShareIntent(text, subject, "Choose app to share with", tmpFile);
    }
}
