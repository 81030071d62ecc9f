// Part of the Unity engine stand-in: Object.Instantiate. Clones a GameObject hierarchy with its components,
// copies the serialized fields (public or [SerializeField], not [NonSerialized]); serializable classes,
// arrays and lists are deep-copied and references into the cloned hierarchy point at the clones.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Reflection;

namespace UnityEngine.StandIn
{
    internal static class Cloner
    {
        static readonly object skip = new object();

        internal static Object Instantiate(Object original, Transform parent, bool worldPositionStays)
        {
            Component component = original as Component;
            GameObject source = component != null ? component.gameObject : original as GameObject;
            Dictionary<object, object> map = new Dictionary<object, object>(ReferenceEqualityComparer.Instance);
            if (source == null)
            {
                Object copy = (Object)Activator.CreateInstance(original.GetType(), true);
                CopyFields(original, copy, map);
                copy.name = original.name + "(Clone)";
                return copy;
            }
            List<KeyValuePair<Component, Component>> pairs = new List<KeyValuePair<Component, Component>>();
            GameObject clone = CloneTree(source, map, pairs);
            foreach (KeyValuePair<Component, Component> pair in pairs)
            {
                CopyFields(pair.Key, pair.Value, map);
            }
            clone.name = source.name + "(Clone)";
            if (parent != null)
            {
                clone.transform.SetParent(parent, false);
                if (worldPositionStays)
                {
                    clone.transform.position = source.transform.position;
                    clone.transform.rotation = source.transform.rotation;
                }
            }
            World.Propagate(clone, true);
            return component != null ? (Object)map[component] : clone;
        }

        static GameObject CloneTree(GameObject source, Dictionary<object, object> map, List<KeyValuePair<Component, Component>> pairs)
        {
            GameObject clone = new GameObject(source.name, false, source.transform is RectTransform);
            clone.activeSelfValue = source.activeSelfValue;
            clone.tagValue = source.tagValue;
            clone.layerValue = source.layerValue;
            map[source] = clone;
            foreach (Component c in source.components)
            {
                Component copy = c is Transform ? clone.transform : (Component)Activator.CreateInstance(c.GetType(), true);
                if (!(c is Transform))
                {
                    copy.go = clone;
                    clone.components.Add(copy);
                    World.components.Add(copy);
                }
                map[c] = copy;
                pairs.Add(new KeyValuePair<Component, Component>(c, copy));
            }
            foreach (Transform child in source.transform.children)
            {
                GameObject childClone = CloneTree(child.gameObject, map, pairs);
                World.roots.Remove(childClone);
                childClone.transform.parentValue = clone.transform;
                clone.transform.children.Add(childClone.transform);
            }
            return clone;
        }

        internal static bool Serialized(FieldInfo f)
        {
            return !f.IsStatic && !f.IsInitOnly && !f.IsDefined(typeof(NonSerializedAttribute), false) && !typeof(Delegate).IsAssignableFrom(f.FieldType)
                && (f.IsPublic || f.IsDefined(typeof(SerializeField), false));
        }

        internal static bool OwnSerializable(Type t)
        {
            return t.IsDefined(typeof(SerializableAttribute), false) && t.Assembly != typeof(object).Assembly;
        }

        static void CopyFields(object source, object copy, Dictionary<object, object> map)
        {
            for (Type t = source.GetType(); t != null && t != typeof(Object) && t != typeof(object); t = t.BaseType)
            {
                foreach (FieldInfo f in t.GetFields(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly))
                {
                    if (!Serialized(f))
                    {
                        continue;
                    }
                    object value = CopyValue(f.GetValue(source), map);
                    if (value != skip)
                    {
                        f.SetValue(copy, value);
                    }
                }
            }
        }

        static object CopyValue(object value, Dictionary<object, object> map)
        {
            if (value == null)
            {
                return null;
            }
            Type t = value.GetType();
            object mapped;
            if (value is Object)
            {
                return map.TryGetValue(value, out mapped) ? mapped : value;
            }
            if (t.IsValueType || value is string)
            {
                return value;
            }
            if (t.IsArray)
            {
                Array array = (Array)value;
                Array copy = Array.CreateInstance(t.GetElementType(), array.Length);
                for (int i = 0; i < array.Length; i++)
                {
                    copy.SetValue(CopyValue(array.GetValue(i), map), i);
                }
                return copy;
            }
            if (t.IsGenericType && t.GetGenericTypeDefinition() == typeof(List<>))
            {
                IList copy = (IList)Activator.CreateInstance(t);
                foreach (object item in (IList)value)
                {
                    copy.Add(CopyValue(item, map));
                }
                return copy;
            }
            if (OwnSerializable(t))
            {
                object copy = Activator.CreateInstance(t, true);
                CopyFields(value, copy, map);
                return copy;
            }
            return skip;
        }
    }
}
