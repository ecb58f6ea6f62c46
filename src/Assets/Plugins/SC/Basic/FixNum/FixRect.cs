using System;
using DALRITRO.Basic.FixNum;

namespace Assets.Plugins.SC.Basic.FixNum
{
    /// <summary>
    /// Fixed-point rectangle: X, Y is the min corner.
    /// </summary>
    [Serializable]
    public struct FixRect
    {
        public Fix X;
        public Fix Y;
        public Fix Width;
        public Fix Height;

        public static readonly FixRect Empty = new FixRect();
    }
}
