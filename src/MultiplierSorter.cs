/*
 * Sorts Multiplier objects by world position in descending order: larger x comes first, then
 * larger y breaks ties, then larger z. For example, x 5 sorts before x 2.
 */
using System.Collections;
using System.Collections.Generic;


public class MultiplierSorter : IComparer<Multiplier>
{
    public int Compare(Multiplier m1, Multiplier m2)
    {
        float x1 = m1.transform.position.x;
        float x2 = m2.transform.position.x;

        if (x1 > x2)
            return -1;
        else
        if (x1 < x2)
            return 1;
        else
        {
            // When x values are exactly equal, y decides the order.
            float y1 = m1.transform.position.y;
            float y2 = m2.transform.position.y;
            if (y1 > y2)
                return -1;
            else
            if (y1 < y2)
                return 1;
            else
            {
                float z1 = m1.transform.position.z;
                float z2 = m2.transform.position.z;

                // The comparer returns 0 only when all three coordinates are equal.
                if (z1 > z2)
                    return -1;
                else
                if (z1 < z2)
                    return 1;
                else
                    return 0;
            }
        }
    }
}
