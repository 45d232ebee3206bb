/*
 * Runs the serving step: empty bowls ride along the counter, and each tap on the nozzle drops soup
 * into the unfilled bowl under it until the ticket's serving count is reached. Update moves all
 * bowls every unpaused frame, even after the phase ends, but spawns new ones only while the phase
 * is current. The tap that fills the last serving waits half a second, then tells GameManager that
 * serving is done. Stopping the phase while the tutorial is on ends the tutorial and records it as
 * completed.
 */
using System.Collections;
using System.Collections.Generic;
using DG.Tweening;
using TMPro;
using UnityEngine;
using UnityEngine.UI;

public class Phase3ServeManager : MonoBehaviour, IPhaseManager
{
    /// <summary>
    /// Unfilled bowls stop moving right at this X and sink instead; bowls past the despawn X or
    /// below the despawn Y are destroyed.
    /// </summary>
    private const float bowlCheckX = 735;
    private const float bowlDespawnX = 1500;
    private const float bowlDespawnY = -1000;

    [SerializeField] private GameObject serveTable;
    [SerializeField] private GameObject dispenser;
    [SerializeField] private GameObject sqweezNozzle;
    [SerializeField] private GameObject bowlPrefab;
    [SerializeField] private GameObject serveCounter;
    [SerializeField] private GameObject soupBlob;
    [SerializeField] private Spine.Unity.SkeletonAnimation pipes;
    [SerializeField] private Spine.Unity.SkeletonAnimation counterSplash;
    [SerializeField] private AudioClip bowlDispenserClip;
    [SerializeField] private AudioClip pumpingLoopClip;
    [SerializeField] private AudioClip dispenseSquirtClip;
    [SerializeField] private GameObject[] tutorialBoxes;

    private static readonly Vector3 serveCounterPosition = new Vector3(0, -410);
    private static readonly Vector3 bowlSpawnPosition = new Vector3(-412, 275);
    private static readonly Vector3 blobSpawnPosition = new Vector3(-136, 500);
    private static readonly Vector3 blobEndPosition = new Vector3(-136, 260);

    private GameManager gameManager;
    private bool isCurrent;
    private int servingsSoFar;
    private float sqweezResetTime;
    /// <summary>
    /// Bowls in spawn order, which is also the order the nozzle search tries them.
    /// </summary>
    private readonly List<Bowl> bowls = new List<Bowl>();
    private float nextBowlSpawnTime;

    // Audio.
    private AudioSource pumpingLoopSource;

    public float CameraX { get { return 2200; } }
    public float ChefX { get { return 780; } }

    private void Start()
    {
        gameManager = GetComponent<GameManager>();
    }
    private void Update()
    {
        if (GameManager.Instance.Paused) return;

        // Runs before the isCurrent check, so bowls already on the counter keep moving and clear
        // out after the phase stops.
        moveBowls();

        if (isCurrent)
        {
            if (GameManager.Instance.TimeUnpaused >= nextBowlSpawnTime)
            {
                spawnBowl();

                // Randomly space bowls spawns.
                nextBowlSpawnTime = GameManager.Instance.TimeUnpaused + DesignValues.BowlSpawnInterval.floatValue;
            }
        }
    }
    private void OnDestroy()
    {
        StopPhase();
    }

