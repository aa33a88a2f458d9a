/*
 * Small helpers that create GameObjects, attach components and set them up through a callback
 * before returning them.
 */
using System;
using UnityEngine;

namespace Example
{
    /// <summary>The host's part: small helpers that build a scene's objects in code.</summary>
    public static class SceneKit
    {
        public const int IgnoreRaycast = 2, PlayerLayer = 8, HostileLayer = 9;

        public static GameObject Obj(string name, GameObject parent = null, float x = 0, float y = 0, float z = 0)
        {
            var g = new GameObject(name);
            // SetParent with false keeps local values, so x, y and z are local to the parent.
            if (parent != null) g.transform.SetParent(parent.transform, false);
            g.transform.localPosition = new Vector3(x, y, z);
            // A child takes its parent's layer, so set the parent's layer before making children.
            if (parent != null) g.layer = parent.layer;
            return g;
        }

        public static T Add<T>(GameObject g, Action<T> set = null) where T : Component
        {
            T c = g.AddComponent<T>();
            // The setter runs right after AddComponent; inside Engine.Load that is before Awake.
            set?.Invoke(c);
            return c;
        }

        public static BoxCollider Box(GameObject g, float sx, float sy, float sz, bool trigger = false) =>
            Add<BoxCollider>(g, b => { b.size = new Vector3(sx, sy, sz); b.isTrigger = trigger; });

        public static GameObject Inactive(GameObject g)
        {
            g.SetActive(false);
            return g;
        }
    }
}
