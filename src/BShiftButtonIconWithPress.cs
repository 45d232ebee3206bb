/*
 * Swaps between two icon objects, showing the pressed icon on ShiftIconDown and the unpressed one
 * on ShiftIconUp.
 */
using UnityEngine;

public class BShiftButtonIconWithPress : MonoBehaviour
{
  [SerializeField]
  private GameObject unpressedIcon;
  [SerializeField]
  private GameObject pressedIcon;

  public void ShiftIconDown()
  {
    unpressedIcon.SetActive(false);
    pressedIcon.SetActive(true);
  }

  public void ShiftIconUp()
  {
    unpressedIcon.SetActive(true);
    pressedIcon.SetActive(false);
  }
}
