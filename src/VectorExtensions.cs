/*
 * Small Vector3 helpers: random jitter on the ground plane, copies that keep some axes and replace
 * the others with zero or a given value, and parsing of the text that Vector3.ToString writes.
 */
using System.Globalization;
using UnityEngine;

public static class VectorExtensions
{
    /// <summary>
    /// Moves x and z each by up to r either way.
    /// </summary>
    public static Vector3 RandomizeXZ(this Vector3 v, float r)
    {
        // Random.value lies in 0..1, so value * 2 - 1 spans -1..1; with r 2 and x 5, the new x
        // lies in 3..7, and y is kept.
        return new Vector3(v.x + (Random.value * 2 - 1) * r, v.y, v.z + (Random.value * 2 - 1) * r);
    }

    public static Vector3 XZ(this Vector3 v)
    {
        return new Vector3(v.x, 0, v.z);
    }

    public static Vector3 XZ(this Vector3 v, Vector3 ySource)
    {
        return new Vector3(v.x, ySource.y, v.z);
    }

    public static Vector3 XY(this Vector3 v)
    {
        return new Vector3(v.x, v.y, 0);
    }

    public static Vector3 XY(this Vector3 v, float z)
    {
        return new Vector3(v.x, v.y, z);
    }

    public static Vector3 YZ(this Vector3 v, float x)
    {
        return new Vector3(x, v.y, v.z);
    }

    public static Vector3 Y(this Vector3 v)
    {
        return new Vector3(0, v.y, 0);
    }

    /// <summary>
    /// Reads what Vector3.ToString writes: "(1.00, 2.00, 3.00)".
    /// </summary>
    public static Vector3 Vector3FromString(string s)
    {
        // Trim strips the parentheses. Invariant culture keeps '.' as the decimal point on any
        // locale, and float.Parse allows the space after each comma.
        var parts = s.Trim('(', ')').Split(',');
        return new Vector3(
            float.Parse(parts[0], CultureInfo.InvariantCulture),
            float.Parse(parts[1], CultureInfo.InvariantCulture),
            float.Parse(parts[2], CultureInfo.InvariantCulture));
    }
}
