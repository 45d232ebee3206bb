// The game's jobs, one test each, through the scene the start builds and its typed commands: title, options, credits,
// tutorial reset, chef pick, tickets, prep, cook, serve, trash, three strikes and results, pause, tutorial and scene
// change. The mended slips are each in the group of its job; the rules the jobs rest on are in RuleTests.cs.
using System;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Linq;
using Spine.Unity;
using TMPro;
using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.UI;
using Xunit;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

/// <summary>
/// Before each test: a fresh engine, an empty PlayerPrefs file of the tests' own, a seeded Random and the scene the
/// start builds. The mute flags are static and outlive Host.Reset, so they are put back afterwards.
/// </summary>
public abstract class GameTest : IDisposable
{
	private static readonly string prefsPath = Path.Combine(Path.GetTempPath(), "kitchen-tests-" + Environment.ProcessId + ".prefs");
	private readonly bool musicMuted = BAudioManager.MusicMuted;
	private readonly bool sfxMuted = BAudioManager.SfxMuted;

	protected GameTest(bool completedTutorial = true)
	{
		Host.Reset();
		Host.PlayerPrefsPath = prefsPath;
		PlayerPrefs.DeleteAll();
		UnityEngine.Random.InitState(7);
		SaveData.CompletedTutorial = completedTutorial;
		Commands.Start();
	}

	public void Dispose()
	{
		if (BAudioManager.MusicMuted != musicMuted) BAudioManager.Instance.ToggleMuteSound(AudioType.Music);
		if (BAudioManager.SfxMuted != sfxMuted) BAudioManager.Instance.ToggleMuteSound(AudioType.Sfx);
		Host.Reset();
		File.Delete(prefsPath);
	}

	protected static void Run(params string[] lines)
	{
		foreach (string line in lines) Commands.Run(line);
	}

	/// <summary>Title, Play, a chef, the countdown: the round is on with its first ticket.</summary>
	protected static void StartRound(string chef = "LorraineButton")
	{
		Run("click playButton", "wait 2.5", "click " + chef, "wait 4.5");
	}

	/// <summary>Waits in steps of 0.1 s until the condition holds, at most the given seconds.</summary>
	protected static bool WaitUntil(Func<bool> condition, float seconds)
	{
		for (float t = 0; t < seconds; t += .1f)
		{
			if (condition()) return true;
			Run("wait 0.1");
		}
		return condition();
	}

	protected static GameObject Shown(string name) { return Commands.Find(name); }

	protected static string Text(string name) { return Shown(name).GetComponent<TMP_Text>().text; }

	protected static Vector3 Position(string name) { return Shown(name).transform.position; }

	protected static string Animation(string name) { return Shown(name).GetComponent<SkeletonAnimation>().AnimationName; }

	protected static float CameraX { get { return Position("cameraRig").x; } }

	protected static Ticket FirstTicket { get { return TicketManager.Instance.FirstTicket; } }

	protected static int Strikes { get { return Enumerable.Range(0, 3).Count(i => Shown("strikeImages[" + i + "]")?.GetComponent<Image>().enabled == true); } }

	/// <summary>The sprite ids of a ticket's ingredient icons: type * 2.</summary>
	protected static int[] Icons(Ticket ticket)
	{
		return ticket.GetComponentsInChildren<tk2dSprite>().Select(s => s.spriteId).ToArray();
	}

	/// <summary>Whether a sound or music of that clip plays.</summary>
	protected static bool Playing(string clip)
	{
		return BAudioManager.Instance.GetComponentsInChildren<AudioSource>().Any(s => s.clip != null && s.clip.name == clip && s.isPlaying);
	}

	protected static IEnumerable<Ingredient> Ingredients(IngredientStatus status)
	{
		return UnityEngine.Object.FindObjectsOfType<Ingredient>().Where(i => i.Status == status);
	}

	protected static int SpriteId(Component c) { return c.GetComponent<tk2dSprite>().spriteId; }

	protected static void Tap(Vector3 world)
	{
		Commands.Run("tap " + Mathf.RoundToInt(world.x).ToString(CultureInfo.InvariantCulture) + "," + Mathf.RoundToInt(world.y).ToString(CultureInfo.InvariantCulture));
	}

