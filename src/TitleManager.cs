/*
 * Runs the title screen. Awake starts the title music, wires every button and places the sprites.
 * The play button runs OpenChefSelect, which uses DOTween to move the title pieces away, bring in
 * two chef buttons with their clips, swap the music and then pop in a header. Choosing a chef is
 * guarded by selectedChef so it happens once: it pulses that button, moves everything out through
 * TransitionToStartGame, passes the choice to GameManager and starts the game two seconds later.
 * The options and credits panels open and close with their own tweens, and credits reuses the
 * background alpha cached in backingAlpha.
 */
using UnityEngine;
using UnityEngine.UI;
using TMPro;
using System.Collections;
using DG.Tweening;
using System.Collections.Generic;

public class TitleManager : MonoBehaviour {

  /// <summary>
  /// Static handle assigned in Awake; if several instances exist, the last one to wake wins.
  /// </summary>
  public static TitleManager Instance;

  [SerializeField] private Button playButton;
  [SerializeField] private AudioClip titleClip;
  [SerializeField] private AudioClip characterSelectClip;

  /// <summary>
  /// Base length in seconds for the scene move; the two chef offsets below make Lorraine arrive at
  /// 2.35s and Benedict at 2.5s, after the rest of the scene.
  /// </summary>
  private const float transitionTime = 2f;
  private const float transitionTimeLorraine = transitionTime + 0.35f;
  private const float transitionTimeBenedict = transitionTime + 0.5f;

  private static readonly Vector3 spritesStartPosition = new(845f, -281f);

  private static readonly Ease transitionEase = Ease.InOutQuad;
  /// <summary>
  /// Besides being the conveyor's x target, CloseOptionsMenu also uses this value as a vertical
  /// drop, sending the options menu to (-176, -2796).
  /// </summary>
  private const float chefSelectConveyorPosition = -2000f;
  private const float endConveyorPosition = -1649f;

  private static readonly Vector2 chefSelectStringPosition = new(-2714f, 326f);
  private static readonly Vector3 chefSelectStringRotation = new(0, 0, -1.95f);

  private static readonly Vector2 titleOffScreenPosition = new(-2700f, 596f);

  private static readonly Vector2 chefSelectTitleMenuPosition = new(500f, 0);
  private static readonly Vector2 chefSelectTitleBackClipPosition = new(-2298f, 339);

  private static readonly Vector3 chefSelectTitleMenuRotation = new(0, 0, 15);

  private static readonly Vector2 chefSelectBenedictPosition = new(481f, 186f);
  private static readonly Vector2 chefSelectLorrainePosition = new(-481f, 232f);

  private static readonly Vector2 chefSelectBenedictClipPosition = new(430f, 245f);
  private static readonly Vector2 chefSelectLorraineClipPosition = new(-460f, 281f);
  /// <summary>
  /// The front clip sits 12 units right of its back clip, e.g. Lorraine back (-460, 281) and front
  /// (-448, 281).
  /// </summary>
  private static readonly Vector2 clipFrontOffset = new(12f, 0);
  private static readonly Ease EndEase = Ease.InCubic;
  /// <summary>
  /// transitionRectsOut adds this to each rect's position at call time, so every piece leaves 3000
  /// right and 3000 down from wherever it is.
  /// </summary>
  private static readonly Vector2 chefSelectEndOffset = new(3000f, -3000f);

  private static readonly Vector3 endSpritesPosition = new(1493f, -188f);
  private static readonly Vector3 endSpritesBackgroundPosition = new(-389f, 188f);
  public static readonly Vector3 EndSpritesBackgroundScale = Vector3.one * 1.3f;

  private static readonly Vector3 endPipesPosition = new(152f, 779f);

  private static readonly Vector2 optionsMenuPosition = new(-176f, -796f);
  private const float optionsMenuScale = 1.5f;

  [SerializeField] private RectTransform title;
  [SerializeField] private RectTransform titleMenu;
  [SerializeField] private RectTransform titleBackClip;
  [SerializeField] private RectTransform stringLine;

  [SerializeField] private TextMeshProUGUI chefSelectHeader = null;

