/*
 * Runs the prep stage. Ingredients spawn on a conveyor and drift right until they despawn. A touch
 * on one tosses it onto the chopping board, and taps on the board count chops. Fully chopped
 * ingredients are dragged onto the catapult, and touching the catapult flings them into the pot if
 * they match a ticket. Update drives movement, dragging, chop resolution and timed spawns, while
 * the touch handlers that SetPause subscribes change each ingredient's Status. The ingredients
 * list holds every live ingredient, and Status marks its stage. StartPhase must run first, because
 * SetPause subscribes only while isCurrent is true.
 */
using UnityEngine;
using Spine.Unity;
using System.Collections;
using System.Collections.Generic;
using DG.Tweening;
using DG.Tweening.Core;

public class Phase1PrepManager : MonoBehaviour, IPhaseManager
{
	private static readonly Vector3 ingredientSpawnPosition = new Vector3(-880, 72);
	private static readonly Vector3 choppingBoardPosition = new Vector3(-233, 207);
	private static readonly Vector3 foodFlingerPosition = new Vector3(335, 245);
	private static readonly Vector3 potTopPosition = new Vector3(0, 157);
	private static readonly Vector3 offPosition = new Vector3(800, 1000);
	/// <summary>
	/// getTablePosition cycles through both arrays with one index, and their lengths differ (6 and
	/// 7), so the pairs shift after the first cycle; index 6 gives X 0 with Y 15.
	/// </summary>
	private static readonly float[] tableXOffsets = new float[] { 0, -100, 100, -50, 50, -100 };
	private static readonly float[] tableYOffsets = new float[] { 60, 45, 30, 15, 5, 0, 15 };
	private static readonly Vector3 cloudStartPosition = new Vector3(-210, 284);
	private static readonly Vector3 slashStartPosition = new Vector3(-605, 250);
	/// <summary>
	/// Local X at which moveIngredients destroys a conveyor ingredient; from the spawn X of -880 at
	/// 150 units per second that takes about 9.9 seconds.
	/// </summary>
	private const float ingredientDespawnX = 600;
	private const int ingredientSelectSortingOrder = 130;
	/// <summary>
	/// Minimum gap between counted chops and the delay before each slash effect; several tweens
	/// reuse it as a length too.
	/// </summary>
	private const float chopDuration = 0.3f;
	private const int slashVariations = 4;
	private const float slashEndX = -50;
	[SerializeField]
	private GameObject conveyorBelt;
	[SerializeField]
	private GameObject prepTable;
	[SerializeField]
	private GameObject choppingBoard;
	[SerializeField]
	private tk2dSprite slash;
	[SerializeField]
	private SkeletonAnimation catapult;
	[SerializeField]
	private GameObject pot;
	[SerializeField]
	private GameObject ingredientPrefab;
	[SerializeField]
	private GameObject ingredientsOnFlingerDisplay;
	[SerializeField]
	private GameObject noTicketMatchDisplay;
	[SerializeField]
	private tk2dSprite cloud;
	[SerializeField]
	private AudioClip conveyorBeltClip;
	[SerializeField]
	private AudioClip singleChopClip;
	[SerializeField]
	private GameObject[] tutorialBoxes;
	[SerializeField]
	public GameObject TutorialTimed;
	[SerializeField]
	private GameObject tutorialTrash;
	[SerializeField]
	private GameObject movePastTutBox1Button;



	private GameManager gameManager;
	private bool isCurrent = false;


	/// <summary>
	/// Every spawned ingredient not yet destroyed, whatever its Status; only moveIngredients,
	/// flingIngredient and clearIngredient remove entries.
	/// </summary>
	private List<Ingredient> ingredients = new List<Ingredient>();
	private bool isDraggingIngredients { get { return draggingIngredients.Length > 0; } }
	/// <summary>
	/// Ingredients tossed onto the board; used for the tutorial two-item limit and the chop bounce,
	/// and entries leave when dragged to the flinger.
	/// </summary>
	private List<Ingredient> ingredientsOnChoppingBoard = new List<Ingredient>();
	/// <summary>
	/// Set once a drag's touch leaves the board collider; until then dragged items stay put, and on
	/// release it decides whether they hop back to the board.
	/// </summary>
	private bool hasDraggedOffBoard = false;
	private Ingredient[] draggingIngredients = new Ingredient[0];



