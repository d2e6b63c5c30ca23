// Stand-in for the Unity engine (UnityEngine.Transform): only what the Mivarel scripts call.
// Local position, rotation and scale are stored; world values go through the parent chain.
using System.Collections;
using System.Collections.Generic;

namespace UnityEngine
{
    /// <summary>
    /// Each transform stores only its local position, rotation and scale, a parent link and a child
    /// list, and every world value (position, rotation, lossyScale, the three directions) is worked
    /// out on each read by walking the parent chain through TransformPoint, while world setters
    /// convert back into local space with InverseTransformPoint. SetParent captures the world
    /// values before relinking so they can be restored. It refuses a parent that lies below this
    /// transform. It then passes the earlier activity to Runtime.ActiveChanged so scripts can react
    /// to the move.
    /// </summary>
    public enum Space { World, Self }

    public class Transform : Component, IEnumerable
    {
        internal Transform parentTransform;
        internal readonly List<Transform> children = new List<Transform>();
        Vector3 localPos;
        Quaternion localRot = Quaternion.identity;
        Vector3 localScl = Vector3.one;

        internal Transform() { }

        public Vector3 localPosition { get => localPos; set => localPos = value; }
        public Quaternion localRotation { get => localRot; set => localRot = value; }
        public Vector3 localScale { get => localScl; set => localScl = value; }
        public Vector3 localEulerAngles { get => localRot.eulerAngles; set => localRot = Quaternion.Euler(value); }

        public Vector3 position
        {
            get => parentTransform is null ? localPos : parentTransform.TransformPoint(localPos);
            set => localPos = parentTransform is null ? value : parentTransform.InverseTransformPoint(value);
        }

        public Quaternion rotation
        {
            get => parentTransform is null ? localRot : parentTransform.rotation * localRot;
            set => localRot = parentTransform is null ? value : Quaternion.Inverse(parentTransform.rotation) * value;
        }

        public Vector3 eulerAngles { get => rotation.eulerAngles; set => rotation = Quaternion.Euler(value); }
        public Vector3 lossyScale => parentTransform is null ? localScl : Vector3.Scale(parentTransform.lossyScale, localScl);

        public Vector3 forward { get => rotation * Vector3.forward; set => rotation = Quaternion.LookRotation(value); }
        public Vector3 right => rotation * Vector3.right;
        public Vector3 up => rotation * Vector3.up;

        public Transform parent { get => parentTransform; set => SetParent(value, true); }
        public int childCount => children.Count;
        public Transform GetChild(int index) => children[index];
        public IEnumerator GetEnumerator() => children.ToArray().GetEnumerator();

        /// <summary>The child of that name (also inactive); "a/b" goes down a path.</summary>
        public Transform Find(string name)
        {
            Transform current = this;
            foreach (string part in name.Split('/'))
            {
                Transform next = null;
                foreach (Transform child in current.children)
                    if (child.name == part) { next = child; break; }
                if (next is null) return null;
                current = next;
            }
            return current;
        }

        public void SetParent(Transform p) => SetParent(p, true);

        /// <summary>With <paramref name="worldPositionStays"/> the world position, rotation and scale are kept; else the local ones.</summary>
        public void SetParent(Transform p, bool worldPositionStays)
        {
            if (ReferenceEquals(p, parentTransform)) return;
            for (Transform t = p; !(t is null); t = t.parentTransform)
                if (ReferenceEquals(t, this)) { Debug.LogError("SetParent: a transform cannot be its own ancestor."); return; }
            bool wasActive = gameObject.activeInHierarchy;
            Vector3 worldPos = position, worldScale = lossyScale;
            Quaternion worldRot = rotation;
            parentTransform?.children.Remove(this);
            parentTransform = p;
            p?.children.Add(this);
            if (worldPositionStays)
            {
                position = worldPos;
                rotation = worldRot;
                localScl = p is null ? worldScale : Divide(worldScale, p.lossyScale);
            }
            Runtime.ActiveChanged(gameObject, wasActive);
        }

        static Vector3 Divide(Vector3 a, Vector3 b) => new Vector3(b.x == 0 ? 0 : a.x / b.x, b.y == 0 ? 0 : a.y / b.y, b.z == 0 ? 0 : a.z / b.z);

        /// <summary>From this transform's local space to world space.</summary>
        public Vector3 TransformPoint(Vector3 p)
        {
            Vector3 inParent = localPos + localRot * Vector3.Scale(localScl, p);
            return parentTransform is null ? inParent : parentTransform.TransformPoint(inParent);
        }

        public Vector3 InverseTransformPoint(Vector3 p)
        {
            Vector3 inParent = parentTransform is null ? p : parentTransform.InverseTransformPoint(p);
            return Divide(Quaternion.Inverse(localRot) * (inParent - localPos), localScl);
        }

        public void LookAt(Vector3 worldPosition) => LookAt(worldPosition, Vector3.up);
        public void LookAt(Vector3 worldPosition, Vector3 worldUp)
        {
            Vector3 direction = worldPosition - position;
            if (direction.sqrMagnitude > 1e-12f) rotation = Quaternion.LookRotation(direction, worldUp);
        }
        public void LookAt(Transform target) => LookAt(target.position, Vector3.up);

        public void Rotate(Vector3 eulers, Space relativeTo = Space.Self)
        {
            Quaternion q = Quaternion.Euler(eulers);
            if (relativeTo == Space.Self) localRot = localRot * q;
            else rotation = q * rotation;
        }
        public void Rotate(float xAngle, float yAngle, float zAngle, Space relativeTo = Space.Self) => Rotate(new Vector3(xAngle, yAngle, zAngle), relativeTo);
    }
}
