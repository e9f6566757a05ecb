using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;
using Xunit;

/// <summary>
/// Logs, in order of arrival, each drag callback forwarded to it, so a test can compare the exact
/// sequence a propagator passes on.
/// </summary>
public class DragRecorder : MonoBehaviour, IBeginDragHandler, IDragHandler, IEndDragHandler
{
    /// <summary>
    /// Holds "begin", "drag" and "end" entries and is never cleared, so a second propagator aimed
    /// at the same recorder appends to the first one's entries.
    /// </summary>
    public List<string> calls = new List<string>();
    public void OnBeginDrag(PointerEventData eventData) { calls.Add("begin"); }
    public void OnDrag(PointerEventData eventData) { calls.Add("drag"); }
    public void OnEndDrag(PointerEventData eventData) { calls.Add("end"); }
}

public class ShapeProbe : GameEngineUIShape
{
    /// <summary>
    /// Populates a throwaway mesh before reading the corners, so that a pivot changed since the
    /// last read is reflected in the returned pair of bottom-left and top-right.
    /// </summary>
    public Vector2[] Corners()
    {
        OnPopulateMesh(new VertexHelper());
        return new[] { BottomLeft, UpRight };
    }

    public Vector2 Scale
    {
        get { return ScreenScale; }
    }
}

public class UITests
{
    /// <summary>
    /// SetParent with worldPositionStays false keeps the local values, and a null parent leaves the
    /// object at the root. With the default coinciding anchors, sizeDelta is the rect's size.
    /// </summary>
    static RectTransform Rect(string name, Vector2 size, Transform parent = null)
    {
        RectTransform rect = new GameObject(name).AddComponent<RectTransform>();
        rect.SetParent(parent, false);
        rect.sizeDelta = size;
        return rect;
    }

    [Fact]
    public void ScrollIndicatorsShowOneDotAPageWithTheCurrentOneHighlighted()
    {
        TestHost.Boot();
        var dots = new GameObject("Dots");
        // A single template dot with scale 0.5 is the only child, so every extra dot must be
        // created by SetPage.
        GameEngineScrollIndicators indicators = dots.AddComponent<GameEngineScrollIndicators>();
        indicators.colorSelected = Color.white;
        indicators.colorNotSelected = Color.grey;
        var dot = new GameObject("Dot");
        dot.AddComponent<Image>();
        dot.transform.SetParent(dots.transform, false);
        dot.transform.localScale = new Vector3(0.5f, 0.5f, 1);

        indicators.SetPage(1, 3);
        // The children are captured once and reused below, which shows that later calls hide the
        // surplus dots instead of replacing them.
        Transform[] shown = dots.transform.Cast<Transform>().ToArray();
        Assert.Equal(3, shown.Length);
        Assert.All(shown, t => Assert.True(t.gameObject.activeSelf));
        Assert.All(shown, t => Assert.Equal(new Vector3(0.5f, 0.5f, 1), t.localScale));
        // For page 1 of 3, only index 1 gets colorSelected and the rest get colorNotSelected.
        Assert.Equal(new[] { Color.grey, Color.white, Color.grey }, shown.Select(t => t.GetComponent<Image>().color));

        indicators.SetPage(0, 2);
        Assert.Equal(new[] { true, true, false }, shown.Select(t => t.gameObject.activeSelf));
        Assert.Equal(Color.white, shown[0].GetComponent<Image>().color);

        // With one page, no dot is shown at all, not even the template.
        indicators.SetPage(0, 1);
        Assert.All(shown, t => Assert.False(t.gameObject.activeSelf));
    }