	/// <summary>
	/// Measured in GameManager.TimeUnpaused; starting at 0 makes the first unpaused Update attempt
	/// a spawn.
	/// </summary>
	private float nextIngredientSpawnTime = 0;
	private bool lastIngredientSpawnedWasRandom = false;


	/// <summary>
	/// Time.time of the last counted chop, used both to throttle chops and to time the slash in
	/// checkChoppedIngredients.
	/// </summary>
	private float lastChopTime;
	private int chopsSoFar;
	/// <summary>
	/// Each tossed ingredient adds DesignValues.ChopsRequired here; both counters return to 0 once
	/// chopping completes or the table is cleared.
	/// </summary>
	private int chopsRequired;
	/// <summary>
	/// Advanced by every getTablePosition call so successive items land in different offset slots.
	/// </summary>
	private int tableOffsetIndex;
	private int slashIndex;

	private AudioSource conveyorBeltSource;

    private Coroutine noTicketMatchCoroutine;
	private Tweener noTicketMatchTweener;

	// tutorial
	private bool needToSeeTrashTutorial = false;


	public float CameraX { get { return 0; } }
	public float ChefX { get { return -1485; } }


	/// <summary>
	/// True as soon as any ingredient has left the conveyor, including ones mid-removal; an empty
	/// list gives false.
	/// </summary>
	public bool AnyIngredientsTrashable {
		get {
			for (int i = 0; i < ingredients.Count; ++i) {
				if (ingredients[i].Status != IngredientStatus.OnConveyor) {
					return true;
				}
			}

			return false;
		}
	}

	/// <summary>
	/// StopPhase unsubscribes the touch handlers and destroys the belt audio when this component
	/// goes away.
	/// </summary>
	private void OnDestroy() {
		StopPhase();
	}

	private void Start() {
		gameManager = GetComponent<GameManager>();
	}


	private void Update() {
		// While paused, nothing moves, drags or spawns.
		if (GameManager.Instance.Paused) {
			return;
		}

		moveIngredients();

		if (isCurrent && isDraggingIngredients) {
			// Dragged items follow the touch only once it has left the board; each later item
			// closes a larger share of the gap per frame (20%, 25%, 30%...).
			if (hasDraggedOffBoard || !choppingBoard.GetComponent<Collider2D>().OverlapPoint(TouchInputManager.Instance.TouchPosition)) {
				for (int i = 0; i < draggingIngredients.Length; ++i) {
					draggingIngredients[i].transform.position += ((Vector3)TouchInputManager.Instance.TouchPosition - draggingIngredients[i].transform.position) * (0.2f + 0.05f * i);

					// Wobble plays only on the frame the drag first leaves the board, since
					// hasDraggedOffBoard is set right after.
					if (!hasDraggedOffBoard) {
						draggingIngredients[i].WobbleChopSprites();
					}
				}
				hasDraggedOffBoard = true;
			}
		}

		checkChoppedIngredients();

		// A spawn is attempted every 1.5 unpaused seconds; the timer resets even when
		// spawnIngredient adds nothing.
		if (GameManager.Instance.TimeUnpaused >= nextIngredientSpawnTime) {
			spawnIngredient();
			nextIngredientSpawnTime = GameManager.Instance.TimeUnpaused + 1.5f;
		}
	}



	public void StartPhase() {
		// isCurrent must be true before SetPause(false), or the touch handlers would not be
		// subscribed.
		isCurrent = true;
		SetPause(false);
		gameManager.Chef.Animate("PrepIdle", true);
		gameManager.Customer.Style = Utilities.RandomEnum<CustomerStyle>();

		tableOffsetIndex = 0;

		// A catapult left in its Fling pose plays Reset once, then loops Idle.
		if (catapult.AnimationName == "Fling") {
			catapult.state.SetAnimation(0, "Reset", false).Complete += (trackEntry) => {
				catapult.state.SetAnimation(0, "Idle", true);
			};
		}
		else {
			catapult.state.SetAnimation(0, "Idle", true);
		}

		if (gameManager.Tutorial) {
			// starting tutorial, so have player read box before they're free to move on...
			movePastTutBox1Button.SetActive(true);
			GameManager.SetTutorialBoxActive(tutorialBoxes[0], true);

			needToSeeTrashTutorial = true;
		}

		// Looping belt sound at half volume; StopPhase destroys its object.
		conveyorBeltSource = BAudioManager.Instance.CreateAndPlayAudio(conveyorBeltClip, true, 0.5f);
	}


