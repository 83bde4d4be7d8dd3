using System.Collections.Generic;
using UnityEngine;

public static class ListExtensions
{
    /// <summary>
    /// A random element, or default when the list is empty.
    /// </summary>
    public static T RandomItem<T>(this List<T> list)
    {
        if (list.Count == 0)
            return default(T);
        return list[Random.Range(0, list.Count)];
    }
}
