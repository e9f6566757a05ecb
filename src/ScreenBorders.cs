/*
 * Models the four screen edges, inset by a given amount, as line segments in screen pixels, and
 * tests other segments against them. The constructor builds the segments from the current Screen
 * size, so BuildBorders has to be called again after a resolution change to keep them in step.
 * GetIntersection picks a border by type and passes it to the static segment test, which reports a
 * hit through its out flag and returns the crossing point.
 */
using UnityEngine;

public class ScreenBorders
{
	public Vector2 topBorderStart;
	public Vector2 topBorderEnd;

	public Vector2 bottomBorderStart;
	public Vector2 bottomBorderEnd;

	public Vector2 leftBorderStart;
	public Vector2 leftBorderEnd;

	public Vector2 rightBorderStart;
	public Vector2 rightBorderEnd;

	public static int kBorderTypeCounts = 4;

	public ScreenBorders( float indent ) {

		BuildBorders( indent );
	}

	public void BuildBorders( float indent  ) {
		// Origin is bottom-left; e.g. indent 10 on an 800x600 screen gives a top edge from
		// (10,590) to (790,590).
		topBorderStart = new Vector2( indent, Screen.height - indent );
		topBorderEnd = new Vector2( Screen.width - indent, Screen.height - indent ); ;

		bottomBorderStart = new Vector2( indent, indent );
		bottomBorderEnd = new Vector2( Screen.width - indent, indent ); ;

		leftBorderStart = new Vector2( indent, indent );
		leftBorderEnd = new Vector2( indent, Screen.height - indent ); ;

		rightBorderStart = new Vector2( Screen.width - indent, indent );
		rightBorderEnd = new Vector2( Screen.width - indent, Screen.height - indent ); ;
	}

	public Vector2 GetIntersection( BorderType type, Vector2 lineStart, Vector2 lineEnd, out bool intersects ) {
		intersects = false;

		switch ( type ) {
			case BorderType.Bottom:  return  Intersects( lineStart, lineEnd, bottomBorderStart, bottomBorderEnd, out intersects );
			case BorderType.Left:    return  Intersects( lineStart, lineEnd, leftBorderStart, leftBorderEnd, out intersects );
			case BorderType.Right:   return  Intersects( lineStart, lineEnd, rightBorderStart, rightBorderEnd, out intersects );
			case BorderType.Top:     return  Intersects( lineStart, lineEnd, topBorderStart, topBorderEnd, out intersects );			
		}

		// A type outside the four cases returns zero with intersects left false.
		return Vector3.zero;
	}

	public static Vector2 Intersects( Vector2 a1, Vector2 a2, Vector2 b1, Vector2 b2, out bool intersects ) {
		Vector2 A = a2 - a1;
		Vector2 B = b2 - b1;

		float cross = A.x * B.y - A.y * B.x;

		// Parallel or zero-length segments give a zero cross product and count as no hit.
		if ( cross == 0f ) {
			intersects = false;
			return Vector3.zero;
		}

		Vector2 C = b1 - a1;

		// t and u are the fractions along each segment where the two lines meet; both must lie in
		// 0..1 for the segments themselves to cross.
		float t = ( C.x * B.y - C.y * B.x ) / cross;
		if ( t < 0 || t > 1f )
		{
			intersects = false;
			return Vector3.zero;
		}
		float u = ( C.x * A.y - C.y * A.x ) / cross;
		if ( u < 0 || u > 1f )
		{
			intersects = false;
			return Vector3.zero;
		}

		intersects = true;

		// Walks fraction t along the first segment; e.g. t 0.5 gives its midpoint.
		return a1 + t * A;
	}
}//EOC
