/*
 * Wires the pause overlay's buttons in Start: restart and resume play the back clip before
 * restarting or unpausing, and home calls GameManager.ReturnToTitle directly. Initial positions
 * are set last.
 */
using UnityEngine;
using UnityEngine.UI;
using DG.Tweening;

public class PauseOverlay : GameOverlay
{
  [SerializeField]
  private Button homeButton;
  [SerializeField]
  private Button restartButton;
  [SerializeField]
  private Button resumeButton;

  private void Start()
  {
    restartButton.onClick.AddListener(() =>
    {
      BAudioManager.Instance.CreateAndPlayAudio(GameManager.Instance.ButtonBackClip);
      GameManager.Instance.Restart();
    });
    homeButton.onClick.AddListener(GameManager.Instance.ReturnToTitle);
    resumeButton.onClick.AddListener(() =>
    {
      BAudioManager.Instance.CreateAndPlayAudio(GameManager.Instance.ButtonBackClip);
      GameManager.Instance.Paused = false;
    });
    setInitialPositions();
  }
}