  [SerializeField] private RectTransform benedictClipBack;
  [SerializeField] private RectTransform benedictClipFront;
  [SerializeField] private RectTransform lorraineClipBack;
  [SerializeField] private RectTransform lorraineClipFront;

  [SerializeField] private Button LorraineButton;
  [SerializeField] private Button BenedictButton;

  [SerializeField] private Image backgroundShade;

  [SerializeField] private Button optionsButton;
  [SerializeField] private Button creditsButton;
  [SerializeField] private Button resetTutorialButton;

  [SerializeField] private RectTransform optionsMenu;
  [SerializeField] private RectTransform creditsMenu;
  [SerializeField] private Button exitOptionsButton;
  [SerializeField] private Button exitCreditssButton;

  [SerializeField] private Image optionsShade;

  [SerializeField] private GameObject sprites;
  [SerializeField] private GameObject spritesBackground;

  [SerializeField] private GameObject conveyorBelt;
  [SerializeField] private GameObject pipes;

  /// <summary>
  /// Set once a chef is chosen. It blocks a second selection, and it skips the character-select
  /// music if the choice lands within OpenChefSelect's first 0.5s.
  /// </summary>
  private bool selectedChef = false;
  /// <summary>
  /// -1 means not yet captured; the first OpenCreditsMenu stores the credits background's starting
  /// alpha so later fades return to that value instead of 1.
  /// </summary>
  private float backingAlpha = -1;

  private void Awake() {

    Instance = this;

    BAudioManager.Instance.PlayMusic(titleClip);

    // OpenChefSelect removes this listener, so the chef-select transition can only start once.
    playButton.onClick.AddListener(() => StartCoroutine(OpenChefSelect()));

    LorraineButton.onClick.AddListener(() => { StartCoroutine(selectChef(ChefName.Lorraine)); });
    BenedictButton.onClick.AddListener(() => { StartCoroutine(selectChef(ChefName.Benedict)); });

    // Sprites start slightly shrunk and offset; TransitionToStartGame later tweens them to scale 1
    // at endSpritesPosition.
    sprites.transform.localScale = Vector3.one * .95f;
    sprites.transform.localPosition = spritesStartPosition;

    spritesBackground.transform.localScale = Vector3.one * 1.25f;

    optionsButton.onClick.AddListener(OpenOptionsMenu);
    creditsButton.onClick.AddListener(OpenCreditsMenu);

    resetTutorialButton.onClick.AddListener(ResetTutorial);

    exitOptionsButton.onClick.AddListener(CloseOptionsMenu);
    exitCreditssButton.onClick.AddListener(CloseCreditsMenu);
    // Only credits is hidden here; the options menu stays active and is shown or hidden by moving
    // it.
    creditsMenu.gameObject.SetActive(false);
  }

  private void OpenOptionsMenu() {
    BAudioManager.Instance.CreateAndPlayAudio(GameManager.Instance.ButtonForwardClip);
    float duration = 0.4f;
    Ease ease = Ease.InCubic;
    // Over 0.4s the menu slides in, scales to 1.5 and tilts to 3 degrees; when the tilt ends, it
    // eases back to 0 over another 0.4s.
    optionsMenu.DOAnchorPos(optionsMenuPosition, duration).SetEase(ease);

    optionsMenu.DORotate(new Vector3(0, 0, 3), duration).SetEase(ease).OnComplete(() => {
      optionsMenu.DORotate(Vector3.zero, duration).SetEase(Ease.OutCubic);
    });

    optionsMenu.DOScale(Vector3.one * optionsMenuScale, duration).SetEase(ease);
    // The shade is activated before its fade so the half-black fade-in is visible.
    optionsShade.gameObject.SetActive(true);
    optionsShade.DOColor(new Color(0, 0, 0, 0.5f), duration).SetEase(ease);
  }

