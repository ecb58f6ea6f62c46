/*
 * Signed 32.32 fixed-point value in one long: the high 32 bits hold the floor and the low 32 bits
 * the fraction in units of 2^-32. It converts to and from double, int and Fix. Comparisons and
 * equality use the raw long directly, which in two's complement orders the same as the value.
 */
using System;
using System.Text;
using System.Globalization;

namespace DALRITRO.Basic.FixNum
{
    public struct FixConst
    {
        // raw value         = (floor(value) << 32) + frac(value) * 2^32
        // raw value shr 32  = floor(value)

        private long _raw;

        public FixConst(long raw)
        {
            _raw = raw;
        }

        public static explicit operator double(FixConst f)
        {
            // The arithmetic shift gives the floor and the unsigned low word the fraction, e.g.
            // -1.5 is stored as high word -2 and low word 2^31, giving -2 + 0.5.
            return (f._raw >> 32) + ((uint)f._raw / (double)(1L << 32));
        }

        public static implicit operator FixConst(double value)
        {
            // Only values whose floor fits in an int are accepted.
            if (value < int.MinValue || value >= int.MaxValue + 1.0)
            {
                throw new OverflowException();
            }

            var floor = Math.Floor(value);
            // The floor plus the fraction rounded to the nearest 2^-32.
            return new FixConst(((long)floor << 32) + (long)((value - floor) * (1L << 32) + 0.5));
        }

        public static implicit operator Fix(FixConst value)
        {
            // Adds half of 2^16 before dropping the 16 low bits, so the result rounds to nearest.
            return new Fix((int)((value.Raw + (1 << 15)) >> 16));
        }

        /// <summary>
        /// Truncates toward zero: adding 0xffffffff before the shift turns the floor into a ceiling
        /// for negatives, e.g. -1.5 gives -1 while -2.0 stays -2.
        /// </summary>
        public static explicit operator int(FixConst value)
        {
            // don't use _raw >> 32 here => negative rounding error
            return value._raw > 0 ? (int)(value._raw >> 32) : (int)((value._raw + 0xffffffff) >> 32);
        }

        public static implicit operator FixConst(int value)
        {
            return new FixConst((long)value << 32);
        }

        public static bool operator ==(FixConst lhs, FixConst rhs)
        {
            return lhs._raw == rhs._raw;
        }

        public static bool operator !=(FixConst lhs, FixConst rhs)
        {
            return lhs._raw != rhs._raw;
        }

        public static bool operator >(FixConst lhs, FixConst rhs)
        {
            return lhs._raw > rhs._raw;
        }

        public static bool operator >=(FixConst lhs, FixConst rhs)
        {
            return lhs._raw >= rhs._raw;
        }

        public static bool operator <(FixConst lhs, FixConst rhs)
        {
            return lhs._raw < rhs._raw;
        }

        public static bool operator <=(FixConst lhs, FixConst rhs)
        {
            return lhs._raw <= rhs._raw;
        }

        public static FixConst operator +(FixConst value)
        {
            return value;
        }

        public static FixConst operator -(FixConst value)
        {
            return new FixConst(-value._raw);
        }

        public long Raw
        {
            get
            {
                return _raw;
            }
        }

        public override bool Equals(Object obj)
        {
            return obj is FixConst && ((FixConst)obj) == this;
        }

        public override int GetHashCode()
        {
            return Raw.GetHashCode();
        }

        /// <summary>
        /// Prints up to nine decimals with trailing zeros removed. For negatives the integer part
        /// is the truncated magnitude and the fraction is 2^32 minus the low word. For example,
        /// -0.5 prints "-0.5" because the sign comes from _raw, not from the zero integer part.
        /// </summary>
        public override string ToString()
        {
            // This function extracts the integer part and the fraction
            // part by brute force.

            const int decimals = 9;

            var s = new StringBuilder();

            if (_raw < 0)
                s.Append(CultureInfo.CurrentCulture.NumberFormat.NegativeSign);

            long l = (int)this;
            l = l < 0 ? -l : l;
            s.Append(l.ToString());

            var fracPart = (ulong)(_raw & 0xffffffffL);

            if (fracPart == 0u)
            {
                return s.ToString();
            }

            fracPart = _raw < 0 ? (1ul << 32) - fracPart : fracPart;
            // The fraction is below 2^32, so times 10^9 it stays below 2^62 and fits in a ulong.
            fracPart *= (ulong)Math.Pow(10, decimals);

            // Rounding
            fracPart += (1ul << 31);
            // Adding 2^31 before the shift rounds the nine-digit fraction to nearest.
            fracPart >>= 32;

            s.Append(CultureInfo.CurrentCulture.NumberFormat.NumberDecimalSeparator);
            s.Append(fracPart.ToString("D" + decimals).TrimEnd('0'));

            return s.ToString();
        }
    }
}
