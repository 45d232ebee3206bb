/*
 * Base for modal overlays, giving them scale-and-fade in and out animations, a latched scene
 * change, a count-up text tween and a one-shot Escape handler. Every tween uses unscaled time, so
 * overlays animate while the game's time scale is zero. The in and out methods return their
 * tweener so callers can chain completion callbacks. Subclasses re-arm the latches through the two
 * setters and must override onEscape.
 */
using DG.Tweening;
using TMPro;
using UnityEngine;
using UnityEngine.UI;

public class BBaseOverlay : BBaseUI
{
  protected const float tweenTime = .3f;
  protected const float tweenDelayTime = .25f;

  private const float tickDistanceFromCenter = 385;

  private const float degreePerFrame = 5;

  public Image bg;
  public Transform container;

  protected bool actionPerformed;

  protected Tweener animationTween;
  protected Transform previousOverlay;

  protected bool isOffScreen;
  protected Color bgColor;
  protected Vector3 localScale;

  protected bool allowedToClick;

  private bool canCallEscape;

  protected override void Awake()
  {
    base.Awake();
    // Captures the inspector colour and scale once, so each animate-in restores them after an out
    // animation has zeroed them.
    bgColor = bg.color;
    localScale = container.transform.localScale;
    allowedToClick = true;
  }

  protected virtual void OnEnable()
  {
    canCallEscape = true;
  }

  protected virtual Tweener animateInScale()
  {
    Color finalColor = bgColor;
    Vector3 finalScale = localScale;
    // Resets to clear and zero first, so the tween always grows from nothing to the stored values.
    bg.color = Color.clear;
    bg.DOColor(finalColor, tweenTime).SetUpdate(true);
    container.localScale = Vector3.zero;
    return container.DOScale(finalScale, tweenTime).SetUpdate(true).SetEase(Ease.OutBack);
  }

  protected virtual Tweener animateOutScale()
  {
    container.DOScale(Vector3.zero, tweenTime).SetUpdate(true).SetEase(Ease.InBack);
    // The background fade starts 0.15s after the shrink and is the one returned, so its completion
    // marks the end of the whole out animation (0.15 + 0.3 = 0.45s).
    return bg.DOColor(Color.clear, tweenTime).SetUpdate(true).SetDelay(.15f).SetEase(Ease.Linear);
  }

  protected void animateOutScaleInstant()
  {
    // Kill(true) completes each new tween at once, snapping straight to the hidden state.
    container.DOScale(Vector3.zero, tweenTime).Kill(true);
    bg.DOColor(Color.clear, tweenTime).Kill(true);
  }

  public void GoToTitle()
  {
    goToScene("Title");
  }

  public void GoToGameplay()
  {
    goToScene("Gameplay");
  }

  public void GoToCredits()
  {
    goToScene("Credits");
  }

  protected void goToScene(string _scene)
  {
    // One-way latch: after the first request, further clicks are ignored until
    // setAllowedToClickTrue runs.
    if (allowedToClick)
    {
      allowedToClick = false;
      BEmptySceneGarbageCollector.GoToScene(_scene, .5f);
    }
  }

  protected void setAllowedToClickTrue()
  {
    allowedToClick = true;
  }

  protected static void tweenText(float _start, float _end, TextMeshProUGUI _t, string _baseText, System.Action _onComplete = null)
  {
    DOTween.To(() => _start, (newValue) =>
     {
       _start = newValue;
       // "n0" gives a whole number with group separators, e.g. 1234.6 shows as 1,235 under an
       // en-US culture.
       _t.text = $"{_baseText}{_start.ToString("n0")}";
     }, _end, .75f).SetUpdate(true).OnComplete(() =>
     {
       if (_onComplete != null)
         _onComplete();
     });
  }

  protected virtual void Update()
  {
    if (Input.GetKeyDown(KeyCode.Escape) && canCallEscape)
    {
      // Cleared before the call so a key press triggers onEscape at most once until OnEnable or
      // setCanCallEscapeTrue re-arms it.
      canCallEscape = false;
      onEscape();
    }
  }

  protected virtual void onEscape()
  {
    throw new System.NotImplementedException($"{name} needs to implement OnEscape()");
  }

  protected void setCanCallEscapeTrue()
  {
    canCallEscape = true;
  }
}