  private void OpenCreditsMenu() {
    BAudioManager.Instance.CreateAndPlayAudio(GameManager.Instance.ButtonForwardClip);
    float duration = 0.4f;
    Ease ease = Ease.Linear;

    creditsMenu.gameObject.SetActive(true);
    Image background = creditsMenu.GetChild(0).GetComponent<Image>();
    Graphic text = creditsMenu.GetChild(1).GetComponent<Graphic>();

    // Captured only on the first open, before any fade has altered the alpha.
    if (backingAlpha < 0) {
      backingAlpha = background.color.a;
    }

    // A zero-length fade killed with completion snaps the alpha to 0 at once, so every open starts
    // from transparent even if a close fade was mid-way.
    background.DOFade(0, 0).Kill(true);
    background.DOFade(backingAlpha, duration).SetEase(ease);

    text.DOFade(0, 0).Kill(true);
    // The text waits one full duration, so it fades in after the background finishes: 0.8s in
    // total.
    text.DOFade(1, duration).SetDelay(duration).SetEase(Ease.Linear);
  }

  private void CloseOptionsMenu() {
    BAudioManager.Instance.CreateAndPlayAudio(GameManager.Instance.ButtonBackClip);
    float duration = .3f;
    Ease ease = Ease.InCubic;

    // Drops the menu 2000 units below its open position; its 1.5 scale is left as is.
    optionsMenu.DOAnchorPos(optionsMenuPosition + new Vector2(0, chefSelectConveyorPosition), duration).SetEase(ease);
    // The shade is deactivated only after it is fully transparent.
    optionsShade.DOColor(new Color(0, 0, 0, 0), duration).SetEase(ease).OnComplete(() => { optionsShade.gameObject.SetActive(false); });
  }

  private void CloseCreditsMenu() {
    BAudioManager.Instance.CreateAndPlayAudio(GameManager.Instance.ButtonBackClip);
    float duration = .3f;
    Ease ease = Ease.Linear;

    // Closing reverses the open order: the text fades out first, the background follows after a
    // 0.3s delay, and the panel is deactivated at 0.6s.
    creditsMenu.gameObject.SetActive(true);
    Image background = creditsMenu.GetChild(0).GetComponent<Image>();
    Graphic text = creditsMenu.GetChild(1).GetComponent<Graphic>();
    text.DOFade(1, 0).Kill(true);
    text.DOFade(0, duration).SetEase(Ease.Linear);

    // Snaps the background to the cached alpha before fading it to 0.
    background.DOFade(backingAlpha, 0).Kill(true);
    background.DOFade(0, duration).SetDelay(duration).SetEase(ease).OnComplete(() => {
      creditsMenu.gameObject.SetActive(false);
    });
  }

  private void ResetTutorial() {
    BAudioManager.Instance.CreateAndPlayAudio(GameManager.Instance.ButtonBackClip);
    // Clears the saved tutorial flag before the restart so the restarted game sees it cleared.
    SaveData.CompletedTutorial = false;
    GameManager.Instance.Restart();
  }