    [Fact]
    public void DragIsPassedOnOnlyOnceItPassesTheThresholdAndEndsOnlyIfItBegan()
    {
        TestHost.Boot();
        var parentList = new GameObject("List").AddComponent<DragRecorder>();
        var item = new GameObject("Item");
        GameEngineOnDragPropagator propagator = item.AddComponent<GameEngineOnDragPropagator>();
        propagator.targets = new Component[] { parentList };
        propagator.thresholdHorizonal = 20;
        // pressPosition is zero, so each event's drag offset is simply (x, y).
        PointerEventData At(float x, float y) => new PointerEventData(null) { pressPosition = Vector2.zero, position = new Vector2(x, y) };

        // A gesture of 5 px stays under the 20 px horizontal threshold, so nothing is forwarded,
        // and the end is swallowed as well because no begin reached the target.
        ExecuteEvents.Execute(item, At(5, 0), ExecuteEvents.beginDragHandler);
        ExecuteEvents.Execute(item, At(5, 0), ExecuteEvents.dragHandler);
        ExecuteEvents.Execute(item, At(5, 0), ExecuteEvents.endDragHandler);
        Assert.Empty(parentList.calls);

        ExecuteEvents.Execute(item, At(5, 0), ExecuteEvents.beginDragHandler);
        // At 25 px the threshold is crossed during a drag: the held-back begin is forwarded first,
        // then this drag. Together with the next drag and the end, that gives begin, drag, drag,
        // end.
        ExecuteEvents.Execute(item, At(25, 0), ExecuteEvents.dragHandler);
        ExecuteEvents.Execute(item, At(30, 0), ExecuteEvents.dragHandler);
        ExecuteEvents.Execute(item, At(30, 0), ExecuteEvents.endDragHandler);
        Assert.Equal(new[] { "begin", "drag", "drag", "end" }, parentList.calls);
    }

    [Fact]
    public void EveryPositiveDragThresholdMustBeMet()
    {
        TestHost.Boot();
        var parentList = new GameObject("List").AddComponent<DragRecorder>();
        GameEngineOnDragPropagator propagator = new GameObject("Item").AddComponent<GameEngineOnDragPropagator>();
        propagator.targets = new Component[] { parentList };
        propagator.thresholdHorizonal = 10;
        propagator.thresholdVertical = 10;
        propagator.threshold = 30;
        PointerEventData At(float x, float y) => new PointerEventData(null) { pressPosition = Vector2.zero, position = new Vector2(x, y) };

        // (40,5) fails the 10 px vertical threshold, (5,40) fails the horizontal one, and (20,20)
        // passes both axes but has a length of about 28.3, which is under 30.
        propagator.OnBeginDrag(At(40, 5));
        propagator.OnBeginDrag(At(5, 40));
        propagator.OnBeginDrag(At(20, 20));
        Assert.Empty(parentList.calls);
        // (25,25) has a length of about 35.4 and passes all three thresholds, so only this begin
        // is forwarded.
        propagator.OnBeginDrag(At(25, 25));
        Assert.Equal(new[] { "begin" }, parentList.calls);

        // This propagator has no thresholds set, so a 0.5 px drag is forwarded straight away as a
        // begin followed by the drag. Those entries are appended after the earlier begin.
        var free = new GameObject("Free").AddComponent<GameEngineOnDragPropagator>();
        free.targets = new Component[] { parentList };
        free.OnDrag(At(0.5f, 0));
        Assert.Equal(new[] { "begin", "begin", "drag" }, parentList.calls);
    }

