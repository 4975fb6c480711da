/*
 * A whole-number point or size: X and Y in pixels for layout, or a map cell X, Y in kingdom Z.
 * Two points are equal when their three coordinates are, so a point can key a dictionary.
 */
using System;
using UnityEngine;

namespace Assets.Scripts.NGUIScripts.Helpers
{
    public class Point
    {
        public int X;
        public int Y;
        public int Z;

        public Point() { }

        public Point(int x, int y = 0, int z = 0)
        {
            X = x;
            Y = y;
            Z = z;
        }

        public Point(Point other)
        {
            if (other == null)
                return;
            X = other.X;
            Y = other.Y;
            Z = other.Z;
        }

        public Vector2 Vector2()
        {
            return new Vector2(X, Y);
        }

        public float SqrDistanceTo(Point other)
        {
            float dx = other.X - X;
            float dy = other.Y - Y;
            return dx * dx + dy * dy;
        }

        public float DistanceTo(Point other)
        {
            return (float)Math.Sqrt(SqrDistanceTo(other));
        }

        public override bool Equals(object obj)
        {
            var p = obj as Point;
            return !ReferenceEquals(p, null) && p.X == X && p.Y == Y && p.Z == Z;
        }

        public override int GetHashCode()
        {
            return (X * 397 ^ Y) * 397 ^ Z;
        }

        public static bool operator ==(Point a, Point b)
        {
            if (ReferenceEquals(a, b))
                return true;
            if (ReferenceEquals(a, null) || ReferenceEquals(b, null))
                return false;
            return a.Equals(b);
        }

        public static bool operator !=(Point a, Point b)
        {
            return !(a == b);
        }

        public override string ToString()
        {
            return string.Format("({0}, {1}, {2})", X, Y, Z);
        }
    }
}
