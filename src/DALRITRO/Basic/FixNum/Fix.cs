/*
 * Fix stores a signed fixed-point number as one int, the raw value, equal to the real value times
 * 65536 (16 fraction bits). All arithmetic runs on the raws: add, subtract and negate work
 * directly, while multiply and divide widen to long, then shift or divide and cast back to int.
 * Comparisons, equality and hashing also use the raw, so two Fix values are equal only when their
 * bits match. Ints enter through the implicit conversion, which shifts left 16 bits, and leave as
 * float through the explicit conversion.
 */
using System;

namespace DALRITRO.Basic.FixNum
{
    /// <summary>
    /// Signed 16.16 fixed point held in an int.
    /// </summary>
    [Serializable]
    public struct Fix
    {
        // raw value = value * 2^16

        [UnityEngine.SerializeField]
        private int _raw;

        /// <summary>
        /// One has raw 65536. Epsilon, the smallest step, has raw 1, which is 1/65536 (about
        /// 0.0000153). MaxValue is just under 32768 and MinValue is exactly -32768.
        /// </summary>
        public static readonly Fix One = new Fix(1 << 16);
        public static readonly Fix Epsilon = new Fix(1);
        public static readonly Fix MaxValue = new Fix(int.MaxValue);
        public static readonly Fix MinValue = new Fix(int.MinValue);

        /// <summary>
        /// The argument is the raw value, not the number: new Fix(1) is Epsilon, while the int
        /// conversion turns 1 into raw 65536.
        /// </summary>
        public Fix(int raw)
        {
            _raw = raw;
        }

        public int Raw
        {
            get
            {
                return _raw;
            }
        }

        /// <summary>
        /// n / d, truncated toward zero. Ratio(x, 1 << 16) has raw x.
        /// </summary>
        public static Fix Ratio(int n, int d)
        {
            // The shift is done in long so that any int numerator survives before the division.
            // For example, Ratio(3, 2) is 196608 / 2 = 98304, exactly 1.5, and Ratio(-1, 3) is
            // -65536 / 3 = -21845. A zero d throws DivideByZeroException.
            return new Fix((int)(((long)n << 16) / d));
        }

        public static implicit operator Fix(int value)
        {
            // The shift is done in int, so only -32768..32767 fit; 32768 shifts to int.MinValue
            // and reads back as -32768.
            return new Fix(value << 16);
        }

        public static explicit operator float(Fix f)
        {
            // A float holds 24 significant bits, so raws larger than 2^24 in magnitude lose their
            // lowest bits in this conversion.
            return f._raw / (float)(1 << 16);
        }

        public static Fix operator +(Fix lhs, Fix rhs)
        {
            return new Fix(lhs._raw + rhs._raw);
        }

        public static Fix operator -(Fix lhs, Fix rhs)
        {
            return new Fix(lhs._raw - rhs._raw);
        }

        public static Fix operator -(Fix value)
        {
            // In two's complement, negating MinValue gives MinValue again.
            return new Fix(-value._raw);
        }

        public static Fix operator *(Fix lhs, Fix rhs)
        {
            // The long product is scaled by 2^32, and the arithmetic shift rounds toward negative
            // infinity. For example, 1.5 * 2.5 is 98304 * 163840 >> 16 = 245760, which is 3.75. By
            // contrast, -Epsilon * 0.5 gives raw -1 where +Epsilon * 0.5 gives 0.
            return new Fix((int)(((long)lhs._raw * rhs._raw) >> 16));
        }

        public static Fix operator /(Fix lhs, Fix rhs)
        {
            // Dividing by a zero raw throws DivideByZeroException. The quotient is truncated
            // toward zero, and the int cast wraps: One / Epsilon is 2^32, which casts to 0.
            return new Fix((int)(((long)lhs._raw << 16) / rhs._raw));
        }

        public static bool operator ==(Fix lhs, Fix rhs)
        {
            return lhs._raw == rhs._raw;
        }

        public static bool operator !=(Fix lhs, Fix rhs)
        {
            return lhs._raw != rhs._raw;
        }

        public static bool operator >(Fix lhs, Fix rhs)
        {
            return lhs._raw > rhs._raw;
        }

        public static bool operator >=(Fix lhs, Fix rhs)
        {
            return lhs._raw >= rhs._raw;
        }

        public static bool operator <(Fix lhs, Fix rhs)
        {
            return lhs._raw < rhs._raw;
        }

        public static bool operator <=(Fix lhs, Fix rhs)
        {
            return lhs._raw <= rhs._raw;
        }

        public override bool Equals(Object obj)
        {
            return obj is Fix && ((Fix)obj) == this;
        }

        public override int GetHashCode()
        {
            // The hash uses the raw, like ==, so equal values always hash alike.
            return Raw.GetHashCode();
        }
    }
}
