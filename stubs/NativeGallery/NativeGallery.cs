// Stands in for NativeGallery, the device's picture gallery: a pick stays open until the host names the
// file the player picks (the host's `pick PATH`), and hands that path to the game.
public static class NativeGallery
{
    public enum Permission { Denied = 0, Granted = 1, ShouldAsk = 2 }

    public delegate void MediaPickCallback(string path);

    static MediaPickCallback open;

    public static Permission GetImageFromGallery(MediaPickCallback callback, string title = "", string mime = "image/*")
    {
        open = callback;
        return Permission.Granted;
    }

    /// <summary>The player picks the file (the host's command); false when no gallery is open.</summary>
    public static bool Pick(string path)
    {
        MediaPickCallback callback = open;
        open = null;
        if (callback != null)
        {
            callback(path);
        }
        return callback != null;
    }
}
