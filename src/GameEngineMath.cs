/*
 * Static helpers for linear remapping of values between ranges, random booleans, converting
 * between 2D vectors and angles, comparing angles, and testing or measuring points against
 * rectangles.
 */
using UnityEngine;
using System;

public class GameEngineMath : MonoBehaviour
{    
    public static float ScaleValueWithSource(float sourceVal, float sourceMin, float sourceMax, float outputMin, float outputMax)
    {
        float outputVal = 0.0f;

        // Linear map: with source 0..10 and output 100..200, an input of 5 gives 100 + (100/10)*5
        // = 150. Inputs outside the source range extrapolate, and an empty source range makes the
        // float division produce infinity or NaN.
        float srcRange = sourceMax - sourceMin;
        float outputRange = outputMax - outputMin;
        
        float rangeMul = outputRange / srcRange;

        float sourceRelativeToZero = sourceVal - sourceMin;
        
        outputVal = outputMin + (rangeMul * sourceRelativeToZero);

        return outputVal;
    }

    public static float ScaleValueWithSourceClamped(float sourceVal, float sourceMin, float sourceMax, float outputMin, float outputMax)
    {
        float outputVal = 0.0f;

        // Clamping first keeps the result inside the output range; with source 0..10, an input of
        // 15 is treated as 10.
        sourceVal = Mathf.Clamp(sourceVal, sourceMin, sourceMax);

        float srcRange = sourceMax - sourceMin;
        float outputRange = outputMax - outputMin;

        float rangeMul = outputRange / srcRange;

        float sourceRelativeToZero = sourceVal - sourceMin;

        outputVal = outputMin + (rangeMul * sourceRelativeToZero);

        return outputVal;
    }

    /// <summary>
    /// Same mapping but reversed: sourceMin maps to outputMax and sourceMax to outputMin, so with
    /// source 0..10 and output 200 down to 100, an input of 2 gives 200 - 10*2 = 180.
    /// </summary>
    public static float ScaleValueInvertedWithSource(float sourceVal, float sourceMin, float sourceMax, float outputMax, float outputMin)
    {
        float outputVal = 0.0f;

        float srcRange = sourceMax - sourceMin;
        float outputRange = outputMax - outputMin;

        float rangeMul = outputRange / srcRange;

        float sourceRelativeToZero = sourceVal - sourceMin;

        outputVal = outputMax - (rangeMul * sourceRelativeToZero);

        return outputVal;
    }

    public static float ScaleValueInvertedWithSourceClamped(float sourceVal, float sourceMin, float sourceMax, float outputMax, float outputMin)
    {
        float outputVal = 0.0f;

        sourceVal = Mathf.Clamp(sourceVal, sourceMin, sourceMax);

        float srcRange = sourceMax - sourceMin;
        float outputRange = outputMax - outputMin;

        float rangeMul = outputRange / srcRange;

        float sourceRelativeToZero = sourceVal - sourceMin;

        outputVal = outputMax - (rangeMul * sourceRelativeToZero);

        return outputVal;
    }

    public static bool GetRandomBool()
    {
        // The integer overload of Random.Range excludes its upper bound, so values run 0 to 99 and
        // half of them are below 50.
        return UnityEngine.Random.Range(0, 100) < 50;
    }

    public static bool GetRandomBool(int chance)
    {
        // The chance is a percentage: 0 never returns true and 100 or more always does.
        return UnityEngine.Random.Range(0, 100) < chance;
    }



    // MISC

    public static float DeprecatedToAngleD(Vector2 v)
    {
        // Atan2(x, y) measures clockwise from the +Y axis, so (1, 0) gives 90 and (0, 1) gives 0.
        float angle = Mathf.Atan2(v.x, v.y); // Only difference is these two variables are swapped in this method
        return angle * Mathf.Rad2Deg;
    }

    public static float ToAngleD(Vector2 v)
    {
        // Measures counterclockwise from the +X axis in the range -180 to 180, so (0, 1) gives 90
        // and (-1, 0) gives 180.
        float angle = Mathf.Atan2(v.y, v.x);
        return angle * Mathf.Rad2Deg;
    }

    public static float DeprecatedAngleFromToD(Vector2 from, Vector2 to)
    {
        Vector2 v = to - from;
        float angle = Mathf.Atan2(v.x, v.y); // Only difference is these two variables are swapped in this method
        return angle * Mathf.Rad2Deg;
    }