    public void StartPhase()
    {
        isCurrent = true;

        // To be safe.
        SetPause(false);

        servingsSoFar = 0;

        // Animate chef.
        gameManager.Chef.Animate("ServeIdle", true);

        // The first bowl waits BowlSpawnInterval.min; later ones use its floatValue.
        nextBowlSpawnTime = GameManager.Instance.TimeUnpaused + DesignValues.BowlSpawnInterval.min;

        // Serve counter.
        serveCounter.SetActive(true);
        // Shows "0 / N" after the coroutine's short delay.
        StartCoroutine(setServeCounterText());

        // Pumping loop.
        pumpingLoopSource = BAudioManager.Instance.CreateAndPlayAudio(pumpingLoopClip, true, 0.6f, 1);

        pipes.state.SetAnimation(0, "Soup Flow", false);

        // Tutorial box #1.
        if (gameManager.Tutorial)
        {
            gameManager.TutorialIndex = 0;
            GameManager.SetTutorialBoxActive(tutorialBoxes[0], true);
        }
    }
    public void StopPhase()
    {
        SetPause(true);

        isCurrent = false;

        if (pumpingLoopSource != null)
            Destroy(pumpingLoopSource.gameObject);

        if (gameManager.Tutorial)
        {
            // Finishing this phase with the tutorial on saves it as completed and shows the prep
            // phase's timed tutorial box.
            gameManager.Tutorial = false;
            SaveData.CompletedTutorial = true;

            GameManager.SetTutorialBoxActive(tutorialBoxes[0], false);
            GameManager.SetTutorialBoxActive(GetComponent<Phase1PrepManager>().TutorialTimed, true);
        }
    }
    public void SetPause(bool _paused)
    {
        // The dispenser animation is frozen on every call and unfrozen only when this phase is
        // current and resuming, so it stays still while other phases run.
        if (dispenser != null)
            dispenser.GetComponent<Spine.Unity.SkeletonAnimation>().state.TimeScale = 0;

        if (isCurrent)
        {
            if (_paused)
            {
                if (TouchInputManager.Instance != null)
                {
                    TouchInputManager.Instance.OnTouchStart -= handleTouchStart;
                }
            }
            else
            {
                TouchInputManager.Instance.OnTouchStart += handleTouchStart;

                dispenser.GetComponent<Spine.Unity.SkeletonAnimation>().state.TimeScale = 1;
            }

            gameManager.SetTrashButtonActive(!_paused && !gameManager.Tutorial);

            if (serveCounter != null)
            {
                serveCounter.gameObject.SetActive(!_paused);
            }
        }
    }

    public void FadeEffectsVolume(float _volume)
    {
        pumpingLoopSource.DOFade(_volume, 0.3f);
    }

    private void moveBowls()
    {
        // Walks the list from the end, so RemoveAt keeps the remaining indices valid.
        for (int i = bowls.Count - 1; i >= 0; --i)
        {
            Bowl bowl = bowls[i];

            // Bowl speed comes from the difficulty and is read fresh each frame.
            float bowlSpeed = DesignValues.BowlSpeedByDifficulty[GameManager.Instance.Difficulty];

            // An unfilled bowl reaching bowlCheckX is snapped back to exactly that X, drawn at
            // sorting order 30, and falls straight down at the same speed; filled bowls keep
            // sliding right.
            if (bowl.transform.localPosition.x >= bowlCheckX && !bowl.Filled)
            {
                bowl.GetComponent<tk2dSprite>().SortingOrder = 30;

                if (bowl.transform.localPosition.x > bowlCheckX)
                    bowl.transform.localPosition = new Vector3(bowlCheckX, bowl.transform.localPosition.y);

                bowl.transform.localPosition += new Vector3(0, -bowlSpeed * Time.deltaTime);
            }
            else
            {
                bowl.transform.localPosition += new Vector3(bowlSpeed * Time.deltaTime, 0);
            }

            // Bowls that have left the counter, past its right end or below it, are gone for good.
            if (bowl.transform.localPosition.x > bowlDespawnX || bowl.transform.localPosition.y < bowlDespawnY)
            {
                Destroy(bowl.gameObject);
                bowls.RemoveAt(i);
            }
        }
    }

    private void spawnBowl()
    {
        Bowl newBowl = Instantiate(bowlPrefab).GetComponent<Bowl>();
        newBowl.transform.SetParent(serveTable.transform);
        newBowl.transform.localPosition = bowlSpawnPosition;
        newBowl.Filled = false;

        bowls.Add(newBowl);

        BAudioManager.Instance.CreateAndPlayAudio(bowlDispenserClip, false, 0.3f);
    }