	public void StopPhase() {
		// Pausing while isCurrent is still true unsubscribes touches and hides the trash button;
		// swapping these two lines would skip that.
		SetPause(true);
		isCurrent = false;
		// Undoes the zero time scale SetPause(true) just applied to the catapult.
		catapult.timeScale = 1;

		if (conveyorBeltSource != null) {
			Destroy(conveyorBeltSource.gameObject);
		}
	}


	/// <summary>
	/// Touch subscription, trash button and flinger display change only while this phase is
	/// current; animation speeds change every time.
	/// </summary>
	public void SetPause(bool _paused) {
		if (isCurrent) {
			if (_paused) {
				if (TouchInputManager.Instance != null) {
					TouchInputManager.Instance.OnTouchStart -= handleTouchStart;
					TouchInputManager.Instance.OnTouchEnd -= handleTouchEnd;
				}

				gameManager.SetTrashButtonActive(false);
			}
			else {
				TouchInputManager.Instance.OnTouchStart += handleTouchStart;
				TouchInputManager.Instance.OnTouchEnd += handleTouchEnd;

				// The tutorial never shows the trash button here.
				if (AnyIngredientsTrashable && !gameManager.Tutorial) {
					gameManager.SetTrashButtonActive(true);
				}
			}


			if (ingredientsOnFlingerDisplay != null) {
				displayFlingerIngredients(!_paused);
			}
		}



		// Paused animations freeze at time scale 0; running belt animations play at 1.5.
		catapult.timeScale = _paused ? 0 : 1;

		if (conveyorBelt != null) {
			foreach (SkeletonAnimation anim in conveyorBelt.GetComponentsInChildren<SkeletonAnimation>()) {
				anim.timeScale = _paused ? 0 : 1.5f;
			}
		}
	}

	public void FadeEffectsVolume(float _volume) {
		// DOTween's AudioSource extension fades the belt loop to _volume over chopDuration (0.3
		// s).
		conveyorBeltSource.DOFade(_volume, chopDuration);
	}

	/// <summary>
	/// Throws away every ingredient off the conveyor and resets chop counters and the table slot,
	/// so the next toss lands in the first slot again.
	/// </summary>
	public void ClearAllTableIngredients() {
		for (int i = 0; i < ingredients.Count; ++i) {
			if (ingredients[i].Status != IngredientStatus.OnConveyor) {
				// Removing keeps the ingredient out of the conveyor, chop, drag and flinger checks
				// while clearIngredient animates it.
				ingredients[i].Status = IngredientStatus.Removing;
				StartCoroutine(clearIngredient(ingredients[i]));
			}
		}

		ingredientsOnChoppingBoard = new List<Ingredient>();
		chopsSoFar = 0;
		chopsRequired = 0;
		tableOffsetIndex = 0;

		gameManager.SetTrashButtonActive(false);

		GameManager.SetTutorialBoxActive(tutorialTrash, false);
	}


	private void moveIngredients() {
		// Iterates backward so RemoveAt does not skip the next entry; runs even when this phase is
		// not current.
		for (int i = ingredients.Count - 1; i >= 0; --i) {
			Ingredient ingredient = ingredients[i];

			if (ingredient.Status == IngredientStatus.OnConveyor) {
				ingredients[i].transform.localPosition += new Vector3(1.5f * 100 * Time.deltaTime, 0);

				if (ingredients[i].transform.localPosition.x >= ingredientDespawnX) {
					Destroy(ingredients[i].gameObject);
					ingredients.RemoveAt(i);
				}
			}
		}
	}


