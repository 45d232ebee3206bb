using UnityEngine;

public static class SingletonScriptGenerator
{
    /// <summary>
    /// Makes a GameObject named after T that holds a T and is kept across scene loads.
    /// </summary>
    public static T Create<T>() where T : Component
    {
        GameObject go = new GameObject(typeof(T).Name);
        Object.DontDestroyOnLoad(go);
        return go.AddComponent<T>();
    }
}
