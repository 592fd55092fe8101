// Stand-in for UnityEngine.Transform (position, rotation, scale and the parent/child hierarchy of a GameObject).
using System.Collections;
using System.Collections.Generic;

namespace UnityEngine
{
    public class Transform : Component, IEnumerable
    {
        internal Transform mParent;
        internal readonly List<Transform> mChildren = new List<Transform>();
        internal Vector3 mLocalPosition = Vector3.zero;
        internal Quaternion mLocalRotation = Quaternion.identity;
        internal Vector3 mLocalScale = Vector3.one;

        public Transform parent
        {
            get { return mParent; }
            set { SetParent(value, true); }
        }

        public Transform root
        {
            get
            {
                Transform current = this;
                while ((object)current.mParent != null)
                {
                    current = current.mParent;
                }
                return current;
            }
        }

        public int childCount
        {
            get { return mChildren.Count; }
        }

        public Transform GetChild(int index)
        {
            return mChildren[index];
        }

        public IEnumerator GetEnumerator()
        {
            return new List<Transform>(mChildren).GetEnumerator();
        }

        public void SetParent(Transform parent)
        {
            SetParent(parent, true);
        }

        public void SetParent(Transform parent, bool worldPositionStays)
        {
            Engine.SetParent(this, parent, worldPositionStays);
        }

        public Transform Find(string n)
        {
            Transform current = this;
            foreach (string part in n.Split('/'))
            {
                if (part.Length == 0)
                {
                    continue;
                }
                Transform next = null;
                foreach (Transform child in current.mChildren)
                {
                    if (child.mGameObject.name == part)
                    {
                        next = child;
                        break;
                    }
                }
                if ((object)next == null)
                {
                    // Unlike Unity, which returns null for a missing child, a placeholder object
                    // whose children have not been listed makes the named child on demand, so the
                    // lookup continues down the path.
                    if (!current.mGameObject.mIsPlaceholder || current.mGameObject.mChildrenListed)
                    {
                        return null;
                    }
                    next = PrefabContent.CreateChild(current, part).transform;
                }
                current = next;
            }
            return current;
        }

        public void SetAsLastSibling()
        {
            SetSiblingIndex(int.MaxValue);
        }

        public void SetAsFirstSibling()
        {
            SetSiblingIndex(0);
        }

        public void SetSiblingIndex(int index)
        {
            Engine.SetSiblingIndex(this, index);
        }

        public int GetSiblingIndex()
        {
            return Engine.GetSiblingIndex(this);
        }

        public Vector3 localPosition
        {
            get { return GetLocalPosition(); }
            set { SetLocalPosition(value); }
        }

        internal virtual Vector3 GetLocalPosition()
        {
            return mLocalPosition;
        }

        internal virtual void SetLocalPosition(Vector3 value)
        {
            mLocalPosition = value;
        }

        public Quaternion localRotation
        {
            get { return mLocalRotation; }
            set { mLocalRotation = value; }
        }

        public Vector3 localScale
        {
            get { return mLocalScale; }
            set { mLocalScale = value; }
        }

        public Vector3 localEulerAngles
        {
            get { return mLocalRotation.eulerAngles; }
            set { mLocalRotation = Quaternion.Euler(value); }
        }

        public Vector3 position
        {
            get
            {
                if ((object)mParent == null)
                {
                    return localPosition;
                }
                return mParent.TransformPoint(localPosition);
            }
            set
            {
                localPosition = (object)mParent == null ? value : mParent.InverseTransformPoint(value);
            }
        }

        public Quaternion rotation
        {
            get
            {
                if ((object)mParent == null)
                {
                    return mLocalRotation;
                }
                return mParent.rotation * mLocalRotation;
            }
            set
            {
                mLocalRotation = (object)mParent == null ? value : Quaternion.Inverse(mParent.rotation) * value;
            }
        }

        public Vector3 eulerAngles
        {
            get { return rotation.eulerAngles; }
            set { rotation = Quaternion.Euler(value); }
        }

        public Vector3 lossyScale
        {
            get
            {
                if ((object)mParent == null)
                {
                    return mLocalScale;
                }
                return Vector3.Scale(mParent.lossyScale, mLocalScale);
            }
        }

        public Vector3 forward
        {
            get { return rotation * Vector3.forward; }
            // The rotation turns the shortest way from the local z axis, so the roll around the
            // new forward can differ from Unity, which sets rotation to Quaternion.LookRotation of
            // the value.
            set { rotation = FromToRotation(Vector3.forward, value); }
        }

        public Vector3 up
        {
            get { return rotation * Vector3.up; }
            set { rotation = FromToRotation(Vector3.up, value); }
        }

        public Vector3 right
        {
            get { return rotation * Vector3.right; }
            set { rotation = FromToRotation(Vector3.right, value); }
        }

        public Vector3 TransformPoint(Vector3 position)
        {
            Vector3 local = Vector3.Scale(mLocalScale, position);
            Vector3 inParent = mLocalRotation * local + localPosition;
            if ((object)mParent == null)
            {
                return inParent;
            }
            return mParent.TransformPoint(inParent);
        }