    [Fact]
    public void SpriteResourceShowsTheLastRequestedSpriteOnceAndRestoresTheOriginal()
    {
        TestHost.Boot();
        Sprite original = Sprite.Create(new Texture2D(4, 4), new Rect(0, 0, 4, 4), Vector2.zero);
        var flag = new GameObject("Flag");
        Image image = flag.AddComponent<Image>();
        image.sprite = original;
        GameEngineSpriteResource resource = flag.AddComponent<GameEngineSpriteResource>();
        int completed = 0;
        resource.onCompleted = () => completed++;

        // Two paths are set before any frame runs. Only the last one is loaded, and onCompleted
        // fires once for it.
        resource.spritePath = "Flags/it";
        resource.spritePath = "Flags/de";
        Assert.True(resource.isLoading);
        EngineHost.RunFrames(1);
        Assert.Equal("de", image.sprite.name);
        Assert.Equal(1, completed);
        Assert.False(resource.isLoading);

        // Setting the path that is already loaded starts no load.
        resource.spritePath = "Flags/de";
        Assert.False(resource.isLoading);
        // After the sprite is replaced, the same path loads again and completes a second time.
        resource.sprite = original;
        resource.spritePath = "Flags/de";
        EngineHost.RunFrames(1);
        Assert.Equal("de", image.sprite.name);
        Assert.Equal(2, completed);

        // Destroying the component puts back the image's sprite from before its first load.
        Object.Destroy(resource);
        EngineHost.RunFrames(1);
        Assert.Same(original, image.sprite);

        GameEngineSpriteResource gone = flag.AddComponent<GameEngineSpriteResource>();
        gone.onCompleted = () => completed++;
        // The component is destroyed immediately while its load is pending, so neither the sprite
        // changes nor the callback fires.
        gone.spritePath = "Flags/fr";
        Object.DestroyImmediate(gone);
        EngineHost.RunFrames(1);
        Assert.Same(original, image.sprite);
        Assert.Equal(2, completed);
    }

    [Fact]
    public void LayoutElementTakesTheRectsWidthWhenEnabledAndWhenTheRectResizes()
    {
        TestHost.Boot();
        RectTransform card = Rect("Card", new Vector2(250, 80));
        // The card stays inactive while it is wired, so its activation below performs the first
        // width copy.
        card.gameObject.SetActive(false);
        LayoutElement slot = new GameObject("Slot").AddComponent<LayoutElement>();
        var sameSize = card.gameObject.AddComponent<GameEngineLayoutElementSameSize>();
        sameSize.layoutElement = slot;
        sameSize.fitHorizontal = true;

        card.gameObject.SetActive(true);
        Assert.Equal(250f, slot.minWidth);
        Assert.Equal(250f, slot.preferredWidth);
        // The new width reaches the slot without a frame being run, so the copy happens as the
        // rect resizes.
        card.sizeDelta = new Vector2(320, 80);
        Assert.Equal(320f, slot.minWidth);
        Assert.Equal(320f, slot.preferredWidth);

        // With fitHorizontal off, later resizes are no longer copied and the slot keeps 320.
        sameSize.fitHorizontal = false;
        card.sizeDelta = new Vector2(100, 80);
        Assert.Equal(320f, slot.minWidth);
    }

    [Fact]
    public void FullWidthLayoutGivesEveryChildAWholePageOfTheParentsWidth()
    {
        TestHost.Boot();
        RectTransform viewport = Rect("Viewport", new Vector2(400, 300));
        RectTransform content = Rect("Content", Vector2.zero, viewport);
        // Stretched anchors with sizeDelta zero make the content exactly the viewport's 400×300.
        content.anchorMin = Vector2.zero;
        content.anchorMax = Vector2.one;
        var pages = content.gameObject.AddComponent<GameEngineFullWidthLayoutGroup>();
        pages.spacing = 10;
        pages.padding = new RectOffset(20, 20, 0, 0);
        RectTransform[] children = Enumerable.Range(0, 3).Select(i => Rect("Page" + i, new Vector2(100, 100), content)).ToArray();

        EngineHost.RunFrames(1);

        // Each left edge is measured from its anchor: the padding gives 20, then 20 + 400 + 10 =
        // 430, then 430 + 410 = 840. Each child is resized to the whole viewport, ignoring its own
        // 100×100.
        Assert.Equal(new[] { 20f, 430f, 840f }, children.Select(c => c.anchoredPosition.x - c.rect.width * c.pivot.x));
        Assert.All(children, c => Assert.Equal(new Vector2(400, 300), c.rect.size));
        // The total width is 20 + 3 × 400 + 2 × 10 + 20 = 1260, and it is reported as both the
        // preferred and the minimum width.
        Assert.Equal(1260f, LayoutUtility.GetPreferredWidth(content));
        Assert.Equal(1260f, LayoutUtility.GetMinWidth(content));
    }