	private void spawnIngredient() {
		// Outside the tutorial a design value can skip this spawn entirely; with no tickets
		// nothing spawns either.
		if (DesignValues.IsNextIngredientSpawnMissing && !gameManager.Tutorial) {
			return;
		}


		if (TicketManager.Instance.TicketCount > 0) {
			// Default pick is weighted by tickets, and outside the tutorial it may be replaced by
			// a fully random type.
			IngredientType type = TicketManager.Instance.RandomIngredientFromTickets();

			if (DesignValues.IsNextIngredientSpawnTotallyRandom && !gameManager.Tutorial) {
				type = Utilities.RandomEnum<IngredientType>();
			}

			// A ticket-based random pick marks the flag, so the following spawn tries to supply an
			// ingredient from the best ticket that is not already anywhere in ingredients. The
			// supplied spawn clears it.
			if (lastIngredientSpawnedWasRandom || !DesignValues.IsNextIngredientSpawnRandomFromTickets) {
				lastIngredientSpawnedWasRandom = false;
				Ticket bestTicket;
				bool allTicketsComplete;
				TicketManager.Instance.FindBestMatchingTicket(ingredients, out bestTicket, out allTicketsComplete);
				// Supplies the first type of the best ticket that has no ingredient of that type
				// anywhere in the list, whatever its status; if every type is present, the earlier
				// pick stands.
				if (!allTicketsComplete && bestTicket != null) {
					foreach (IngredientType t in bestTicket.IngredientTypes) {
						bool found = false;

						for (int j = 0; j < ingredients.Count; ++j) {
							if (ingredients[j].IngredientType == t) {
								found = true;
								break;
							}
						}

						if (!found) {
							type = t;
							break;
						}
					}
				}
			}
			else {
				lastIngredientSpawnedWasRandom = true;
			}

			// The new ingredient is parented to the belt at the spawn point so moveIngredients can
			// slide it in local space.
			GameObject ingredientObject = Instantiate(ingredientPrefab);
			Ingredient ingredient = ingredientObject.GetComponent<Ingredient>().Init(type);
			ingredient.Status = IngredientStatus.OnConveyor;
			ingredient.transform.SetParent(conveyorBelt.transform);
			ingredient.transform.localPosition = ingredientSpawnPosition;

			ingredients.Add(ingredient);
		}
	}


	/// <summary>
	/// Adds the current slot's offset to _basePosition and advances the slot; the Y offset is also
	/// written to Z. Slot 0 on the board gives (-233, 267, 60).
	/// </summary>
	private Vector3 getTablePosition(Vector3 _basePosition) {
		Vector3 position = new Vector3(tableXOffsets[tableOffsetIndex % tableXOffsets.Length], tableYOffsets[tableOffsetIndex % tableYOffsets.Length], tableYOffsets[tableOffsetIndex % tableYOffsets.Length]);
		++tableOffsetIndex;
		return _basePosition + position;
	}


	private void checkChoppedIngredients() {
		// True on exactly one frame, when Time.time crosses lastChopTime + 0.3. A chop at 10.0
		// fails on a 10.28 frame, fires on a 10.31 frame (10.28 < 10.3), and fails again
		// afterward.
		if (Time.time >= lastChopTime + chopDuration && Time.time - Time.deltaTime < lastChopTime + chopDuration) {
			slash.color = Color.white;
			slash.SetSprite("ST_Slash_0" + Random.Range(1, slashVariations + 1));
			slash.transform.localScale = Vector3.one * 0.2f;

			Vector3 from = slashStartPosition;
			Vector3 to = new Vector3(slashEndX, slashStartPosition.y);

			// Slashes cycle through three angles: remainder 0 sweeps high to low at -25 degrees,
			// remainder 1 low to high at 25, otherwise flat.
			++slashIndex;
			if (slashIndex % 3 == 0) {
				from.y += 70;
				to.y -= 70;

				slash.transform.eulerAngles = new Vector3(0, 0, -25);
			}
			else if (slashIndex % 3 == 1) {
				from.y -= 70;
				to.y += 70;

				slash.transform.eulerAngles = new Vector3(0, 0, 25);
			}
			else {
				slash.transform.eulerAngles = Vector3.zero;
			}

			slash.transform.localPosition = from;

			float slashDuration = 0.25f;

			// Over 0.25 s the slash fades in to 0.7 alpha and out again, sweeping right and
			// growing from 0.2 to 0.8 scale in the first 0.05 s.
			slash.DOColor(new Color(1, 1, 1, 0.7f), slashDuration * 0.5f).OnComplete(() => {
				slash.DOColor(new Color(1, 1, 1, 0), slashDuration * 0.5f).SetEase(Ease.Linear);
			});

			slash.transform.DOLocalMove(to, slashDuration);
			slash.transform.DOScale(Vector3.one * 0.8f, slashDuration * 0.2f).SetEase(Ease.Linear);

			BAudioManager.Instance.CreateAndPlayAudio(singleChopClip);

			foreach (Ingredient ingredient in ingredientsOnChoppingBoard) {
				float ingredientY = ingredient.transform.localPosition.y;
				// The int overload of Random.Range excludes its max, so each board item hops up 5
				// to 9 units and back in 0.2 s.
				ingredient.transform.DOLocalMoveY(ingredientY + Random.Range(5, 10), 0.1f, false).OnComplete(() => {
					ingredient.transform.DOLocalMoveY(ingredientY, 0.1f, false).SetEase(Ease.InQuad);
				});
			}

			// When tapped chops reach the required total, every GettingChopped item becomes
			// FullyChopped and a cloud puff rises 50 units while fading over 0.6 s.
			if (chopsSoFar >= chopsRequired) {
				foreach (Ingredient ingredient in ingredients) {
					if (ingredient.Status == IngredientStatus.GettingChopped) {
						ingredient.Status = IngredientStatus.FullyChopped;
						ingredient.SetChopSprites();
					}
				}

				chopsSoFar = 0;
				chopsRequired = 0;

				cloud.transform.localPosition = cloudStartPosition;
				cloud.color = Color.white;

				float duration = 0.6f;
				cloud.transform.DOLocalMove(cloudStartPosition + new Vector3(0, 50, 0), duration, false);
				cloud.DOColor(new Color(1, 1, 1, 0), duration).SetEase(Ease.OutQuad);
			}
		}
	}