        public Vector3 InverseTransformPoint(Vector3 position)
        {
            Vector3 inParent = (object)mParent == null ? position : mParent.InverseTransformPoint(position);
            Vector3 unrotated = Quaternion.Inverse(mLocalRotation) * (inParent - localPosition);
            return new Vector3(Divide(unrotated.x, mLocalScale.x), Divide(unrotated.y, mLocalScale.y), Divide(unrotated.z, mLocalScale.z));
        }

        // The matrix of InverseTransformPoint: columns are the world axes taken back into local space, and the local position of the world origin.
        public Matrix4x4 worldToLocalMatrix
        {
            get
            {
                Vector3 origin = InverseTransformPoint(Vector3.zero);
                Vector3 xAxis = InverseTransformPoint(Vector3.right) - origin;
                Vector3 yAxis = InverseTransformPoint(Vector3.up) - origin;
                Vector3 zAxis = InverseTransformPoint(Vector3.forward) - origin;
                return new Matrix4x4(new float[]
                {
                    xAxis.x, yAxis.x, zAxis.x, origin.x,
                    xAxis.y, yAxis.y, zAxis.y, origin.y,
                    xAxis.z, yAxis.z, zAxis.z, origin.z,
                    0f, 0f, 0f, 1f
                });
            }
        }

        public Vector3 TransformDirection(Vector3 direction)
        {
            return rotation * direction;
        }

        private static float Divide(float value, float scale)
        {
            return scale == 0f ? 0f : value / scale;
        }

        public void Translate(float x, float y, float z)
        {
            Translate(new Vector3(x, y, z));
        }

        public void Translate(Vector3 translation)
        {
            position = position + TransformDirection(translation);
        }

        public void Rotate(Vector3 eulers)
        {
            mLocalRotation = mLocalRotation * Quaternion.Euler(eulers);
        }

        public void RotateAround(Vector3 point, Vector3 axis, float angle)
        {
            Quaternion turn = Quaternion.AngleAxis(angle, axis);
            position = point + turn * (position - point);
            rotation = turn * rotation;
        }

        public void LookAt(Transform target)
        {
            LookAt(target, Vector3.up);
        }

        public void LookAt(Transform target, Vector3 worldUp)
        {
            Vector3 direction = target.position - position;
            if (direction.sqrMagnitude < 1E-10f)
            {
                return;
            }
            rotation = LookRotation(direction.normalized, worldUp);
        }

        private static Quaternion LookRotation(Vector3 forward, Vector3 up)
        {
            Vector3 right = Vector3.Cross(up, forward).normalized;
            if (right.sqrMagnitude < 1E-10f)
            {
                return FromToRotation(Vector3.forward, forward);
            }
            Vector3 newUp = Vector3.Cross(forward, right);
            float m00 = right.x, m01 = newUp.x, m02 = forward.x;
            float m10 = right.y, m11 = newUp.y, m12 = forward.y;
            float m20 = right.z, m21 = newUp.z, m22 = forward.z;
            float trace = m00 + m11 + m22;
            if (trace > 0f)
            {
                float s = Mathf.Sqrt(trace + 1f) * 2f;
                return new Quaternion((m21 - m12) / s, (m02 - m20) / s, (m10 - m01) / s, 0.25f * s);
            }
            if (m00 > m11 && m00 > m22)
            {
                float s = Mathf.Sqrt(1f + m00 - m11 - m22) * 2f;
                return new Quaternion(0.25f * s, (m01 + m10) / s, (m02 + m20) / s, (m21 - m12) / s);
            }
            if (m11 > m22)
            {
                float s = Mathf.Sqrt(1f + m11 - m00 - m22) * 2f;
                return new Quaternion((m01 + m10) / s, 0.25f * s, (m12 + m21) / s, (m02 - m20) / s);
            }
            float t = Mathf.Sqrt(1f + m22 - m00 - m11) * 2f;
            return new Quaternion((m02 + m20) / t, (m12 + m21) / t, 0.25f * t, (m10 - m01) / t);
        }

        private static Quaternion FromToRotation(Vector3 from, Vector3 to)
        {
            Vector3 a = from.normalized;
            Vector3 b = to.normalized;
            float dot = Vector3.Dot(a, b);
            if (dot < -0.999999f)
            {
                Vector3 axis = Vector3.Cross(Vector3.right, a);
                if (axis.sqrMagnitude < 1E-10f)
                {
                    axis = Vector3.Cross(Vector3.up, a);
                }
                return Quaternion.AngleAxis(180f, axis);
            }
            Vector3 cross = Vector3.Cross(a, b);
            Quaternion result = new Quaternion(cross.x, cross.y, cross.z, 1f + dot);
            float length = Mathf.Sqrt(Quaternion.Dot(result, result));
            return new Quaternion(result.x / length, result.y / length, result.z / length, result.w / length);
        }
    }
}