  public IEnumerator OpenChefSelect() {
    BAudioManager.Instance.CreateAndPlayAudio(GameManager.Instance.ButtonForwardClip);
    // The options button is also cleared, so it can't reopen the options menu once chef select has
    // started.
    playButton.onClick.RemoveAllListeners();
    optionsButton.onClick.RemoveAllListeners();

    stringLine.DOAnchorPos(chefSelectStringPosition, transitionTime).SetEase(transitionEase);
    stringLine.transform.DORotate(chefSelectStringRotation, transitionTime).SetEase(transitionEase);
    title.DOAnchorPos(titleOffScreenPosition, transitionTime).SetEase(transitionEase);

    titleMenu.DOAnchorPos(chefSelectTitleMenuPosition, transitionTime).SetEase(transitionEase);
    titleMenu.transform.DORotate(chefSelectTitleMenuRotation, transitionTime).SetEase(transitionEase);

    titleBackClip.DOAnchorPos(chefSelectTitleBackClipPosition, transitionTime).SetEase(transitionEase);
    titleBackClip.transform.DORotate(chefSelectTitleMenuRotation, transitionTime).SetEase(transitionEase);

    // Keeps the options menu's current offset from titleMenu, plus 200 more to the right, so it
    // moves along beside the title menu.
    optionsMenu.DOAnchorPos(chefSelectTitleMenuPosition + (optionsMenu.anchoredPosition - titleMenu.anchoredPosition) + new Vector2(200f, 0), transitionTime).SetEase(transitionEase);
    optionsMenu.transform.DORotate(chefSelectTitleMenuRotation, transitionTime).SetEase(transitionEase);

    LorraineButton.GetComponent<RectTransform>().DOAnchorPos(chefSelectLorrainePosition, transitionTimeLorraine).SetEase(transitionEase);

    lorraineClipBack.DOAnchorPos(chefSelectLorraineClipPosition, transitionTimeLorraine).SetEase(transitionEase);
    lorraineClipFront.DOAnchorPos(chefSelectLorraineClipPosition + clipFrontOffset, transitionTimeLorraine).SetEase(transitionEase);

    // The button and both of its clips get the same wobble, so they swing together.
    chefSelectMoveRotation(transitionTimeLorraine, LorraineButton.GetComponent<RectTransform>(), lorraineClipBack, lorraineClipFront);

    BenedictButton.GetComponent<RectTransform>().DOAnchorPos(chefSelectBenedictPosition, transitionTimeBenedict).SetEase(transitionEase);

    benedictClipBack.DOAnchorPos(chefSelectBenedictClipPosition, transitionTimeBenedict).SetEase(transitionEase);



    benedictClipFront.DOAnchorPos(chefSelectBenedictClipPosition + clipFrontOffset, transitionTimeBenedict).SetEase(transitionEase);



    chefSelectMoveRotation(transitionTimeBenedict, BenedictButton.GetComponent<RectTransform>(), benedictClipBack, benedictClipFront);

    // Only x is tweened, so the sprites keep their start y and 0.95 scale until
    // TransitionToStartGame.
    sprites.transform.DOLocalMoveX(0, transitionTime).SetEase(transitionEase);

    spritesBackground.transform.DOLocalMoveX(0, transitionTime).SetEase(transitionEase);

    conveyorBelt.transform.DOLocalMoveX(chefSelectConveyorPosition, transitionTime).SetEase(transitionEase);

    BAudioManager.Instance.StopMusic(transitionTime, 0);

    // After 0.5s the character-select music starts, unless a chef was already picked. The next 2s
    // wait makes the header appear at 2.5s, when Benedict lands.
    yield return new WaitForSeconds(transitionTime * 0.25f);
    if (!selectedChef) {
      BAudioManager.Instance.PlayMusic(characterSelectClip, null, 0f, 0f, 1);
      BAudioManager.Instance.AdjustMusicVolume(0.7f, transitionTime, 1);
    }
    yield return new WaitForSeconds(transitionTime);

    chefSelectHeaderScale();
  }

  /// <summary>
  /// Each transform rotates to 10 degrees over _transitionTime - 0.8, then to -4, 1.5, -0.5 and 0
  /// over 0.6, 0.4, 0.3 and 0.3. It settles 0.8s after its move ends: for Lorraine 1.55 + 1.6 =
  /// 3.15s. Each callback captures its own loop variable, so each transform keeps its own chain.
  /// </summary>
  private void chefSelectMoveRotation(float _transitionTime, params RectTransform[] _chefTransforms) {
    foreach (RectTransform chefTransform in _chefTransforms) {
      chefTransform.DORotate(new Vector3(0, 0, 10), _transitionTime - .8f, RotateMode.Fast).SetEase(transitionEase)
        .OnComplete(() => {

          chefTransform.DORotate(new Vector3(0, 0, -4), .6f, RotateMode.Fast).SetEase(transitionEase)
            .OnComplete(() => {

              chefTransform.DORotate(new Vector3(0, 0, 1.5f), .4f, RotateMode.Fast).SetEase(transitionEase)

                .OnComplete(() => {

                  chefTransform.DORotate(new Vector3(0, 0, -.5f), .3f, RotateMode.Fast).SetEase(transitionEase)

                    .OnComplete(() => {
                      chefTransform.DORotate(new Vector3(0, 0, 0f), .3f, RotateMode.Fast).SetEase(transitionEase);
                    });
                });
            });
        });
    }
  }