	/// <summary>
	/// Checked in priority order: drag chopped items from the board, touch the catapult, then pick
	/// from the conveyor.
	/// </summary>
	private void handleTouchStart(Vector2 _touchPosition) {
		if (choppingBoard.GetComponent<Collider2D>().OverlapPoint(_touchPosition)) {
			List<Ingredient> choppedIngredients = new List<Ingredient>();

			foreach (Ingredient ingredient in ingredients) {
				if (ingredient.Status == IngredientStatus.FullyChopped) {
					choppedIngredients.Add(ingredient);
				}
			}

			// Every FullyChopped ingredient is dragged together; if there are none, the touch
			// falls through to the catapult and conveyor checks.
			draggingIngredients = choppedIngredients.ToArray();

			if (isDraggingIngredients) {
				hasDraggedOffBoard = false;
				return;
			}
		}

		if (catapult.GetComponent<Collider2D>().OverlapPoint(_touchPosition)) {
			Ticket ticket;
			// The return value chooses fling versus bounce back, and the out parameter writes the
			// perfect-match flag straight into gameManager.
			bool ingredientsMatchTicket = TicketManager.Instance.FindBestMatchingTicket(ingredients, out ticket, out gameManager.IsTicketMatchedPerfectly);
			// Flung items stay in the list until flingIngredient finishes, so index i stays valid
			// in this loop; it also delays each fling by i * 0.08 s.
			for (int i = ingredients.Count - 1; i >= 0; --i) {
				if (ingredients[i].Status == IngredientStatus.OnFlinger) {
					if (ingredientsMatchTicket) {

						float delay = 0.08f;
						ingredients[i].transform.SetParent(pot.transform, true);
						StartCoroutine(flingIngredient(ingredients[i], potTopPosition, i * delay));

						catapult.state.SetAnimation(0, "Fling", false);

						if (gameManager.Tutorial && gameManager.TutorialIndex == 4) {
							gameManager.TutorialIndex = 5;

							GameManager.SetTutorialBoxActive(tutorialBoxes[4], false);
						}

						gameManager.CurrentTicket = ticket;
						gameManager.SwitchPhase(GamePhase.Cook);
					}
					else {
						// On a mismatch each flinger item hops to a fresh table slot near the
						// flinger, with later indices taking 0.02 s longer each.
						float jumpPower = 100;
						float duration = 0.2f;
						float durationOffset = 0.02f;
						int jumpTimes = 1;

						ingredients[i].StartTween((transform) => {
							return transform.DOLocalJump(getTablePosition(foodFlingerPosition), jumpPower, jumpTimes, duration + i * durationOffset, false).SetEase(Ease.Linear);
						});

						// The first mismatch in the tutorial swaps the timed box for the trash
						// tip.
						if (needToSeeTrashTutorial) {
							needToSeeTrashTutorial = false;

							GameManager.SetTutorialBoxActive(TutorialTimed, false);
							GameManager.SetTutorialBoxActive(tutorialTrash, true);
						}
					}
				}
			}

			if (!ingredientsMatchTicket) {
				// Restarts the no-match popup from the beginning if it is already showing.
				Utilities.SafeStopCoroutine(this, ref noTicketMatchCoroutine);
				noTicketMatchCoroutine = StartCoroutine(showNoTicketMatchDisplay());
			}

			return;
		}





		// Tosses only the first conveyor ingredient under the touch; the loop breaks after one.
		foreach (Ingredient touchedIngredient in ingredients) {
			if (touchedIngredient.Status == IngredientStatus.OnConveyor && touchedIngredient.GetComponent<Collider2D>().OverlapPoint(_touchPosition)) {

				if (gameManager.Tutorial) {
					// The tutorial allows at most two board items, and they must differ in type.
					if (ingredientsOnChoppingBoard.Count >= 2 || (ingredientsOnChoppingBoard.Count == 1 && touchedIngredient.IngredientType == ingredientsOnChoppingBoard[0].IngredientType)) {
						return;
					}
				}

				ingredientsOnChoppingBoard.Add(touchedIngredient);
				touchedIngredient.Status = IngredientStatus.GettingChopped;
				chopsRequired += DesignValues.ChopsRequired.intValue;
				touchedIngredient.SetSprite(true);

				touchedIngredient.transform.SetParent(prepTable.transform);

				float jumpPower = 200;
				float jumpDuration = 0.45f;
				float scaleFactor = 1.4f;
				int jumpTimes = 1;

				// Hops 200 high over 0.45 s, while scaling to 1.4 over 0.315 s and back to 1 over
				// 0.135 s.
				touchedIngredient.transform.DOLocalJump(getTablePosition(choppingBoardPosition), jumpPower, jumpTimes, jumpDuration, false).SetEase(Ease.Linear).OnComplete(() => {
					touchedIngredient.SetSprite(false);
				});
				touchedIngredient.transform.DOScale(Vector3.one * scaleFactor, jumpDuration * 0.7f).OnComplete(() => {
					touchedIngredient.transform.DOScale(Vector3.one, jumpDuration * chopDuration).SetEase(Ease.InCubic);
				});
				touchedIngredient.GetComponent<tk2dSprite>().SortingOrder = ingredientSelectSortingOrder;

				if (!gameManager.Tutorial) {
					gameManager.SetTrashButtonActive(true);
				}

				BAudioManager.Instance.CreateAndPlayAudio(gameManager.Chef.TossClip);

				// In tutorial step 1, placing the second ingredient moves to step 2.
				if (gameManager.Tutorial && gameManager.TutorialIndex == 1 && ingredientsOnChoppingBoard.Count >= 2) {
					gameManager.TutorialIndex = 2;

					GameManager.SetTutorialBoxActive(tutorialBoxes[1], false);
					GameManager.SetTutorialBoxActive(tutorialBoxes[2], true);
				}
				// already hiding this message in tutorialBox 1
				else if (TutorialTimed.activeInHierarchy) {
					GameManager.SetTutorialBoxActive(TutorialTimed, false);
				}

				break;
			}
		}
	}


