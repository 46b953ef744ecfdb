using System;

/// <summary>
/// A two-component vector of any type. The constructor takes a z as the three-component one does;
/// a two-component vector has no place for it, so it is not kept.
/// </summary>
[Serializable]
public class Vector2<T>
{
    public T x;
    public T y;

    public Vector2(T x, T y, T z)
    {
        this.x = x;
        this.y = y;
    }
}
