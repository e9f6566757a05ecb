/*
 * Tests for the safe-area components, which inset menus and UI elements when the SCREEN_NOTCH
 * environment variable gives a notch width in screen pixels, and for the line connection that
 * builds a quad between two UI images. WithNotch sets the variable only for the frames its
 * callback runs and then clears it. Rect and Canvas build a hierarchy whose canvas is 1136 units
 * wide. The assertions read the offsets that the components left behind after the frame run under
 * the notch. LineProbe exposes the line's mesh as a list of vertices.
 */
using System;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
using Xunit;

/// <summary>
/// Subclasses the line connection so a test can call its protected OnPopulateMesh and read the
/// triangles it writes, without rendering a frame.
/// </summary>
public class LineProbe : GameEngineUILineConnection
{
    public List<UIVertex> Build()
    {
        var vh = new VertexHelper();
        OnPopulateMesh(vh);
        var triangles = new List<UIVertex>();
        // GetUIVertexStream expands the helper's indexed triangles into three vertices per
        // triangle, so one quad comes back as six vertices.
        vh.GetUIVertexStream(triangles);
        return triangles;
    }
}

/// <summary>The safe-area components keep the menus away from a notch (SCREEN_NOTCH pixels off each side of the
/// 1920 wide screen: 96 pixels are 56.8 of the canvas's 1136 units); the line connections build their quads.</summary>
public class SafeAreaTests
{
    /// <summary>
    /// The product 96 * 1136 is taken in int (109056) and only the division by 1920f is done in
    /// float, which gives the canvas-unit inset that the assertions compare against.
    /// </summary>
    const float Notch = 96 * 1136 / 1920f;

    static void WithNotch(string pixels, Action run)
    {
        // The variable is read by the components while run advances frames, so the notch exists
        // only during those frames.
        Environment.SetEnvironmentVariable("SCREEN_NOTCH", pixels);
        try
        {
            run();
        }
        finally
        {
            // Clearing the variable in finally means a failing run cannot leave a notch behind for
            // later frames or tests; the first test relies on the next Wait seeing none.
            Environment.SetEnvironmentVariable("SCREEN_NOTCH", null);
        }
    }

    static RectTransform Rect(string name, Transform parent, Vector2 anchorMin, Vector2 anchorMax, Vector2 size)
    {
        RectTransform rect = new GameObject(name).AddComponent<RectTransform>();
        // worldPositionStays false keeps the local anchors and size set below, instead of
        // adjusting them to preserve a world position.
        rect.SetParent(parent, false);
        rect.anchorMin = anchorMin;
        rect.anchorMax = anchorMax;
        // With equal anchors this is the rect's size; with anchors spread on an axis it is added
        // to the anchored span, so a zero there fills the parent along that axis.
        rect.sizeDelta = size;
        return rect;
    }

    static Transform Canvas()
    {
        var canvas = new GameObject("Canvas");
        // The 1136 reference width is the unit width that Notch is computed in.
        canvas.AddComponent<CanvasScaler>().referenceResolution = new Vector2(1136, 640);
        return canvas.transform;
    }

    [Fact]
    public void WithANotchTheHeaderAndTheTitleMenuAreInsetAtBothBordersAndWithoutOneNothingMoves()
    {
        TestHost.Boot("Menu");
        RectTransform header = GameObject.FindGameObjectWithTag("MenuHeader").GetComponent<RectTransform>();
        RectTransform menu = UnityEngine.Object.FindObjectOfType<MenuMain>().GetComponent<RectTransform>();
        // One frame lets the layout and safe-area components run before the offsets are read.
        EngineHost.Wait(1);
        Assert.Equal(new Vector2(1136, 80), header.rect.size);
        Assert.Equal(0, header.offsetMin.x, 2);
        Assert.Equal(0, menu.offsetMax.x, 2);

        // Only this one frame sees the 96-pixel notch; the asserts below read what that frame set,
        // after the variable is cleared again.
        WithNotch("96", () => EngineHost.Wait(1));
        foreach (RectTransform rect in new[] { header, menu })
        {
            Assert.Equal(Notch, rect.offsetMin.x, 2);
            Assert.Equal(-Notch, rect.offsetMax.x, 2);
        }
        // Both borders inset by 56.8 leaves 1136 - 113.6 = 1022.4 units.
        Assert.Equal(1136 - 2 * Notch, header.rect.width, 2);

        // The notch gone (the phone turned back), both borders return to the screen's edges.
        EngineHost.Wait(1);
        Assert.Equal(0, header.offsetMin.x, 2);
        Assert.Equal(0, header.offsetMax.x, 2);
    }

