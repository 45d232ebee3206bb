/*
 * One shared confirm or notice dialog: Awake registers the instance and hides it, and the static
 * Spawn methods fill in the texts, wire the button listeners and animate it in. Either button runs
 * its callback, plays a sound, strips both buttons' listeners and animates out. The dialog
 * deactivates when that animation completes, which frees it for the next spawn.
 */
using System;
using TMPro;
using UnityEngine;
using UnityEngine.Events;
using UnityEngine.UI;
using DG.Tweening;

public class BGenericConfirmOverlay : BBaseOverlay
{
  [SerializeField]
  private TextMeshProUGUI header;
  [SerializeField]
  private TextMeshProUGUI body;
  [SerializeField]
  private Button confirm;
  [SerializeField]
  private Button cancel;

  public static BGenericConfirmOverlay Instance { get; private set; }

  public static bool SpawnConfirm(string _header, string _body, Action _onConfirm = null, Action _onCancel = null)
  {
    // Returns false while a dialog is still shown or animating out, since it deactivates only when
    // the out tween completes.
    if (Instance.gameObject.activeSelf)
      return false;
    Instance.gameObject.SetActive(true);

    Instance.animateInScale();

    Instance.header.text = _header;
    Instance.body.text = _body;
    var confirmCalled = false;
    Instance.confirm.onClick.AddListener(() =>
    {
      if (confirmCalled)
        return;
      else
        confirmCalled = true;

      if (_onConfirm != null)
      {
        _onConfirm();
      }

      PlayUISfx(CFUISfx.ButtonForward);
      cleanUpRefs();
    });
    var cancelCalled = false;
    Instance.cancel.gameObject.SetActive(true);
    Instance.cancel.onClick.AddListener(() =>
    {
      if (cancelCalled)
        return;
      else
        cancelCalled = true;

      if (_onCancel != null)
        _onCancel();

      PlayUISfx(CFUISfx.ButtonBackward);
      cleanUpRefs();
    });
    return true;
  }

  public static bool SpawnNoticeOverlay(string _header, string _body, Action _onConfirm = null)
  {
    var isOverlayBeingShown = SpawnConfirm(_header, _body, _onConfirm, null);
    if (isOverlayBeingShown)
      Instance.cancel.gameObject.SetActive(false);

    return isOverlayBeingShown;
  }

  public static bool SpawnConfirm(string _header, string _body, string _confirmText, Action _onConfirm = null, Action _onCancel = null)
  {
    var isOverlayBeingShown = SpawnConfirm(_header, _body, _onConfirm, _onCancel);
    if (isOverlayBeingShown)
    {
      // Only a legacy UI Text child is updated; if none is found, the label is left as it was.
      var t = Instance.confirm.GetComponentInChildren<Text>();
      if (t != null)
        t.text = _confirmText;
    }
    return isOverlayBeingShown;
  }

  private static void cleanUpRefs()
  {
    Instance.animateOutScale().OnComplete(disableInstance);
    Instance.confirm.onClick.RemoveAllListeners();
    Instance.cancel.onClick.RemoveAllListeners();
  }

  private static void disableInstance()
  {
    Instance.gameObject.SetActive(false);
  }

  protected override void Awake()
  {
    Instance = this;
    base.Awake();

    // Hidden right after registration so the dialog starts closed; Instance stays set while the
    // object is inactive.
    gameObject.SetActive(false);
  }

  protected override void onEscape()
  {
    cancel.onClick.Invoke();
  }
}
