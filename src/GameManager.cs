/*
 * Runs one round of a three-phase cooking game as a scene-wide singleton. Start builds the prep,
 * cook and serve phase managers, and SwitchPhase moves the camera, customer and chosen chef
 * between them. Served or cancelled tickets feed the score and strike count, and three strikes
 * start the results sequence that Update zooms into. The Paused setter passes the pause to every
 * phase, the chef, the ticket manager and the fire animation. Scene reloads go through
 * RestartData, which the next Start reads to pick chef select or an immediate replay.
 */
using System.Collections;
using Spine.Unity;
using DG.Tweening;
using UnityEngine;
using UnityEngine.UI;
using TMPro;

public class GameManager : MonoBehaviour {
	/// <summary>
	/// Set in Awake and cleared in OnDestroy, so it is null once the scene is torn down.
	/// </summary>
	public static GameManager Instance;
	public const float CameraMoveTime = 1.0f;
	public static readonly Ease CameraMoveEase = Ease.InOutCubic;

	private const float countDownY = 145f;
	private const float countDownOffScreenY = -700f;
	private static readonly Vector2 pauseButtonPosition = new Vector2 (-94, -88);
	private static readonly Vector2 pauseButtonOffScreen = new Vector2 (-94, 108);
	private const float trashButtonOnScreenY = -92f;
	private const float trashButtonOffScreenY = 162f;

	[SerializeField] private GameObject cameraRig;
	[SerializeField] private ResultOverlay resultOverlay;
	[SerializeField] private PauseOverlay pauseOverlay;
	[SerializeField] private Button pauseButton;
	[SerializeField] private Image roundTimer;
	[SerializeField] private RectTransform strikeText;
	[SerializeField] private Image[] strikeImages;
	[SerializeField] private AudioClip gameMusicClip;
	[SerializeField] private AudioClip resultsMusicClip;
	[SerializeField] private AudioClip ticketFailClip;
	public AudioClip ButtonForwardClip;
	public AudioClip ButtonBackClip;
	[SerializeField] private AudioClip trashClip;
	[SerializeField] private AudioClip ticketSuccessClip;
	[SerializeField] private GameObject TitleUI;
	[SerializeField] private GameObject GameUI;
	[SerializeField] private Button trashButton;
	[SerializeField] private GameObject Score;
	[SerializeField] private Chef Lorraine;
	[SerializeField] private Chef Benedict;
	[SerializeField] private GameObject conveyor;
	[SerializeField] private RestartData restartData;
	[SerializeField] private SkeletonAnimation countdown;

	public bool Tutorial;
	public int TutorialIndex;
	public Customer Customer;
	public GameObject TicketIngredientPrefab;
	public GameObject FlingerDisplayIngredientPrefab;
	public GameObject PlayUI;

	private bool gameStarted;
	private bool paused;
	/// <summary>
	/// Reads phases and the cameraRig children, so it can only be set once Start has filled phases.
	/// </summary>
	public bool Paused
	{
		get { return this.paused; }
		set
		{
			this.paused = value;

			this.cameraRig.GetComponentInChildren<SuperBlur.SuperBlur>().enabled = value;
			foreach (IPhaseManager phase in this.phases) { phase.SetPause(value); }
			// Before the countdown ends only the blur, phases, chef, tickets and fire react; the
			// overlay, pause button and volumes are left alone.
			if (this.gameStarted) {
				this.pauseOverlay.SetActive(value);
				this.SetPauseButtonActive(!value);
				// Effects drop to 30% and both music channels to .3, returning to 1 and .7 on
				// resume.
				this.phases[this.phaseIndex].FadeEffectsVolume(value ? .3f : 1f);
				BAudioManager.Instance.AdjustMusicVolume(value ? .3f : .7f, .3f, 0);
				BAudioManager.Instance.AdjustMusicVolume(value ? .3f : .7f, .3f, 1);
			}

			this.Chef.SetPause(value);
			TicketManager.Instance.SetPause(value);
			this.GetComponent<Phase2CookManager>().Fire.timeScale = value ? 0 : 1;
		}
	}