    private void handleTouchStart(Vector2 _touchPosition)
    {
        // sqweezResetTime blocks taps until the nozzle's jump has finished.
        if (Time.time > sqweezResetTime)
        {
            if (servingsSoFar < GameManager.Instance.CurrentTicket.NumberOfServings)
            {
                if (sqweezNozzle.GetComponent<Collider2D>().OverlapPoint(_touchPosition))
                {
                    gameManager.Chef.Animate("Serve", false);

                    BAudioManager.Instance.CreateAndPlayAudio(dispenseSquirtClip);

                    bool foundBowl = false;

                    foreach (Bowl bowl in bowls)
                    {
                        if (!bowl.Filled)
                        {
                            // A bowl counts as under the nozzle when its X plus 50 is within 100
                            // of the nozzle's X; e.g. with the nozzle at X 0, bowls from -150 to
                            // 50 qualify.
                            if (Mathf.Abs(bowl.transform.localPosition.x + 50 - sqweezNozzle.transform.localPosition.x) < 100)
                            {
                                foundBowl = true;

                                // The serving is counted at the tap; the bowl itself is filled
                                // only when the blob lands 0.2 seconds later.
                                servingsSoFar++;

                                StartCoroutine(setServeCounterText());

                                soupBlob.SetActive(true);
                                soupBlob.transform.localPosition = blobSpawnPosition;

                                soupBlob.transform.DOLocalMove(blobEndPosition, 0.2f).SetEase(Ease.InQuad).OnComplete(delegate
                                {
                                    soupBlob.SetActive(false);
                                    bowl.Fill();
                                });

                                // The final serving starts the finish delay; later taps do
                                // nothing, since servings no longer fall short of the total.
                                if (servingsSoFar >= GameManager.Instance.CurrentTicket.NumberOfServings)
                                {
                                    StartCoroutine(lastSqueeze());
                                }

                                // Only the first matching bowl gets soup per tap.
                                break;
                            }
                        }
                    }

                    // A miss still drops a blob, which splashes on the counter, and still starts
                    // the cooldown.
                    if (!foundBowl)
                    {
                        soupBlob.SetActive(true);
                        soupBlob.transform.localPosition = blobSpawnPosition;

                        soupBlob.transform.DOLocalMove(blobEndPosition, 0.2f).SetEase(Ease.InQuad).OnComplete(delegate
                        {
                            soupBlob.SetActive(false);
                            counterSplash.gameObject.SetActive(true);
                            counterSplash.state.SetAnimation(0, "Splash", false);
                        });
                    }

                    sqweezResetTime = Time.time + DesignValues.SqweezResetTime;
                    // The nozzle jumps in place, 100 units high, over the same time as the
                    // cooldown.
                    sqweezNozzle.transform.DOLocalJump(sqweezNozzle.transform.localPosition, 100, 1, DesignValues.SqweezResetTime).SetEase(Ease.InCubic);
                }
            }
        }
    }

    private IEnumerator lastSqueeze()
    {
        // Gives the last blob time to land before serving ends.
        yield return new WaitForSeconds(0.5f);
        GameManager.Instance.FinishServing();
    }

    private IEnumerator setServeCounterText()
    {
        // The delay matches the 0.2 second blob drop, so the count changes as the soup lands.
        yield return new WaitForSeconds(0.2f);

        serveCounter.GetComponentInChildren<TextMeshProUGUI>().text = string.Format("{0} / {1}", servingsSoFar, GameManager.Instance.CurrentTicket.NumberOfServings);

        // Animate.
        float serveBounceDuration = 0.1f;

        // The counter flashes pale cyan and grows 5%, each returning over another 0.1 seconds.
        serveCounter.GetComponent<Image>().DOColor(new Color(0.4f, 1, 1), serveBounceDuration).OnComplete(delegate
        {
            serveCounter.GetComponent<Image>().DOColor(Color.white, serveBounceDuration);
        });

        serveCounter.transform.DOScale(Vector3.one * 1.05f, serveBounceDuration).OnComplete(delegate
        {
            serveCounter.transform.DOScale(Vector3.one, serveBounceDuration);
        });
    }
}
