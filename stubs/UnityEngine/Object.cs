// Stand-in for UnityEngine.Object: a destroyed object compares equal to null, as in Unity.
using System;

namespace UnityEngine
{
    public class Object
    {
        internal bool destroyed;
        private string objectName = string.Empty;

        public virtual string name
        {
            get { return objectName; }
            set { objectName = value; }
        }

        public static bool operator ==(Object a, Object b)
        {
            bool aNull = IsNull(a);
            bool bNull = IsNull(b);
            if (aNull || bNull)
                return aNull && bNull;
            return ReferenceEquals(a, b);
        }

        public static bool operator !=(Object a, Object b)
        {
            return !(a == b);
        }

        private static bool IsNull(Object o)
        {
            return ReferenceEquals(o, null) || o.destroyed;
        }

        public static void Destroy(Object obj)
        {
            Engine.Destroy(obj, false);
        }

        public static void DestroyImmediate(Object obj)
        {
            Engine.Destroy(obj, true);
        }

        public static void DontDestroyOnLoad(Object obj)
        {
            GameObject go = obj as GameObject ?? (obj as Component)?.gameObject;
            if (go != null)
                go.transform.root.gameObject.dontDestroyOnLoad = true;
        }

        public static Object FindObjectOfType(Type type)
        {
            Object[] found = FindObjectsOfType(type);
            return found.Length > 0 ? found[0] : null;
        }

        /// <summary>Every component of that type on an active object.</summary>
        public static Object[] FindObjectsOfType(Type type)
        {
            // Only components are gathered, so asking for typeof(GameObject) gives an empty array
            // here, unlike Unity, which returns the active GameObjects.
            System.Collections.Generic.List<Object> found = new System.Collections.Generic.List<Object>();
            foreach (GameObject go in Engine.Objects.ToArray())
            {
                if (!go.activeInHierarchy)
                    continue;
                foreach (Component c in go.components)
                {
                    if (!c.destroyed && type.IsInstanceOfType(c))
                        found.Add(c);
                }
            }
            return found.ToArray();
        }

        /// <summary>
        /// Copies a GameObject with its components and children; a null original throws, as in Unity.
        /// </summary>
        public static Object Instantiate(Object original)
        {
            // Only a GameObject can be copied here, and any other object, such as a component,
            // throws with the message about null, where Unity copies the component's GameObject
            // and returns the copied component.
            GameObject go = original as GameObject;
            if (go == null)
                throw new ArgumentException("The Object you want to instantiate is null.");
            return go.Clone(null);
        }
    }
}