	/// <summary>
	/// Time.time minus timePaused, where timePaused starts at the Start time and grows each paused
	/// frame. Starting at 10s with 5s of pauses, Time.time 50 gives 35 unpaused seconds.
	/// </summary>
	public float TimeUnpaused { get { return Time.time - this.timePaused; } }
	private float timePaused;

	private bool showingResults;
	private Coroutine roundTimerCoroutine;

	private IPhaseManager[] phases;
	private int phaseIndex;

	private int difficulty;
	public int Difficulty { get { return this.difficulty; } }
	private int score;
	private int strikes;
	private float roundEndTime;

	private ChefName selectedChefName;
	public Chef Chef {
		get {
			return this.selectedChefName == ChefName.Lorraine ? this.Lorraine : this.Benedict;
		}
	}

	public Ticket CurrentTicket;
	public bool IsTicketMatchedPerfectly;

	void Awake () {
		Instance = this;
	}

	void OnDestroy () {
		Instance = null;
		Utilities.SafeStopCoroutine (this, ref this.roundTimerCoroutine);
	}

	void Start ()
	{
		this.timePaused = Time.time;
		BScreenFade.StartFadeToClear (.5f, true);

		this.trashButton.onClick.AddListener (this.resetToPhase1);

		this.phases = new IPhaseManager[] { this.GetComponent<Phase1PrepManager> (), this.GetComponent<Phase2CookManager> (), this.GetComponent<Phase3ServeManager> () };

		this.roundTimer.transform.parent.gameObject.SetActive (false);
		this.pauseButton.GetComponent<RectTransform>().anchoredPosition = pauseButtonOffScreen;
		this.pauseButton.onClick.AddListener (() =>
		{
			BAudioManager.Instance.CreateAndPlayAudio(this.ButtonForwardClip, false);
			this.Paused = !this.Paused;
		});
		// The scene opens paused with blur on until SelectChef or StartGame clears it.
		this.Paused = true;

		// The ratio is 1 when the aspect equals this constant. At 1920x1080 it is 1.778/1.947 ≈
		// 0.913, so the conveyor shrinks to 0.913 width.
		float screenRatio = ((float) Screen.width / Screen.height) / 1.946768f;
		conveyor.transform.localScale = new Vector3 (screenRatio, 1, 1);
		// With ratio 0.913 the divisor is (−0.087 × .8) + 1 ≈ 0.930, so the customer offset grows
		// by about 7.5%.
		Customer.OffsetX /= (screenRatio - 1) * .8f + 1;
		Customer.transform.localScale = Vector3.one * screenRatio;

		// Replaces the serialized reference, so an object named "RestartData" must exist in the
		// loaded scenes.
		this.restartData = GameObject.Find ("RestartData").GetComponent<RestartData> ();
		if (this.restartData.RestartAction == RestartAction.CharacterSelect) { StartCoroutine( TitleManager.Instance.OpenChefSelect ()); }
		else if (this.restartData.RestartAction == RestartAction.Game) {
			TitleManager.Instance.TransitionToStartGame ();
			this.SelectChef (restartData.LastUsedChef);
			StartCoroutine (this.StartGame (true));
		}
		// Forces the tutorial on until the save says it was completed.
		if (!SaveData.CompletedTutorial) { Tutorial = true; }
	}

	void Update () {
		// Difficulty rises by one roughly every 36 seconds of unpaused time, capped at 2, so 0 to 35
		// seconds gives 0, 36 to 71 gives 1, and later gives 2. It counts from the scene's start,
		// less the pauses.
		if (this.gameStarted) { this.difficulty = Mathf.Min ((int)(this.TimeUnpaused * .028f), 2); }
		if (this.Paused) { this.timePaused += Time.deltaTime; }
		// The camera zooms .01 per frame up to 1.3, while the customer grows at half that rate.
		if (this.showingResults) {
			float customerZoomRatio = .5f;
			if (this.cameraRig.GetComponentInChildren<tk2dCamera> ().ZoomFactor < 1.3f) {
				this.cameraRig.GetComponentInChildren<tk2dCamera> ().ZoomFactor += .01f;
				this.Customer.transform.localScale += Vector3.one * .01f * customerZoomRatio;
			} else {
				// Past 1.3 each frame adds half the gap to 1.32. At 1.30 it adds .01 to reach
				// 1.31, then .005 to reach 1.315, so it eases toward 1.32 without quite reaching
				// it.
				float addZoom = Mathf.Max ((1.25f + .07f - this.cameraRig.GetComponentInChildren<tk2dCamera> ().ZoomFactor) / 2, 0);
				if (addZoom > 0) {
					this.cameraRig.GetComponentInChildren<tk2dCamera> ().ZoomFactor += addZoom;
					this.Customer.transform.localScale += Vector3.one * addZoom * customerZoomRatio;
				}
			}
		}
	}