	/// <summary>Taps conveyor ingredients whose sprite is one of these, one of each, as they come by.</summary>
	protected static void TakeFromBelt(params int[] spriteIds)
	{
		List<int> wanted = spriteIds.ToList();
		Assert.True(WaitUntil(() =>
		{
			Ingredient next = Ingredients(IngredientStatus.OnConveyor).FirstOrDefault(i => wanted.Contains(SpriteId(i)) && i.transform.position.x > -820 && i.transform.position.x < 450);
			if (next != null)
			{
				int id = SpriteId(next);
				Tap(next.transform.position);
				if (next.Status != IngredientStatus.OnConveyor) wanted.Remove(id);
			}
			return wanted.Count == 0;
		}, 40), "ingredients never came: " + string.Join(",", wanted));
		Run("wait 0.5");
	}

	/// <summary>Chops on the board, 0.35 s apart, until nothing is left to chop.</summary>
	protected static void ChopAll()
	{
		for (int i = 0; i < 20 && Ingredients(IngredientStatus.GettingChopped).Any(); i++) Run("tap choppingBoard", "wait 0.35");
		Assert.Empty(Ingredients(IngredientStatus.GettingChopped));
	}

	protected static void Fling()
	{
		Run("drag choppingBoard catapult", "wait 0.5", "tap catapult", "wait 1.2");
	}

	/// <summary>Takes the ticket's ingredients, chops them and flings them: the chef is at the cook station.</summary>
	protected static void PlayPrep(Ticket ticket)
	{
		TakeFromBelt(Icons(ticket));
		ChopAll();
		Fling();
		Assert.Equal(1000, CameraX, 0);
		Assert.Same(ticket, GameManager.Instance.CurrentTicket);
	}

	/// <summary>Holds the pot for each serving, then seals it with the sucker: the chef is at the serve station.</summary>
	protected static void PlayCook(Ticket ticket)
	{
		float press = .5f * Icons(ticket).Length + .2f;
		for (int i = 0; i < ticket.NumberOfServings; i++) Run("hold potFront " + press.ToString(CultureInfo.InvariantCulture), "wait 0.4");
		Run("drag sucker potFront", "wait 1.2");
		Assert.Equal(2200, CameraX, 0);
	}

	/// <summary>Taps the nozzle each time an empty bowl passes under it, for each serving.</summary>
	protected static void PlayServe(int servings)
	{
		int filled = 0;
		Assert.True(WaitUntil(() =>
		{
			Bowl under = UnityEngine.Object.FindObjectsOfType<Bowl>().FirstOrDefault(b => !b.Filled && Mathf.Abs(b.transform.localPosition.x + 50 + 136) < 50); // the nozzle is at x -136
			if (under != null)
			{
				Run("tap sqweezNozzle", "wait 0.3");
				filled++;
			}
			return filled == servings;
		}, 20));
		Run("wait 1");
	}

	protected static void NoErrors()
	{
		Assert.True(Host.Errors.Count == 0, string.Join("\n", Host.Errors));
	}
}

public class GameTests : GameTest
{
	// 1. Title
	[Fact]
	public void Title_PlaysMusic_PlayOpensChefSelect()
	{
		Run("wait 0.5");
		Assert.True(Playing("titleClip"));
		Assert.Null(Shown("chefSelectHeader"));

		Run("click playButton", "wait 2.6");
		Assert.Equal("Pick your chef", Text("chefSelectHeader"));
		Assert.Equal(new Vector2(-481, 232), Shown("LorraineButton").GetComponent<RectTransform>().anchoredPosition);
		Assert.True(Playing("characterSelectClip"));
		Assert.False(Playing("titleClip"));
		NoErrors();
	}

	// 2. Options
	[Fact]
	public void Options_MenuSlidesUp_MuteTogglesShowScribbles()
	{
		Run("wait 0.1", "click optionsButton", "wait 0.9");
		Assert.Equal(new Vector2(-176, -796), Shown("optionsMenu").GetComponent<RectTransform>().anchoredPosition);
		Assert.NotNull(Shown("optionsShade"));
		Image music = Shown("MusicButton/scribble").GetComponent<Image>();
		Image sfx = Shown("SfxButton/scribble").GetComponent<Image>();
		Assert.False(music.enabled || sfx.enabled);

		Run("click MusicButton");
		Assert.True(BAudioManager.MusicMuted && music.enabled && !sfx.enabled);
		Assert.True(BAudioManager.Instance.GetComponent<AudioSource>().mute);
		Run("click SfxButton");
		Assert.True(BAudioManager.SfxMuted && sfx.enabled);
		Run("click MusicButton", "click SfxButton");
		Assert.False(BAudioManager.MusicMuted || BAudioManager.SfxMuted || music.enabled || sfx.enabled);

		Run("click exitOptionsButton", "wait 0.5");
		Assert.Null(Shown("optionsShade"));
		NoErrors();
	}

