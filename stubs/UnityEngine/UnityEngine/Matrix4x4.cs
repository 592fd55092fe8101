// Stand-in for UnityEngine.Matrix4x4 (a 4x4 transform matrix, as given by Transform.worldToLocalMatrix).
namespace UnityEngine
{
    public struct Matrix4x4
    {
        private readonly float[] mValues;

        // Values row by row.
        internal Matrix4x4(float[] rowMajor)
        {
            mValues = rowMajor;
        }

        public float this[int row, int column]
        {
            // An out-of-range index such as [0, 5] reads another entry here, unlike Unity, which
            // throws.
            get { return mValues == null ? 0f : mValues[row * 4 + column]; }
        }

        public static Vector4 operator *(Matrix4x4 lhs, Vector4 vector)
        {
            return new Vector4(
                lhs[0, 0] * vector.x + lhs[0, 1] * vector.y + lhs[0, 2] * vector.z + lhs[0, 3] * vector.w,
                lhs[1, 0] * vector.x + lhs[1, 1] * vector.y + lhs[1, 2] * vector.z + lhs[1, 3] * vector.w,
                lhs[2, 0] * vector.x + lhs[2, 1] * vector.y + lhs[2, 2] * vector.z + lhs[2, 3] * vector.w,
                lhs[3, 0] * vector.x + lhs[3, 1] * vector.y + lhs[3, 2] * vector.z + lhs[3, 3] * vector.w);
        }
    }
}
