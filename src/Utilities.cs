using System;
using System.Collections.Generic;
using UnityEngine;

public static class Utilities
{
    public static bool FiftyFifty
    {
        get { return UnityEngine.Random.value < .5f; }
    }

    /// <summary>
    /// Stops the coroutine if it runs and clears the reference, so it is safe to call twice.
    /// </summary>
    public static void SafeStopCoroutine(MonoBehaviour _owner, ref Coroutine _coroutine)
    {
        if (_coroutine != null)
        {
            _owner.StopCoroutine(_coroutine);
            _coroutine = null;
        }
    }

    public static T RandomEnum<T>()
    {
        Array values = Enum.GetValues(typeof(T));
        return (T)values.GetValue(UnityEngine.Random.Range(0, values.Length));
    }

    public static bool Contains<T>(T[] _array, T _item)
    {
        return IndexOf(_array, _item) >= 0;
    }

    /// <summary>
    /// -1 when the item is not in the array.
    /// </summary>
    public static int IndexOf<T>(T[] _array, T _item)
    {
        return Array.IndexOf(_array, _item);
    }

    public static int Count<T>(T[] _array, T _item)
    {
        int count = 0;
        foreach (T element in _array)
        {
            if (EqualityComparer<T>.Default.Equals(element, _item))
            {
                count++;
            }
        }
        return count;
    }

    /// <summary>
    /// Throws on an empty list.
    /// </summary>
    public static T RandomElement<T>(IList<T> _list)
    {
        return _list[UnityEngine.Random.Range(0, _list.Count)];
    }
}