  /// <summary>
  /// Grows from 0 to 1.1, then bounces 0.95, 1.02, 0.99 and settles at 1, taking 1.25s in all.
  /// </summary>
  private void chefSelectHeaderScale() {
    chefSelectHeader.gameObject.SetActive(true);
    chefSelectHeader.transform.localScale = Vector3.zero;

    chefSelectHeader.transform.DOScale(Vector3.one * 1.1f, .5f)

    .OnComplete(() => {
      chefSelectHeader.transform.DOScale((Vector3.one * .95f), .3f).SetEase(transitionEase)
        .OnComplete(() => {

          chefSelectHeader.transform.DOScale((Vector3.one * 1.02f), .2f).SetEase(transitionEase)

            .OnComplete(() => {

              chefSelectHeader.transform.DOScale((Vector3.one * .99f), .15f).SetEase(transitionEase)

                .OnComplete(() => {
                  chefSelectHeader.transform.DOScale(Vector3.one, .1f).SetEase(transitionEase);
                });
            });
        });
    });
  }

  private IEnumerator selectChef(ChefName _chefName) {

    // Both chef buttons share this flag, so only the first click of either one has any effect.
    if (!selectedChef) {
      BAudioManager.Instance.CreateAndPlayAudio(GameManager.Instance.ButtonForwardClip);
      // Defaults to Benedict; any value other than Lorraine pulses the Benedict button.
      Button animationButton = BenedictButton;
      if (_chefName == ChefName.Lorraine) {
        animationButton = LorraineButton;
      }

      // Pulses to 1.07 over 0.2s, then returns to the scale read here over 0.4s.
      Vector3 originalScale = animationButton.transform.localScale;
      animationButton.transform.DOScale(1.07f, .2f).OnComplete(() => {
        animationButton.transform.DOScale(originalScale, .4f).SetEase(transitionEase);
      });

      // Fades the header to transparent white over 1s; it stays active.
      chefSelectHeader.DOColor(new Color(1, 1, 1, 0), 1);

      TransitionToStartGame();

      // Set before the wait, so clicks during the 2s delay are ignored.
      selectedChef = true;

      BAudioManager.Instance.StopMusic(1, 1);

      GameManager.Instance.SelectChef(_chefName);

      // Lets the 2s exit tweens started by TransitionToStartGame finish before the game starts.
      yield return new WaitForSeconds(2);

      StartCoroutine(GameManager.Instance.StartGame(false));
    }
  }

  /// <summary>
  /// Moves the string line, both chef buttons and their clips out. Over transitionTime it also
  /// clears the shade and tweens the sprites, background, pipes and conveyor to their end
  /// positions.
  /// </summary>
  public void TransitionToStartGame() {
    transitionRectsOut(stringLine, BenedictButton.GetComponent<RectTransform>(), benedictClipBack, benedictClipFront, LorraineButton.GetComponent<RectTransform>(), lorraineClipBack, lorraineClipFront);

    backgroundShade.DOColor(new Color(0, 0, 0, 0), transitionTime).SetEase(Ease.Linear);

    sprites.transform.DOScale(Vector3.one, transitionTime).SetEase(transitionEase);
    sprites.transform.DOLocalMove(endSpritesPosition, transitionTime).SetEase(transitionEase);

    spritesBackground.transform.DOScale(EndSpritesBackgroundScale, transitionTime).SetEase(transitionEase);
    spritesBackground.transform.DOLocalMove(endSpritesBackgroundPosition, transitionTime).SetEase(transitionEase);

    pipes.transform.DOLocalMove(endPipesPosition, transitionTime).SetEase(transitionEase);

    conveyorBelt.transform.DOLocalMoveX(endConveyorPosition, transitionTime).SetEase(transitionEase);
  }

  private void transitionRectsOut(params RectTransform[] rectTransforms) {
    foreach (RectTransform rectTransform in rectTransforms) {
      // Each offset is taken from the position at call time, so pieces still moving in leave from
      // wherever they are.
      rectTransform.DOAnchorPos(rectTransform.anchoredPosition + chefSelectEndOffset, transitionTime).SetEase(EndEase);
    }
  }
}
