// Object.Instantiate: a copy of the object and its components, as Unity copies what it serializes: each
// component is made anew (its initializers run), then its public and [SerializeField] fields are copied,
// with references into the copied hierarchy pointed at the copies. The copy then wakes in the scene.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Reflection;
using System.Runtime.CompilerServices;

namespace UnityEngine
{
    internal static class Cloner
    {
        const int MaxDepth = 10;
        static readonly Dictionary<Type, FieldInfo[]> s_fields = new Dictionary<Type, FieldInfo[]>();

        internal static Object Clone(Object original, Transform parent, bool worldPositionStays, (Vector3, Quaternion)? placement)
        {
            if (!original) throw new ArgumentException("The Object you want to instantiate is null.");
            Dictionary<Object, Object> map = new Dictionary<Object, Object>(ReferenceEqualityComparer.Instance);
            if (!(original is GameObject) && !(original is Component))
            {
                Object copy = (Object)Activator.CreateInstance(original.GetType(), true);
                CopyFields(original, copy, map);
                copy.name = original.name + "(Clone)";
                return copy;
            }

            // Built as an asset (out of the scene, asleep) until its fields are set.
            GameObject src = original as GameObject ?? ((Component)original).gameObject;
            GameObject root = CopyHierarchy(src, null, map);
            root.name = src.name + "(Clone)";
            Transform rt = root.transform;
            if (parent == null || worldPositionStays)
            {
                rt.localPosition = src.transform.position;
                rt.localRotation = src.transform.rotation;
            }
            if (parent != null) rt.SetParent(parent, worldPositionStays);
            if (placement != null)
            {
                rt.position = placement.Value.Item1;
                rt.rotation = placement.Value.Item2;
            }
            foreach (KeyValuePair<Object, Object> pair in map)
                if (pair.Key is Component && !(pair.Key is Transform)) CopyFields(pair.Key, pair.Value, map);

            if (!EngineLoop.s_buildingAsset)
            {
                foreach (Object o in map.Values) if (o is GameObject go) go.m_isAsset = false;
                if (rt.parent == null) EngineLoop.AddRoot(root);
                EngineLoop.ActiveStateChanged(root, false);
            }
            return map[original];
        }

        static GameObject CopyHierarchy(GameObject src, Transform parent, Dictionary<Object, Object> map)
        {
            GameObject go = new GameObject(src.name, true) { layer = src.layer, tag = src.tag };
            go.m_activeSelf = src.m_activeSelf;
            map[src] = go;
            map[src.transform] = go.transform;
            go.transform.localPosition = src.transform.localPosition;
            go.transform.localRotation = src.transform.localRotation;
            go.transform.localScale = src.transform.localScale;
            if (parent != null) go.transform.SetParent(parent, false);
            foreach (Component c in src.m_components.ToArray())
            {
                if (c is Transform || c.m_destroyed) continue;
                Component copy = go.AddComponent(c.GetType());
                if (c is Behaviour b) ((Behaviour)copy).enabled = b.enabled;
                map[c] = copy;
            }
            foreach (Transform child in src.transform.m_children.ToArray()) CopyHierarchy(child.gameObject, go.transform, map);
            return go;
        }

        static void CopyFields(object from, object to, Dictionary<Object, Object> map, int depth = 0)
        {
            foreach (FieldInfo f in SerializedFields(from.GetType()))
                f.SetValue(to, CopyValue(f.GetValue(from), map, depth));
        }

        static object CopyValue(object value, Dictionary<Object, Object> map, int depth)
        {
            switch (value)
            {
                // A null array, list or plain serializable object stays null in this copy, whereas
                // Unity's serializer gives the copy an empty array or list or a new default
                // instance.
                case null:
                    return null;
                case Object o:
                    return map.TryGetValue(o, out Object copy) ? copy : o;
                case string _:
                case ValueType _:
                    return value;
                case Array a:
                    Array arr = Array.CreateInstance(a.GetType().GetElementType(), a.Length);
                    for (int i = 0; i < a.Length; i++) arr.SetValue(CopyValue(a.GetValue(i), map, depth), i);
                    return arr;
                case IList list:
                    IList l = (IList)Activator.CreateInstance(list.GetType());
                    foreach (object item in list) l.Add(CopyValue(item, map, depth));
                    return l;
                default:
                    if (depth >= MaxDepth) return null;
                    Type t = value.GetType();
                    object plain = t.GetConstructor(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic, null, Type.EmptyTypes, null) != null
                        ? Activator.CreateInstance(t, true) : RuntimeHelpers.GetUninitializedObject(t);
                    CopyFields(value, plain, map, depth + 1);
                    return plain;
            }
        }

        /// <summary>The fields Unity would serialize: public or [SerializeField], not static, readonly or
        /// [NonSerialized], of a serializable type; inherited ones too, but none of the engine's base classes.</summary>
        internal static FieldInfo[] SerializedFields(Type type)
        {
            if (s_fields.TryGetValue(type, out FieldInfo[] found)) return found;
            List<FieldInfo> list = new List<FieldInfo>();
            for (Type t = type; t != null && t != typeof(object) && t != typeof(ValueType) && t != typeof(Object) && t != typeof(Component)
                && t != typeof(Behaviour) && t != typeof(MonoBehaviour) && t != typeof(ScriptableObject); t = t.BaseType)
            {
                foreach (FieldInfo f in t.GetFields(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly))
                {
                    if (f.IsInitOnly || f.IsDefined(typeof(NonSerializedAttribute)) || !(f.IsPublic || f.IsDefined(typeof(SerializeField)))) continue;
                    if (IsSerializable(f.FieldType)) list.Add(f);
                }
            }
            return s_fields[type] = list.ToArray();
        }

        static bool IsSerializable(Type t)
        {
            if (t.IsPrimitive || t.IsEnum || t == typeof(string) || typeof(Object).IsAssignableFrom(t)) return true;
            if (t.IsArray) return t.GetArrayRank() == 1 && IsElement(t.GetElementType());
            if (t.IsGenericType && t.GetGenericTypeDefinition() == typeof(List<>)) return IsElement(t.GetGenericArguments()[0]);
            if (t.Assembly == typeof(object).Assembly || t.IsAbstract || t.IsInterface || typeof(Delegate).IsAssignableFrom(t)) return false;
            // Any struct passes here, while Unity serializes a user-defined struct only when it is
            // marked [Serializable]: such a field is copied by this stub but left at its default
            // by Unity.
            return t.IsValueType || t.IsDefined(typeof(SerializableAttribute), false);
        }

        static bool IsElement(Type t) =>
            !t.IsArray && !(t.IsGenericType && t.GetGenericTypeDefinition() == typeof(List<>)) && IsSerializable(t);
    }
}