	/// <summary>
	/// Where the drop lands is judged by the first dragged item alone: local y above -35 (245 -
	/// 280) and x above 55 (335 - 280) sends every dragged item to the flinger.
	/// </summary>
	private void handleTouchEnd(Vector2 _touchPosition) {
		if (isDraggingIngredients) {
			int flingToAreaWidth = 280;
			float jumpStrength = 200;
			float jumpDuration = chopDuration;
			int jumpTimes = 1;

			if (draggingIngredients[0].transform.localPosition.y > foodFlingerPosition.y - (flingToAreaWidth)) {
				if (draggingIngredients[0].transform.localPosition.x > foodFlingerPosition.x - flingToAreaWidth) {
					foreach (Ingredient ingredient in draggingIngredients) {
						ingredientsOnChoppingBoard.Remove(ingredient);

						ingredient.StartTween((transform) => {
							return transform.DOLocalJump(getTablePosition(foodFlingerPosition), jumpStrength, jumpTimes, jumpDuration, false);
						});

						StartCoroutine(ingredient.Rumble());
						ingredient.Status = IngredientStatus.OnFlinger;
					}

					BAudioManager.Instance.CreateAndPlayAudio(gameManager.Chef.GruntClip);

					displayFlingerIngredients(true);

					if (gameManager.Tutorial && gameManager.TutorialIndex == 3) {
						gameManager.TutorialIndex = 4;

						GameManager.SetTutorialBoxActive(tutorialBoxes[3], false);
						GameManager.SetTutorialBoxActive(tutorialBoxes[4], true);
					}

					// Skips the return-to-board hop for items just placed on the flinger.
					goto doNotSetChoppedIngredientsBackToChoppingBoard;
				}
			}

			// If the touch never left the board, nothing moved, so nothing needs to hop back.
			if (hasDraggedOffBoard) {
				foreach (Ingredient ingredient in draggingIngredients) {
					ingredient.StartTween((transform) => {
						return transform.DOLocalJump(getTablePosition(choppingBoardPosition), jumpStrength, jumpTimes, jumpDuration, false);
					});
				}
			}


			doNotSetChoppedIngredientsBackToChoppingBoard:

			draggingIngredients = new Ingredient[0];
		}


		// A chop counts on release over the board only while chops are pending and at least 0.3 s
		// after the last one.
		if (choppingBoard.GetComponent<Collider2D>().OverlapPoint(_touchPosition) && chopsRequired > 0 && Time.time >= lastChopTime + chopDuration) {
			if (gameManager.Tutorial) {
				// In the tutorial, chops are ignored until the first box is dismissed and
				// TutorialIndex reaches 1.
				if (gameManager.TutorialIndex < 1) {
					return;
				}
			}

			++chopsSoFar;
			// The tap rate is clamped to 1–15 and mapped to a chop animation speed of 1–3; 7.5
			// taps per second gives 0.5, so 2x.
			float chopsPerSecond = TouchInputManager.TouchesPerSecond();
			chopsPerSecond = Mathf.Clamp(chopsPerSecond, 1f, 15f);
			float perSecond01 = chopsPerSecond / 15f;
			gameManager.Chef.Animate("PrepStart", false, Mathf.Lerp(1, 3, perSecond01));

			lastChopTime = Time.time;

			if (gameManager.Tutorial && gameManager.TutorialIndex == 2 && chopsSoFar >= chopsRequired) {
				gameManager.TutorialIndex = 3;

				GameManager.SetTutorialBoxActive(tutorialBoxes[2], false);
				GameManager.SetTutorialBoxActive(tutorialBoxes[3], true);
			}
		}
	}