    [Fact]
    public void ContentSizeFitterSizesToTheLayoutAndCanKeepAtLeastTheParentsSize()
    {
        TestHost.Boot();
        RectTransform viewport = Rect("Viewport", new Vector2(400, 300));
        RectTransform content = Rect("Content", new Vector2(100, 100), viewport);
        LayoutElement element = content.gameObject.AddComponent<LayoutElement>();
        element.preferredWidth = 150;
        element.minHeight = 60;
        element.preferredHeight = 90;
        var fitter = content.gameObject.AddComponent<GameEngineContentSizeFitter>();
        fitter.horizontalFit = GameEngineContentSizeFitter.FitMode.PreferredSize;
        fitter.verticalFit = GameEngineContentSizeFitter.FitMode.MinSize;

        // The preferred width of 150 and the minimum height of 60 give 150×60.
        EngineHost.RunFrames(1);
        Assert.Equal(new Vector2(150, 60), content.rect.size);

        fitter.useParentMinWidth = true;
        fitter.useParentMinHeight = true;
        fitter.verticalFit = GameEngineContentSizeFitter.FitMode.Unconstrained;
        element.preferredWidth = 500;
        // A width of 500 already exceeds the parent's 400. The unconstrained height keeps its
        // earlier 60 and is not raised to the parent's 300.
        EngineHost.RunFrames(1);
        Assert.Equal(new Vector2(500, 60), content.rect.size);

        element.preferredWidth = 150;
        fitter.verticalFit = GameEngineContentSizeFitter.FitMode.MinSize;
        // With both axes fitted, each is raised to the parent's size: max(150, 400) = 400 and
        // max(60, 300) = 300.
        EngineHost.RunFrames(1);
        Assert.Equal(new Vector2(400, 300), content.rect.size);
    }

    [Fact]
    public void ShapeCornersFollowThePivotAndTheCanvasScalerGivesTheScreenScale()
    {
        TestHost.Boot();
        int width = Screen.width, height = Screen.height;
        try
        {
            Screen.width = 540;
            Screen.height = 960;
            var canvas = new GameObject("Canvas");
            // A 540×960 screen against a 1080×1920 reference halves the canvas, so the screen
            // scale comes out as 2.
            canvas.AddComponent<CanvasScaler>().referenceResolution = new Vector2(1080, 1920);
            RectTransform rect = Rect("Line", new Vector2(200, 100), canvas.transform);
            ShapeProbe shape = rect.gameObject.AddComponent<ShapeProbe>();
            ShapeProbe loose = Rect("Loose", new Vector2(10, 10)).gameObject.AddComponent<ShapeProbe>();

            // The default pivot (0.5, 0.5) centers the 200×100 rect, giving corners at ±(100, 50).
            // A zero pivot moves them to (0,0) and (200,100).
            Assert.Equal(new[] { new Vector2(-100, -50), new Vector2(100, 50) }, shape.Corners());
            rect.pivot = Vector2.zero;
            Assert.Equal(new[] { Vector2.zero, new Vector2(200, 100) }, shape.Corners());
            Assert.Equal(new Vector2(2, 2), shape.Scale);
            // The loose shape has no canvas scaler above it and gets a scale of 1.
            Assert.Equal(Vector2.one, loose.Scale);

            Texture2D art = new Texture2D(8, 8);
            // Without a sprite, the shape still returns some texture. Once a sprite is set, the
            // shape returns that sprite's texture.
            Assert.NotNull(shape.mainTexture);
            Assert.NotSame(art, shape.mainTexture);
            shape.Sprite = Sprite.Create(art, new Rect(0, 0, 8, 8), Vector2.zero);
            Assert.Same(art, shape.mainTexture);
        }
        finally
        {
            Screen.width = width;
            Screen.height = height;
        }
    }
    /// <summary>A button outside any menu, with no menu manager (as in a scene without menus): its key handler runs on
    /// its key and its focusable passes the focus to its confirm target on submit.</summary>
    [Fact]
    public void OutsideAMenuWithoutAMenuManagerKeysAndSubmitStillAnswer()
    {
        TestHost.Boot();
        // An EventSystem is created on its own, without any menu manager, as the test's scenario
        // requires.
        new GameObject("EventSystem", typeof(EventSystem));
        Button next = new GameObject("Next").AddComponent<Button>();
        var ok = new GameObject("Ok");
        ok.AddComponent<Button>();
        ok.AddComponent<GameEngineFocusable>().SetNavigationConfirm(next);
        GameEngineKeyHandler handler = ok.AddComponent<GameEngineKeyHandler>();
        handler.actionIDs = new[] { Defs.GameEngineInputActionID.UISubmit };
        int pressed = 0;
        handler.onKeyDown = new UnityEngine.Events.UnityEvent();
        handler.onKeyDown.AddListener(() => pressed++);
        // One frame runs so the added components start before ok is selected and the key is
        // pressed.
        EngineHost.RunFrames(1);
        GameEngineSingleton<GameEngineInput>.Instance.selectedGameObject = ok;

        Commands.Run("press UISubmit");

        Assert.Equal(1, pressed);
        Assert.Same(next.gameObject, GameEngineSingleton<GameEngineInput>.Instance.selectedGameObject);
    }

