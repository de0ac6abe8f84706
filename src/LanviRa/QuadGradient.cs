/*
 * Groups four public Color fields named for the corners of a quad; the struct has no logic of its
 * own.
 */
using UnityEngine;

namespace LanviRa
{
    public struct QuadGradient
    {
        public Color TopLeft;
        public Color TopRight;
        public Color BottomLeft;
        public Color BottomRight;
    }
}
