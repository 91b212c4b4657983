// Stand-in for Unity's serialization of scene objects: which fields Unity serializes, blank placeholders for unset fields, and Instantiate's deep copy.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using System.Runtime.Serialization;
using UnityEngine.UI;

namespace UnityEngine
{
    internal static class SerializedFields
    {
        private static readonly Assembly s_Engine = typeof(Object).Assembly;

        internal static bool IsEngineType(Type type)
        {
            return type.Assembly == s_Engine;
        }

        // The fields Unity serializes: public or [SerializeField], instance, writable, not [NonSerialized], of a serializable type.
        internal static IEnumerable<FieldInfo> Of(Type type)
        {
            List<FieldInfo> fields = new List<FieldInfo>();
            for (Type t = type; t != null && t != typeof(object) && t != typeof(MonoBehaviour) && t != typeof(Behaviour) && t != typeof(Component) && t != typeof(Object); t = t.BaseType)
            {
                foreach (FieldInfo field in t.GetFields(BindingFlags.DeclaredOnly | BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic))
                {
                    if (field.IsInitOnly || field.IsLiteral || field.IsNotSerialized)
                    {
                        continue;
                    }
                    if (!field.IsPublic && !field.IsDefined(typeof(SerializeField), true))
                    {
                        continue;
                    }
                    if (IsSerializable(field.FieldType))
                    {
                        fields.Add(field);
                    }
                }
            }
            return fields;
        }

        internal static bool IsSerializable(Type type)
        {
            if (type.IsArray)
            {
                return type.GetArrayRank() == 1 && IsSerializableElement(type.GetElementType());
            }
            if (IsList(type))
            {
                return IsSerializableElement(type.GetGenericArguments()[0]);
            }
            return IsSerializableElement(type);
        }

        private static bool IsSerializableElement(Type type)
        {
            if (type.IsPrimitive)
            {
                return type != typeof(IntPtr) && type != typeof(UIntPtr);
            }
            if (type.IsEnum || type == typeof(string) || typeof(Object).IsAssignableFrom(type))
            {
                return true;
            }
            if (type.IsArray || IsList(type) || type.IsInterface || type.IsPointer || typeof(Delegate).IsAssignableFrom(type))
            {
                return false;
            }
            if (IsFramework(type))
            {
                return false;
            }
            return type.IsSerializable || (type.IsValueType && IsEngineType(type));
        }

        internal static bool IsPlainClass(Type type)
        {
            return type.IsClass && !typeof(Object).IsAssignableFrom(type) && !type.IsArray && !IsList(type) && type != typeof(string);
        }

        internal static bool IsList(Type type)
        {
            return type.IsGenericType && type.GetGenericTypeDefinition() == typeof(List<>);
        }

        private static bool IsFramework(Type type)
        {
            string assembly = type.Assembly.GetName().Name;
            return type.Assembly == typeof(object).Assembly || assembly == "System" || assembly.StartsWith("System.") || assembly.StartsWith("Newtonsoft.");
        }

        internal static object New(Type type)
        {
            if (type.IsValueType || type.GetConstructor(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic, null, Type.EmptyTypes, null) != null)
            {
                return Activator.CreateInstance(type, true);
            }
            return FormatterServices.GetUninitializedObject(type);
        }
    }

    // Gives a newly added component's unset serialized fields the blank values a scene would hold.
    internal static class FieldFiller
    {
        private const int MaxDepth = 6;

        internal static void Fill(Component component)
        {
            Fill(component, component.GetType(), component.gameObject, "", 0);
        }

        private static void Fill(object target, Type type, GameObject owner, string prefix, int depth)
        {
            foreach (FieldInfo field in SerializedFields.Of(type))
            {
                if (field.GetValue(target) != null)
                {
                    continue;
                }
                object value = Blank(field.FieldType, owner, prefix + field.Name, depth);
                if (value != null)
                {
                    field.SetValue(target, value);
                }
            }
        }

        private static object Blank(Type type, GameObject owner, string name, int depth)
        {
            if (type.IsValueType)
            {
                return null;
            }
            if (type == typeof(string))
            {
                return "";
            }
            if (type.IsArray)
            {
                return Array.CreateInstance(type.GetElementType(), 0);
            }
            if (SerializedFields.IsList(type))
            {
                return Activator.CreateInstance(type);
            }
            // A GameObject field left null gets a new child of the owner here, while in Unity it
            // stays null.
            if (type == typeof(GameObject))
            {
                return Child(owner, name);
            }
            if (typeof(Object).IsAssignableFrom(type))
            {
                return SerializedFields.IsEngineType(type) ? Placeholder(type, owner, name) : null;
            }
            if (SerializedFields.IsPlainClass(type) && !type.IsAbstract && depth < MaxDepth
                && type.GetConstructor(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic, null, Type.EmptyTypes, null) != null)
            {
                object instance = Activator.CreateInstance(type, true);
                Fill(instance, type, owner, name + ".", depth + 1);
                return instance;
            }
            return null;
        }

        /// <summary>
        /// An unset engine-typed reference gets a placeholder here: a new child carrying the
        /// component (an Image for an abstract Graphic) or a new named asset, while in Unity it
        /// stays null.
        /// </summary>
        private static Object Placeholder(Type type, GameObject owner, string name)
        {
            if (typeof(Transform).IsAssignableFrom(type))
            {
                return Child(owner, name).transform;
            }
            if (typeof(Component).IsAssignableFrom(type))
            {
                if (type.IsAbstract)
                {
                    if (!typeof(Graphic).IsAssignableFrom(type))
                    {
                        return null;
                    }
                    type = typeof(Image);
                }
                if (type == typeof(Component) || type == typeof(Behaviour) || type == typeof(MonoBehaviour))
                {
                    return null;
                }
                return Child(owner, name).AddComponent(type);
            }
            if (type.IsAbstract)
            {
                return null;
            }
            Object asset = (Object)Activator.CreateInstance(type, true);
            asset.name = name;
            return asset;
        }

