using System;

namespace DALRITRO.Basic.FixNum
{
    /// <summary>
    /// Fixed-point 2D vector. On the ground plane x is world x and y is world z.
    /// </summary>
    [Serializable]
    public struct FixVec2
    {
        public Fix x;
        public Fix y;

        public static readonly FixVec2 Zero = new FixVec2(0, 0);

        public FixVec2(Fix x, Fix y)
        {
            this.x = x;
            this.y = y;
        }

        public Fix X
        {
            get { return x; }
        }

        public Fix Y
        {
            get { return y; }
        }

        /// <summary>
        /// The length, from the raw values so that the squares cannot overflow.
        /// </summary>
        public Fix GetMagnitude()
        {
            return new Fix((int)FixMath.Isqrt((ulong)((long)x.Raw * x.Raw) + (ulong)((long)y.Raw * y.Raw)));
        }

        /// <summary>
        /// The unit vector of the same direction; zero stays zero.
        /// </summary>
        public FixVec2 Normalize()
        {
            Fix magnitude = GetMagnitude();
            if (magnitude == 0)
            {
                return Zero;
            }
            return this / magnitude;
        }

        public Fix Dot(FixVec2 other)
        {
            return x * other.x + y * other.y;
        }

        public Fix Cross(FixVec2 other)
        {
            return x * other.y - y * other.x;
        }

        public static FixVec2 operator +(FixVec2 lhs, FixVec2 rhs)
        {
            return new FixVec2(lhs.x + rhs.x, lhs.y + rhs.y);
        }

        public static FixVec2 operator -(FixVec2 lhs, FixVec2 rhs)
        {
            return new FixVec2(lhs.x - rhs.x, lhs.y - rhs.y);
        }

        public static FixVec2 operator /(FixVec2 lhs, Fix rhs)
        {
            return new FixVec2(lhs.x / rhs, lhs.y / rhs);
        }

        public static bool operator ==(FixVec2 lhs, FixVec2 rhs)
        {
            return lhs.x == rhs.x && lhs.y == rhs.y;
        }

        public static bool operator !=(FixVec2 lhs, FixVec2 rhs)
        {
            return !(lhs == rhs);
        }

        public override bool Equals(Object obj)
        {
            return obj is FixVec2 && ((FixVec2)obj) == this;
        }

        public override int GetHashCode()
        {
            return x.GetHashCode() ^ (y.GetHashCode() << 16);
        }
    }
}
