using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.Events;

public class TouchInputManager : MonoBehaviour
{
    public static TouchInputManager Instance;

    [SerializeField]
    private Camera worldCamera;

    public Vector2 TouchPosition;

    public event UnityAction<Vector2> OnTouchStart;

    public event UnityAction<Vector2> OnTouchEnd;

    private Coroutine touchCoolDownRoutine;

    private static List<float> touchTimeStamps = new List<float>();

    private void Awake()
    {
        // Only one instance is expected; a later Awake overwrites this reference.
        Instance = this;
        // Empty handlers keep both events non-null, so the null checks in Update always pass.
        OnTouchStart += v => { };
        OnTouchEnd += v => { };
    }

    private void OnDestroy()
    {
        Instance = null;
        touchTimeStamps.Clear();
    }

    private void Update()
    {
        if (worldCamera == null) return;
        bool anyTouch = false;

        foreach (Touch touch in Input.touches)
        {
            if (touch.phase == TouchPhase.Began && OnTouchStart != null)
            {
                OnTouchStart(worldCamera.ScreenToWorldPoint(touch.position));

                touchTimeStamps.Add(Time.time);
                // A new tap cancels the pending clear, so a run of quick taps keeps building one
                // timestamp list.
                if (touchCoolDownRoutine != null) Utilities.SafeStopCoroutine(this, ref touchCoolDownRoutine);

                anyTouch = true;
            }
            else if (touch.phase == TouchPhase.Ended && OnTouchEnd != null)
            {
                OnTouchEnd(worldCamera.ScreenToWorldPoint(touch.position));

                // Every release schedules a clear half a second later, in place of any pending one;
                // the next tap cancels it.
                Utilities.SafeStopCoroutine(this, ref touchCoolDownRoutine);
                touchCoolDownRoutine = StartCoroutine(waitForTouchCooldown());
                anyTouch = true;
            }

            // Set for every touch in every phase, so with several fingers the last touch in the
            // list wins.
            TouchPosition = worldCamera.ScreenToWorldPoint(touch.position);
        }
    }

    /// <summary>
    /// Taps per second over the current burst: the gaps' count divided by the summed gaps between
    /// timestamps. Taps at 0, 0.2 and 0.4 give 2 / 0.4 = 5. Fewer than two taps, or taps all in one
    /// frame, return 0.
    /// </summary>
    public static float TouchesPerSecond()
    {
        int count = touchTimeStamps.Count;
        if (count > 1)
        {
            float sum = 0;
            for (int i = 1; i < count; i++)
            {
                sum += touchTimeStamps[i] - touchTimeStamps[i - 1];
            }
            // Two taps in the same frame share a timestamp, giving a gap of 0; if all gaps are 0
            // there is no rate to measure, as with fewer than two taps.
            return sum > 0 ? (count - 1) / sum : 0;
        }
        return 0;
    }

    /// <summary>
    /// Runs half a second after a release with no tap in between, ending the burst.
    /// </summary>
    private IEnumerator waitForTouchCooldown()
    {
        yield return new WaitForSeconds(.5f);
        touchTimeStamps.Clear();

        touchCoolDownRoutine = null;
    }
}
