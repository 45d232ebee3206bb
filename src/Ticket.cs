/*
 * Order ticket in the play UI. Init stores servings, reward and ingredients and computes late and
 * destroy times from GameManager's unpaused clock. Start then parents the ticket and builds the
 * ingredient sprites, so Init must run before Start. Each frame outside the tutorial, it drains
 * the time bar, signals the customer once at 75% of its life, and asks GameManager to destroy it
 * when time runs out.
 */
using UnityEngine;
using DG.Tweening;
using TMPro;

public class Ticket : MonoBehaviour
{
  private static readonly Vector3 ZeroPosition = new Vector3(0, -20);
  private static readonly Vector3 OffStagePosition = new Vector3(0, 860);

  [SerializeField]
  private TextMeshProUGUI numberOfServingsText;
  [SerializeField]
  private TextMeshProUGUI moneyToEarnText;
  [SerializeField]
  private UnityEngine.UI.Image timeBar;

  private float lifeTime;
  private float destroyTime;
  private float lateTime;
  private int numberOfServings;
  private int moneyToEarn;
  public IngredientType[] IngredientTypes;
  private tk2dSprite[] ingredientSprites;

  public int NumberOfServings
  {
    get { return numberOfServings; }
  }

  private void Start()
  {
    transform.SetParent(GameManager.Instance.PlayUI.transform, false);
    ingredientSprites = Phase1PrepManager.CreateAndSpaceUIIngredients(IngredientTypes, transform, new Vector3(160, -135), true);
  }

  private void Update()
  {
    if (!GameManager.Instance.Tutorial)
    {
      // Example: Init at 10 with lifetime 20 gives destroyTime 30, so at 20 the bar shows (30 -
      // 20) / 20 = 0.5; the value is clamped at 0 after expiry.
      timeBar.fillAmount = Mathf.Max(0, (destroyTime - GameManager.Instance.TimeUnpaused) / lifeTime);

      // Subtracting deltaTime estimates the previous frame's clock, so ShowWaiting runs on the
      // frame that crosses lateTime rather than on every later frame.
      if (GameManager.Instance.TimeUnpaused >= lateTime && GameManager.Instance.TimeUnpaused - Time.deltaTime < lateTime)
      {
        GameManager.Instance.Customer.ShowWaiting();
      }
      if (GameManager.Instance.TimeUnpaused >= destroyTime)
      {
        GameManager.Instance.DestroyTicket(this, true);
      }
    }
  }

  public Ticket Init(float _lifeTime, int _numberOfServings, int _moneyToEarn, IngredientType[] _ingredients)
  {
    numberOfServings = _numberOfServings;
    moneyToEarn = _moneyToEarn;
    IngredientTypes = _ingredients;

    lifeTime = _lifeTime;
    destroyTime = GameManager.Instance.TimeUnpaused + _lifeTime;
    lateTime = GameManager.Instance.TimeUnpaused + (_lifeTime * .75f);
    numberOfServingsText.text = "x" + NumberOfServings;
    moneyToEarnText.text = string.Empty;
    // Adds one dollar sign per unit of reward, e.g. 3 gives "$$$".
    for (var i = 0; i < moneyToEarn; i++)
    {
      moneyToEarnText.text += "$";
    }

    if (GameManager.Instance.Tutorial)
      timeBar.gameObject.SetActive(false);

    // Starts 2000 units below its slot; SetPositionAtIndex animates it into place.
    transform.localPosition = new Vector3(0, -2000) + ZeroPosition;

    return this;
  }

  public void SetPositionAtIndex(int index)
  {
    float moveInterval = -260f;
    float moveDuration = 1f;
    // Each index sits 260 lower: index 2 targets (0, -540) once ZeroPosition's -20 is added.
    GetComponent<RectTransform>().DOAnchorPos(new Vector3(0, index * moveInterval) + ZeroPosition, moveDuration).SetEase(Ease.OutQuint);
  }

  public int GetScore(out CustomerEmotion resultEmotion)
  {
    return DesignValues.GetScorePerCompletedTicket(GameManager.Instance.TimeUnpaused, GameManager.Instance.IsTicketMatchedPerfectly, moneyToEarn, lifeTime, lateTime, destroyTime, out resultEmotion);
  }

  public void SetPause(bool _paused)
  {
    Color c = Color.white;
    if (_paused)
    {
      c = new Color(.7f, .7f, .7f);
    }

    // Relies on the sprites built in Start; pausing tints them 70% grey and unpausing turns them
    // back to white.
    foreach (var s in ingredientSprites)
    {
      s.color = c;
    }
  }
}
