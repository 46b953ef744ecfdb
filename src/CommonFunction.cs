using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public enum RectangleSides
{
    LEFT,
    RIGHT,
    TOP,
    BOTTOM
}

/// <summary>
/// Small helpers shared by the game and the reusable components: shuffling, palette colours,
/// random colours and axes, delayed and repeated actions, and mesh merging.
/// </summary>
public static class CommonFunction
{
    /// <summary>
    /// Puts the items in a random order in place (Fisher-Yates).
    /// </summary>
    public static void Shuffle<T>(IList<T> list)
    {
        for (int i = list.Count - 1; i > 0; i--)
        {
            int j = UnityEngine.Random.Range(0, i + 1);
            T item = list[i];
            list[i] = list[j];
            list[j] = item;
        }
    }

    /// <summary>
    /// The palette laid out as a strip: each colour followed by steps blended colours towards the
    /// next, (n-1)*steps+n entries in all. Colour k sits at k*(steps+1). An index past the end
    /// starts the strip again: with 3 colours and 4 steps, index 11 is the first colour.
    /// </summary>
    public static Color GetColorByInterpolation(Color[] colors, int steps, int index)
    {
        if (colors == null || colors.Length == 0)
        {
            return Color.white;
        }
        steps = Math.Max(steps, 0);
        int width = (colors.Length - 1) * steps + colors.Length;
        int position = ((index % width) + width) % width;
        int colorIndex = position / (steps + 1);
        if (colorIndex >= colors.Length - 1)
        {
            return colors[colors.Length - 1];
        }

        float t = (float)(position % (steps + 1)) / (steps + 1);
        Color from = colors[colorIndex];
        Color to = colors[colorIndex + 1];
        return new Color(from.r + (to.r - from.r) * t, from.g + (to.g - from.g) * t, from.b + (to.b - from.b) * t, from.a + (to.a - from.a) * t);
    }

    /// <summary>
    /// The middle of one side of a rectangle of the given size whose corner sits at (0, 0), as
    /// screen coordinates are laid out: LEFT is (0, height / 2).
    /// </summary>
    public static Vector3 GetPositionSnappedOnRectangleBorders(RectangleSides side, Vector2 size)
    {
        switch (side)
        {
            case RectangleSides.LEFT:
                return new Vector3(0f, size.y * 0.5f, 0f);
            case RectangleSides.RIGHT:
                return new Vector3(size.x, size.y * 0.5f, 0f);
            case RectangleSides.TOP:
                return new Vector3(size.x * 0.5f, size.y, 0f);
            default:
                return new Vector3(size.x * 0.5f, 0f, 0f);
        }
    }

    public static bool InternetAvaliable()
    {
        return Application.internetReachability != NetworkReachability.NotReachable;
    }

    /// <summary>
    /// A random direction of length 1 using only the allowed axes; zero when none is allowed.
    /// </summary>
    public static Vector3 RandomAxis(bool x, bool y, bool z)
    {
        Vector3 axis = new Vector3(x ? UnityEngine.Random.Range(-1f, 1f) : 0f, y ? UnityEngine.Random.Range(-1f, 1f) : 0f, z ? UnityEngine.Random.Range(-1f, 1f) : 0f);
        float length = axis.magnitude;
        return length > 0f ? axis * (1f / length) : Vector3.zero;
    }

    public static Color RandomColor()
    {
        return new Color(UnityEngine.Random.Range(0f, 1f), UnityEngine.Random.Range(0f, 1f), UnityEngine.Random.Range(0f, 1f), 1f);
    }

    /// <summary>
    /// A fully saturated, fully bright colour: one channel at 1, one at 0 and one anywhere between.
    /// </summary>
    public static Color RandomStrongColor()
    {
        float[] channels = { 1f, 0f, UnityEngine.Random.Range(0f, 1f) };
        Shuffle(channels);
        return new Color(channels[0], channels[1], channels[2], 1f);
    }

    /// <summary>
    /// Runs the action once after the delay, counted in game time (scaledTime) or in real time.
    /// </summary>
    public static IEnumerator Execute(Action action, float delay, bool scaledTime)
    {
        if (scaledTime)
        {
            yield return new WaitForSeconds(delay);
        }
        else
        {
            float end = Time.unscaledTime + delay;
            while (Time.unscaledTime < end)
            {
                yield return null;
            }
        }
        action();
    }