	// 3. Credits
	[Fact]
	public void Credits_OpenAndClose()
	{
		Run("wait 0.1");
		Assert.Null(Shown("creditsMenu"));
		Run("click creditsButton", "wait 0.9");
		Assert.Equal(1, Shown("creditsText").GetComponent<Graphic>().color.a, 2);
		Assert.Equal(.8f, Shown("creditsBacking").GetComponent<Graphic>().color.a, 2);
		Run("click exitCreditssButton", "wait 0.7");
		Assert.Null(Shown("creditsMenu"));
		NoErrors();
	}

	// 4. Reset tutorial
	[Fact]
	public void ResetTutorial_RestartsIntoTheTutorial()
	{
		Run("wait 0.1", "click optionsButton", "wait 0.5", "click resetTutorialButton");
		Assert.False(SaveData.CompletedTutorial);
		Run("wait 6");
		Assert.Equal("Gameplay", SceneManager.GetActiveScene().name);
		Assert.Null(Shown("TitleUI"));
		Assert.Equal("Make the soup each ticket asks for", Text("message"));
		Assert.NotNull(Shown("movePastTutBox1Button"));
		Assert.Equal(new[] { 12, 10 }, Icons(FirstTicket));
		NoErrors();
	}

	// 5. Pick a chef
	[Fact]
	public void PickChef_Countdown_GameMusic_FirstTicket_PrepStation()
	{
		Run("click playButton", "wait 2.5", "click LorraineButton", "wait 2.5");
		Assert.Equal("Countdown", Animation("countdown"));
		Run("wait 2");
		Assert.True(Playing("gameMusicClip"));
		Assert.Null(Shown("TitleUI"));
		Assert.Null(Shown("Benedict"));
		Assert.Equal("PrepIdle", Animation("Lorraine/bodySkeletonAnimation"));
		Assert.Equal(-1485, Position("Lorraine").x, 0);
		Assert.Equal(0, CameraX, 0);
		Assert.Equal(new Vector2(-94, -88), Shown("pauseButton").GetComponent<RectTransform>().anchoredPosition);
		Assert.Equal("x1", Text("numberOfServingsText"));
		Assert.Equal(1, TicketManager.Instance.TicketCount);
		NoErrors();
	}

	// 6. Tickets
	[Fact]
	public void Tickets_SpawnWithIngredientsServingsPrice_WarnLate_ExpireAsStrike()
	{
		StartRound();
		Ticket first = FirstTicket;
		Assert.Equal("x1", Text("numberOfServingsText"));
		Assert.Equal("$", Text("moneyToEarnText"));
		Assert.Equal(2, Icons(first).Length);
		Image timeBar = Shown("timeBar").GetComponent<Image>();

		Assert.True(WaitUntil(() => GameManager.Instance.Customer.BubbleText.text == "I'm waiting!", 20));
		Assert.InRange(timeBar.fillAmount, .2f, .3f);
		Assert.Equal(0, Strikes);

		Assert.True(WaitUntil(() => first == null, 10));
		Assert.Equal(1, Strikes);
		Assert.Equal("Strikes", Text("strikeText"));
		Assert.Equal("I'm outta here!", Text("BubbleText"));
		Assert.EndsWith("Enter - Angry", Animation("Customer/bodySkeletonAnimation"));
		// The second ticket: three ingredients, two servings, "$$".
		Assert.Equal("x2", Text("numberOfServingsText"));
		Assert.Equal(3, Icons(FirstTicket).Length);
		Assert.Equal("$$", Text("moneyToEarnText"));
		NoErrors();
	}

