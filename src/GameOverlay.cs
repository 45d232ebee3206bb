/*
 * Shows and hides an overlay panel. On show, the panel slides down from above, and the menu and
 * clip back slide in from the left with a settling wobble. The background shade also darkens and
 * the scene sprites scale up slightly. On hide, the panel slides back up, the shade fades out and
 * is deactivated, and the sprites return to their normal scale. setInitialPositions puts the
 * panel, menu and clip back in their off-screen starting places.
 */
using DG.Tweening;
using TMPro;
using UnityEngine;
using UnityEngine.UI;

public class GameOverlay : MonoBehaviour
{
    private static readonly Ease easeIn = Ease.InQuad;
    private static readonly Ease easeOut = Ease.OutCubic;
    private static readonly Ease rotateEase = Ease.InOutQuad;

    /// <summary>
    /// Hidden panel position, 1400 units above its shown position at zero.
    /// </summary>
    private static readonly Vector2 offScreenPosition = new Vector2(0, 1400);
    /// <summary>
    /// Resting offsets of the menu and clip back. Off screen, each is shifted 1000 left, so the
    /// menu starts at (-1058, 504).
    /// </summary>
    private static readonly Vector2 menuOffset = new Vector2(-58, 504);
    private static readonly Vector2 clipBackOffset = new Vector2(-57, 509);

    private const float transitionTime = .4f;
    private const float transitionMenuTime = .6f;
    private const float offScreenMenuX = -1000;

    [SerializeField]
    private RectTransform clipBack;
    [SerializeField]
    private RectTransform menu;
    [SerializeField]
    private Image backgroundShade;
    [SerializeField]
    private GameObject sprites;
    [SerializeField]
    private GameObject spritesBackground;

    protected void setInitialPositions()
    {
        GetComponent<RectTransform>().anchoredPosition = offScreenPosition;

        menu.anchoredPosition = new Vector2(offScreenMenuX, 0) + menuOffset;
        clipBack.anchoredPosition = new Vector2(offScreenMenuX, 0) + clipBackOffset;
    }

    public void SetActive(bool _active)
    {
        if (_active)
        {
            GetComponent<RectTransform>().DOAnchorPos(Vector2.zero, transitionTime).SetEase(easeOut);

            // The menu and clip back are reset off screen on every show, so they always slide in
            // from the left.
            menu.anchoredPosition = new Vector2(offScreenMenuX, 0) + menuOffset;
            menu.DOAnchorPos(menuOffset, transitionMenuTime).SetEase(easeOut);

            clipBack.anchoredPosition = new Vector2(offScreenMenuX, 0) + clipBackOffset;
            clipBack.DOAnchorPos(clipBackOffset, transitionMenuTime).SetEase(easeOut);

            // The wobble runs during the 0.6 second slide-in.
            MenuMoveRotation(new[] { menu, clipBack });

            // A fade-out still running would turn the shade off when it ends.
            backgroundShade.DOKill(false);
            backgroundShade.gameObject.SetActive(true);
            // The shade goes from 0.1 to 0.5 alpha.
            backgroundShade.color = new Color(0, 0, 0, .1f);
            backgroundShade.DOColor(new Color(0, 0, 0, .5f), transitionTime);

            sprites.transform.DOScale(Vector3.one * 1.05f, transitionTime);
            // The background shrinks to 0.97 of TitleManager's end scale while the sprites grow to
            // 1.05.
            spritesBackground.transform.DOScale(TitleManager.EndSpritesBackgroundScale * .97f, transitionTime);
        }
        else
        {
            // Only the panel is tweened up here. The menu and clip back keep their positions.
            GetComponent<RectTransform>().DOAnchorPos(offScreenPosition, transitionTime).SetEase(easeIn);
            // Fades to clear and then deactivates the shade so it stops drawing.
            backgroundShade.DOColor(new Color(0, 0, 0, 0), transitionTime).SetEase(Ease.Linear).OnComplete(() => backgroundShade.gameObject.SetActive(false));

            sprites.transform.DOScale(Vector3.one, transitionTime);
            spritesBackground.transform.DOScale(TitleManager.EndSpritesBackgroundScale, transitionTime);
        }
    }

    /// <summary>
    /// Each rotation step starts when the one before it ends: to -10, 3, -1, 0.5 and then 0 degrees
    /// on z. That takes 0.2 + 0.4 + 0.2 + 0.15 + 0.15 = 1.1 seconds per transform.
    /// </summary>
    private void MenuMoveRotation(params RectTransform[] rectTransforms)
    {
        foreach (var rectTransform in rectTransforms)
        {
            rectTransform.DORotate(new Vector3(0, 0, -10), .2f).SetEase(rotateEase).OnComplete(() =>
            {
                rectTransform.DORotate(new Vector3(0, 0, 3), transitionTime).SetEase(rotateEase).OnComplete(() =>
                {
                    rectTransform.DORotate(new Vector3(0, 0, -1), .2f).SetEase(rotateEase).OnComplete(() =>
                    {
                        rectTransform.DORotate(new Vector3(0, 0, .5f), .15f).SetEase(rotateEase).OnComplete(() =>
                        {
                            rectTransform.DORotate(new Vector3(0, 0, 0), .15f).SetEase(rotateEase);
                        });
                    });
                });
            });
        }
    }
}
