/*
 * Variant of the line connection that computes corners itself instead of calling the parent's mesh
 * code, keeps the same endpoint trimming, and tests the to endpoint with activeSelf.
 */
using UnityEngine;
using UnityEngine.UI;

[ExecuteInEditMode]
public class GameEngineUILineConnectionForCircle : GameEngineUILineConnection
{
    public GameEngineUILineConnectionForCircle()
    {
    }

    protected override void Awake()
    {
        base.Awake();
    }

    /// <summary>
    /// Calls InitCorners directly instead of the parent's OnPopulateMesh; BottomLeft must be set
    /// before the endpoints are converted.
    /// </summary>
    protected override void OnPopulateMesh(VertexHelper vh)
    {
        InitCorners();
        // to is tested with activeSelf, which reads only its own flag and not its parents'.
        if (from == null || !from.gameObject.active || to == null || !to.gameObject.activeSelf)
        {
            vh.Clear();
            return;
        }

        var start = (Vector2) from.position;
        var end = (Vector2)to.position;

        start = start * ScreenScale.x + BottomLeft;
        end = end * ScreenScale.x + BottomLeft;

        if (from.GetComponent<Image>() != null && to.GetComponent<Image>() != null)
        {
            // Same trimming as the parent class; for a circle that fills its rect, this stops the
            // line at the circle's edge.
            float dist = (end - start).magnitude;
            float startOffSet = Mathf.Min(from.GetComponent<Image>().rectTransform.rect.width * from.localScale.x,
                    from.GetComponent<Image>().rectTransform.rect.height * from.localScale.y) / 2;
            var startOffSetFrac = startOffSet / dist;

            
            float endOffSet = Mathf.Min(to.GetComponent<Image>().rectTransform.rect.width * to.localScale.x,
                    to.GetComponent<Image>().rectTransform.rect.height * to.localScale.y) / 2;
            var endOffSetFrac = endOffSet / dist;

            positions[0] = Vector2.Lerp(start, end, startOffSetFrac);
            positions[1] = Vector2.Lerp(end, start, endOffSetFrac);
        }
        else
        {
            positions[0] = start;
            positions[1] = end;
        }
        GameEngineUIVertexHelper.DrawLine(vh, positions, Width, color);
    }
}
