/*
 * Draws a straight line between the centers of two RectTransforms as UI geometry, rebuilt every
 * frame so it tracks them in play and edit mode. When both endpoints carry an Image, the line is
 * trimmed at each end by half that image's smaller scaled side.
 */
using UnityEngine;
using UnityEngine.UI;
using System.Collections.Generic;

[ExecuteInEditMode]
	public class GameEngineUILineConnection : GameEngineUIShape
	{
	    public RectTransform from;
	
	    public RectTransform to;
	
	    public float Width = 3;
	
        /// <summary>
        /// Two reused endpoint slots, created in OnEnable, that OnPopulateMesh overwrites before
        /// drawing.
        /// </summary>
        protected List<Vector2> positions;
        

	    protected override void Awake()
	    {
	        base.Awake();
	    }

	    protected override void OnEnable()
	    {
	        base.OnEnable();
	        positions = new List<Vector2>();
	        positions.Add(Vector2.zero);
	        positions.Add(Vector2.zero);
	    }
	
		protected override void OnPopulateMesh(VertexHelper vh)
		{
			// The base call runs InitCorners, which sets the BottomLeft offset used below.
			base.OnPopulateMesh(vh);
			
	        // A missing or inactive endpoint leaves an empty mesh, hiding the line.
	        if (from == null || !from.gameObject.active || to == null || !to.gameObject.active)
	        {
	            vh.Clear();
	            return;
	        }
	        
	        var start = (Vector2) from.position;
            var end = (Vector2)to.position;

            // World positions are scaled by the horizontal ScreenScale on both axes, then shifted
            // by the rect's bottom-left corner.
            start = start * ScreenScale.x + BottomLeft;
            end = end * ScreenScale.x + BottomLeft;

            if (from.GetComponent<Image>() != null && to.GetComponent<Image>() != null)
            {
                // Each end is pulled in by half the smaller scaled side of its Image, as a
                // fraction of the line length. With a distance of 200 and a 40 by 60 image at
                // scale 1, the offset is 20 and the fraction 0.1, so the end moves 20 units toward
                // the other.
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
		
		// Update is called once per frame
		public void Update () 
		{
			// Marks the geometry dirty every frame so the line follows endpoints that move, in
			// edit mode too.
			SetVerticesDirty();
		}
	}
