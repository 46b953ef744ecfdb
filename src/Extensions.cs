using System;
using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// Rich-text colour names for Colored.
/// </summary>
public enum Colors
{
    lime
}

/// <summary>
/// Extension methods used across the game's files.
/// </summary>
public static class Extensions
{
    public static int ToInt(this bool value)
    {
        return value ? 1 : 0;
    }

    public static bool ToBool(this int value)
    {
        return value != 0;
    }

    /// <summary>
    /// A random item, or the type's default (null for texts and objects) when there is none.
    /// </summary>
    public static T Random<T>(this T[] array)
    {
        if (array == null || array.Length == 0)
        {
            return default(T);
        }
        return array[UnityEngine.Random.Range(0, array.Length)];
    }

    public static T Random<T>(this List<T> list)
    {
        if (list == null || list.Count == 0)
        {
            return default(T);
        }
        return list[UnityEngine.Random.Range(0, list.Count)];
    }

    public static Vector3 SetX(this Vector3 vector, float x)
    {
        return new Vector3(x, vector.y, vector.z);
    }

    public static Vector3 SetY(this Vector3 vector, float y)
    {
        return new Vector3(vector.x, y, vector.z);
    }

    public static Vector3 SetZ(this Vector3 vector, float z)
    {
        return new Vector3(vector.x, vector.y, z);
    }

    public static Vector2 SetX(this Vector2 vector, float x)
    {
        return new Vector2(x, vector.y);
    }

    public static Vector2 SetY(this Vector2 vector, float y)
    {
        return new Vector2(vector.x, y);
    }

    /// <summary>
    /// The value in all three components: 2 gives (2, 2, 2).
    /// </summary>
    public static Vector3 FillVector3(this float value)
    {
        return new Vector3(value, value, value);
    }

    /// <summary>
    /// The opposite colour (each channel mirrored), alpha kept.
    /// </summary>
    public static Color ComplementaryColor(this Color color)
    {
        return new Color(1f - color.r, 1f - color.g, 1f - color.b, color.a);
    }

    /// <summary>
    /// Renders the camera into the texture and copies the result into a new Texture2D of the given
    /// size.
    /// </summary>
    public static Texture2D ToTexture2D(this RenderTexture renderTexture, Camera camera, Point size)
    {
        RenderTexture lastActive = RenderTexture.active;
        RenderTexture lastTarget = camera.targetTexture;
        camera.targetTexture = renderTexture;
        camera.Render();

        RenderTexture.active = renderTexture;
        Texture2D texture = new Texture2D(size.x, size.y, TextureFormat.RGB24, false);
        texture.ReadPixels(new Rect(0, 0, size.x, size.y), 0, 0);
        texture.Apply();

        RenderTexture.active = lastActive;
        camera.targetTexture = lastTarget;
        return texture;
    }

    /// <summary>
    /// Rounds up to a whole number: 20.2 gives 21, 20 stays 20. Works on the float's shortest
    /// decimal form, so 20 * 1.1 gives 22.
    /// </summary>
    public static int ToNextInt(this float value)
    {
        return (int)Math.Ceiling((decimal)value);
    }

    /// <summary>
    /// Drops the digits after the given number of decimals, without rounding: 1.2389 cut after 2
    /// gives 1.23. Works on the float's shortest decimal form, so 0.29 stays 0.29.
    /// </summary>
    public static float CutAfter(this float value, int digits)
    {
        if (float.IsNaN(value) || float.IsInfinity(value))
        {
            return value;
        }
        decimal factor = (decimal)Math.Pow(10, digits);
        return (float)(Math.Truncate((decimal)value * factor) / factor);
    }

    /// <summary>
    /// Upper-case hexadecimal digits: 255 gives "FF".
    /// </summary>
    public static string ToHEX(this ulong value)
    {
        return value.ToString("X");
    }

    /// <summary>
    /// Wraps the text in a rich-text colour tag.
    /// </summary>
    public static string Colored(this string text, Colors color)
    {
        return "<color=" + color + ">" + text + "</color>";
    }

    /// <summary>
    /// The first T on the component's own object or on one of its parents, or null.
    /// </summary>
    public static T GetComponentInParents<T>(this Component component) where T : Component
    {
        for (Transform current = component.transform; current != null; current = current.parent)
        {
            T found = current.GetComponent<T>();
            if (found != null)
            {
                return found;
            }
        }
        return null;
    }

    /// <summary>
    /// The rotation turned further by a random angle from the range around each axis, scaled by
    /// that axis's component: an axis of (0, 0, 1) turns only around z.
    /// </summary>
    public static Quaternion RandomRotation(this Quaternion rotation, Vector3 axis, RangeFloat range)
    {
        return rotation * Quaternion.Euler(axis.x * range.Random(), axis.y * range.Random(), axis.z * range.Random());
    }
}
