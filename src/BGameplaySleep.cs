/*
 * Freezes gameplay by setting Time.timeScale to 0, then sets it back to 1 after a wait in real
 * seconds or a count of frames. Instance creates the object on first use if none exists, and Awake
 * registers the scene copy. Only one sleep runs at a time, and a request made during a sleep is
 * dropped.
 */
using System.Collections;
using UnityEngine;

public class BGameplaySleep : MonoBehaviour
{
    private Coroutine sleepRoutine;

    private static BGameplaySleep instance;

    public static BGameplaySleep Instance
    {
        get
        {
            if (instance == null)
            {
                instance = SingletonScriptGenerator.Create<BGameplaySleep>();
            }

            return instance;
        }
    }

    private void Awake()
    {
        instance = this;
    }

    private void OnDestroy()
    {
        instance = null;
    }

    /// <summary>
    /// Ignored while a sleep is running, so it does not add to or restart the current one.
    /// </summary>
    public void Sleep(float _seconds)
    {
        if (sleepRoutine == null)
        {
            sleepRoutine = StartCoroutine(waitForSleep(_seconds));
        }
    }

    public void SleepFrames(uint _frames)
    {
        if (sleepRoutine == null)
        {
            sleepRoutine = StartCoroutine(waitForSleepFrames(_frames));
        }
    }

    private IEnumerator waitForSleep(float _seconds)
    {
        Time.timeScale = 0;
        // Uses the realtime wait because a scaled wait would never finish while timeScale is 0.
        yield return new WaitForSecondsRealtime(_seconds);
        // Always restores 1, not the scale in use before the sleep.
        Time.timeScale = 1;

        sleepRoutine = null;
    }

    private IEnumerator waitForSleepFrames(uint _frames)
    {
        Time.timeScale = 0;
        // With zero frames the loop is skipped, and timeScale goes to 0 and back to 1 in the same
        // call.
        while (_frames > 0)
        {
            yield return null;
            _frames--;
        }
        Time.timeScale = 1;

        sleepRoutine = null;
    }
}
