// Stand-in plumbing for Object.Instantiate (not part of the engine's API): copies a game object
// hierarchy with its components. Script fields are copied as the engine serialises them (public or
// [SerializeField], of serialisable types); references into the copied hierarchy point at the copies.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Reflection;
using System.Runtime.CompilerServices;

namespace UnityEngine
{
    internal static class Cloner
    {
        private const int MaxDepth = 7;

        internal static GameObject CloneHierarchy(GameObject source, Dictionary<object, object> map)
        {
            GameObject clone = CloneGameObject(source, null, map);
            Transform s = source.transform;
            clone.transform.localPosition = s.position;
            clone.transform.localRotation = s.rotation;
            clone.transform.localScale = s.localScale;
            return clone;
        }

        private static GameObject CloneGameObject(GameObject source, Transform parent, Dictionary<object, object> map)
        {
            var clone = new GameObject(source.name, source.transform.GetType());
            map[source] = clone;
            map[source.transform] = clone.transform;
            clone.tag = source.tag;
            clone.layer = source.layer;
            clone.isStatic = source.isStatic;
            clone.hideFlags = source.hideFlags;
            if (!source.activeSelf)
            {
                clone.SetActive(false);
            }
            Transform st = source.transform;
            Transform ct = clone.transform;
            if (parent != null)
            {
                ct.SetParent(parent, false);
            }
            ct.localPosition = st.localPosition;
            ct.localRotation = st.localRotation;
            ct.localScale = st.localScale;
            foreach (Component c in source.ComponentList)
            {
                if (c is Transform || c.m_Destroyed)
                {
                    continue;
                }
                Component copy = (Component)Activator.CreateInstance(c.GetType(), true);
                copy.m_GameObject = clone;
                clone.ComponentList.Add(copy);
                map[c] = copy;
            }
            foreach (Transform child in st.Children)
            {
                if (!child.m_Destroyed)
                {
                    CloneGameObject(child.gameObject, ct, map);
                }
            }
            return clone;
        }

        /// <summary>Copies the fields of every copied component (after the whole hierarchy exists).</summary>
        internal static void CopyComponentFields(Dictionary<object, object> map)
        {
            var pairs = new List<KeyValuePair<object, object>>(map);
            foreach (var pair in pairs)
            {
                Component source = pair.Key as Component;
                if (source == null)
                {
                    continue;
                }
                if (source is Transform)
                {
                    CopyFields(source, pair.Value, typeof(Transform), map);
                    continue;
                }
                Behaviour sourceBehaviour = source as Behaviour;
                if (sourceBehaviour != null)
                {
                    ((Behaviour)pair.Value).SetEnabledSilently(sourceBehaviour.enabled);
                }
                CopyFields(source, pair.Value, typeof(Component), map);
            }
        }

        /// <summary>A copy of an asset (material, clip ...): all of its fields.</summary>
        internal static object CloneObjectFields(Object original, Dictionary<object, object> map)
        {
            Type type = original.GetType();
            object copy;
            try
            {
                copy = Activator.CreateInstance(type, true);
            }
            catch (MissingMethodException)
            {
                copy = RuntimeHelpers.GetUninitializedObject(type);
            }
            map[original] = copy;
            CopyFields(original, copy, typeof(Object), map);
            return copy;
        }

        private static bool IsEngineType(Type t)
        {
            return t.Namespace != null && t.Namespace.StartsWith("UnityEngine", StringComparison.Ordinal);
        }

        /// <summary>Copies fields declared below stopAt (Transform: those of subclasses such as RectTransform).</summary>
        private static void CopyFields(object source, object target, Type stopAt, Dictionary<object, object> map)
        {
            for (Type t = source.GetType(); t != null && t != stopAt && t != typeof(Object); t = t.BaseType)
            {
                if (t == typeof(Behaviour) || t == typeof(MonoBehaviour))
                {
                    continue;
                }
                bool engine = IsEngineType(t);
                foreach (FieldInfo f in t.GetFields(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly))
                {
                    if (f.IsInitOnly && !engine)
                    {
                        continue;
                    }
                    if (!engine && !IsSerializedField(f))
                    {
                        continue;
                    }
                    if (f.IsInitOnly && !f.FieldType.IsValueType && !(f.FieldType.IsArray) && f.GetValue(target) != null)
                    {
                        // A readonly collection made by the constructor stays the copy's own.
                        continue;
                    }
                    object value = f.GetValue(source);
                    f.SetValue(target, Remap(value, f.FieldType, map, 0, engine));
                }
            }
        }

