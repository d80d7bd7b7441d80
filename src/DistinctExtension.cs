/*
 * Yields, lazily and in source order, only the first element for each key; HashSet.Add returning
 * false skips the later duplicates.
 */
using System;
using System.Collections.Generic;

public static class DistinctExtension 
{
    public static IEnumerable<TSource> DistinctBy<TSource, TKey>(
        this IEnumerable<TSource> source,
        Func<TSource, TKey> keySelector)
    {
        var knownKeys = new HashSet<TKey>();
        foreach (var element in source)
        {
            if (knownKeys.Add(keySelector(element)))
            {
                yield return element;
            }
        }
    }
}
