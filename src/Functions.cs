using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// Helpers shared by the scenes: child lookups, weighted choice, centroid and shuffle.
/// </summary>
public static class Functions
{
    /// <summary>
    /// Direct children only, in sibling order, inactive ones included.
    /// </summary>
    public static Transform[] GetChildren(this Transform parent)
    {
        var children = new Transform[parent.childCount];
        for (var i = 0; i < children.Length; i++)
        {
            children[i] = parent.GetChild(i);
        }
        return children;
    }

    /// <summary>
    /// Every descendant, depth first; the parent itself is not included.
    /// </summary>
    public static IEnumerable<Transform> EnumChildrenRecursive(Transform parent)
    {
        foreach (Transform child in parent)
        {
            yield return child;
            foreach (var grandChild in EnumChildrenRecursive(child))
            {
                yield return grandChild;
            }
        }
    }

    /// <summary>
    /// Picks an index with a chance proportional to its weight. Example: { 1, 2, 1 } gives index 1
    /// half of the time.
    /// </summary>
    public static int GetWeightedRandomIndex(int[] weights)
    {
        var total = 0;
        foreach (var weight in weights)
        {
            total += weight;
        }

        var value = Random.Range(0, total);
        for (var i = 0; i < weights.Length; i++)
        {
            if (value < weights[i])
            {
                return i;
            }
            value -= weights[i];
        }
        return weights.Length - 1;
    }

    /// <summary>
    /// 重心（座標の平均）
    /// </summary>
    public static Vector3 CalculateCentroid(List<Vector3> positions)
    {
        var sum = Vector3.zero;
        foreach (var position in positions)
        {
            sum += position;
        }
        return positions.Count == 0 ? sum : sum / positions.Count;
    }

    /// <summary>
    /// Fisher-Yates shuffle in place.
    /// </summary>
    public static void Shuffle(this string[] array)
    {
        for (var i = array.Length - 1; i > 0; i--)
        {
            var j = Random.Range(0, i + 1);
            (array[i], array[j]) = (array[j], array[i]);
        }
    }
}
