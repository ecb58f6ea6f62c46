/*
 * A Shape that tags itself ShapeType.Circle when constructed and keeps one Fix radius in a
 * Unity-serialized private field, exposing it and its square.
 */
using System;
using DALRITRO.Basic.FixNum;

namespace Plugins.Collision.SeparatingAxis
{
    [Serializable]
    public class Circle : Shape
    {
        [UnityEngine.SerializeField]
        Fix mRadius;

        public Circle()
        {
            ShapeType = ShapeType.Circle;
        }

        public Fix Radius
        {
            get { return mRadius; }
            set { mRadius = value; }
        }

        public Fix RadiusSquared
        {
            get { return mRadius * mRadius; }
        }
    }
}
