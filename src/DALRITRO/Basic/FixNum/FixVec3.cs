/*
 * A serializable value type holding three Fix components; the public fields can be written
 * directly, while X, Y and Z only read them back.
 */
using System;

namespace DALRITRO.Basic.FixNum
{
    [Serializable]
    public struct FixVec3
    {
        public Fix x;
        public Fix y;
        public Fix z;

        public FixVec3(Fix x, Fix y, Fix z)
        {
            this.x = x;
            this.y = y;
            this.z = z;
        }

        public Fix X
        {
            get { return x; }
        }

        public Fix Y
        {
            get { return y; }
        }

        public Fix Z
        {
            get { return z; }
        }
    }
}