	/// <summary>
	/// Duration grows with the delay, so later items land later; each is destroyed and unlisted
	/// only once its tween completes.
	/// </summary>
	private IEnumerator flingIngredient(Ingredient _ingredient, Vector3 _flingTo, float delaySeconds) {
		float jumpPower = 300;
		float duration = 0.35f + delaySeconds;
		int jumpTimes = 1;

		Sequence flingTween = _ingredient.StartTween((transform) => {
			return transform.DOLocalJump(_flingTo, jumpPower, jumpTimes, duration, false).SetEase(Ease.Linear);
		});

		_ingredient.FlingChopSprites();

		yield return flingTween.WaitForCompletion();

		Destroy(_ingredient.gameObject);
		ingredients.Remove(_ingredient);
	}

	private IEnumerator clearIngredient(Ingredient _ingredient) {
		float jumpPower = 1200;
		float duration = 0.7f;
		int jumpTimes = 1;

		// Each cleared item is thrown 50 units right and down to y -1200 with a 1200-high arc over
		// 0.7 s.
		Vector3 clearTo = new Vector3(_ingredient.transform.localPosition.x + 50, -1200, _ingredient.transform.localPosition.z);

		Sequence clearTween = _ingredient.StartTween((transform) => {
			return transform.DOLocalJump(clearTo, jumpPower, jumpTimes, duration, false).SetEase(Ease.Linear);
		});

		// Hides the flinger icons; runs once per cleared ingredient.
		displayFlingerIngredients(false);

        yield return clearTween.WaitForPosition(duration / 2);

		// Halfway through the throw, the item's sprites drop below the prep table's sorting order
		// so the rest of the fall draws behind it.
		tk2dSprite[] ingredientSprites = _ingredient.GetComponentsInChildren<tk2dSprite>();
		foreach (tk2dSprite sprite in ingredientSprites) {
			sprite.SortingOrder = prepTable.GetComponent<tk2dSprite>().SortingOrder - 1;
		}

		yield return clearTween.WaitForCompletion();

		Destroy(_ingredient.gameObject);
		ingredients.Remove(_ingredient);
	}


