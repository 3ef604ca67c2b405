// Stand-in for the Unity engine (UnityEngine): objects, game objects, components and transforms.
// Lifecycle calls are made by Engine (Engine.cs); every transform is a RectTransform.
using System;
using System.Collections.Generic;
using System.Linq;

namespace UnityEngine
{
    public class Object
    {
        internal bool mDestroyed;

        public virtual string name { get; set; }

        // A destroyed object compares equal to null, as in Unity.
        public static bool operator ==(Object a, Object b)
        {
            bool aNull = ReferenceEquals(a, null) || a.mDestroyed;
            bool bNull = ReferenceEquals(b, null) || b.mDestroyed;
            if (aNull || bNull) return aNull && bNull;
            return ReferenceEquals(a, b);
        }

        public static bool operator !=(Object a, Object b) { return !(a == b); }

        internal Object ShallowCopy() { return (Object)MemberwiseClone(); }

        public static T Instantiate<T>(T original) where T : Object { return Instantiate(original, null); }

        public static T Instantiate<T>(T original, Transform parent) where T : Object
        {
            return Engine.Instantiate(original, parent);
        }

        public static void Destroy(Object obj) { Engine.Destroy(obj); }

        public static void DontDestroyOnLoad(Object target)
        {
            var go = target as GameObject ?? (target as Component)?.gameObject;
            // Whatever object is passed, its root game object is marked to be kept; Unity applies
            // DontDestroyOnLoad only to root game objects and only warns for others.
            go.transform.root.gameObject.mKept = true;
        }

        public static T FindObjectOfType<T>() where T : Object { return (T)FindObjectOfType(typeof(T)); }

        public static Object FindObjectOfType(Type type)
        {
            foreach (var go in Engine.LiveObjects())
                if (go.activeInHierarchy)
                    foreach (var c in go.mComponents)
                        if (type.IsInstanceOfType(c)) return c;
            return null;
        }
    }

    public sealed class GameObject : Object
    {
        internal List<Component> mComponents = new List<Component>();
        internal bool mActiveSelf = true;
        internal bool mLive;
        internal bool mKept;

        public GameObject(string name)
        {
            this.name = name;
            var rect = new RectTransform();
            rect.mGameObject = this;
            mComponents.Add(rect);
            Engine.Register(this);
        }

        internal GameObject(string name, bool register) { this.name = name; }

        public GameObject gameObject { get { return this; } }
        public Transform transform { get { return (Transform)mComponents[0]; } }
        public bool activeSelf { get { return mActiveSelf; } }

        public bool activeInHierarchy
        {
            get
            {
                if (!mLive || mDestroyed || !mActiveSelf) return false;
                var parent = transform.parent;
                return parent == null || parent.gameObject.activeInHierarchy;
            }
        }

        public void SetActive(bool value)
        {
            if (mActiveSelf == value) return;
            var subtree = transform.Subtree().Select(t => t.gameObject).ToList();
            var before = subtree.Select(g => g.activeInHierarchy).ToList();
            mActiveSelf = value;
            for (int i = 0; i < subtree.Count; i++)
            {
                var now = subtree[i].activeInHierarchy;
                if (now == before[i]) continue;
                foreach (var c in subtree[i].mComponents.ToList())
                    if (now) Engine.Activate(c); else Engine.Deactivate(c);
            }
        }

        public T AddComponent<T>() where T : Component { return (T)AddComponent(typeof(T)); }

        public Component AddComponent(Type type)
        {
            foreach (RequireComponent require in type.GetCustomAttributes(typeof(RequireComponent), true))
                foreach (var required in new[] { require.m_Type0, require.m_Type1 })
                    if (required != null && GetComponent(required) == null) AddComponent(required);
            var component = (Component)Activator.CreateInstance(type, nonPublic: true);
            component.mGameObject = this;
            mComponents.Add(component);
            if (activeInHierarchy) Engine.Activate(component);
            return component;
        }

        public T GetComponent<T>() { return (T)(object)GetComponent(typeof(T)); }