	// Slip 1: difficulty counts the round's own unpaused time, so a restart after 80 s starts at difficulty 0.
	[Fact]
	public void Difficulty_AfterEightySecondsAndARestart_StartsAtZero()
	{
		StartRound();
		Run("wait 40", "click pauseButton", "wait 40", "click pauseOverlay/restartButton", "wait 2");
		Assert.True(WaitUntil(() => FirstTicket != null, 10));
		Assert.Equal(0, GameManager.Instance.Difficulty);
		// At difficulty 0 the next ticket comes 20 s after the first, not 12 s.
		Run("wait 15");
		Assert.Equal(1, TicketManager.Instance.TicketCount);
		NoErrors();
	}

	// 7. Prep
	[Fact]
	public void Prep_TakeChopDragFling_AMatchGoesToTheCookStation()
	{
		StartRound();
		Ticket ticket = FirstTicket;
		int[] icons = Icons(ticket);
		TakeFromBelt(icons);
		Assert.Equal(2, Ingredients(IngredientStatus.GettingChopped).Count());
		Assert.Equal(-92, Shown("trashButton").GetComponent<RectTransform>().anchoredPosition.y, 0);

		ChopAll();
		Assert.NotNull(Shown("choppedParticles[0]"));
		Run("drag choppingBoard catapult", "wait 0.5");
		Assert.Equal(icons.OrderBy(i => i), Shown("ingredientsOnFlingerDisplay").GetComponentsInChildren<tk2dSprite>().Select(s => s.spriteId).OrderBy(i => i));

		Run("tap catapult", "wait 1.2");
		Assert.Equal("Fling", Animation("catapult"));
		Assert.Equal(1000, CameraX, 0);
		Assert.Equal("CookIdle", Animation("Lorraine/bodySkeletonAnimation"));
		Assert.Equal("1", Text("timerText"));
		Assert.Same(ticket, GameManager.Instance.CurrentTicket);
		Assert.True(GameManager.Instance.IsTicketMatchedPerfectly);
		Assert.Empty(Ingredients(IngredientStatus.OnFlinger));
		NoErrors();
	}

	// Slip 2: the flag that asks the next spawn to supply a missing ingredient is cleared by that spawn.
	[Fact]
	public void Spawns_ARandomPickIsFollowedByASuppliedOne()
	{
		StartRound();
		Phase1PrepManager prep = GameManager.Instance.GetComponent<Phase1PrepManager>();
		HashSet<Ingredient> seen = new HashSet<Ingredient>();
		List<bool> flags = new List<bool>();
		for (int i = 0; i < 40 * 60; i++)
		{
			Run("wait 0.016");
			foreach (Ingredient ingredient in UnityEngine.Object.FindObjectsOfType<Ingredient>())
			{
				if (seen.Add(ingredient)) flags.Add((bool)Scenes.get(prep, "lastIngredientSpawnedWasRandom"));
			}
		}
		Assert.Contains(true, flags);
		for (int i = 1; i < flags.Count; i++) Assert.False(flags[i - 1] && flags[i], "two random picks in a row at spawn " + i);
	}

	// Slip 3: three taps 0.2 s apart are 5 a second.
	[Fact]
	public void TouchesPerSecond_ThreeTapsFifthOfASecondApart_AreFive()
	{
		Run("wait 0.1", "tap 0,0", "wait 0.1667", "tap 0,0", "wait 0.1667", "tap 0,0");
		Assert.InRange(TouchInputManager.TouchesPerSecond(), 4.95f, 5.05f);
	}

	// Two fingers down in one frame give no rate; releasing them close together and tapping again keeps the burst.
	[Fact]
	public void TouchesPerSecond_TwoFingers_NoRateInOneFrame_ReleasesKeepTheBurst()
	{
		Host.Touch(TouchPhase.Began, Vector2.zero);
		Host.Touch(TouchPhase.Began, Vector2.zero);
		Run("wait 0.1");
		Assert.Equal(0, TouchInputManager.TouchesPerSecond());
		Host.Touch(TouchPhase.Ended, Vector2.zero);
		Run("wait 0.05");
		Host.Touch(TouchPhase.Ended, Vector2.zero);
		Run("wait 0.15");
		Host.Touch(TouchPhase.Began, Vector2.zero);
		Run("wait 0.5");
		Assert.InRange(TouchInputManager.TouchesPerSecond(), 6f, 7.5f);
	}

