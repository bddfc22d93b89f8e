/*
 * Sorts vectors from larger y to smaller y, breaking approximate ties in y by smaller x first. Two
 * vectors count as equal only when both coordinates approximately match.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;

internal class Vector2Comparer : IComparer<Vector2> {
    public int Compare(Vector2 a, Vector2 b)
    {
        if(a.y > b.y && !Mathf.Approximately(a.y, b.y))
            return -1;
        if (Mathf.Approximately(a.y, b.y))
        {
            if (Mathf.Approximately(a.x, b.x))
                return 0;
            if (a.x < b.x)
                return -1;
        }
        return 1;
    }
}
