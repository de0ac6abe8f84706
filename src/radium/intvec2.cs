using UnityEngine;

namespace radium
{
    /// <summary>
    /// An integer pair on the horizontal plane, so its second component is z.
    /// </summary>
    [System.Serializable]
    public struct IntVec2
    {
        public IntVec2(int in_x, int in_z)
        {
            x = in_x;
            z = in_z;
        }

        public void Set(int in_x, int in_z)
        {
            x = in_x;
            z = in_z;
        }

        public static IntVec2 operator +(IntVec2 a, IntVec2 b)
        {
            return new IntVec2(a.x + b.x, a.z + b.z);
        }

        /// <summary>
        /// Truncates, and the vector's second component becomes z.
        /// </summary>
        public static explicit operator IntVec2(Vector2 v)
        {
            return new IntVec2((int)v.x, (int)v.y);
        }

        public override string ToString()
        {
            return "(" + x + ", " + z + ")";
        }

        public int x;
        public int z;
    }
}