	// Slip 4: chopping faster speeds up the chef's animation, body and hands.
	[Fact]
	public void Chopping_RateSetsTheChefAnimationSpeed()
	{
		StartRound();
		TakeFromBelt(Icons(FirstTicket));
		Run("wait 0.6", "tap choppingBoard", "wait 0.3167", "tap choppingBoard", "wait 0.3167", "tap choppingBoard");
		// The third chop sees two taps 0.35 s apart: 1 / 0.35 a second, so 1 + 2 * (1 / 0.35) / 15.
		float speed = 1 + 2 * (1 / .35f) / 15;
		foreach (string part in new[] { "Lorraine/bodySkeletonAnimation", "Lorraine/handsSkeletonAnimation" })
		{
			Spine.TrackEntry entry = Shown(part).GetComponent<SkeletonAnimation>().state.GetCurrent(0);
			Assert.Equal("PrepStart", entry.animation.name);
			Assert.Equal(speed, entry.TimeScale, 2);
		}
	}

	// 8. Cook
	[Fact]
	public void Cook_HoldThePotForEachServing_SealWithTheSucker()
	{
		StartRound();
		Ticket ticket = null;
		Assert.True(WaitUntil(() => (ticket = UnityEngine.Object.FindObjectsOfType<Ticket>().FirstOrDefault(t => Icons(t).Length == 3)) != null, 25));
		PlayPrep(ticket);
		Assert.Equal("2", Text("timerText"));

		Run("hold potFront 0.5", "wait 0.4");
		Assert.Equal("2", Text("timerText"));
		Run("hold potFront 1.7", "wait 0.4");
		Assert.Equal("1", Text("timerText"));
		Assert.Equal(995, Position("sucker").y, 0);
		Run("hold potFront 1.7", "wait 0.4");
		Assert.Null(Shown("timerText"));
		Assert.Equal(683, Position("sucker").y, 0);

		Run("drag sucker potFront");
		Assert.Equal("StartSuck", Animation("sucker"));
		Assert.NotNull(Shown("vacuumPoof"));
		Run("wait 1.2");
		Assert.Equal(2200, CameraX, 0);
		Assert.Equal("0 / 2", Text("servingsText"));
		Assert.Equal("ServeIdle", Animation("Lorraine/bodySkeletonAnimation"));
		NoErrors();
	}

	// 9. Serve
	[Fact]
	public void Serve_FillPassingBowls_LastServingScores()
	{
		StartRound();
		Ticket ticket = FirstTicket;
		PlayPrep(ticket);
		PlayCook(ticket);
		Assert.Equal("0 / 1", Text("servingsText"));
		// No bowl under the nozzle yet: the soup splashes on the counter and counts nothing.
		Run("tap sqweezNozzle", "wait 0.5");
		Assert.Equal("Splash", Animation("counterSplash"));
		Assert.Equal("0 / 1", Text("servingsText"));
		Assert.Null(Shown("Score"));

		PlayServe(1);
		Assert.Equal("ST_Env_BowlFull", UnityEngine.Object.FindObjectsOfType<Bowl>().Single(b => b.Filled).GetComponent<tk2dSprite>().spriteName);
		Assert.Equal("$100", Text("Score"));
		Assert.Equal("Perfect!", Text("BubbleText"));
		Assert.EndsWith("Enter - Happy", Animation("Customer/bodySkeletonAnimation"));
		Assert.True(ticket == null);
		// Back at prep with the next ticket.
		Run("wait 1");
		Assert.Equal(0, CameraX, 0);
		Assert.Equal("x2", Text("numberOfServingsText"));
		// The bowls, filled or not, leave the counter and are gone.
		Run("wait 12");
		Assert.Empty(UnityEngine.Object.FindObjectsOfType<Bowl>());
		NoErrors();
	}

