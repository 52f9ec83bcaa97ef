/*
 * Creates a new GameObject carrying one component of type T and returns that component, optionally
 * named and parented. The overloads without a name use the type's name.
 */
using UnityEngine;

public static class UnityExtensions
{
    public static T CreateSimple<T>() where T : Component
    {
        return CreateSimple<T>(typeof(T).Name, null);
    }

    public static T CreateSimple<T>(Transform parent) where T : Component
    {
        var component = CreateSimple<T>();
        // Setting transform.parent directly keeps the object's world position, as in the named
        // overload.
        component.transform.parent = parent;
        return component;
    }

    public static T CreateSimple<T>(string name, Transform parent = null) where T : Component
    {
        var _gameobject = new GameObject(name, typeof(T));
        if (null != parent)
        {
            _gameobject.transform.parent = parent;
        }
        return _gameobject.GetComponent<T>();
    }
}
