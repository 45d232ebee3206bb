/*
 * Asks Unity for a 60 frames-per-second target when Start runs.
 */
using UnityEngine;

public class BAppInit : MonoBehaviour
{
  private void Start()
  {
    Application.targetFrameRate = 60;
  }
}