        private static GameObject Child(GameObject owner, string name)
        {
            GameObject child = new GameObject(name);
            child.transform.SetParent(owner.transform, false);
            return child;
        }
    }

    // Instantiate: copies an object with its children and components, remapping references inside the copy.
    internal static class Cloner
    {
        private const int MaxDepth = 10;

        internal static Object Instantiate(Object original, Transform parent, bool hasParent, bool worldSpace)
        {
            if (original == null)
            {
                throw new ArgumentException("The Object you want to instantiate is null.");
            }
            GameObject sourceObject = original as GameObject;
            Component sourceComponent = original as Component;
            if (sourceComponent != null)
            {
                sourceObject = sourceComponent.gameObject;
            }
            if (sourceObject == null)
            {
                Object copy = (Object)SerializedFields.New(original.GetType());
                CopyFields(original, copy, original.GetType(), new Dictionary<Object, Object>(), 0);
                copy.name = original.name + "(Clone)";
                return copy;
            }

            Dictionary<Object, Object> map = new Dictionary<Object, Object>();
            List<KeyValuePair<Component, Component>> pairs = new List<KeyValuePair<Component, Component>>();
            GameObject clone = CloneObject(sourceObject, null, map, pairs);
            clone.name = sourceObject.name + "(Clone)";
            foreach (KeyValuePair<Component, Component> pair in pairs)
            {
                CopyFields(pair.Key, pair.Value, pair.Key.GetType(), map, 0);
                Behaviour from = pair.Key as Behaviour;
                if (from != null)
                {
                    ((Behaviour)pair.Value).m_Enabled = from.m_Enabled;
                }
            }

            Transform cloneTransform = clone.transform;
            Transform sourceTransform = sourceObject.transform;
            if (hasParent && parent != null)
            {
                if (worldSpace)
                {
                    cloneTransform.position = sourceTransform.position;
                    cloneTransform.rotation = sourceTransform.rotation;
                    cloneTransform.SetParent(parent, true);
                }
                else
                {
                    cloneTransform.SetParent(parent, false);
                }
            }
            else
            {
                cloneTransform.position = sourceTransform.position;
                cloneTransform.rotation = sourceTransform.rotation;
            }
            clone.m_ActiveSelf = sourceObject.m_ActiveSelf;
            Host.Refresh(clone);
            return sourceComponent != null ? (Object)map[sourceComponent] : clone;
        }

        // Objects and components first (inactive, so nothing wakes); their fields once every counterpart exists.
        private static GameObject CloneObject(GameObject source, Transform parent, Dictionary<Object, Object> map, List<KeyValuePair<Component, Component>> pairs)
        {
            GameObject clone = new GameObject(source.name);
            clone.m_ActiveSelf = parent != null && source.m_ActiveSelf;
            map[source] = clone;
            RectTransform cloneTransform = (RectTransform)clone.transform;
            cloneTransform.CopyFrom((RectTransform)source.transform);
            map[source.transform] = cloneTransform;
            if (parent != null)
            {
                cloneTransform.m_Parent = parent;
                parent.m_Children.Add(cloneTransform);
            }
            foreach (Component component in source.m_Components.ToArray())
            {
                if (component is Transform)
                {
                    continue;
                }
                Component copy = Host.CreateComponent(clone, component.GetType());
                map[component] = copy;
                pairs.Add(new KeyValuePair<Component, Component>(component, copy));
            }
            foreach (Transform child in source.transform.m_Children.ToArray())
            {
                CloneObject(child.gameObject, cloneTransform, map, pairs);
            }
            return clone;
        }

        private static void CopyFields(object from, object to, Type type, Dictionary<Object, Object> map, int depth)
        {
            foreach (FieldInfo field in SerializedFields.Of(type))
            {
                field.SetValue(to, CopyValue(field.GetValue(from), map, depth));
            }
        }

        private static object CopyValue(object value, Dictionary<Object, Object> map, int depth)
        {
            if (value == null)
            {
                return null;
            }
            Object reference = value as Object;
            if (!ReferenceEquals(reference, null))
            {
                Object counterpart;
                return map.TryGetValue(reference, out counterpart) ? counterpart : reference;
            }
            Type type = value.GetType();
            if (type.IsPrimitive || type.IsEnum || type == typeof(string) || SerializedFields.IsEngineType(type) && type.IsValueType)
            {
                return value;
            }
            if (depth >= MaxDepth)
            {
                return null;
            }
            Array array = value as Array;
            if (array != null)
            {
                Array copy = Array.CreateInstance(type.GetElementType(), array.Length);
                for (int i = 0; i < array.Length; i++)
                {
                    copy.SetValue(CopyValue(array.GetValue(i), map, depth + 1), i);
                }
                return copy;
            }
            if (SerializedFields.IsList(type))
            {
                IList list = (IList)Activator.CreateInstance(type);
                foreach (object item in (IList)value)
                {
                    list.Add(CopyValue(item, map, depth + 1));
                }
                return list;
            }
            object instance = SerializedFields.New(type);
            CopyFields(value, instance, type, map, depth + 1);
            return instance;
        }
    }
}
