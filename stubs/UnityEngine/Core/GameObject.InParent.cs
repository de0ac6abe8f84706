// Stand-in for Unity's GameObject.GetComponentInParent(Type): the first component of that type on
// the object or its nearest active ancestor, or null.
using System;

namespace UnityEngine
{
    public partial class GameObject
    {
        public Component GetComponentInParent(Type type)
        {
            for (Transform t = transform; t != null; t = t.parent)
            {
                if (!t.gameObject.activeInHierarchy) continue;
                Component[] found = t.gameObject.GetComponents(type);
                if (found.Length > 0) return found[0];
            }
            return null;
        }
    }
}
