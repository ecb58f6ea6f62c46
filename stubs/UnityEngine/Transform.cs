// Stand-in for the Unity engine: Transform and RectTransform. World values compose through the
// parents (rotation and position, no scale).
using System.Collections;
using System.Collections.Generic;

namespace UnityEngine
{
    public class Transform : Component, IEnumerable
    {
        private readonly List<Transform> mChildren = new List<Transform>();
        private Transform mParent;

        public Vector3 localPosition;
        public Quaternion localRotation = Quaternion.identity;

        public Transform parent
        {
            get { return mParent; }
        }

        // Keeps the world position and rotation, as the engine does by default.
        public void SetParent(Transform value)
        {
            Vector3 worldPosition = position;
            Quaternion worldRotation = rotation;
            if (mParent != null)
            {
                mParent.mChildren.Remove(this);
            }
            mParent = value;
            if (mParent != null)
            {
                mParent.mChildren.Add(this);
            }
            position = worldPosition;
            rotation = worldRotation;
        }

        public Vector3 position
        {
            get { return mParent == null ? localPosition : mParent.position + mParent.rotation * localPosition; }
            set { localPosition = mParent == null ? value : Quaternion.Inverse(mParent.rotation) * (value - mParent.position); }
        }

        public Quaternion rotation
        {
            get { return mParent == null ? localRotation : mParent.rotation * localRotation; }
            set { localRotation = mParent == null ? value : Quaternion.Inverse(mParent.rotation) * value; }
        }

        public Vector3 eulerAngles
        {
            get { return rotation.eulerAngles; }
            set { rotation = Quaternion.Euler(value); }
        }

        public Vector3 forward
        {
            get { return rotation * Vector3.forward; }
            set { rotation = Quaternion.LookRotation(value); }
        }

        public Transform Find(string path)
        {
            Transform current = this;
            foreach (string part in path.Split('/'))
            {
                current = current.mChildren.Find(c => c.name == part);
                if (current == null)
                {
                    return null;
                }
            }
            return current;
        }

        // Moves in self space: the offset turns with the rotation.
        public void Translate(Vector3 translation)
        {
            position += rotation * translation;
        }

        public void LookAt(Transform target)
        {
            Vector3 direction = target.position - position;
            if (direction != Vector3.zero)
            {
                rotation = Quaternion.LookRotation(direction);
            }
        }

        public Vector3 InverseTransformPoint(Vector3 point)
        {
            return Quaternion.Inverse(rotation) * (point - position);
        }

        public IEnumerator GetEnumerator()
        {
            return mChildren.ToArray().GetEnumerator();
        }
    }

    // Anchors and pivot sit at the parent's centre, so the anchored position is the local x, y.
    public class RectTransform : Transform
    {
        public Vector2 anchoredPosition
        {
            get { return localPosition; }
            set { localPosition = new Vector3(value.x, value.y, localPosition.z); }
        }
    }
}