    /// <summary>A vertical list (its rows 300 high in a view of 300; content and rows anchored at the top): the view
    /// scrolls to its beginning from where it is, without a jump to the end.</summary>
    [Fact]
    public void ScrollViewGoesToTheBeginningFromWhereItStands()
    {
        TestHost.Boot();
        RectTransform view = Rect("List", new Vector2(400, 300));
        // The view stays inactive until content and row are wired, so the scroll view starts up
        // with them in place.
        view.gameObject.SetActive(false);
        ScrollRect scrollRect = view.gameObject.AddComponent<ScrollRect>();
        scrollRect.horizontal = false;
        scrollRect.viewport = view;
        scrollRect.content = Rect("Content", new Vector2(400, 900), view);
        Rect("Row", new Vector2(400, 300), scrollRect.content);
        GameEngineScrollView scrollView = view.gameObject.AddComponent<GameEngineScrollView>();
        view.gameObject.SetActive(true);
        // The 900-high content in a 300 view leaves 600 to scroll, so 0.5 places the view at its
        // middle.
        scrollRect.verticalNormalizedPosition = 0.5f;

        scrollView.Scroll(GameEngineScrollView.ScrollTo.Beginning);
        // The scroll has not moved yet right after the call. After two seconds it reaches 1, which
        // is the top of a vertical ScrollRect.
        Assert.Equal(0.5f, scrollRect.verticalNormalizedPosition, 2);
        EngineHost.Wait(2);
        Assert.Equal(1f, scrollRect.verticalNormalizedPosition, 2);
    }

    static GameEngineSnapScrollView SnapList(bool horizontal, int rows, out RectTransform[] children)
    {
        RectTransform view = Rect("List", new Vector2(100, 100));
        view.gameObject.SetActive(false);
        ScrollRect scrollRect = view.gameObject.AddComponent<ScrollRect>();
        scrollRect.horizontal = horizontal;
        scrollRect.vertical = !horizontal;
        scrollRect.viewport = view;
        scrollRect.content = Rect("Content", new Vector2(100, 100), view);
        // Content, rows and pivot are anchored at the starting edge, left-middle for a horizontal
        // list and top-center for a vertical one, so the rows run away from it.
        Vector2 start = horizontal ? new Vector2(0, 0.5f) : new Vector2(0.5f, 1);
        scrollRect.content.anchorMin = scrollRect.content.anchorMax = scrollRect.content.pivot = start;
        children = Enumerable.Range(0, rows).Select(i => Rect("Row" + i, new Vector2(100, 100), scrollRect.content)).ToArray();
        for (int i = 0; i < rows; i++)
        {
            children[i].anchorMin = children[i].anchorMax = start;
            // Each row is 100 long in a 100 view, one row to a view, with row i centered at 50 +
            // 100i across or -50 - 100i down.
            children[i].anchoredPosition = horizontal ? new Vector2(50 + 100 * i, 0) : new Vector2(0, -50 - 100 * i);
        }
        GameEngineSnapScrollView list = view.gameObject.AddComponent<GameEngineSnapScrollView>();
        view.gameObject.SetActive(true);
        EngineHost.RunFrames(1);
        return list;
    }