        public Component GetComponent(Type type)
        {
            return mComponents.FirstOrDefault(c => type.IsInstanceOfType(c) && !c.mDestroyed);
        }

        public T[] GetComponents<T>() { return mComponents.OfType<T>().ToArray(); }

        public T GetComponentInChildren<T>()
        {
            foreach (var t in transform.Subtree())
            {
                if (!t.gameObject.activeInHierarchy && t != transform) continue;
                var found = t.gameObject.GetComponent(typeof(T));
                if (found != null) return (T)(object)found;
            }
            return default(T);
        }
    }

    public class Component : Object
    {
        internal GameObject mGameObject;

        public GameObject gameObject { get { return mGameObject; } }
        public Transform transform { get { return mGameObject.transform; } }
        public override string name { get { return mGameObject.name; } set { mGameObject.name = value; } }

        public T GetComponent<T>() { return mGameObject.GetComponent<T>(); }
        public T GetComponentInChildren<T>() { return mGameObject.GetComponentInChildren<T>(); }
    }

    public class Behaviour : Component
    {
        private bool mEnabled = true;

        public bool enabled
        {
            get { return mEnabled; }
            set
            {
                if (mEnabled == value) return;
                mEnabled = value;
                if (mGameObject != null && mGameObject.activeInHierarchy)
                {
                    if (value) Engine.Activate(this); else Engine.Deactivate(this);
                }
            }
        }

        public bool isActiveAndEnabled { get { return mEnabled && !mDestroyed && mGameObject.activeInHierarchy; } }
    }

    public class Transform : Component
    {
        internal Transform mParent;
        internal List<Transform> mChildren = new List<Transform>();

        public Vector3 localPosition { get; set; }
        public Vector3 localScale { get; set; } = Vector3.one;
        public Quaternion localRotation { get; set; } = Quaternion.identity;

        public Transform parent { get { return mParent; } }

        /// <summary>
        /// Local position, rotation and scale stay as they were, so the world placement moves with
        /// the new parent; Unity's one-argument SetParent keeps the world placement and recomputes
        /// the local values.
        /// </summary>
        public void SetParent(Transform newParent)
        {
            mParent?.mChildren.Remove(this);
            mParent = newParent;
            newParent?.mChildren.Add(this);
        }

        public Transform root { get { return mParent == null ? this : mParent.root; } }

        /// <summary>
        /// Read-only in this stub, while Unity's Transform.position can also be set; only
        /// localPosition moves an object here.
        /// </summary>
        public Vector3 position
        {
            get { return mParent == null ? localPosition : mParent.position + mParent.rotation * Vector3.Scale(mParent.lossyScale, localPosition); }
        }

        public Vector3 lossyScale
        {
            get { return mParent == null ? localScale : Vector3.Scale(mParent.lossyScale, localScale); }
        }

        public Quaternion rotation
        {
            get { return mParent == null ? localRotation : mParent.rotation * localRotation; }
            set { localRotation = mParent == null ? value : Quaternion.Inverse(mParent.rotation) * value; }
        }

        internal IEnumerable<Transform> Subtree()
        {
            yield return this;
            foreach (var child in mChildren.ToList())
                foreach (var t in child.Subtree()) yield return t;
        }
    }

    // Anchors and pivots are not modelled: the anchored position is the local position.
    public sealed class RectTransform : Transform
    {
        public Vector2 sizeDelta { get; set; }

        public Vector2 anchoredPosition
        {
            get { return localPosition; }
            set { localPosition = new Vector3(value.x, value.y, localPosition.z); }
        }

        // Corners in world units (100 canvas pixels a unit): bottom-left, top-left, top-right, bottom-right.
        public void GetWorldCorners(Vector3[] corners)
        {
            var center = position / 100f;
            var half = Vector3.Scale(lossyScale, sizeDelta) / 200f;
            corners[0] = center + new Vector3(-half.x, -half.y);
            corners[1] = center + new Vector3(-half.x, half.y);
            corners[2] = center + new Vector3(half.x, half.y);
            corners[3] = center + new Vector3(half.x, -half.y);
        }
    }
}
