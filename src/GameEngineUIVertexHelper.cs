using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

public static class GameEngineUIVertexHelper
{
	/// <summary>
	/// Adds one quad per segment between consecutive positions, width wide and centred on the
	/// segment. Example: (0, 0) to (100, 0) at width 4 gives the corners (0, -2), (0, 2),
	/// (100, 2) and (100, -2).
	/// </summary>
	public static void DrawLine(VertexHelper vh, List<Vector2> positions, float width, Color color)
	{
		for (int i = 1; i < positions.Count; i++)
		{
			Vector2 start = positions[i - 1];
			Vector2 end = positions[i];
			Vector2 direction = (end - start).normalized;
			Vector2 side = new Vector2(-direction.y, direction.x) * (width / 2);

			UIVertex[] quad = new UIVertex[4];
			quad[0].position = start - side;
			quad[1].position = start + side;
			quad[2].position = end + side;
			quad[3].position = end - side;
			for (int v = 0; v < quad.Length; v++)
			{
				quad[v].color = color;
			}
			vh.AddUIVertexQuad(quad);
		}
	}
}
