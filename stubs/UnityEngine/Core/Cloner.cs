// A stand-in for the Unity engine: Object.Instantiate clones a whole hierarchy with its components,
// copying what Unity serializes (public and [SerializeField] fields of scripts, the engine
// components' own state) and pointing references into the cloned hierarchy at the clones.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;

namespace UnityEngine
{
    internal static class Cloner
    {
        private static readonly Assembly engine = typeof(Object).Assembly;

        internal static Object Clone(Object original, Transform parent, bool worldSpace, Vector3? position, Quaternion? rotation)
        {
            if (original == null)
            {
                throw new ArgumentException("The Object you want to instantiate is null.");
            }
            GameObject source = original as GameObject;
            if (source == null && original is Component comp)
            {
                source = comp.gameObject;
            }
            if (source == null)
            {
                Object copy = original.ShallowCopy();
                copy.name = original.name + "(Clone)";
                return copy;
            }
            Dictionary<object, object> map = new Dictionary<object, object>(ReferenceEqualityComparer.Instance);
            EngineLoop.Suspend();
            GameObject root;
            try
            {
                root = CreateTree(source, map);
                foreach (KeyValuePair<object, object> pair in map.ToArray())
                {
                    if (pair.Key is Component from)
                    {
                        CopyFields(from, pair.Value, from.GetType(), map);
                        if (from is Behaviour b)
                        {
                            ((Behaviour)pair.Value).SerializedEnabled = b.SerializedEnabled;
                        }
                    }
                }
                root.name = source.name + "(Clone)";
                Transform rt = root.transform;
                Vector3 pos = position ?? source.transform.position;
                Quaternion rot = rotation ?? source.transform.rotation;
                if (parent != null)
                {
                    rt.SetParent(parent, false);
                    if (worldSpace)
                    {
                        rt.position = pos;
                        rt.rotation = rot;
                    }
                }
                else
                {
                    rt.position = pos;
                    rt.rotation = rot;
                }
            }
            finally
            {
                EngineLoop.Resume();
            }
            return (Object)map[original];
        }

        private static GameObject CreateTree(GameObject source, Dictionary<object, object> map)
        {
            GameObject copy = new GameObject(source.name);
            copy.tag = source.tag;
            copy.layer = source.layer;
            if (!source.activeSelf)
            {
                copy.SetActive(false);
            }
            map[source] = copy;
            map[source.transform] = copy.transform;
            foreach (Component c in source.components)
            {
                if (c is Transform || c.destroyed)
                {
                    continue;
                }
                map[c] = copy.AddComponent(c.GetType());
            }
            foreach (Transform child in source.transform.children)
            {
                if (child.destroyed)
                {
                    continue;
                }
                GameObject childCopy = CreateTree(child.gameObject, map);
                childCopy.transform.SetParent(copy.transform, false);
            }
            return copy;
        }

        private static void CopyFields(object from, object to, Type type, Dictionary<object, object> map)
        {
            for (Type t = type; t != null && t != typeof(Object) && t != typeof(object); t = t.BaseType)
            {
                bool engineType = t.Assembly == engine;
                foreach (FieldInfo f in t.GetFields(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly))
                {
                    if (f.IsDefined(typeof(NonSerializedAttribute), false) || f.IsInitOnly)
                    {
                        continue;
                    }
                    if (!engineType && (!(f.IsPublic || f.IsDefined(typeof(SerializeField), false)) || !Serializable(f.FieldType)))
                    {
                        continue;
                    }
                    f.SetValue(to, Convert(f.GetValue(from), map));
                }
            }
        }

        private static bool Serializable(Type t)
        {
            if (t.IsPrimitive || t.IsEnum || t == typeof(string) || typeof(Object).IsAssignableFrom(t))
            {
                return true;
            }
            if (t.IsArray)
            {
                return t.GetArrayRank() == 1 && Serializable(t.GetElementType());
            }
            if (t.IsGenericType && t.GetGenericTypeDefinition() == typeof(List<>))
            {
                return Serializable(t.GetGenericArguments()[0]);
            }
            if (t.Assembly == engine && t.IsValueType)
            {
                return true;
            }
            if (typeof(Delegate).IsAssignableFrom(t) || t.IsAbstract || t.IsInterface || t.IsGenericType)
            {
                return false;
            }
            return t.IsDefined(typeof(SerializableAttribute), false) || (t.Assembly == engine && !t.IsPrimitive);
        }

        private static object Convert(object value, Dictionary<object, object> map)
        {
            if (value == null)
            {
                return null;
            }
            if (value is Object o)
            {
                object mapped;
                return map.TryGetValue(o, out mapped) ? mapped : value;
            }
            Type t = value.GetType();
            if (t.IsPrimitive || t.IsEnum || value is string)
            {
                return value;
            }
            if (value is Array array)
            {
                Array copy = Array.CreateInstance(t.GetElementType(), array.Length);
                for (int i = 0; i < array.Length; i++)
                {
                    copy.SetValue(Convert(array.GetValue(i), map), i);
                }
                return copy;
            }
            if (value is IList list && t.IsGenericType && t.GetGenericTypeDefinition() == typeof(List<>))
            {
                IList copy = (IList)Activator.CreateInstance(t);
                foreach (object item in list)
                {
                    copy.Add(Convert(item, map));
                }
                return copy;
            }
            if (t.IsValueType || t.Assembly == engine || typeof(Delegate).IsAssignableFrom(t))
            {
                return value;
            }
            if (t.IsDefined(typeof(SerializableAttribute), false))
            {
                object copy = Activator.CreateInstance(t, true);
                CopyFields(value, copy, t, map);
                return copy;
            }
            return value;
        }
    }
}
