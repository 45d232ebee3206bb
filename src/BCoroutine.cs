/*
 * Singleton host, created on first access, that runs delayed actions as coroutines; the realtime
 * variant ignores time scale and the other uses scaled time. Destroying the host clears the static
 * reference, so the next access creates a fresh one.
 */
using System;
using System.Collections;
using UnityEngine;

public class BCoroutine : MonoBehaviour
{
    private static BCoroutine instance;
    public static BCoroutine Instance
    {
        get
        {
            if (instance == null)
                instance = SingletonScriptGenerator.Create<BCoroutine>();
            return instance;
        }
    }

    private void OnDestroy()
    {
        instance = null;
    }

    public static void WaitAndPerformRealtime(Action _action, float _delay)
    {
        // The coroutines belong to the singleton host, so destroying it cancels every pending
        // action.
        Instance.StartCoroutine(waitAndPerformRealtime(_action, _delay));
    }

    private static IEnumerator waitAndPerformRealtime(Action _action, float _delay)
    {
        // A negative delay waits a single frame instead of doing a timed wait.
        if (_delay < 0)
            yield return null;
        else
            yield return new WaitForSecondsRealtime(_delay);
        _action();
    }

    public static void WaitAndPerform(Action _action, float _delay)
    {
        Instance.StartCoroutine(waitAndPerform(_action, _delay));
    }

    private static IEnumerator waitAndPerform(Action _action, float _delay)
    {
        if (_delay < 0)
            yield return null;
        else
            yield return new WaitForSeconds(_delay);
        _action();
    }
}
