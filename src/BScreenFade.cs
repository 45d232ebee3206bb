/*
 * Full-screen fade driven by one instance, which the static calls create from a prefab when it is
 * missing. They then run fadeHelper, which blocks input, tweens the image alpha in unscaled time,
 * optionally fades a loading text, and calls the end action partway through. finishFade then waits
 * out the rest of the fade and snaps the tween to its end. FadeToScene fades to black and loads
 * the scene at the end.
 */
using System;
using System.Collections;
using TMPro;
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.SceneManagement;
using DG.Tweening;

public class BScreenFade : MonoBehaviour
{
    [SerializeField]
    private Image sp;

    [SerializeField]
    private TextMeshProUGUI loadingText;

    public static BScreenFade Instance { get; private set; }

    private void Awake()
    {
        Instance = this;
    }

    private void OnDestroy()
    {
        Instance = null;
    }

    private static BScreenFade createInstance()
    {
        var go = Instantiate(Resources.Load("Prefabs/UI/FadeCanvas") as GameObject);
        return go.GetComponentInChildren<BScreenFade>();
    }

    public static void FadeToScene(string _scene, bool _showText, float _fadeTime)
    {
        BAudioManager.Instance.StopMusic(.9f, AudioType.Music);
        BAudioManager.Instance.StopMusic(.9f, AudioType.Sfx);
        // Leaving the title scene always takes 1.5 seconds, whatever fade time was passed in.
        if (SceneManager.GetActiveScene().name == "Title")
            _fadeTime = 1.5f;
        StartFadeToBlack(_fadeTime, _showText, () =>
        {
            SceneManager.LoadScene(_scene);

        }, 1f);
    }

    public static Coroutine StartFadeToBlack(float _time, bool _showText, Action _onEnd = null, float _percentCall = 1f)
    {
        if (Instance == null)
        {
            Instance = createInstance();
        }
        else
        {
            var curTween = Instance.GetComponent<DOTweenAnimation>();
            // Completes any running tween, the image's fade too, and stops earlier fades so two
            // coroutines never drive the alpha together.
            curTween.DOKill(true);
            Instance.sp.DOKill(true);
            Instance.StopAllCoroutines();
        }

        return Instance.StartCoroutine(Instance.fadeHelper(0, 1, 0, _time, _onEnd, _percentCall, _showText));
    }

    public static Coroutine StartFadeToClear(float _time, bool _showText, Action _onEnd = null, float _percentCall = 1f)
    {
        if (Instance == null)
        {
            Instance = createInstance();
        }
        // Wrapping the callback turns raycastTarget off at the end, so the cleared image stops
        // blocking clicks.
        Action tempEndAction = () =>
        {
            Instance.sp.raycastTarget = false;
            if (_onEnd != null)
                _onEnd();
        };
        // Unlike the fade to black, this does not stop earlier coroutines, and the fade starts
        // after a 0.5s delay.
        return Instance.StartCoroutine(Instance.fadeHelper(1, 0, .5f, _time, tempEndAction, _percentCall, _showText));
    }

    public static void StopAllFades()
    {
        if (Instance != null)
        {
            // Only coroutines stop; an image tween already running continues to its end alpha, and
            // pending end actions never run.
            Instance.StopAllCoroutines();
        }
    }

    IEnumerator textFadeHelper(float _from, float _to)
    {
        if (loadingText == null)
            yield break;
        // Completing the zero-length tween at once sets the alpha to _from and runs OnComplete,
        // which starts the 0.2s fade to _to that the wait below covers.
        loadingText.DOFade(_from, 0).SetUpdate(true).OnComplete(() =>
          {
              loadingText.DOFade(_to, .2f).SetUpdate(true);
          }).Kill(true);
        yield return new WaitForSecondsRealtime(.2f);
    }

    IEnumerator fadeHelper(float _from, float _to, float _delay, float _time, Action _onEnd, float _percentCall, bool _showText)
    {
        if (!_showText && loadingText != null)
        {
            loadingText.DOFade(0, 0).SetUpdate(true).Kill(true);
        }

        _percentCall = Mathf.Clamp01(_percentCall);
        sp.raycastTarget = true;
        Color c = sp.color;
        c.a = _from;
        sp.color = c;
        yield return new WaitForSecondsRealtime(_delay);
        // When clearing, the text fades out before the image starts to fade.
        if (Mathf.Approximately(0, _to) && _showText)
            yield return StartCoroutine(textFadeHelper(1, 0));
        var currentTween = sp.DOFade(_to, _time).SetUpdate(true).SetEase(Ease.Linear);
        // Example: _time 2 and _percentCall 0.5 call _onEnd after 1s (plus 0.2s when text fades
        // in), and finishFade then waits the other 1s.
        yield return new WaitForSecondsRealtime(_time * _percentCall);
        if (Mathf.Approximately(1, _to) && _showText)
            yield return StartCoroutine(textFadeHelper(0, 1));
        if (_onEnd != null)
            _onEnd();
        yield return StartCoroutine(finishFade(currentTween, _time, _percentCall));
    }

    IEnumerator finishFade(Tweener _currentTween, float _time, float _percentCall)
    {
        // At a full percent no time remains, so the tween is completed at once; Kill(true) snaps
        // the alpha to its target.
        if (!Mathf.Approximately(1, _percentCall))
            yield return new WaitForSecondsRealtime(_time * (1f - _percentCall));
        _currentTween.Kill(true);
    }
}
