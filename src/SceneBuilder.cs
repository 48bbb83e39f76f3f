using System;
using System.Collections;
using System.Reflection;
using UnityEngine;

/// <summary>
/// Builds what the scene and the prefabs would hold. Fill gives each unset serialized field of a new
/// component what the editor would have put there: a blank child object named after the field for
/// references (and its own fields filled in turn), empty arrays, lists and strings, and new plain data.
/// References between real objects are set by hand.
/// </summary>
public static class SceneBuilder
{
    /// <summary>A new object under the parent with the component, its fields filled.</summary>
    public static T Create<T>(string name, Transform parent) where T : Component
    {
        GameObject go = new GameObject(name);
        go.transform.SetParent(parent, false);
        T component = go.AddComponent<T>();
        Fill(component);
        return component;
    }

    public static void Fill(Component component)
    {
        Fill(component, 0);
    }

    static void Fill(Component component, int depth)
    {
        for (Type type = component.GetType(); type != typeof(MonoBehaviour) && type != null && type.Assembly != typeof(Component).Assembly; type = type.BaseType)
        {
            foreach (FieldInfo field in type.GetFields(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly))
            {
                if (!IsSerialized(field) || field.GetValue(component) != null)
                    continue;
                object value = MakeValue(field, component, depth);
                if (value != null)
                    field.SetValue(component, value);
            }
        }
    }

    static bool IsSerialized(FieldInfo field)
    {
        if (field.IsInitOnly || field.IsDefined(typeof(NonSerializedAttribute)) || typeof(Delegate).IsAssignableFrom(field.FieldType))
            return false;
        return field.IsPublic || field.GetCustomAttribute<SerializeField>() != null;
    }

    static object MakeValue(FieldInfo field, Component owner, int depth)
    {
        Type type = field.FieldType;
        if (type == typeof(string))
            return "";
        if (type.IsArray)
            return Array.CreateInstance(type.GetElementType(), 0);
        if (typeof(IList).IsAssignableFrom(type) && type.IsGenericType)
            return Activator.CreateInstance(type);
        // A reference hidden from the editor is set at run time, not in the scene.
        if (field.GetCustomAttribute<HideInInspector>() != null)
            return null;
        if (type == typeof(GameObject))
            return Child(owner, field.Name).gameObject;
        if (type == typeof(Transform))
            return Child(owner, field.Name);
        if (typeof(Component).IsAssignableFrom(type))
            return MakeComponent(type, field.Name, owner, depth);
        if (type.IsClass && type.GetCustomAttribute<SerializableAttribute>() != null && !typeof(UnityEngine.Object).IsAssignableFrom(type)
            && type.GetConstructor(Type.EmptyTypes) != null)
            return Activator.CreateInstance(type);
        return null;
    }

    static Component MakeComponent(Type type, string name, Component owner, int depth)
    {
        if (type == typeof(Collider))
            type = typeof(BoxCollider);
        else if (type == typeof(Renderer))
            type = typeof(MeshRenderer);
        else if (type == typeof(tk2dBaseSprite))
            type = typeof(tk2dSprite);
        if (type.IsAbstract || type.IsInterface)
            return null;

        bool gameType = type.Assembly != typeof(Component).Assembly;
        if (gameType)
        {
            // Managers and the owner's own kind are set by hand, not made again as parts.
            if (IsManager(type) || depth > 4)
                return null;
            for (Transform t = owner.transform; t != null; t = t.parent)
            {
                if (t.GetComponent(type) != null)
                    return null;
            }
        }

        // A button takes the touches on its own object: its collider and UI item are there.
        if (owner is ButtonBase && (type == typeof(BoxCollider) || type == typeof(tk2dUIItem)))
            return owner.GetComponent(type) ?? owner.gameObject.AddComponent(type);

        Component component = Child(owner, name).gameObject.AddComponent(type);
        if (gameType)
            Fill(component, depth + 1);
        return component;
    }

    static bool IsManager(Type type)
    {
        for (Type t = type; t != null; t = t.BaseType)
        {
            if (t.IsGenericType && (t.GetGenericTypeDefinition() == typeof(ManagerBase<>) || t.GetGenericTypeDefinition() == typeof(MonoSingleton<>)))
                return true;
        }
        return false;
    }

    static Transform Child(Component owner, string name)
    {
        GameObject go = new GameObject(name);
        go.transform.SetParent(owner.transform, false);
        return go.transform;
    }
}
