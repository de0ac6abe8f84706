/*
 * An axis-aligned integer box stored as six inclusive bounds. It supports containment tests,
 * extents per axis, clamping into another box, and shifting by an IntVec3 into a new box.
 */
namespace radium
{
    public class IntAABB
    {
        /// <summary>
        /// All bounds start at zero, which is a box holding only the origin.
        /// </summary>
        public IntAABB() { }

        public IntAABB(IntVec3 min, IntVec3 max)
        {
            Set(min, max);
        }

        /// <summary>
        /// Corners are copied as given and not reordered. If any min exceeds its max, PointInside
        /// matches nothing.
        /// </summary>
        public void Set(IntVec3 min, IntVec3 max)
        {
            minX = min.x;
            maxX = max.x;

            minY = min.y;
            maxY = max.y;

            minZ = min.z;
            maxZ = max.z;
        }

        public IntVec3 Min()
        {
            return new IntVec3(minX, minY, minZ);
        }

        public IntVec3 Max()
        {
            return new IntVec3(maxX, maxY, maxZ);
        }

        /// <summary>
        /// This is the difference of the bounds, so a box whose min equals its max reports 0 yet
        /// still contains one layer of points.
        /// </summary>
        public int XRange()
        {
            return maxX - minX;
        }

        public int YRange()
        {
            return maxY - minY;
        }

        public int ZRange()
        {
            return maxZ - minZ;
        }

        public void Clamp(IntVec3 min, IntVec3 max)
        {
            // Each bound is clamped into [min, max] on its own axis: minX -5 and maxX 40 clamped
            // to 0..31 become 0 and 31.
            minX = minX < min.x ? min.x : minX > max.x ? max.x : minX;
            maxX = maxX < min.x ? min.x : maxX > max.x ? max.x : maxX;

            minY = minY < min.y ? min.y : minY > max.y ? max.y : minY;
            maxY = maxY < min.y ? min.y : maxY > max.y ? max.y : maxY;

            minZ = minZ < min.z ? min.z : minZ > max.z ? max.z : minZ;
            maxZ = maxZ < min.z ? min.z : maxZ > max.z ? max.z : maxZ;
        }

        public bool PointInside(IntVec3 p)
        {
            // The test is inclusive on every face, and the z test is the same as p.z <= maxZ.
            return (p.x >= minX && p.x <= maxX && p.y >= minY && p.y <= maxY && p.z >= minZ && !(p.z > maxZ));
        }


        /// <summary>
        /// Returns a new box and leaves the operand unchanged.
        /// </summary>
        public static IntAABB operator -(IntAABB a, IntVec3 b)
        {
            return new IntAABB()
            {
                minX = a.minX - b.x,
                maxX = a.maxX - b.x,
                minY = a.minY - b.y,
                maxY = a.maxY - b.y,
                minZ = a.minZ - b.z,
                maxZ = a.maxZ - b.z
            };
        }

        public static IntAABB operator +(IntAABB a, IntVec3 b)
        {
            return new IntAABB()
            {
                minX = a.minX + b.x,
                maxX = a.maxX + b.x,
                minY = a.minY + b.y,
                maxY = a.maxY + b.y,
                minZ = a.minZ + b.z,
                maxZ = a.maxZ + b.z
            };
        }

        /// <summary>
        /// Formats the box as min(x, y, z) max(x, y, z).
        /// </summary>
        public static implicit operator string(IntAABB input)
        {
            return "min(" + input.minX + ", " + input.minY + ", " + input.minZ + ") max(" + input.maxX + ", " + input.maxY + ", " + input.maxZ + ")";
        }

        public int minX;
        public int maxX;
        public int minY;
        public int maxY;
        public int minZ;
        public int maxZ;
    }
}
