/*
 * Mute toggle for one AudioType: a scribble image shows while that type is muted. Each click plays
 * a sound, toggles the mute and refreshes the scribble.
 */
using UnityEngine;
using UnityEngine.UI;

[RequireComponent(typeof(Button))]
public class MuteButton : MonoBehaviour
{
  [SerializeField]
  private Image scribble;

  public AudioType AudioType;

  private void Start()
  {
    setScribbleEnabled();
    GetComponent<Button>().onClick.AddListener(toggleMute);
  }

  private void toggleMute()
  {
    // The back clip plays only when this click is about to mute music; every other click uses the
    // forward clip.
    if (AudioType == AudioType.Music && !BAudioManager.MusicMuted)
      BAudioManager.Instance.CreateAndPlayAudio(GameManager.Instance.ButtonBackClip);
    else
      BAudioManager.Instance.CreateAndPlayAudio(GameManager.Instance.ButtonForwardClip);
    BAudioManager.Instance.ToggleMuteSound(AudioType);
    setScribbleEnabled();
  }

  private void setScribbleEnabled()
  {
    scribble.enabled = (AudioType == AudioType.Music && BAudioManager.MusicMuted) || (AudioType == AudioType.Sfx && BAudioManager.SfxMuted);
  }
}