        private static bool IsSerializedField(FieldInfo f)
        {
            if (f.IsDefined(typeof(NonSerializedAttribute), false))
            {
                return false;
            }
            if (!f.IsPublic && f.GetCustomAttribute<SerializeField>() == null)
            {
                return false;
            }
            return IsSerializableType(f.FieldType);
        }

        private static bool IsSerializableType(Type t)
        {
            if (t.IsPrimitive || t.IsEnum || t == typeof(string) || typeof(Object).IsAssignableFrom(t))
            {
                return true;
            }
            if (t.IsArray)
            {
                return t.GetArrayRank() == 1 && IsSerializableElement(t.GetElementType());
            }
            if (t.IsGenericType && t.GetGenericTypeDefinition() == typeof(List<>))
            {
                return IsSerializableElement(t.GetGenericArguments()[0]);
            }
            if (t.IsValueType)
            {
                return IsEngineType(t) || t.IsDefined(typeof(SerializableAttribute), false);
            }
            if (typeof(Delegate).IsAssignableFrom(t) || t.IsAbstract || t.IsInterface || t.IsGenericType)
            {
                return false;
            }
            // Engine values such as curves and styles are kept (shared with the original).
            return IsEngineType(t) || t.IsDefined(typeof(SerializableAttribute), false);
        }

        private static bool IsSerializableElement(Type t)
        {
            return !t.IsArray && !(t.IsGenericType && t.GetGenericTypeDefinition() == typeof(List<>)) && IsSerializableType(t);
        }

        private static object Remap(object value, Type declared, Dictionary<object, object> map, int depth, bool engine)
        {
            if (value == null)
            {
                return null;
            }
            Object obj = value as Object;
            if (obj != null)
            {
                object mapped;
                return map.TryGetValue(obj, out mapped) ? mapped : value;
            }
            Type t = value.GetType();
            // Past MaxDepth levels of nesting the original object itself is returned, so a deeply
            // nested serialisable object is shared between the original and the copy; Unity's
            // serialiser never shares such plain objects with a clone.
            if (t.IsPrimitive || t.IsEnum || value is string || depth > MaxDepth)
            {
                return value;
            }
            Array array = value as Array;
            if (array != null)
            {
                if (array.Rank != 1)
                {
                    return array.Clone();
                }
                Array copy = Array.CreateInstance(t.GetElementType(), array.Length);
                for (int i = 0; i < array.Length; i++)
                {
                    copy.SetValue(Remap(array.GetValue(i), t.GetElementType(), map, depth + 1, engine), i);
                }
                return copy;
            }
            if (t.IsGenericType && t.GetGenericTypeDefinition() == typeof(List<>))
            {
                IList list = (IList)Activator.CreateInstance(t);
                Type element = t.GetGenericArguments()[0];
                foreach (object item in (IList)value)
                {
                    list.Add(Remap(item, element, map, depth + 1, engine));
                }
                return list;
            }
            // A struct comes back as it is, so object references held in a serialisable struct
            // still point into the original hierarchy; Unity's Instantiate points them at the
            // copies, as it does for any other serialised reference.
            if (t.IsValueType)
            {
                return value;
            }
            if (engine || !t.IsDefined(typeof(SerializableAttribute), false) || typeof(Delegate).IsAssignableFrom(t))
            {
                return value;
            }
            // A [Serializable] class: a copy of its own.
            object clone;
            try
            {
                clone = Activator.CreateInstance(t, true);
            }
            catch (MissingMethodException)
            {
                clone = RuntimeHelpers.GetUninitializedObject(t);
            }
            for (Type bt = t; bt != null && bt != typeof(object); bt = bt.BaseType)
            {
                foreach (FieldInfo f in bt.GetFields(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly))
                {
                    if (f.IsInitOnly || !IsSerializedField(f))
                    {
                        continue;
                    }
                    f.SetValue(clone, Remap(f.GetValue(value), f.FieldType, map, depth + 1, false));
                }
            }
            return clone;
        }
    }
}
