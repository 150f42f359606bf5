// Stand-in for the Unity engine's Instantiate: deep-copies a GameObject with its children and
// components; serialized fields (public or [SerializeField], of serializable types) are copied,
// and references that point inside the original point into the copy.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;

namespace UnityEngine
{
    static class Clone
    {
        static readonly Dictionary<Type, FieldInfo[]> fieldCache = new Dictionary<Type, FieldInfo[]>();

        /// <summary>The fields Unity serializes: public or [SerializeField], not static, readonly or [NonSerialized].</summary>
        internal static FieldInfo[] SerializedFields(Type type)
        {
            if (fieldCache.TryGetValue(type, out var cached)) return cached;
            var list = new List<FieldInfo>();
            for (var t = type; t != null && t != typeof(Object) && t != typeof(object); t = t.BaseType)
                foreach (var f in t.GetFields(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly))
                    if ((f.IsPublic || f.IsDefined(typeof(SerializeField))) && !f.IsInitOnly && !f.IsDefined(typeof(NonSerializedAttribute)) && Serializable(f.FieldType))
                        list.Add(f);
            return fieldCache[type] = list.ToArray();
        }

        internal static Type ElementType(Type t)
            => t.IsArray ? t.GetElementType() : t.IsGenericType && t.GetGenericTypeDefinition() == typeof(List<>) ? t.GetGenericArguments()[0] : null;

        /// <summary>An array, or a List, of the element type holding the items.</summary>
        internal static object Collection(Type type, Type element, object[] items)
        {
            var array = Array.CreateInstance(element, items.Length);
            Array.Copy(items, array, items.Length);
            return type.IsArray ? array : Activator.CreateInstance(type, array);
        }

        static bool Serializable(Type t)
        {
            var element = ElementType(t);
            if (element != null) return ElementType(element) == null && Serializable(element);
            return t.IsPrimitive || t.IsEnum || t == typeof(string) || typeof(Object).IsAssignableFrom(t)
                || t.IsDefined(typeof(SerializableAttribute), false) && !typeof(Delegate).IsAssignableFrom(t) && !t.IsGenericTypeDefinition;
        }

        internal static Object Copy(Object original, Transform parent, bool worldPositionStays)
        {
            if (original is Texture2D tex)
                return new Texture2D(tex.width, tex.height) { pixels = (Color[])tex.pixels.Clone(), filterMode = tex.filterMode, name = tex.name + "(Clone)" };
            var go = original as GameObject ?? (original as Component)?.gameObject;
            // Only a Texture2D, a GameObject or a Component can be copied here, and any other
            // object throws. Unity's Instantiate also clones other objects, such as materials or
            // ScriptableObjects.
            if (go == null) throw new NotSupportedException("Instantiate of " + original.GetType().Name);
            var map = new Dictionary<object, object>();
            var copy = CopyTree(go, map);
            copy.name = go.name + "(Clone)";
            foreach (var pair in map.ToArray())
                if (pair.Key is Component from && !(from is Transform))
                    CopyFields(from, pair.Value, map);
            copy.inScene = true;
            EngineLoop.roots.Add(copy);
            if (parent != null)
            {
                copy.SetActive(false);
                copy.transform.SetParent(parent, worldPositionStays);
                copy.SetActive(go.activeSelf);
            }
            else if (copy.activeInHierarchy) copy.Activate();
            return (Object)map[original];
        }

        static GameObject CopyTree(GameObject go, Dictionary<object, object> map)
        {
            var copy = new GameObject(go.name, false);
            copy.SetActive(go.activeSelf);
            map[go] = copy;
            var from = (RectTransform)go.transform;
            var to = (RectTransform)copy.transform;
            to.m_LocalPosition = from.m_LocalPosition;
            to.m_LocalScale = from.m_LocalScale;
            to.m_LocalEulerAngles = from.m_LocalEulerAngles;
            to.m_SizeDelta = from.m_SizeDelta;
            map[from] = to;
            foreach (var c in go.components.Skip(1))
            {
                var type = c.GetType();
                var made = (Component)(type.GetConstructor(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic, Type.EmptyTypes) != null
                    ? Activator.CreateInstance(type, true)
                    : System.Runtime.CompilerServices.RuntimeHelpers.GetUninitializedObject(type));
                made.gameObject = copy;
                copy.components.Add(made);
                map[c] = made;
            }
            foreach (var child in go.transform.children)
            {
                var childCopy = CopyTree(child.gameObject, map);
                childCopy.transform.SetParent(to, false);
            }
            return copy;
        }

        static void CopyFields(object from, object to, Dictionary<object, object> map)
        {
            foreach (var f in SerializedFields(from.GetType()))
                f.SetValue(to, CopyValue(f.GetValue(from), f.FieldType, map));
        }

        static object CopyValue(object value, Type type, Dictionary<object, object> map)
        {
            // A null field stays null, and a struct comes back unchanged, so an object reference
            // held inside a serializable struct still points into the original. Unity instead
            // gives a null field of a serializable class a new instance in the copy, and it also
            // remaps references held inside structs.
            if (value == null || type.IsPrimitive || type.IsEnum || value is string || type.IsValueType) return value;
            if (value is Object o) return map.TryGetValue(o, out var inside) ? inside : o;
            var element = ElementType(type);
            if (element != null)
            {
                return Collection(type, element, ((IEnumerable)value).Cast<object>().Select(v => CopyValue(v, element, map)).ToArray());
            }
            var made = Activator.CreateInstance(value.GetType(), true);
            CopyFields(value, made, map);
            return made;
        }
    }
}
