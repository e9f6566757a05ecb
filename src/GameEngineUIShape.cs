/*
 * Base UI Graphic that gives derived shapes the rect's corner positions relative to its pivot,
 * plus a scale factor from the parent CanvasScaler's reference resolution to the actual screen. It
 * adds no vertices itself, and renders with the assigned sprite's texture, or white when none is
 * set.
 */
using UnityEngine;
using UnityEngine.UI;

[ExecuteInEditMode]
public class GameEngineUIShape : Graphic
{
    public Sprite Sprite;

    protected Vector2 BottomLeft;
    protected Vector2 UpRight;

    protected CanvasScaler canvasScaler;

    public GameEngineUIShape()
    {
    }

    /// <summary>
    /// Reference resolution divided by screen size on each axis, so a 1920 by 1080 reference on a
    /// 960 by 540 screen gives (2, 2). Without a CanvasScaler among the parents it is (1, 1).
    /// </summary>
    protected Vector2 ScreenScale
    {
        get
        {
            if (canvasScaler)
            {
                return new Vector2(canvasScaler.referenceResolution.x / Screen.width, canvasScaler.referenceResolution.y / Screen.height);
            }
            return Vector2.one;
        }
    }

    protected override void Awake()
    {
        // Cache the canvasScaler
        base.Awake();
        canvasScaler = GetComponentInParent<CanvasScaler>();
    }

    protected override void OnEnable()
    {
        base.OnEnable();
        // Looked up again on enable so an object moved under another canvas picks up that canvas's
        // CanvasScaler.
        canvasScaler = GetComponentInParent<CanvasScaler>();
    }

    protected override void OnPopulateMesh(VertexHelper vh)
    {
        InitCorners();
    }

    /// <summary>
    /// Corners of the rect in local space relative to its pivot: a 200 by 100 rect with pivot (0.5,
    /// 0.5) gives BottomLeft (-100, -50) and UpRight (100, 50). A pivot of (0, 0) puts BottomLeft
    /// at the origin.
    /// </summary>
    protected void InitCorners()
    {
        // setup the bottom left and up right corners
		BottomLeft = new Vector2(0, 0);
		UpRight = new Vector2(1, 1);

		// set bottom left
		BottomLeft.x -= rectTransform.pivot.x;
		BottomLeft.y -= rectTransform.pivot.y;

		// set up right
        UpRight.x -= rectTransform.pivot.x;
        UpRight.y -= rectTransform.pivot.y;

		// scale
		BottomLeft.x *= rectTransform.rect.width;
		BottomLeft.y *= rectTransform.rect.height;
        UpRight.x *= rectTransform.rect.width;
        UpRight.y *= rectTransform.rect.height;
    }
    /*
    * mainTexture is only read, never written. Changing this 
    * is done with the Sprite property.
    */
    public override Texture mainTexture
    {
        // s_WhiteTexture is Graphic's default white texture, so without a Sprite the shape renders
        // in its plain color.
        get { return Sprite == null ? s_WhiteTexture : Sprite.texture; }
    }
}