	/// <summary>
	/// Activates only the chosen chef and stores the choice in restartData so a replay reuses it.
	/// It unpauses, but gameStarted is still false, so no pause UI changes.
	/// </summary>
	public void SelectChef (ChefName _chefName) {
		this.selectedChefName = _chefName;
		this.restartData.LastUsedChef = this.selectedChefName;
		if (this.selectedChefName == ChefName.Lorraine) {
			BAudioManager.Instance.CreateAndPlayAudio(this.Lorraine.CharacterSelectClip, false);
			this.Lorraine.gameObject.SetActive(true); }
		else {
			BAudioManager.Instance.CreateAndPlayAudio(this.Benedict.CharacterSelectClip, false);
			this.Benedict.gameObject.SetActive(true); }

		this.Chef.transform.DOLocalMoveX (this.phases [0].ChefX, 2f).SetEase (Ease.InOutCubic);
		this.Chef.Animate ("PrepIdle", true);
		this.cameraRig.GetComponentInChildren<SuperBlur.SuperBlur>().enabled = false;
		this.Paused = false;
	}

	/// <summary>
	/// On a restart it waits 1.2s first. The countdown slides up from off screen and gameplay
	/// begins 2s later, with the first ticket spawned before phase 0 starts.
	/// </summary>
	public IEnumerator StartGame (bool _restart) {
		this.cameraRig.GetComponentInChildren<SuperBlur.SuperBlur>().enabled = false;
		this.TitleUI.gameObject.SetActive(false);
		this.Chef.Animate ("PrepIdle", true);

		BAudioManager.Instance.PlayMusic(this.gameMusicClip, null, 0f, 0.7f);

		if (_restart) { yield return new WaitForSeconds(1.2f); }

		this.countdown.GetComponent<MeshRenderer> ().enabled = true;
		this.countdown.state.SetAnimation (0, "Countdown", false);
		this.countdown.transform.localPosition = new Vector3 (this.countdown.transform.localPosition.x, countDownOffScreenY);
		this.countdown.transform.DOLocalMoveY (countDownY, .3f);
		yield return new WaitForSeconds (2);
		this.gameStarted = true;
		this.Paused = false;

		this.GameUI.gameObject.SetActive(true);
		this.PlayUI.gameObject.SetActive (true);
		this.SetPauseButtonActive (true);
		TicketManager.Instance.SpawnTicket();
		this.SwitchPhase(0);
	}

	/// <summary>
	/// The run sound plays only on a real change. StopPhase and StartPhase always run, so passing
	/// the current index restarts that phase. The camera and customer take CameraMoveTime, and the
	/// chef arrives in half of it.
	/// </summary>
	public void SwitchPhase (int _phaseIndex) {
		if (_phaseIndex != this.phaseIndex) {
			BAudioManager.Instance.CreateAndPlayAudio(this.Chef.RunClip, false);
        }

		this.phases[this.phaseIndex].StopPhase();
		this.phaseIndex = _phaseIndex;
		this.phases[this.phaseIndex].StartPhase();
		this.cameraRig.transform.DOMoveX(this.phases[this.phaseIndex].CameraX, CameraMoveTime).SetEase(CameraMoveEase);
		this.Customer.transform.DOLocalMoveX (this.phases [this.phaseIndex].CameraX + Customer.OffsetX, CameraMoveTime).SetEase (CameraMoveEase);
		this.Chef.transform.DOLocalMoveX (this.phases [this.phaseIndex].ChefX, CameraMoveTime / 2).SetEase (CameraMoveEase);

		// Coming back to prep with no tickets left spawns one, so the player is never idle.
		if(_phaseIndex == 0 && this.GetComponent<TicketManager>().TicketCount == 0) { this.GetComponent<TicketManager>().SpawnTicket (); }
	}