    static bool InView(RectTransform child, GameEngineSnapScrollView list)
    {
        Vector3[] corners = new Vector3[4];
        child.GetWorldCorners(corners);
        // Corners 0 and 2 are the bottom-left and top-right corners, so their midpoint is the
        // row's center.
        Vector3 center = (corners[0] + corners[2]) / 2;
        Rect view = list.GetComponent<RectTransform>().rect;
        Vector3 local = list.transform.InverseTransformPoint(center);
        // The result is true only when the row's center, taken into the list's local space, lies
        // inside the list's rect.
        return view.Contains(new Vector2(local.x, local.y));
    }

    /// <summary>A snap list's pages: two rows a page make half as many pages; a row chosen on a vertical list is
    /// scrolled into view; the page of a row is counted among the shown rows only.</summary>
    [Fact]
    public void SnapListCountsPagesOfSeveralRowsAndScrollsToTheChosenRow()
    {
        TestHost.Boot();
        GameEngineSnapScrollView pairs = SnapList(true, 4, out _);
        pairs.itemsPerPage = 2;
        // Four rows at two per page give 2 pages once the content is rebuilt.
        pairs.RebuildContent();
        Assert.Equal(2, pairs.pages);

        GameEngineSnapScrollView column = SnapList(false, 4, out RectTransform[] rows);
        // After the list's first frame, row 0 is out of view, so making it visible requires
        // scrolling.
        Assert.False(InView(rows[0], column));
        column.EnsureVisible(rows[0], true);
        EngineHost.RunFrames(1);
        Assert.True(InView(rows[0], column));

        GameEngineSnapScrollView line = SnapList(true, 4, out RectTransform[] cells);
        // The second cell is hidden and the next two cells move back to close the gap. Cell 0 is
        // then page 0 and cell 2 is page 1, because only shown rows are counted.
        cells[1].gameObject.SetActive(false);
        cells[2].anchoredPosition = new Vector2(150, 0);
        cells[3].anchoredPosition = new Vector2(250, 0);
        EngineHost.RunFrames(1);
        line.EnsureFirstVisible(cells[2], true);
        EngineHost.RunFrames(1);
        Assert.Equal(1, line.selectedPage);
        Assert.True(InView(cells[2], line));
    }

    static Messages MessagePanel(out SpriteToParticlesAsset.SpriteToParticles stars)
    {
        var prefabs = new GameObject("Prefabs");
        // The template row sits under an inactive parent, so the template itself never updates or
        // shows. The panel builds its messages from this prefab.
        prefabs.SetActive(false);
        RectTransform row = Rect("Message", new Vector2(400, 40), prefabs.transform);
        row.gameObject.AddComponent<CanvasGroup>();
        LayoutElement height = row.gameObject.AddComponent<LayoutElement>();
        height.minHeight = 40;
        height.preferredHeight = 40;
        Message message = row.gameObject.AddComponent<Message>();
        message.labelText = Rect("Text", new Vector2(300, 40), row).gameObject.AddComponent<Text>();
        message.labelText.fontSize = 20;
        message.labelScore = Rect("Score", new Vector2(100, 40), row).gameObject.AddComponent<Text>();
        message.labelScore.fontSize = 20;
        message.labelScore.color = Color.yellow;
        message.panelReveal = Rect("Reveal", new Vector2(300, 40), row);

        Messages panel = Rect("Messages", new Vector2(400, 300)).gameObject.AddComponent<Messages>();
        panel.prefabMessage = row.gameObject;
        panel.stars = new GameObject("Stars").AddComponent<ParticleSystem>();
        // The stars' SpriteToParticles component is returned so a test can watch when it plays.
        stars = panel.stars.gameObject.AddComponent<SpriteToParticlesAsset.SpriteToParticles>();
        return panel;
    }