    public static float AngleFromToD(Vector2 from, Vector2 to)
    {
        Vector2 v = to - from;
        float angle = Mathf.Atan2(v.y, v.x);
        return angle * Mathf.Rad2Deg;
    }    
    
    public static float DeprecatedAngle(Vector2 from, Vector2 to)
    {
        // Returns 180 minus the clockwise-from-up angle, so a direction straight up (0 degrees)
        // gives 180 and straight right (90) gives 90.
        return (DeprecatedAngleFromToD(from, to) - 180.0f) * -1.0f;       
    }

    public static float GetAngleDifferenceBetweenDAngles(float angleA, float angleB)
    {
        // When the signs differ, both the direct gap and the gap going through the -180/180 seam
        // are compared; for -170 and 170 the direct gap is 340 and the other is 20, so 20 is
        // returned.
        if (angleA < 0 && angleB >= 0)
        {
            float directionA = Mathf.Abs(angleA - angleB);
            float directionB = Mathf.Abs(360.0f - angleB + angleA);

            return Mathf.Min(directionA, directionB);
        }
        else if (angleB < 0 && angleA >= 0)
        {
            float directionA = Mathf.Abs(angleB - angleA);
            float directionB = Mathf.Abs(360.0f - angleA + angleB);

            return Mathf.Min(directionA, directionB);
        }
        else if (angleA > 0 && angleB > 0)
        {
            return Mathf.Abs(angleA - angleB);
        }
        else
        {
            return Mathf.Abs(angleA - angleB);
        }
    }

    public static float VectorToAngle(Vector2 v, bool radians)
    {
        float angle = Mathf.Atan2(v.y, v.x);
        if (radians == false)
        {
            angle = angle * Mathf.Rad2Deg;
        }
        return angle;
    }

    // Convertor from degrees to vector2
    public static Vector2 AngleDToVector(float angle)
    {
        float angleInRads = angle * Mathf.Deg2Rad;
        return new Vector2(Mathf.Cos(angleInRads), Mathf.Sin(angleInRads));
    }

    /// <summary>
    /// Treats rc.y as the top edge with the height extending downward, so a point is inside when
    /// its y is between rc.y - height and rc.y.
    /// </summary>
    public static bool DoesLeftTopRectContainPoint(Rect rc, Vector2 pt)
    {
        return ((pt.y <= rc.y) && (pt.x >= rc.x) && (pt.x <= rc.x + rc.width) && (pt.y >= rc.y - rc.height));
    }

    public static bool DoesLeftTopRectContainPoint(Rect rc, Vector2 pt, float tolerance)
    {
        return ((pt.y <= rc.y + tolerance) && (pt.x >= rc.x - tolerance) && (pt.x <= rc.x + rc.width + tolerance) && (pt.y >= rc.y - rc.height - tolerance));
    }

    public static bool DoesLeftBottomRectContainPoint(Rect rc, Vector2 pt)
    {
        // Here rc.y is the bottom edge and the height extends upward; boundary points count as
        // inside.
        return ((pt.y >= rc.y) && (pt.x >= rc.x) && (pt.x <= rc.x + rc.width) && (pt.y <= rc.y + rc.height));
    }

    public static float DistancePointToRectangle(Vector2 point, Rect rect)
    {
        // Beyond a corner, the distance is Euclidean to that corner; beside an edge, it is the
        // straight gap along one axis; inside or on the rectangle, it is 0.
        if (point.x < rect.xMin)
        {
            if (point.y < rect.yMin)
                return (point - new Vector2(rect.xMin, rect.yMin)).magnitude;
            else if (point.y > rect.yMax)
                return (point - new Vector2(rect.xMin, rect.yMax)).magnitude;
            else
                return (rect.xMin - point.x);
        }

        if (point.x > rect.xMax)
        {
            if (point.y < rect.yMin)
            
                return (point - new Vector2(rect.xMax, rect.yMin)).magnitude;            
            else if (point.y > rect.yMax)
            
                return (point - new Vector2(rect.xMax, rect.yMax)).magnitude;
            else
            
                return (point.x - rect.xMax);            
        }

        // point.x >= rectangle.xMin && point.x <= rectangle.xMax
        if (point.y < rect.yMin)
        
            return rect.yMin - point.y;        
        else if (point.y > rect.yMax)
        
            return point.y - rect.yMax;
 
        return 0;
    }
}