	/// <summary>
	/// Needs CurrentTicket set. A zero score counts as a strike, and destroying the current ticket
	/// sends play back to prep.
	/// </summary>
	public void FinishServing () {
		CustomerEmotion emotion;
		int ticketScore = this.CurrentTicket.GetScore (out emotion);
		this.score += ticketScore;
		if (ticketScore == 0) { this.addStrike (); }
		else { BAudioManager.Instance.CreateAndPlayAudio(this.ticketSuccessClip, false); }

		this.Score.gameObject.SetActive (true);
		this.Score.GetComponentInChildren<TextMeshProUGUI> ().text = FormatScore (this.score);

		this.Customer.ShowServed (emotion);

		this.DestroyTicket (this.CurrentTicket);
	}

	/// <summary>
	/// A strike on the current ticket during the serve phase is ignored: the ticket stays and no
	/// strike is added. Otherwise the ticket is removed, and a current ticket resets play to prep.
	/// </summary>
	public void DestroyTicket (Ticket _ticket, bool _strike = false) {
		bool ticketIsCurrent = _ticket == this.CurrentTicket;
		if (this.phaseIndex == 2 && ticketIsCurrent && _strike) { return; }

		TicketManager.Instance.DestroyTicket(_ticket);
		if (_strike) {
			Customer.ShowCancelTicket();
			this.addStrike();
		}

		if (ticketIsCurrent) { this.resetToPhase1 (); }
	}

	/// <summary>
	/// Only the hide branch checks the button for null.
	/// </summary>
	public void SetTrashButtonActive (bool _active) {
		float inTime = .3f;
		if (_active) { this.trashButton.GetComponent<RectTransform>().DOAnchorPosY (trashButtonOnScreenY, inTime).SetEase (Ease.OutQuad); }
		else if (this.trashButton != null) { this.trashButton.GetComponent<RectTransform>().DOAnchorPosY (trashButtonOffScreenY, inTime).SetEase (Ease.InQuad); }
	}
	public void SetPauseButtonActive (bool _active) {
		float inTime = .3f;
		if (_active) { this.pauseButton.GetComponent<RectTransform>().DOAnchorPos (pauseButtonPosition, inTime).SetEase (Ease.OutQuad); }
		else if (this.pauseButton != null) { this.pauseButton.GetComponent<RectTransform>().DOAnchorPos (pauseButtonOffScreen, inTime).SetEase (Ease.InQuad); }
	}

	/// <summary>
	/// Expects the arrow Image at child index 1. Showing pops the box to 1.15 scale over .2s and
	/// settles it to 1. Hiding runs only while the box is active in the hierarchy.
	/// </summary>
	public static void SetTutorialBoxActive (GameObject _tutorialBox, bool _active) {
		Image arrow = _tutorialBox.transform.GetChild (1).GetComponent<Image> ();
		if (_active) {
			_tutorialBox.gameObject.SetActive (true);
			_tutorialBox.transform.localScale = Vector3.zero;
			_tutorialBox.transform.DOScale (Vector3.one * 1.15f, .2f).SetEase (Ease.OutQuad).OnComplete (() =>
				{
					_tutorialBox.transform.DOScale (Vector3.one, .05f).SetEase (Ease.InOutQuad);
				});

			// A zero-length fade killed with completion makes the arrow transparent at once,
			// before the delayed fade-in.
			arrow.DOFade (0, 0).Kill(true);
			arrow.DOFade (1, .25f).SetDelay (.3f).SetEase (Ease.Linear).OnComplete (() =>
				{
					DOTweenAnimation[] allDOTAnims = arrow.GetComponentsInChildren<DOTweenAnimation> ();
					// Once the arrow is visible its child animations are sent back to their start
					// and played.
					foreach (DOTweenAnimation dotAnim in allDOTAnims) { dotAnim.DOGoto (0, true); }
				});
		}
		else if (_tutorialBox != null && _tutorialBox.activeInHierarchy) {
			arrow.DOFade (0, .3f).SetEase (Ease.Linear);
			_tutorialBox.transform.DOScale (Vector3.zero, .3f).SetDelay (.2f).SetEase (Ease.OutQuad).OnComplete (() =>
				{
					_tutorialBox.gameObject.SetActive (false);
				}); }
	}