	// 10. Trash
	[Fact]
	public void Trash_ClearsABouncedMissFromTheTable_OrGoesBackToPrep()
	{
		StartRound();
		int[] icons = Icons(FirstTicket);
		Ingredient other = null;
		Assert.True(WaitUntil(() => (other = Ingredients(IngredientStatus.OnConveyor).FirstOrDefault(i => !icons.Contains(SpriteId(i)) && i.transform.position.x < 300)) != null, 30));
		int wrong = SpriteId(other);
		TakeFromBelt(wrong);
		ChopAll();
		Fling();
		Assert.Equal("No ticket wants that", Text("noTicketMatchDisplay"));
		Assert.Equal(0, CameraX, 0);
		Assert.Single(Ingredients(IngredientStatus.OnFlinger));

		Run("click trashButton", "wait 1");
		Assert.Empty(Ingredients(IngredientStatus.OnFlinger));
		Assert.Null(Shown("choppedParticles[0]"));
		Assert.Equal(162, Shown("trashButton").GetComponent<RectTransform>().anchoredPosition.y, 0);

		// At the cook station, trash throws the pot away and goes back to prep.
		PlayPrep(FirstTicket);
		Run("click trashButton", "wait 1.2");
		Assert.Equal(0, CameraX, 0);
		Assert.Equal("PrepIdle", Animation("Lorraine/bodySkeletonAnimation"));
		Assert.Equal(995, Position("sucker").y, 0);
		NoErrors();
	}

	// 11. Three strikes; slip 6 (the badge only for a new best) and slip 7 (no ticket left when the round ends).
	[Fact]
	public void ThreeStrikes_ResultsShowScoreAndBest_BadgeOnlyForANewBest_BestKeptAcrossRuns()
	{
		StartRound();
		Ticket ticket = FirstTicket;
		PlayPrep(ticket);
		PlayCook(ticket);
		PlayServe(1);
		LoseRound();
		Assert.Equal("$100", Text("scoreAmount"));
		Assert.Equal("Best: $100", Text("bestScoreAmount"));
		Assert.NotNull(Shown("newHighScoreBadge"));
		Assert.True(Playing("resultsMusicClip"));

		// The program runs again: the best comes back from the PlayerPrefs file.
		Host.Reset();
		UnityEngine.Random.InitState(7);
		Commands.Start();
		StartRound();
		LoseRound();
		Assert.Equal("$0", Text("scoreAmount"));
		Assert.Equal("Best: $100", Text("bestScoreAmount"));
		Assert.Null(Shown("newHighScoreBadge"));
		NoErrors();
	}

	/// <summary>Lets tickets expire until the third strike, then waits for the results.</summary>
	private static void LoseRound()
	{
		int tickets = 0;
		Assert.True(WaitUntil(() =>
		{
			if (Strikes == 3) return true;
			tickets = TicketManager.Instance.TicketCount;
			return false;
		}, 150));
		// The third expiry took one ticket; the others went with the round.
		Assert.True(tickets > 1);
		Assert.Null(Shown("Ticket(Clone)"));
		Run("wait 3");
		Assert.Equal(Vector2.zero, Shown("resultOverlay").GetComponent<RectTransform>().anchoredPosition);
	}

	[Theory]
	[InlineData("resultOverlay/restartButton", RestartAction.Game, "numberOfServingsText", "TitleUI")]
	[InlineData("characterSelectButton", RestartAction.CharacterSelect, "chefSelectHeader", "GameUI")]
	[InlineData("resultOverlay/homeButton", RestartAction.Title, "playButton", "chefSelectHeader")]
	public void Results_ButtonsGoWhereTheySay(string button, RestartAction action, string shown, string hidden)
	{
		StartRound();
		LoseRound();
		Run("click " + button, "wait 6");
		Assert.Equal(action, Shown("RestartData").GetComponent<RestartData>().RestartAction);
		Assert.Equal("Gameplay", SceneManager.GetActiveScene().name);
		Assert.NotNull(Shown(shown));
		Assert.Null(Shown(hidden));
		Assert.Equal("", Text("scoreAmount"));
		NoErrors();
	}