    [Fact]
    public void ANotchMovesAnEdgeButtonAndWidensASidePanelAndALayoutElementAndLeavesATopBar()
    {
        TestHost.Boot();
        Transform canvas = Canvas();
        RectTransform button = Rect("Button", canvas, Vector2.zero, Vector2.zero, new Vector2(100, 50));
        button.anchoredPosition = new Vector2(60, 40);
        button.gameObject.AddComponent<GameEngineSafeAreaInset>().insetLeft = GameEngineSafeAreaInset.InsetMode.Move;
        RectTransform moved = Rect("Moved", canvas, Vector2.zero, Vector2.zero, new Vector2(10, 10));
        moved.gameObject.AddComponent<GameEngineSafeAreaAdjustPos>().posAdjust = new Vector2(0, -20);
        // Anchored to the left edge and stretched vertically, 200 units wide; with factor 0.5 it
        // should widen by half the notch, 200 + 28.4 = 228.4.
        RectTransform side = Rect("Side", canvas, Vector2.zero, new Vector2(0, 1), new Vector2(200, 0));
        GameEngineSafeAreaAdjustSize size = side.gameObject.AddComponent<GameEngineSafeAreaAdjustSize>();
        size.side = GameEngineSafeAreaAdjustSize.Direction.Left;
        size.factor = 0.5f;
        RectTransform top = Rect("Top", canvas, new Vector2(0, 1), Vector2.one, new Vector2(0, 80));
        top.gameObject.AddComponent<GameEngineSafeAreaAdjustSize>().side = GameEngineSafeAreaAdjustSize.Direction.Top;
        RectTransform cell = Rect("Cell", canvas, Vector2.zero, Vector2.zero, new Vector2(100, 50));
        cell.pivot = Vector2.zero;
        // The starting minWidth of 100 should become 100 + 56.8 = 156.8 under Enlarge.
        cell.gameObject.AddComponent<LayoutElement>().minWidth = 100;
        cell.gameObject.AddComponent<GameEngineSafeAreaAdjustLayoutElement>().insetLeft = GameEngineSafeAreaAdjustLayoutElement.InsetMode.Enlarge;

        WithNotch("96", () => EngineHost.Wait(1));

        // The button's left edge (at 10) moves to the safe area's; it keeps its width.
        Assert.Equal(Notch, button.offsetMin.x, 2);
        Assert.Equal(100, button.rect.width, 2);
        Assert.Equal(new Vector2(0, -20), moved.anchoredPosition);
        Assert.Equal(200 + Notch / 2, side.sizeDelta.x, 2);
        // A bar on the top edge, which the side notches do not reach, keeps its size.
        Assert.Equal(new Vector2(0, 80), top.sizeDelta);
        Assert.Equal(100 + Notch, cell.GetComponent<LayoutElement>().minWidth, 2);
    }

    [Fact]
    public void ALineBetweenTwoPointsIsAQuadFromEdgeToEdgeOfTheirImages()
    {
        TestHost.Boot();
        Transform canvas = Canvas();
        RectTransform from = Rect("From", canvas, new Vector2(0.5f, 0.5f), new Vector2(0.5f, 0.5f), new Vector2(40, 60));
        from.anchoredPosition = new Vector2(-100, 0);
        from.gameObject.AddComponent<Image>();
        RectTransform to = Rect("To", canvas, new Vector2(0.5f, 0.5f), new Vector2(0.5f, 0.5f), new Vector2(40, 40));
        to.anchoredPosition = new Vector2(200, 0);
        to.gameObject.AddComponent<Image>();
        // Stretched over the canvas with a centre pivot, the line's local coordinates match the
        // points' anchored positions around the canvas centre, so the corners below are in those
        // units.
        RectTransform area = Rect("Line", canvas, Vector2.zero, Vector2.one, Vector2.zero);
        LineProbe line = area.gameObject.AddComponent<LineProbe>();
        line.from = from;
        line.to = to;
        line.Width = 4;

        // Two triangles over the corners, each end trimmed by half its image's smaller side.
        List<UIVertex> quad = line.Build();
        // The from image is 40x60 at x -100, so its end sits 20 inward at -80; the to image is
        // 40x40 at 200, ending at 180; Width 4 gives y of -2 and 2. The order is the vertex order
        // of the two triangles.
        Vector2[] corners = { new Vector2(-80, -2), new Vector2(-80, 2), new Vector2(180, 2), new Vector2(180, 2), new Vector2(180, -2), new Vector2(-80, -2) };
        Assert.Equal(corners.Length, quad.Count);
        for (int i = 0; i < corners.Length; i++)
        {
            Assert.Equal(corners[i].x, quad[i].position.x, 2);
            Assert.Equal(corners[i].y, quad[i].position.y, 2);
        }

        // With an end deactivated the line builds no geometry at all.
        to.gameObject.SetActive(false);
        Assert.Empty(line.Build());
    }
}
