/*
 * An integer coordinate whose operators build new values and leave their operands alone, while Set
 * and the indexer setter change the value in place. Equals, == and IntVec3EqualityComparer all
 * compare the three components, so they agree with each other. The hash multiplies each component
 * by its own fixed factor and adds the results, wrapping on overflow.
 */
using UnityEngine;

namespace radium
{
    /// <summary>
    /// A voxel or chunk coordinate. A value type: copies are independent, and equal coordinates
    /// hash alike, so it serves as a dictionary key. The hash is fixed, as prefab seeding uses it.
    /// </summary>
    [System.Serializable]
    public struct IntVec3
    {
        /// <summary>
        /// Unit steps along each axis, one per face direction.
        /// </summary>
        public static readonly IntVec3 PosX = new IntVec3(1, 0, 0);
        public static readonly IntVec3 NegX = new IntVec3(-1, 0, 0);
        public static readonly IntVec3 PosY = new IntVec3(0, 1, 0);
        public static readonly IntVec3 NegY = new IntVec3(0, -1, 0);
        public static readonly IntVec3 PosZ = new IntVec3(0, 0, 1);
        public static readonly IntVec3 NegZ = new IntVec3(0, 0, -1);

        public IntVec3(int in_x, int in_y, int in_z)
        {
            x = in_x;
            y = in_y;
            z = in_z;
        }

        public IntVec3(IntVec3 in_vec)
        {
            x = in_vec.x;
            y = in_vec.y;
            z = in_vec.z;
        }

        /// <summary>
        /// Each component is floored, so -0.5 gives -1 and 2.7 gives 2.
        /// </summary>
        public IntVec3(Vector3 in_vec)
        {
            x = Mathf.FloorToInt(in_vec.x);
            y = Mathf.FloorToInt(in_vec.y);
            z = Mathf.FloorToInt(in_vec.z);
        }

        /// <summary>
        /// Returns a new value on each call, the same as default(IntVec3).
        /// </summary>
        public static IntVec3 Zero()
        {
            return new IntVec3(0, 0, 0);
        }

        /// <summary>
        /// A mutating method, so on a copy (a value read from a list, or a static readonly field
        /// such as PosX) it changes only that copy.
        /// </summary>
        public void Set(int in_x, int in_y, int in_z)
        {
            x = in_x;
            y = in_y;
            z = in_z;
        }

        public void Set(IntVec3 in_vec)
        {
            x = in_vec.x;
            y = in_vec.y;
            z = in_vec.z;
        }

        /// <summary>
        /// 0 is x, 1 is y, 2 is z; any other index throws.
        /// </summary>
        public int this[int i]
        {
            // Any index other than 0, 1 or 2 throws, including negative ones.
            get { return i == 0 ? x : i == 1 ? y : i == 2 ? z : throw new System.IndexOutOfRangeException(); }
            set
            {
                if (i == 0) x = value;
                else if (i == 1) y = value;
                else if (i == 2) z = value;
                else throw new System.IndexOutOfRangeException();
            }
        }

        public Vector3 AsVector3()
        {
            return new Vector3(x, y, z);
        }

        /// <summary>
        /// The largest absolute component, so (3, -5, 2) gives 5.
        /// </summary>
        public int GreatestAbsValue()
        {
            return Mathf.Max(Mathf.Abs(x), Mathf.Max(Mathf.Abs(y), Mathf.Abs(z)));
        }

        /// <summary>
        /// Stays in integers with no square root; from (0, 0, 0) to (1, 2, 2) it gives 9.
        /// </summary>
        public int SqDistanceTo(IntVec3 other)
        {
            int dx = x - other.x, dy = y - other.y, dz = z - other.z;
            return dx * dx + dy * dy + dz * dz;
        }

        public override string ToString()
        {
            return "(" + x + ", " + y + ", " + z + ")";
        }

        public bool Equals(IntVec3 a)
        {
            return a.x == x && a.y == y && a.z == z;
        }

        public override bool Equals(System.Object obj)
        {
            // A null object, or an object of another type, gives false.
            return obj is IntVec3 && Equals((IntVec3)obj);
        }

        public override int GetHashCode()
        {
            // Unchecked, so an overflow wraps instead of throwing even in a checked build; (1, 1,
            // 0) hashes to 73856093 + 19349663 = 93205756.
            return unchecked(x * 73856093 + y * 19349663 + z * 83492791);
        }

        public static IntVec3 operator +(IntVec3 a, IntVec3 b)
        {
            return new IntVec3(a.x + b.x, a.y + b.y, a.z + b.z);
        }

        public static IntVec3 operator -(IntVec3 a, IntVec3 b)
        {
            return new IntVec3(a.x - b.x, a.y - b.y, a.z - b.z);
        }

        /// <summary>
        /// Multiplies component by component, not a dot or cross product: (2, 3, 4) * (1, 0, -1)
        /// gives (2, 0, -4).
        /// </summary>
        public static IntVec3 operator *(IntVec3 a, IntVec3 b)
        {
            return new IntVec3(a.x * b.x, a.y * b.y, a.z * b.z);
        }

        public static IntVec3 operator *(IntVec3 a, int b)
        {
            return new IntVec3(a.x * b, a.y * b, a.z * b);
        }

        public static bool operator ==(IntVec3 a, IntVec3 b)
        {
            return a.x == b.x && a.y == b.y && a.z == b.z;
        }

        public static bool operator !=(IntVec3 a, IntVec3 b)
        {
            return !(a == b);
        }

        public int x;
        public int y;
        public int z;
    }
}
