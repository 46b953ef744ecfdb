/*
 * Concrete, serializable int versions of the generic vector types; each constructor only forwards
 * its three values to the base constructor.
 */
using System;
using UnityEngine;

[Serializable]
public class GenericClassOfVector3Int : Vector3<int>
{
    public GenericClassOfVector3Int (int x, int y, int z) : base (x, y, z)
    {
    }
}

[Serializable]
public class GenericClassOfVector2Int : Vector2<int>
{
    public GenericClassOfVector2Int (int x, int y, int z) : base (x, y, z)
    {
    }
}
