/*
 * A position: X and Y on the map (or a size in the UI), Z the kingdom. Two points are equal when
 * their coordinates are.
 */
using UnityEngine;

public class Point
{
    public Point()
    {
    }

    public Point(Point point) : this(point.X, point.Y, point.Z)
    {
    }

    public Point(int x, int y) : this(x, y, 0)
    {
    }

    public Point(int x, int y, int z)
    {
        X = x;
        Y = y;
        Z = z;
    }

    public int X { get; set; }
    public int Y { get; set; }
    public int Z { get; set; }

    public Vector2 Vector2()
    {
        return new Vector2(X, Y);
    }

    public float SqrDistanceTo(Point point)
    {
        float dx = X - point.X, dy = Y - point.Y;
        return dx * dx + dy * dy;
    }

    public float DistanceTo(Point point)
    {
        return Mathf.Sqrt(SqrDistanceTo(point));
    }

    public override bool Equals(object obj)
    {
        var point = obj as Point;
        return !ReferenceEquals(point, null) && point.X == X && point.Y == Y && point.Z == Z;
    }

    public override int GetHashCode()
    {
        return (X * 397 ^ Y) * 397 ^ Z;
    }

    public static bool operator ==(Point a, Point b)
    {
        return ReferenceEquals(a, null) ? ReferenceEquals(b, null) : a.Equals(b);
    }

    public static bool operator !=(Point a, Point b)
    {
        return !(a == b);
    }

    public override string ToString()
    {
        return string.Format("{0}:{1}:{2}", X, Y, Z);
    }
}
