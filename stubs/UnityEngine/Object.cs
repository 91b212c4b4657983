// Stand-in for Unity's UnityEngine.Object: names, fake-null after Destroy, Instantiate, Destroy, DontDestroyOnLoad, FindObjectsOfType.
using System;
using System.Collections.Generic;
using System.Linq;

namespace UnityEngine
{
    public class Object
    {
        private static int s_NextId;

        private readonly int m_InstanceId = ++s_NextId;
        private string m_Name = "";

        // Set once the object is destroyed; from then on it compares equal to null.
        internal bool m_Destroyed;

        // Set while its destruction is under way (OnDisable/OnDestroy being sent).
        internal bool m_Dying;

        public string name
        {
            // Unity throws a MissingReferenceException when the name of a destroyed object is
            // read; this stub still returns it.
            get { return GetName(); }
            set { SetName(value); }
        }

        internal virtual string GetName()
        {
            return m_Name;
        }

        internal virtual void SetName(string value)
        {
            m_Name = value;
        }

        internal bool IsAlive
        {
            get { return !m_Destroyed; }
        }

        public override string ToString()
        {
            return name + " (" + GetType().FullName + ")";
        }

        public override int GetHashCode()
        {
            return m_InstanceId;
        }

        public override bool Equals(object other)
        {
            if (other != null && !(other is Object))
            {
                return false;
            }
            return CompareBaseObjects(this, other as Object);
        }

        private static bool CompareBaseObjects(Object lhs, Object rhs)
        {
            bool lhsNull = ReferenceEquals(lhs, null);
            bool rhsNull = ReferenceEquals(rhs, null);
            if (lhsNull && rhsNull)
            {
                return true;
            }
            if (rhsNull)
            {
                return !lhs.IsAlive;
            }
            if (lhsNull)
            {
                return !rhs.IsAlive;
            }
            return ReferenceEquals(lhs, rhs);
        }

        public static bool operator ==(Object x, Object y)
        {
            return CompareBaseObjects(x, y);
        }

        public static bool operator !=(Object x, Object y)
        {
            return !CompareBaseObjects(x, y);
        }

        public static implicit operator bool(Object exists)
        {
            return !CompareBaseObjects(exists, null);
        }

        public static Object Instantiate(Object original, Transform parent)
        {
            return Cloner.Instantiate(original, parent, true, false);
        }

        public static Object Instantiate(Object original, Transform parent, bool instantiateInWorldSpace)
        {
            return Cloner.Instantiate(original, parent, true, instantiateInWorldSpace);
        }

        public static T Instantiate<T>(T original, Transform parent) where T : Object
        {
            return (T)Instantiate((Object)original, parent);
        }

        public static T Instantiate<T>(T original, Transform parent, bool worldPositionStays) where T : Object
        {
            return (T)Instantiate((Object)original, parent, worldPositionStays);
        }

        // Deferred to the end of the frame, as in Unity.
        public static void Destroy(Object obj)
        {
            if (obj == null)
            {
                return;
            }
            Host.ScheduleDestroy(obj);
        }

        public static void DontDestroyOnLoad(Object target)
        {
            GameObject go = target as GameObject;
            Component component = target as Component;
            if (component != null)
            {
                go = component.gameObject;
            }
            if (go == null)
            {
                return;
            }
            // Unity keeps only root objects, or components on them, and warns for any other; this
            // stub keeps the root of whatever object it is given.
            go.transform.Root.gameObject.m_DontDestroyOnLoad = true;
        }

        public static T[] FindObjectsOfType<T>() where T : Object
        {
            List<T> found = new List<T>();
            if (typeof(GameObject).IsAssignableFrom(typeof(T)) || typeof(T) == typeof(Object))
            {
                found.AddRange(Host.s_Objects.Where(g => g.IsAlive && g.activeInHierarchy).OfType<T>());
            }
            if (typeof(T) != typeof(GameObject))
            {
                found.AddRange(Host.s_Components.Where(c => c.IsAlive && c.gameObject.activeInHierarchy).OfType<T>());
            }
            return found.ToArray();
        }
    }
}
