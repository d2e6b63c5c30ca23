using UnityEngine;
using Xunit;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

namespace Mivarel.Tests
{
    /// <summary>Builds scene objects in code, as a Unity scene would hold them, on a clean engine.</summary>
    public static class TestScene
    {
        /// <summary>A new object holding T, its fields set (as the Inspector would) before it wakes.</summary>
        public static T Make<T>(string name, System.Action<T> setup = null, Transform parent = null) where T : Component
        {
            var go = new GameObject(name);
            go.SetActive(false);
            if (parent != null)
                go.transform.SetParent(parent);
            T component = go.AddComponent<T>();
            setup?.Invoke(component);
            go.SetActive(true);
            return component;
        }

        public static GameObject Child(Transform parent, string name)
        {
            var go = new GameObject(name);
            go.transform.SetParent(parent);
            return go;
        }

        /// <summary>A child object of parent holding a new T.</summary>
        public static T Part<T>(GameObject parent, string name) where T : Component => Child(parent.transform, name).AddComponent<T>();
        public static T Part<T>(Component parent, string name) where T : Component => Part<T>(parent.gameObject, name);
    }
}
