/*
 * Sets GameManager's Paused flag when Unity reports the application paused, if a manager exists
 * and isn't paused yet.
 */
using UnityEngine;

public class BAppEventListener : MonoBehaviour
{
  private void OnApplicationPause(bool _lostFocus)
  {
    if (_lostFocus && GameManager.Instance != null && !GameManager.Instance.Paused)
    {
      GameManager.Instance.Paused = true;
    }
  }
}