	/// <summary>
	/// Rebuilds the icons from scratch on every call: destroys old children, collects flinger types
	/// sorted by CompareType, and pops them in, or hides the display when inactive or empty.
	/// </summary>
	private void displayFlingerIngredients(bool _active) {
		for (int i = ingredientsOnFlingerDisplay.transform.childCount - 1; i >= 0; --i) {
			Destroy(ingredientsOnFlingerDisplay.transform.GetChild(i).gameObject);
		}

		List<IngredientType> ingredientTypes = new List<IngredientType>();
		foreach (Ingredient ingredient in ingredients) {
			if (ingredient.Status == IngredientStatus.OnFlinger) {
				ingredientTypes.Add(ingredient.IngredientType);
			}
		}
		ingredientTypes.Sort(Ingredient.CompareType);

		if (_active && ingredientTypes.Count > 0) {
			ingredientsOnFlingerDisplay.SetActive(true);

			CreateAndSpaceUIIngredients(ingredientTypes, ingredientsOnFlingerDisplay.transform, Vector3.zero, false);

			ingredientsOnFlingerDisplay.transform.localScale = Vector3.zero;
			ingredientsOnFlingerDisplay.transform.DOScale(Vector3.one, 0.4f).SetEase(Ease.OutCubic);
		}
		else {
			ingredientsOnFlingerDisplay.SetActive(false);
		}
	}


	/// <summary>
	/// Lays out one sprite per type in a centered row. One or two types use gap 120 and scale 0.6;
	/// four give gap 75 and scale 0.5 at x -112.5, -37.5, 37.5 and 112.5; six give scale 0.4 and
	/// gap about 41.7.
	/// </summary>
	public static tk2dSprite[] CreateAndSpaceUIIngredients(IList<IngredientType> _ingredientTypes, Transform _parent, Vector3 _centerPosition, bool _uiLayer) {
		List<tk2dSprite> spawnedIngredients = new List<tk2dSprite>();



		float ingredientXGap = 120;
		float smallScale = 0.6f;
		if (_ingredientTypes.Count > 2) {
			ingredientXGap = 300f / _ingredientTypes.Count;
		}
		if (_ingredientTypes.Count > 3) {
			smallScale = 0.5f;
		}
		if (_ingredientTypes.Count > 5) {
			smallScale = 0.4f;
			ingredientXGap = 250f / _ingredientTypes.Count;
		}

		for (int i = 0; i < _ingredientTypes.Count; ++i) {
			GameObject iObj;
			if (_uiLayer) {
				iObj = Instantiate(GameManager.Instance.TicketIngredientPrefab);
			}
			else {
				iObj = Instantiate(GameManager.Instance.FlingerDisplayIngredientPrefab);
			}
			// The sprite id is twice the enum value of the type.
			iObj.GetComponent<tk2dSprite>().SetSprite((int)_ingredientTypes[i] * 2);
			iObj.transform.SetParent(_parent, false);
			iObj.transform.localScale = Vector3.one * smallScale;

			// Centers the row on _centerPosition.x, offsetting each slot by half a gap from the
			// middle.
			float iX = _centerPosition.x + (i - _ingredientTypes.Count / 2f + 0.5f) * ingredientXGap;

			iObj.transform.localPosition = new Vector3(iX, _centerPosition.y, iObj.transform.localPosition.z);

			spawnedIngredients.Add(iObj.GetComponent<tk2dSprite>());
		}

		return spawnedIngredients.ToArray();
	}

	private IEnumerator showNoTicketMatchDisplay() {
		// Kills any scale tween left from an earlier run so it cannot fight the new one.
		noTicketMatchTweener.Kill();

		noTicketMatchDisplay.SetActive(true);
		// Pops to 1.15 in 0.15 s, settles to 1, holds 3 s, then shrinks to 0 over 0.3 s before
		// hiding.
		noTicketMatchTweener = noTicketMatchDisplay.transform.DOScale(Vector3.one * 1.15f, 0.15f).SetEase(Ease.OutQuad);
		yield return new WaitForSeconds(0.15f);

		noTicketMatchTweener = noTicketMatchDisplay.transform.DOScale(Vector3.one, 0.2f).SetEase(Ease.InOutQuad);
		yield return new WaitForSeconds(3f);

		noTicketMatchTweener = noTicketMatchDisplay.transform.DOScale(Vector3.zero, chopDuration).SetEase(Ease.InCubic);
		yield return new WaitForSeconds(chopDuration);

		noTicketMatchDisplay.gameObject.SetActive(false);
	}

	/// <summary>
	/// Setting TutorialIndex to 1 also unlocks chopping in handleTouchEnd.
	/// </summary>
	public void MovePastFirstTutorialBubble() {
		movePastTutBox1Button.SetActive(false);
		GameManager.SetTutorialBoxActive(tutorialBoxes[0], false);
		GameManager.SetTutorialBoxActive(tutorialBoxes[1], true);

		// next tutorial step
		gameManager.TutorialIndex = 1;
	}


}
