/*
 * Stores a 3D integer position in three bytes. It converts to and from IntVec3 and Unity vectors,
 * does arithmetic per component, and compares by value. Int-based paths narrow by casting to byte,
 * so each component keeps only its low eight bits.
 */
using UnityEngine;

namespace radium
{
    public struct ByteVec3
    {
        public ByteVec3(byte in_x, byte in_y, byte in_z)
        {
            x = in_x;
            y = in_y;
            z = in_z;
        }

        public ByteVec3(IntVec3 in_vec)
        {
            // An IntVec3 x of 260 becomes 4.
            x = (byte)in_vec.x;
            y = (byte)in_vec.y;
            z = (byte)in_vec.z;
        }

        public ByteVec3(int in_x, int in_y, int in_z)
        {
            x = (byte)in_x;
            y = (byte)in_y;
            z = (byte)in_z;
        }

        public void Set(byte in_x, byte in_y, byte in_z)
        {
            x = in_x;
            y = in_y;
            z = in_z;
        }

        public void Set(IntVec3 in_vec)
        {
            x = (byte)in_vec.x;
            y = (byte)in_vec.y;
            z = (byte)in_vec.z;
        }

        public void Set(Vector3 in_vec)
        {
            // The cast drops the fraction, so 3.7 becomes 3.
            x = (byte)in_vec.x;
            y = (byte)in_vec.y;
            z = (byte)in_vec.z;
        }

        public Vector3 AsVector3()
        {
            return new Vector3(x, y, z);
        }

        public Vector2 AsVector2()
        {
            // Drops y and pairs x with z.
            return new Vector2(x, z);
        }

        public float SqDistanceTo(Vector3 pos)
        {
            return (AsVector3() - pos).sqrMagnitude;
        }

        public override string ToString()
        {
            return "(" + x + ", " + y + ", " + z + ")";
        }

        public bool Equals(ByteVec3 a)
        {
            return (a.x == x && a.y == y && a.z == z);
        }

        public override bool Equals(System.Object obj)
        {
            if (!(obj is ByteVec3))
                return false;
            return Equals((ByteVec3)obj);
        }

        public override int GetHashCode()
        {
            // The hash is unique for every vector because each component is at most 255: (1, 2, 3)
            // hashes to 1002003.
            return x * 1000000 + y * 1000 + z; 
        }

        public static ByteVec3 operator +(ByteVec3 a, ByteVec3 b)
        {
            // Sums are computed as int and wrap when narrowed, so 200 + 100 gives 44.
            return new ByteVec3(a.x + b.x, a.y + b.y, a.z + b.z);
        }

        public static ByteVec3 operator -(ByteVec3 a, ByteVec3 b)
        {
            // Differences also wrap, so 5 - 10 gives 251.
            return new ByteVec3(a.x - b.x, a.y - b.y, a.z - b.z);
        }

        public static ByteVec3 operator *(ByteVec3 a, ByteVec3 b)
        {
            return new ByteVec3(a.x * b.x, a.y * b.y, a.z * b.z);
        }

        public static ByteVec3 operator *(ByteVec3 a, byte b)
        {
            return new ByteVec3(a.x * b, a.y * b, a.z * b);
        }

        public static ByteVec3 operator /(ByteVec3 a, ByteVec3 b)
        {
            // A zero component in b throws DivideByZeroException, and the results are truncated.
            return new ByteVec3(a.x / b.x, a.y / b.y, a.z / b.z);
        }

        public static bool operator ==(ByteVec3 a, ByteVec3 b) 
        {
                return (a.x == b.x && a.y == b.y && a.z == b.z);
        }

        public static bool operator !=(ByteVec3 a, ByteVec3 b)
        {
            // This is the exact negation of ==.
            return (a.x != b.x || a.y != b.y || !(a.z == b.z));
        }

        public static implicit operator string(ByteVec3 input)
        {
            return "(" + input.x + ", " + input.y + ", " + input.z + ")";
        }

        public byte x;
        public byte y;
        public byte z;
    }
}