    [Fact]
    public void MessageShowsItsTextRevealsLivesTwoSecondsThenFadesAndGoes()
    {
        TestHost.Boot();
        Messages panel = MessagePanel(out SpriteToParticlesAsset.SpriteToParticles stars);

        Message goal = panel.NewMessage(0, "Goal", true, 100);
        Message pass = panel.NewMessage(0, "Pass", false);
        EngineHost.RunFrames(1);
        // The later message comes first among the children, so new rows are placed above older
        // ones.
        Assert.Equal(new[] { pass.transform, goal.transform }, panel.transform.Cast<Transform>());
        // The text is shown with a trailing space. A message with no points gets an empty score.
        Assert.Equal("Goal ", goal.labelText.text);
        Assert.Equal("100", goal.labelScore.text);
        Assert.Equal("", pass.labelScore.text);
        Assert.Equal(19, goal.labelText.fontSize);
        Assert.False(stars.isPlaying);

        // The stars are still off after the first frame, are playing by frame 31, and have stopped
        // by frame 131. At that point the reveal panel is at its full 300 width and the row is
        // fully opaque.
        EngineHost.RunFrames(30);
        Assert.True(stars.isPlaying);
        EngineHost.RunFrames(100);
        Assert.False(stars.isPlaying);
        Assert.Equal(300f, goal.panelReveal.rect.width, 1);
        Assert.Equal(1f, goal.GetComponent<CanvasGroup>().alpha);

        // 33 frames later the goal is mid-fade with an alpha of 0.4 to 0.6, and within 20 more
        // frames both rows are destroyed.
        EngineHost.RunFrames(33);
        Assert.True(goal != null);
        Assert.InRange(goal.GetComponent<CanvasGroup>().alpha, 0.4f, 0.6f);
        EngineHost.RunFrames(20);
        Assert.True(goal == null);
        Assert.True(pass == null);
    }

    [Fact]
    public void SubMessagesAndNewPointsKeepTheirRowsUpAndTheMultiplierStaysAndFlashes()
    {
        TestHost.Boot();
        Messages panel = MessagePanel(out _);
        Message combo = panel.NewMessage(0, "Combo", false, 10);
        Message multiplier = panel.NewMultiplierMessage("x2", 2);
        EngineHost.Wait(1.5f);

        Message bonus = panel.NewSubMessage(combo, 1, "Bonus", 5);
        EngineHost.RunFrames(1);
        // The multiplier stays on top, and the sub-message goes directly below its parent instead
        // of on top.
        Assert.Equal(new[] { multiplier.transform, combo.transform, bonus.transform }, panel.transform.Cast<Transform>());
        // The points arriving at the 4.1 s mark keep the combo alive. The sub-message's score adds
        // up to 5 + 10 = 15.
        EngineHost.Wait(2.6f);
        Assert.True(combo != null);
        bonus.AddPoints(10);
        Assert.Equal("15", bonus.labelScore.text);
        // Both rows survive another 1.8 s and are gone 0.4 s after that.
        EngineHost.Wait(1.8f);
        Assert.True(combo != null && bonus != null);
        EngineHost.Wait(0.4f);
        Assert.True(combo == null && bonus == null);

        Assert.True(multiplier != null);
        // The multiplier outlives them and is not shown in plain white.
        Assert.NotEqual(Color.white, multiplier.labelText.color);
    }

    [Fact]
    public void MessageRowHeightIsScaledByItsSize()
    {
        TestHost.Boot();
        Messages panel = MessagePanel(out _);
        Message multiplier = panel.NewMultiplierMessage("x2", 2);
        EngineHost.RunFrames(1);

        LayoutElement height = multiplier.GetComponent<LayoutElement>();
        // The prefab's row height of 40 becomes 50 for this multiplier message, for both the
        // minimum and the preferred height.
        Assert.Equal(50f, height.minHeight);
        Assert.Equal(50f, height.preferredHeight);
    }
}
