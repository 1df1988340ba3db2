/*
 * Counts a non-generic sequence's items by enumerating it fully, returning zero for a null source.
 */
using System.Collections;
using System.Collections.Generic;

static class EnumerableExtensions
{
    public static int Count(this IEnumerable source)
    {
        int res = 0;
        if (source == null)
        {
            return res;
        }
        foreach (var item in source) 
        { 
            res++; 
        }
        return res;
    }
}