    /// <summary>
    /// Runs the action, waits the interval, and again, until the coroutine is stopped.
    /// </summary>
    public static IEnumerator ExecuteLoop(Action action, float interval)
    {
        while (true)
        {
            action();
            yield return new WaitForSeconds(interval);
        }
    }

    /// <summary>
    /// Runs the action the given number of times, the interval apart; the first run is at once.
    /// </summary>
    public static IEnumerator ExecuteLoop(Action action, int iterations, float interval)
    {
        for (int i = 0; i < iterations; i++)
        {
            action();
            if (i < iterations - 1)
            {
                yield return new WaitForSeconds(interval);
            }
        }
    }

    /// <summary>
    /// Merges the meshes of the filters into a new mesh of the target, for one material. Filters
    /// without a mesh, those holding the target's current mesh (the target itself and copies of
    /// the last merge) and, unless includeInactive, those on inactive objects are left out.
    /// disableSources turns the merged filters' renderers off. The vertices are placed where their
    /// objects are in the world, or, with localSpace, taken as each mesh holds them.
    /// </summary>
    public static void CombineSingleMaterialMeshes(MeshFilter target, MeshFilter[] meshFilters, bool includeInactive, bool disableSources, bool localSpace)
    {
        List<CombineInstance> instances = new List<CombineInstance>();
        foreach (MeshFilter meshFilter in Sources(target, meshFilters, includeInactive, disableSources))
        {
            instances.Add(Instance(meshFilter));
        }

        Mesh mesh = new Mesh();
        mesh.CombineMeshes(instances.ToArray(), true, !localSpace);
        target.sharedMesh = mesh;
    }

    /// <summary>
    /// Merges the meshes into the target's mesh with one submesh per material: the filters are
    /// grouped by their renderer's material, each group is merged (in world space), then the groups
    /// become the submeshes. The renderer (the target's, added when missing, when none is given)
    /// gets the materials in the same order and is returned.
    /// </summary>
    public static MeshRenderer CombineMultiMaterialMeshes(MeshFilter target, MeshFilter[] meshFilters, bool includeInactive, bool disableSources, MeshRenderer meshRenderer)
    {
        List<Material> materials = new List<Material>();
        List<List<CombineInstance>> groups = new List<List<CombineInstance>>();
        foreach (MeshFilter meshFilter in Sources(target, meshFilters, includeInactive, disableSources))
        {
            MeshRenderer sourceRenderer = meshFilter.GetComponent<MeshRenderer>();
            Material material = sourceRenderer != null ? sourceRenderer.sharedMaterial : null;
            int index = materials.IndexOf(material);
            if (index < 0)
            {
                index = materials.Count;
                materials.Add(material);
                groups.Add(new List<CombineInstance>());
            }
            groups[index].Add(Instance(meshFilter));
        }

        CombineInstance[] subMeshes = new CombineInstance[groups.Count];
        for (int i = 0; i < groups.Count; i++)
        {
            Mesh groupMesh = new Mesh();
            groupMesh.CombineMeshes(groups[i].ToArray(), true, true);
            subMeshes[i].mesh = groupMesh;
        }

        Mesh mesh = new Mesh();
        mesh.CombineMeshes(subMeshes, false, false);
        target.sharedMesh = mesh;

        if (meshRenderer == null)
        {
            meshRenderer = target.GetComponent<MeshRenderer>();
            if (meshRenderer == null)
            {
                meshRenderer = target.gameObject.AddComponent<MeshRenderer>();
            }
        }
        meshRenderer.sharedMaterials = materials.ToArray();
        return meshRenderer;
    }

    private static List<MeshFilter> Sources(MeshFilter target, MeshFilter[] meshFilters, bool includeInactive, bool disableSources)
    {
        List<MeshFilter> sources = new List<MeshFilter>();
        foreach (MeshFilter meshFilter in meshFilters)
        {
            if (meshFilter == null || meshFilter.sharedMesh == null || meshFilter.sharedMesh == target.sharedMesh || (!includeInactive && !meshFilter.gameObject.activeInHierarchy))
            {
                continue;
            }
            sources.Add(meshFilter);
            if (disableSources)
            {
                MeshRenderer sourceRenderer = meshFilter.GetComponent<MeshRenderer>();
                if (sourceRenderer != null)
                {
                    sourceRenderer.enabled = false;
                }
            }
        }
        return sources;
    }

    private static CombineInstance Instance(MeshFilter source)
    {
        CombineInstance instance = new CombineInstance();
        instance.mesh = source.sharedMesh;
        instance.transform = source.transform.localToWorldMatrix;
        return instance;
    }
}
