/*
 * Shuffles any IList in place by Fisher–Yates, swapping each position with a random same-or-later
 * one; lists under two items stay unchanged.
 */
using System.Collections.Generic;
using UnityEngine;
public static class MMLists
{
    public static void Shuffle<T>(this IList<T> ts)
    {
        var count = ts.Count;
        var last = count - 1;
        for (var i = 0; i < last; ++i)
        {
            var r = UnityEngine.Random.Range(i, count);
            var tmp = ts[i];
            ts[i] = ts[r];
            ts[r] = tmp;
        }
    }
}
