// Stands in for the device's picture gallery: a pick stays open until the host names the file the player
// picks (the host's `pick PATH`), and hands that path to the game.
using System;

public static class PictureGallery
{
    static Action<string> open;

    public static void PickImage(Action<string> picked)
    {
        open = picked;
    }

    /// <summary>The player picks the file (the host's command); false when no gallery is open.</summary>
    public static bool Pick(string path)
    {
        Action<string> picked = open;
        open = null;
        if (picked != null)
        {
            picked(path);
        }
        return picked != null;
    }
}
