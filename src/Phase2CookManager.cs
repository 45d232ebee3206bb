/*
 * Runs the cooking step of an order: the player holds the pot once per serving to run down a
 * timer, then drags the vacuum sucker onto the pot to move on. The touch handlers only start or
 * end a press or a drag by setting flags, and Update advances the timer fill, the refill between
 * presses and the sucker drag from those flags. Touches count only after StartPhase, because
 * SetPause subscribes the handlers only while isCurrent is set. StopPhase unsubscribes them and
 * stops the steam loop and boiling sound. Steam puffs are recycled from inactive children of the
 * steam container.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using DG.Tweening;
using TMPro;
using Spine;
using UnityEngine.UI;

public class Phase2CookManager : MonoBehaviour, IPhaseManager
{
    /// <summary>
    /// Local Y range a steam puff rises through, from its start above the pot to where it has fully
    /// faded.
    /// </summary>
    private const float steamStartY = -26f;
    private const float steamEndY = 150f;

    [SerializeField] private GameObject cookTable;
    [SerializeField] private Spine.Unity.SkeletonAnimation potFront;
    [SerializeField] private Spine.Unity.SkeletonAnimation potBack;
    [SerializeField] private Spine.Unity.SkeletonAnimation sucker;
    [SerializeField] private GameObject timer;
    [SerializeField] private Image timerFill;
    [SerializeField] private AudioClip boilingWaterClip;
    [SerializeField] private AudioClip vacuumSealClip;
    [SerializeField] private GameObject steamContainer;
    [SerializeField] private Spine.Unity.SkeletonAnimation vacuumPoof;
    [SerializeField] private GameObject[] tutorialBoxes;

    /// <summary>
    /// Local positions on the sucker's vertical path: parked above the screen, waiting once the pot
    /// is done, and sealed on the pot, which is also the lowest point a drag may reach.
    /// </summary>
    private static readonly Vector3 suckerOffStagePosition = new Vector3(17, 995);
    private static readonly Vector3 suckerRestPosition = new Vector3(17, 683);
    private static readonly Vector3 suckingPosition = new Vector3(17, 391);
    private static readonly Vector3 suckerDragOffset = new Vector3(0, 0);

    private GameManager gameManager;
    private bool isCurrent;

    // Pot variables.
    private int requiredPotPresses;
    /// <summary>
    /// A press runs from potStartTime to potEndTime; the same two times are reused for the 0.3
    /// second refill after each press but the last.
    /// </summary>
    private int potPressesSoFar;
    private float requiredPotPressTime;
    private float potStartTime;
    private float potEndTime;
    private bool pressingPot;
    private bool reloadingPot;

    // Sucker variables.
    private bool draggingSucker;

    // Audio.
    private AudioSource boilingWaterSource;

    private Coroutine steamCoroutine;
    public float CameraX { get { return 1000; } }
    public float ChefX { get { return -180; } }
    public Spine.Unity.SkeletonAnimation Fire;

    private void Start()
    {
        gameManager = GetComponent<GameManager>();

        // Fire plays CookStart once when the phase starts; this handler chains it into the Cooking
        // loop.
        Fire.state.Complete += fireOnComplete;

        // The poof renderer is enabled when the poof plays and turned off here once its one-shot
        // animation finishes.
        vacuumPoof.state.Complete += hideVacuumPoof;
    }

    private void Update()
    {
        if (GameManager.Instance.Paused) return;

        if (isCurrent)
        {
            if (pressingPot)
            {
                // t runs from 1 at the start of a press down to 0 at its end; e.g. 0.5 seconds
                // into a 2 second press gives t = 0.75. The fill then closes 70% of its gap to t
                // each frame, so it follows smoothly instead of jumping.
                float t = 1 - (Time.time - potStartTime) / (potEndTime - potStartTime);
                timerFill.fillAmount += (t - timerFill.fillAmount) * 0.7f;

                if (Time.time >= potEndTime)
                {
                    pressingPot = false;

                    // A press counts only when held to the end; releasing early clears pressingPot
                    // in handleTouchEnd, and the next press runs the full duration again.
                    potPressesSoFar++;

                    // The label shows presses still needed, e.g. a 3 serving ticket reads 2 after
                    // the first full press.
                    timer.GetComponentInChildren<TextMeshProUGUI>().text = (requiredPotPresses - potPressesSoFar).ToString();

                    if (potPressesSoFar < requiredPotPresses)
                        timer.transform.DOScale(Vector3.one * 1.1f, 0.1f).OnComplete(delegate
                        {
                            timer.transform.DOScale(Vector3.one, 0.1f).SetEase(Ease.OutQuad);
                        });

                    // After the last press the timer shrinks and hides, and the sucker drops from
                    // off stage to its rest spot, where handleTouchStart will now let it be
                    // grabbed.
                    if (potPressesSoFar >= requiredPotPresses)
                    {
                        timer.transform.DOScale(Vector3.zero, 0.3f).SetEase(Ease.OutQuad).OnComplete(delegate
                        {
                            timer.gameObject.SetActive(false);
                        });

                        sucker.transform.DOLocalMove(suckerRestPosition, 0.3f).SetEase(Ease.OutCubic);

                        // Tutorial box #1.
                        if (gameManager.Tutorial && gameManager.TutorialIndex == 0)
                        {
                            gameManager.TutorialIndex++;

                            GameManager.SetTutorialBoxActive(tutorialBoxes[0], false);
                            GameManager.SetTutorialBoxActive(tutorialBoxes[1], true);
                        }
                    }
                    else
                    {
                        // Between presses the fill refills from 0 to 1 over 0.3 seconds in purple,
                        // and handleTouchStart ignores the pot until this ends.
                        reloadingPot = true;
                        potStartTime = Time.time;
                        potEndTime = Time.time + 0.3f;
                        timerFill.color = new Color(0.78f, 0.3f, 1);

                        // Same formula as in StartPhase; e.g. 0.5 seconds per ingredient with 4
                        // ingredient types makes each press 2 seconds.
                        requiredPotPressTime = DesignValues.PotPressTimePerIngredient.floatValue * GameManager.Instance.CurrentTicket.IngredientTypes.Length;
                    }
                }
            }
            else
            {
                // When not pressing, the fill drifts back toward full by 10% of the gap per frame,
                // so a released press visibly undoes its progress.
                timerFill.fillAmount += (1 - timerFill.fillAmount) * 0.1f;
            }

            // Runs after the easing above, so during a refill its direct assignment overrides the
            // drift toward full.
            if (reloadingPot)
            {
                timerFill.fillAmount = (Time.time - potStartTime) / (potEndTime - potStartTime);

                if (Time.time >= potEndTime)
                {
                    reloadingPot = false;
                    timerFill.color = Color.white;
                }
            }

            if (draggingSucker)
            {
                // Lerp with 0.2 weight on the old position moves the sucker 80% of the way to the
                // finger each frame, so it trails the touch slightly.
                sucker.transform.position = Vector3.Lerp((Vector3)TouchInputManager.Instance.TouchPosition + suckerDragOffset, sucker.transform.position, 0.2f);

                // The sucker can't be dragged below the sealed position; any lower local Y is
                // pushed back up to 391.
                if (sucker.transform.localPosition.y < suckingPosition.y)
                    sucker.transform.localPosition += new Vector3(0, suckingPosition.y - sucker.transform.localPosition.y);
            }
        }
    }
    private void OnDestroy()
    {
        // Unhooks the touch handlers and stops sound and steam when the object goes away
        // mid-phase.
        StopPhase();
    }

    public void StartPhase()
    {
        // Must be set before SetPause below, which only subscribes the touch handlers while the
        // phase is current.
        isCurrent = true;

        // To be safe.
        SetPause(false);

        // Fetched again so the reference is set even if the phase starts before this component's
        // Start has run.
        gameManager = GetComponent<GameManager>();

        // Animate chef.
        gameManager.Chef.Animate("CookIdle", true);

        // Pot.
        requiredPotPresses = Mathf.Max(1, GameManager.Instance.CurrentTicket.NumberOfServings);
        // At least one press is required, even for a ticket with zero servings; each press lasts
        // the per-ingredient time times the number of ingredient types.
        requiredPotPressTime = DesignValues.PotPressTimePerIngredient.floatValue * GameManager.Instance.CurrentTicket.IngredientTypes.Length;
        potPressesSoFar = 0;

        // Pot timer.
        timer.gameObject.SetActive(true);
        timer.transform.localScale = Vector3.zero;
        timer.transform.DOScale(Vector3.one, 0.4f);
        timer.GetComponentInChildren<TextMeshProUGUI>().text = requiredPotPresses.ToString();
        timerFill.color = Color.white;
        timerFill.fillAmount = 1;

        // Sucker.
        sucker.transform.localPosition = suckerOffStagePosition;

        // Boiling water.
        boilingWaterSource = BAudioManager.Instance.CreateAndPlayAudio(boilingWaterClip, true);

        // Start steam rising.
        steamCoroutine = StartCoroutine(steamRise());

        // Fire.
        Fire.GetComponent<MeshRenderer>().enabled = true;
        // CookStart plays once; fireOnComplete then switches it to the looping Cooking animation.
        Fire.state.SetAnimation(0, "CookStart", false);

        potFront.state.SetAnimation(0, "Cooking", true);
        potBack.state.SetAnimation(0, "Cooking", true);

        // Tutorial box #1.
        if (gameManager.Tutorial)
        {
            gameManager.TutorialIndex = 0;
            GameManager.SetTutorialBoxActive(tutorialBoxes[0], true);
        }
    }
    public void StopPhase()
    {
        // Called while isCurrent is still true, so SetPause removes the touch handlers before the
        // flag is cleared.
        SetPause(true);

        isCurrent = false;

        if (boilingWaterSource != null)
            Destroy(boilingWaterSource.gameObject);

        Fire.state.SetAnimation(0, "Idle", true);

        potFront.state.SetAnimation(0, "Idle", true);
        potBack.state.SetAnimation(0, "Idle", true);

        // steamRise replaces steamCoroutine with each new run, so this stops whichever run is
        // pending.
        Utilities.SafeStopCoroutine(this, ref steamCoroutine);

        // Tutorial box #2.
        if (gameManager.Tutorial)
        {
            GameManager.SetTutorialBoxActive(tutorialBoxes[1], false);
        }
    }
    public void SetPause(bool _paused)
    {
        // Touch handlers, trash button and timer change only while this phase is current; the pot
        // animations below pause or resume regardless.
        if (isCurrent)
        {
            if (_paused)
            {
                // The null check lets this run from OnDestroy when the input manager no longer
                // exists.
                if (TouchInputManager.Instance != null)
                {
                    TouchInputManager.Instance.OnTouchStart -= handleTouchStart;
                    TouchInputManager.Instance.OnTouchEnd -= handleTouchEnd;
                }
            }
            else
            {
                TouchInputManager.Instance.OnTouchStart += handleTouchStart;
                TouchInputManager.Instance.OnTouchEnd += handleTouchEnd;
            }

            gameManager.SetTrashButtonActive(!_paused && !gameManager.Tutorial);

            if (timer != null)
            {
                // On resume the timer shows again only if presses remain.
                timer.gameObject.SetActive(!_paused && potPressesSoFar < requiredPotPresses);
            }
        }

        potFront.state.TimeScale = _paused ? 0f : 1f;
        potBack.state.TimeScale = _paused ? 0f : 1f;
    }

    public void FadeEffectsVolume(float _volume)
    {
        // Tweens the looping boiling sound's volume to the given level over 0.3 seconds.
        boilingWaterSource.DOFade(_volume, 0.3f);
    }

    private void handleTouchStart(Vector2 _touchPosition)
    {
        // A press starts only on a touch inside the pot's collider, with no press or refill
        // running and presses remaining.
        if (!pressingPot && !reloadingPot && potPressesSoFar < requiredPotPresses && potFront.GetComponent<Collider2D>().OverlapPoint(_touchPosition))
        {
            potStartTime = Time.time;
            pressingPot = true;
            potEndTime = potStartTime + requiredPotPressTime;

            // The chef plays CookStart on the first press and Cook on each later one.
            if (potPressesSoFar == 0)
            {
                gameManager.Chef.Animate("CookStart", false);
            }
            else
            {
                gameManager.Chef.Animate("Cook", false);
            }
        }

        // The sucker can be grabbed only once every press is done.
        if (potPressesSoFar >= requiredPotPresses && sucker.GetComponent<Collider2D>().OverlapPoint(_touchPosition))
        {
            draggingSucker = true;
        }
    }
    private void handleTouchEnd(Vector2 _touchPosition)
    {
        if (pressingPot)
        {
            pressingPot = false;
        }

        if (draggingSucker)
        {
            draggingSucker = false;

            int suckDistance = 100;

            // A release seals when the sucker ends within 100 units of the sealed position; e.g.
            // with X at 17, local Y 470 is 79 away and seals, while Y 500 is 109 away and springs
            // back to rest.
            if (Vector3.Distance(sucker.transform.localPosition, suckingPosition) < suckDistance)
            {
                sucker.transform.DOLocalMove(suckingPosition, 0.1f);
                sucker.state.SetAnimation(0, "StartSuck", false);
                // Hands over to the serve phase.
                GameManager.Instance.SwitchPhase(2);
                BAudioManager.Instance.CreateAndPlayAudio(vacuumSealClip);

                // Vacuum seal poof.
                vacuumPoof.GetComponent<MeshRenderer>().enabled = true;
                vacuumPoof.state.SetAnimation(0, "animation", false);
            }
            else
            {
                sucker.transform.DOLocalMove(suckerRestPosition, 0.3f).SetEase(Ease.OutCubic);
            }
        }
    }

    public void ResetSucker()
    {
        sucker.transform.DOLocalMove(suckerOffStagePosition, 0.3f).SetEase(Ease.OutCubic);
        sucker.state.SetAnimation(0, "Idle", true);
    }

    /// <summary>
    /// Each run lights one puff, then after 0.2 to 0.4 seconds starts a fresh run of itself and
    /// stores its handle so StopPhase can stop the chain.
    /// </summary>
    private IEnumerator steamRise()
    {
        tk2dSprite newSteamPuff = null;

        // Takes the first inactive puff; if all are active, this run adds none.
        for (int i = 0; i < steamContainer.transform.childCount; ++i)
        {
            tk2dSprite tempSteamPuff = steamContainer.transform.GetChild(i).GetComponent<tk2dSprite>();

            if (!tempSteamPuff.isActiveAndEnabled)
            {
                newSteamPuff = tempSteamPuff;
                break;
            }
        }

        if (newSteamPuff != null)
        {
            newSteamPuff.gameObject.SetActive(true);
            newSteamPuff.transform.localPosition = new Vector3(newSteamPuff.transform.localPosition.x, steamStartY);
            newSteamPuff.color = new Color(1, 1, 1, Random.value);

            int duration = 2;

            newSteamPuff.transform.DOLocalMoveY(steamEndY, duration);
            // Deactivating the puff when its fade ends returns it to the pool for a later run.
            newSteamPuff.DOColor(new Color(1, 1, 1, 0), duration).OnComplete(delegate { newSteamPuff.gameObject.SetActive(false); });
        }

        yield return new WaitForSeconds(Random.Range(0.2f, 0.4f));

        steamCoroutine = StartCoroutine(steamRise());
    }

    private void hideVacuumPoof(TrackEntry trackEntry)
    {
        vacuumPoof.GetComponent<MeshRenderer>().enabled = false;
    }

    private void fireOnComplete(TrackEntry trackEntry)
    {
        // Only the intro chains on; Cooking loops by itself and Idle is set directly.
        if (trackEntry.animation.name == "CookStart")
        {
            Fire.state.SetAnimation(0, "Cooking", true);
        }
    }
}
