// The Menu scene's safe area: the menus' canvas, laid out for the game's 1136 wide design, holds the header and
// the title menu, and each keeps its ends inside the device's safe area (away from a notch).
using UnityEngine;
using UnityEngine.UI;

public static partial class Scenes
{
    static void BuildSafeArea(MenuManager manager)
    {
        Transform canvas = GameObject.Find("Canvas").transform;
        canvas.gameObject.AddComponent<CanvasScaler>().referenceResolution = new Vector2(1136, 640);

        // The header is a bar across the top; the title menu fills the screen.
        RectTransform header = GameObject.FindGameObjectWithTag("MenuHeader").AddComponent<RectTransform>();
        Stretch(header, canvas, new Vector2(0, 1), new Vector2(0.5f, 1), 80);
        Stretch((RectTransform)manager.menuMain.transform, canvas, Vector2.zero, new Vector2(0.5f, 0.5f), 0);

        header.gameObject.AddComponent<GameEngineSafeAreaInset>();
        manager.menuMain.gameObject.AddComponent<GameEngineSafeAreaInset>();
    }

    /// <summary>Puts rect on the canvas across its whole width, from anchorMin's height to the top, and height more.</summary>
    static void Stretch(RectTransform rect, Transform canvas, Vector2 anchorMin, Vector2 pivot, float height)
    {
        rect.SetParent(canvas, false);
        rect.anchorMin = anchorMin;
        rect.anchorMax = Vector2.one;
        rect.pivot = pivot;
        rect.sizeDelta = new Vector2(0, height);
        rect.anchoredPosition = Vector2.zero;
    }
}