	/// <summary>
	/// Strike images are indexed by the count before incrementing, and strikes past the array
	/// length add no image. The third strike starts the results sequence.
	/// </summary>
	void addStrike ()
	{
		BAudioManager.Instance.CreateAndPlayAudio(this.ticketFailClip, false);
		float strikeScale = .9f;
		if (this.strikes == 0) {
			this.strikeText.gameObject.SetActive (true);
			this.strikeText.localScale = Vector3.one * 2;
			this.strikeText.DOScale (Vector3.one * strikeScale, .3f);
		}
		if (this.strikes < this.strikeImages.Length) {
			this.strikeImages [this.strikes].enabled = true;
			this.strikeImages [this.strikes].transform.localScale = Vector3.one * 2;
			this.strikeImages [this.strikes].transform.DOScale (Vector3.one * strikeScale, .3f); 
		}

		this.strikes++;
		if (this.strikes >= 3) { StartCoroutine (this.showResults ()); }

		BAudioManager.Instance.CreateAndPlayAudio(this.Chef.FailClip, false);
	}

	/// <summary>
	/// In prep it only clears the table. From other phases it resets the sucker and returns to
	/// phase 0. The trash button also calls it.
	/// </summary>
	void resetToPhase1 ()
	{
		BAudioManager.Instance.CreateAndPlayAudio(this.trashClip, false);

		if (this.phaseIndex == 0) { this.GetComponent<Phase1PrepManager> ().ClearAllTableIngredients (); }
		else {
			this.GetComponent<Phase2CookManager>().ResetSucker();
			this.SwitchPhase(0);
		}
	}

	/// <summary>
	/// Reloads the same scene as goToScene but without the back-button sound. The RestartAction
	/// tells the next Start what to do.
	/// </summary>
	public void Restart () {
		this.restartData.RestartAction = RestartAction.Game;
		this.phases[this.phaseIndex].FadeEffectsVolume(0);
		BEmptySceneGarbageCollector.GoToScene("Gameplay", .5f);
	}
	public void ReturnToTitle () { this.goToScene (RestartAction.Title); }
	public void CharacterSelect () { this.goToScene (RestartAction.CharacterSelect); }
	private void goToScene (RestartAction _restartAction) {
		BAudioManager.Instance.CreateAndPlayAudio(this.ButtonBackClip, false);
		this.restartData.RestartAction = _restartAction;
		this.phases[this.phaseIndex].FadeEffectsVolume(0);
		BEmptySceneGarbageCollector.GoToScene("Gameplay", .5f);
	}

	/// <summary>
	/// showingResults starts the Update zoom at once. The camera pans to a point offset from the
	/// current phase camera, and after 2s play pauses.
	/// </summary>
	IEnumerator showResults ()
	{
		this.showingResults = true;

		if (this.score > SaveData.BestScore) { SaveData.BestScore = this.score; }
		foreach (IPhaseManager phase in this.phases) { phase.StopPhase(); }

		TicketManager.Instance.DestroyAll ();
		this.cameraRig.transform.DOLocalMove (new Vector3(1242 + this.Customer.OffsetX + this.phases[this.phaseIndex].CameraX, -120), 1.0f).SetEase (CameraMoveEase);
		yield return new WaitForSeconds (2f);
		// gameStarted is true here, so the setter activates the pause overlay; it is hidden again
		// two lines below.
		this.Paused = true;
		this.resultOverlay.ShowResults (this.score, SaveData.BestScore);
		this.pauseOverlay.gameObject.SetActive (false);
		this.PlayUI.gameObject.SetActive (false);

		BAudioManager.Instance.PlayMusic(this.resultsMusicClip, null, 0f, 0.7f);
	}

	/// <summary>
	/// Puts "$" first, then inserts commas every three digits from the right, stopping before the
	/// "$". For 1234567, "$1234567" becomes "$1234,567" at index 5, then "$1,234,567" at index 2.
	/// </summary>
	public static string FormatScore(int _score) {
		string scoreText = string.Format ("${0}", _score);
		for (int i = scoreText.Length - 3; i > 1; i -= 3) { scoreText = scoreText.Insert (i, ","); }
		return scoreText;
	}
}
