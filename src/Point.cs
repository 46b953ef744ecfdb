/*
 * Mutable integer 2D point supporting arithmetic with other Points and with Unity Vector2 values;
 * mixing with a Vector2 gives a float Vector2.
 */
using UnityEngine;

public class Point
{
    int mX;
    int mY;

    public Point(int x, int y)
    {
        mX = x;
        mY = y;
    }

    /// <summary>
    /// Reading returns a new copy, so changing the result leaves this point unchanged; assigning
    /// copies x and y from the given point.
    /// </summary>
    public Point PointValue
    {
        set
        {
            mX = value.x;
            mY = value.y;
        }
        get
        {
            return new Point(mX, mY);
        }
    }

    public int x { get { return mX; } set { mX = value; } }
    public int y { get { return mY; } set { mY = value; } }

    public override string ToString()
    {
        return "[" + mX + "," + mY + "]";
    }

    /// <summary>
    /// Point arithmetic allocates a new Point and leaves both operands unchanged.
    /// </summary>
    public static Point operator -(Point v1, Point v2)
    {
        return new Point(v1.x - v2.x, v1.y - v2.y);
    }
    public static Point operator +(Point v1, Point v2)
    {
        return new Point(v1.x + v2.x, v1.y + v2.y);
    }

    /// <summary>
    /// Mixed operators promote the ints to float, so (1.5,2) minus point [1,1] gives (0.5,1).
    /// </summary>
    public static Vector2 operator -(Vector2 v1, Point v2)
    {
        return new Vector2(v1.x - v2.x, v1.y - v2.y);
    }
    public static Vector2 operator -(Point v1, Vector2 v2)
    {
        return new Vector2(v1.x - v2.x, v1.y - v2.y);
    }
    public static Vector2 operator +(Point v1, Vector2 v2)
    {
        return new Vector2(v1.x + v2.x, v1.y + v2.y);
    }
}