	// 12. Pause
	[Fact]
	public void Pause_ButtonAndOverlay_Resume_Background_Home()
	{
		StartRound();
		Image timeBar = Shown("timeBar").GetComponent<Image>();
		Run("click pauseButton", "wait 0.6");
		Assert.True(GameManager.Instance.Paused);
		Assert.Equal(Vector2.zero, Shown("pauseOverlay").GetComponent<RectTransform>().anchoredPosition);
		Assert.True(Shown("worldCamera").GetComponent<SuperBlur.SuperBlur>().enabled);
		Assert.Equal(new Color(.7f, .7f, .7f), Shown("TicketIngredient(Clone)").GetComponent<tk2dSprite>().color);
		float fill = timeBar.fillAmount;
		Run("wait 3");
		Assert.Equal(fill, timeBar.fillAmount, 3);

		Run("click resumeButton", "wait 1");
		Assert.False(GameManager.Instance.Paused);
		Assert.Equal(new Vector2(0, 1400), Shown("pauseOverlay").GetComponent<RectTransform>().anchoredPosition);
		Assert.False(Shown("worldCamera").GetComponent<SuperBlur.SuperBlur>().enabled);
		Assert.True(timeBar.fillAmount < fill);

		Run("background", "foreground", "wait 0.6");
		Assert.True(GameManager.Instance.Paused);
		Assert.Equal(Vector2.zero, Shown("pauseOverlay").GetComponent<RectTransform>().anchoredPosition);

		Run("click pauseOverlay/homeButton", "wait 3");
		Assert.NotNull(Shown("playButton"));
		Assert.Null(Shown("GameUI"));
		Assert.True(Playing("titleClip"));
		NoErrors();
	}

	// 14. Scene change
	[Fact]
	public void SceneChange_FadesThroughTheCleanUpScene_CarriesTheRestartActionAndChef()
	{
		StartRound("BenedictButton");
		Run("click pauseButton", "wait 0.5", "click pauseOverlay/restartButton");
		List<string> scenes = new List<string> { "Gameplay" };
		float darkest = 0, loading = 0;
		for (int i = 0; i < 90; i++)
		{
			Run("wait 0.016");
			string scene = SceneManager.GetActiveScene().name;
			if (scene != scenes.Last()) scenes.Add(scene);
			if (Shown("ScreenFade") != null && scenes.Count == 1)
			{
				darkest = Math.Max(darkest, Shown("ScreenFade").GetComponent<Image>().color.a);
				loading = Math.Max(loading, Shown("loadingText").GetComponent<Graphic>().color.a);
			}
		}
		Assert.Equal(new[] { "Gameplay", "empty-clean-up", "Gameplay" }, scenes);
		Assert.Equal(1, darkest, 2);
		Assert.Equal(1, loading, 2);
		Assert.Equal(RestartAction.Game, Shown("RestartData").GetComponent<RestartData>().RestartAction);

		Run("wait 4");
		Assert.Null(Shown("TitleUI"));
		Assert.NotNull(Shown("Benedict"));
		Assert.Null(Shown("Lorraine"));
		Assert.Equal(0, Shown("ScreenFade").GetComponent<Image>().color.a, 2);
		Assert.Equal("x1", Text("numberOfServingsText"));
		NoErrors();
	}
}

// 13. Tutorial
public class TutorialTests : GameTest
{
	public TutorialTests() : base(completedTutorial: false) { }

	private static string[] Messages()
	{
		Run("wait 0.6");
		return UnityEngine.Object.FindObjectsOfType<TMP_Text>().Where(t => t.name == "message").Select(t => t.text).ToArray();
	}

	[Fact]
	public void Tutorial_OnFirstRun_StepByStep_ThenMarkedDone()
	{
		StartRound();
		Assert.Equal(new[] { "Make the soup each ticket asks for" }, Messages());
		Assert.Null(Shown("timeBar"));
		Run("click movePastTutBox1Button");
		Assert.Equal(new[] { "Tap two ingredients on the conveyor" }, Messages());
		TakeFromBelt(Icons(FirstTicket));
		Assert.Equal(new[] { "Tap the chopping board to chop" }, Messages());
		ChopAll();
		Assert.Equal(new[] { "Drag the chopped food to the catapult" }, Messages());
		Run("drag choppingBoard catapult");
		Assert.Equal(new[] { "Tap the catapult to fling it into the pot" }, Messages());
		Run("tap catapult", "wait 1");
		Assert.Equal(new[] { "Hold the pot until the timer runs out" }, Messages());
		Run("hold potFront 1.2");
		Assert.Equal(new[] { "Drag the lid down onto the pot" }, Messages());
		Run("drag sucker potFront", "wait 1");
		Assert.Equal(new[] { "Tap the nozzle when a bowl is under it" }, Messages());
		Assert.False(SaveData.CompletedTutorial);

		PlayServe(1);
		Assert.True(SaveData.CompletedTutorial);
		Assert.Equal("$100", Text("Score"));
		Assert.Equal(new[] { "Tickets are timed now: be quick!" }, Messages());
		Assert.NotNull(Shown("timeBar"));
		NoErrors();
	}
}
