namespace DALRITRO.Basic.FixNum
{
    /// <summary>
    /// Square root and trigonometry in integer arithmetic on the raw values, so every machine gets
    /// the same bits. Angles are in radians.
    /// </summary>
    public static class FixMath
    {
        static readonly Fix PI = (FixConst)3.14159265358979323846;
        static readonly Fix HalfPI = (FixConst)(3.14159265358979323846 / 2);
        static readonly Fix TwoPI = (FixConst)(3.14159265358979323846 * 2);
        static readonly Fix SixthPI = (FixConst)(3.14159265358979323846 / 6);
        static readonly Fix Sqrt3 = (FixConst)1.7320508075688772;
        // tan(PI / 12): above it the atan series is shifted down by PI / 6
        static readonly Fix TanTwelfthPI = (FixConst)0.2679491924311227;

        public static Fix Max(Fix a, Fix b)
        {
            return a > b ? a : b;
        }

        public static Fix Sqrt(Fix value)
        {
            if (value < 0)
            {
                throw new System.ArgumentOutOfRangeException("value");
            }
            // sqrt(raw / 2^16) * 2^16 = sqrt(raw * 2^16)
            return new Fix((int)Isqrt((ulong)value.Raw << 16));
        }

        /// <summary>
        /// Integer square root, rounded down, bit by bit.
        /// </summary>
        internal static ulong Isqrt(ulong n)
        {
            ulong root = 0;
            ulong bit = 1ul << 62;
            while (bit > n)
            {
                bit >>= 2;
            }
            while (bit != 0)
            {
                if (n >= root + bit)
                {
                    n -= root + bit;
                    root = (root >> 1) + bit;
                }
                else
                {
                    root >>= 1;
                }
                bit >>= 2;
            }
            return root;
        }

        public static Fix Sin(Fix angle)
        {
            // Into [-PI, PI], then folded into [-PI/2, PI/2] where the series is accurate.
            long turns = ((long)angle.Raw + PI.Raw) / TwoPI.Raw;
            if ((long)angle.Raw + PI.Raw < 0)
            {
                turns--;
            }
            Fix x = new Fix((int)(angle.Raw - turns * TwoPI.Raw));
            if (x > HalfPI)
            {
                x = PI - x;
            }
            else if (x < -HalfPI)
            {
                x = -PI - x;
            }
            // x - x^3/3! + x^5/5! - x^7/7! + x^9/9!
            Fix x2 = x * x;
            return x * (1 - x2 / 6 * (1 - x2 / 20 * (1 - x2 / 42 * (1 - x2 / 72))));
        }

        public static Fix Cos(Fix angle)
        {
            return Sin(angle + HalfPI);
        }

        /// <summary>
        /// The angle of (x, y) from +X, in (-PI, PI]; 0 for (0, 0).
        /// </summary>
        public static Fix Atan2(Fix y, Fix x)
        {
            Fix ax = x < 0 ? -x : x;
            Fix ay = y < 0 ? -y : y;
            if (ax == 0 && ay == 0)
            {
                return 0;
            }
            Fix angle = ax >= ay ? Atan(ay / ax) : HalfPI - Atan(ax / ay);
            if (x < 0)
            {
                angle = PI - angle;
            }
            return y < 0 ? -angle : angle;
        }

        public static Fix Acos(Fix value)
        {
            // sqrt(1 - v^2) taken as sqrt((1 - v)(1 + v)) on the full product of the raws (units of
            // 2^-32, whose root is in Fix's units of 2^-16), which keeps more bits near +-1
            return Atan2(new Fix((int)Isqrt((ulong)((long)(1 - value).Raw * (1 + value).Raw))), value);
        }

        /// <summary>
        /// atan for 0 &lt;= z &lt;= 1.
        /// </summary>
        static Fix Atan(Fix z)
        {
            Fix offset = 0;
            if (z > TanTwelfthPI)
            {
                // atan(z) = PI/6 + atan((z*sqrt3 - 1) / (z + sqrt3))
                z = (z * Sqrt3 - 1) / (z + Sqrt3);
                offset = SixthPI;
            }
            // z - z^3/3 + z^5/5 - z^7/7
            Fix z2 = z * z;
            return offset + z * (1 - z2 * (Fix.Ratio(1, 3) - z2 * (Fix.Ratio(1, 5) - z2 / 7)));
        }
    }
}
