/*
 * Shows a customer's reaction. The three public Show methods choose an emotion and a phrase.
 * enterScreen moves the customer on screen at once and plays an enter animation named from style
 * and emotion. It also pops up the speech bubble, plays the voice clip for the style and emotion,
 * and sets an exit time 5 seconds ahead on GameManager's TimeUnpaused clock. Update tweens the
 * customer back down once that time has passed.
 */
using Spine.Unity;
using System.Collections.Generic;
using DG.Tweening;
using TMPro;
using UnityEngine;


public class Customer : MonoBehaviour
{
    /// <summary>
    /// Y positions of the customer when shown and when hidden.
    /// </summary>
    private const float onScreenY = -410f;
    private const float offScreenY = -1090f;

    /// <summary>
    /// ShowServed looks up its phrase here, so an emotion with no entry throws
    /// KeyNotFoundException.
    /// </summary>
    private static readonly Dictionary<CustomerEmotion, string> servedPhrases = new Dictionary<CustomerEmotion, string>()
    {
        {CustomerEmotion.Happy, "Perfect!" },
        {CustomerEmotion.Upset, "Could've been better..." },
        {CustomerEmotion.Angry, "This is a disaster!" }
    };

    private static readonly string waitingPhrase = "I'm waiting!";
    private static readonly string cancelPhrase = "I'm outta here!";

    [SerializeField]
    private SkeletonAnimation bodySkeletonAnimation;
    [SerializeField]
    private SkeletonAnimation bubbleSkeletonAnimation;

    [SerializeField]
    public TextMeshProUGUI BubbleText;

    [SerializeField]
    private AudioClip angryFClip;

    [SerializeField]
    private AudioClip impatientFClip;
    [SerializeField]
    private AudioClip happyFClip;

    [SerializeField]
    private AudioClip angryMClip;

    [SerializeField]
    private AudioClip impatientMClip;

    [SerializeField]
    private AudioClip happyMClip;
    /// <summary>
    /// Time on GameManager.TimeUnpaused after which Update sends the customer off screen.
    /// </summary>
    private float exitTime;
    private bool active;
    private Tweener exitTweener;

    public CustomerStyle Style;

    public float OffsetX = -730;

    private void Awake()
    {
        // Starts hidden below the screen at the inspector's OffsetX.
        transform.localPosition = new Vector3(OffsetX, offScreenY);
    }

    void Update()
    {
        // Clearing active means the exit tween starts only once for each appearance.
        if (GameManager.Instance.TimeUnpaused > exitTime && active)
        {
            active = false;
            exitTweener = transform.DOLocalMoveY(offScreenY, .3f);
        }
    }

    public void ShowServed(CustomerEmotion _emotion)
    {
        enterScreen(_emotion, servedPhrases[_emotion]);
    }

    public void ShowWaiting()
    {
        enterScreen(CustomerEmotion.Upset, waitingPhrase);
    }

    public void ShowCancelTicket()
    {
        enterScreen(CustomerEmotion.Angry, cancelPhrase);
    }

    private void enterScreen(CustomerEmotion _emotion, string phrase)
    {
        // Enum names give the clip name, for example style F and Happy give "F Enter - Happy".
        string animationName = string.Format("{0} Enter - {1}", Style, _emotion);

        bodySkeletonAnimation.state.SetAnimation(0, animationName, false);
        // Jumps straight on screen; only the exit is tweened, and a running exit is stopped.
        exitTweener.Kill();
        transform.localPosition = new Vector3(transform.localPosition.x, onScreenY);

        bubbleSkeletonAnimation.state.SetAnimation(0, "In", false);

        BubbleText.text = phrase;
        // The bubble text grows from 0.7 to full size over 0.4 seconds.
        BubbleText.transform.localScale = Vector3.one * .7f;
        BubbleText.transform.DOScale(Vector3.one, .4f).SetEase(Ease.OutCubic);

        active = true;
        // Each new appearance sets the exit to 5 seconds after the latest one.
        exitTime = GameManager.Instance.TimeUnpaused + 5;

        // Plays one of three clips for each style. Any other style or emotion plays no sound.
        switch (Style)
        {
            case CustomerStyle.F:
                switch (_emotion)
                {
                    case CustomerEmotion.Angry:
                        BAudioManager.Instance.CreateAndPlayAudio(angryFClip);
                        break;
                    case CustomerEmotion.Happy:
                        BAudioManager.Instance.CreateAndPlayAudio(happyFClip);
                        break;
                    case CustomerEmotion.Upset:
                        BAudioManager.Instance.CreateAndPlayAudio(impatientFClip);
                        break;
                    default:
                        break;
                }
                break;
            case CustomerStyle.M:
                switch (_emotion)
                {
                    case CustomerEmotion.Angry:
                        BAudioManager.Instance.CreateAndPlayAudio(angryMClip);
                        break;
                    case CustomerEmotion.Happy:
                        BAudioManager.Instance.CreateAndPlayAudio(happyMClip);
                        break;
                    case CustomerEmotion.Upset:
                        BAudioManager.Instance.CreateAndPlayAudio(impatientMClip);
                        break;
                    default:
                        break;
                }
                break;
            default:
                break;
        }
    }
}
