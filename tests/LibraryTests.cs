// The utility library's jobs: the confirm and notice dialog, the timing helpers (BCoroutine, BGameplaySleep) and the
// small UI parts. Nothing in the game calls these classes, so each test builds only what the class looks up and runs
// frames through the host calls.
using System;
using TMPro;
using UnityEngine;
using UnityEngine.UI;
using Xunit;

/// <summary>
/// Each test starts from Host.Reset, either directly or through confirmOverlay, so objects from one
/// test never reach another; the four fields point into the dialog built most recently.
/// </summary>
public class LibraryTests
{
	/// <summary>
	/// These fields are filled inside the scene builder, so they hold nothing until confirmOverlay
	/// has loaded the "Dialog" scene.
	/// </summary>
	private TextMeshProUGUI header;
	private Button confirm;
	private Button cancel;
	private Text confirmLabel;

	/// <summary>
	/// Parenting with worldPositionStays false keeps the new object's local transform values, and
	/// the return value is the added component so callers can keep a typed reference.
	/// </summary>
	private static T add<T>(string _name, Transform _parent) where T : Component
	{
		GameObject go = new GameObject(_name);
		go.transform.SetParent(_parent, false);
		return go.AddComponent<T>();
	}

	/// <summary>
	/// A scene holding the dialog with what it looks up: bg, container, header, body, confirm and cancel.
	/// </summary>
	private BGenericConfirmOverlay confirmOverlay()
	{
		// overlay stays null until Host.LoadScene runs the registered builder, which is why the
		// method returns only after the load.
		BGenericConfirmOverlay overlay = null;
		Host.Reset();
		Host.RegisterScene("Dialog", () =>
		{
			overlay = new GameObject("confirmOverlay").AddComponent<BGenericConfirmOverlay>();
			overlay.bg = add<Image>("bg", overlay.transform);
			overlay.container = new GameObject("container").transform;
			overlay.container.SetParent(overlay.transform, false);
			header = add<TextMeshProUGUI>("header", overlay.container);
			// Scenes.set gives the dialog each named part it looks up; the confirm button gets a
			// Text child so the relabel test has a label to read.
			Scenes.set(overlay, "header", header);
			Scenes.set(overlay, "body", add<TextMeshProUGUI>("body", overlay.container));
			confirm = add<Button>("confirm", overlay.container);
			confirmLabel = add<Text>("label", confirm.transform);
			Scenes.set(overlay, "confirm", confirm);
			cancel = add<Button>("cancel", overlay.container);
			Scenes.set(overlay, "cancel", cancel);
		});
		Host.LoadScene("Dialog");
		return overlay;
	}

	[Fact]
	public void ConfirmRunsItsCallbackOnceAndHidesAfterTheExitTween()
	{
		BGenericConfirmOverlay overlay = confirmOverlay();
		// Once loaded, the dialog waits inactive until something spawns it.
		Assert.False(overlay.gameObject.activeSelf);
		int confirmed = 0;

		Assert.True(BGenericConfirmOverlay.SpawnConfirm("Quit?", "The order is lost.", () => confirmed++));
		Assert.Equal("Quit?", header.text);
		Assert.True(cancel.gameObject.activeSelf);
		// A second spawn while one dialog is open returns false and leaves the first text in
		// place, which the next assert confirms.
		Assert.False(BGenericConfirmOverlay.SpawnConfirm("Again?", "Refused while one is open."));
		Assert.Equal("Quit?", header.text);

		Host.RunFrame();
		// Clicking twice checks that the callback runs only once: confirmed ends at 1, not 2.
		confirm.onClick.Invoke();
		confirm.onClick.Invoke();
		Assert.Equal(1, confirmed);
		// The dialog stays active right after confirm and turns inactive only after half a second
		// of frames, which covers the exit tween.
		Assert.True(overlay.gameObject.activeSelf);
		Host.Run(.5f);
		Assert.False(overlay.gameObject.activeSelf);
		Assert.Empty(Host.Errors);
	}

	[Fact]
	public void EscapeCancelsAndANoticeHasNoCancelButton()
	{
		BGenericConfirmOverlay overlay = confirmOverlay();
		int cancelled = 0;
		// A null confirm callback is accepted; only the cancel callback is counted here.
		BGenericConfirmOverlay.SpawnConfirm("Leave?", "Sure?", null, () => cancelled++);
		// The Escape press counts only after a frame runs, so RunFrame comes before the assert.
		Host.Key(KeyCode.Escape);
		Host.RunFrame();
		Assert.Equal(1, cancelled);
		Host.Run(.5f);
		Assert.False(overlay.gameObject.activeSelf);

		int confirmed = 0;
		// A notice hides the cancel button. Escape still closes it within half a second but never
		// runs its confirm callback.
		Assert.True(BGenericConfirmOverlay.SpawnNoticeOverlay("Saved", "Your best is kept.", () => confirmed++));
		Assert.False(cancel.gameObject.activeSelf);
		Host.Key(KeyCode.Escape);
		Host.RunFrame();
		Host.Run(.5f);
		Assert.Equal(0, confirmed);
		Assert.False(overlay.gameObject.activeSelf);
		Assert.Empty(Host.Errors);
	}

	[Fact]
	public void ConfirmTextRelabelsTheConfirmButton()
	{
		confirmOverlay();
		// The overload with a third string writes that text into the confirm button's label.
		Assert.True(BGenericConfirmOverlay.SpawnConfirm("Reset?", "The tutorial plays again.", "Reset"));
		Assert.Equal("Reset", confirmLabel.text);
	}

	[Fact]
	public void WaitAndPerformWaitsInScaledTimeWhileRealtimeDoesNot()
	{
		Host.Reset();
		bool scaled = false;
		bool realtime = false;
		BCoroutine.WaitAndPerform(() => scaled = true, .5f);
		BCoroutine.WaitAndPerformRealtime(() => realtime = true, .5f);
		// The time scale drops to 0 after both waits are scheduled, so one second of frames fires
		// the realtime wait but not the scaled one; after it goes back to 1, 0.6 s passes the 0.5
		// s wait.
		Time.timeScale = 0;
		Host.Run(1);
		Assert.True(realtime);
		Assert.False(scaled);

		Time.timeScale = 1;
		Host.Run(.6f);
		Assert.True(scaled);
	}

	[Fact]
	public void SleepFreezesTimeForItsSecondsAndDropsARequestMadeDuringIt()
	{
		Host.Reset();
		BGameplaySleep.Instance.Sleep(.5f);
		Assert.Equal(0, Time.timeScale);
		// This 5 s request comes during the 0.5 s sleep; if it were honoured, the time scale would
		// still be 0 after 0.6 s.
		BGameplaySleep.Instance.Sleep(5);
		Host.Run(.6f);
		Assert.Equal(1, Time.timeScale);
	}

	[Fact]
	public void SleepFramesFreezesTimeForThatManyFrames()
	{
		Host.Reset();
		BGameplaySleep.Instance.SleepFrames(3);
		Host.RunFrame();
		Host.RunFrame();
		// With SleepFrames(3), the time scale is still 0 after two frames and back to 1 after the
		// third.
		Assert.Equal(0, Time.timeScale);
		Host.RunFrame();
		Assert.Equal(1, Time.timeScale);
	}

	[Fact]
	public void ScaleWobbleSwingsByItsAmount()
	{
		Host.Reset();
		ScaleWobble small = new GameObject("small").AddComponent<ScaleWobble>().Init(.1f, 10, .25f, 2);
		ScaleWobble large = new GameObject("large").AddComponent<ScaleWobble>().Init(.2f, 10, .25f, 2);
		small.Play();
		large.Play();
		Host.Run(.2f);
		float smallSwing = small.transform.localScale.x - 1;
		// Requiring a nonzero swing keeps the doubling check below from passing as 0 == 0.
		Assert.NotEqual(0, smallSwing, 3);
		Assert.Equal(2 * smallSwing, large.transform.localScale.x - 1, 3);
	}

	[Fact]
	public void ShiftButtonIconShowsOneIconAtATime()
	{
		Host.Reset();
		BShiftButtonIconWithPress shift = new GameObject("button").AddComponent<BShiftButtonIconWithPress>();
		GameObject unpressed = new GameObject("unpressedIcon");
		GameObject pressed = new GameObject("pressedIcon");
		// Both icons start active, so each call must switch exactly one of them off.
		Scenes.set(shift, "unpressedIcon", unpressed);
		Scenes.set(shift, "pressedIcon", pressed);

		shift.ShiftIconDown();
		Assert.False(unpressed.activeSelf);
		Assert.True(pressed.activeSelf);
		shift.ShiftIconUp();
		Assert.True(unpressed.activeSelf);
		Assert.False(pressed.activeSelf);
	}

	[Fact]
	public void NonDrawingGraphicIsAGraphicThatDrawsNothing()
	{
		Host.Reset();
		BNonDrawingGraphic graphic = new GameObject("hitArea").AddComponent<BNonDrawingGraphic>();
		Assert.Contains(graphic, UnityEngine.Object.FindObjectsOfType<Graphic>());
		Assert.Equal(0, graphic.Rebuild());
	}

	[Fact]
	public void DisableAllButtonsThenEnableAllButtonsRestoresEachState()
	{
		Host.Reset();
		Button on = new GameObject("on").AddComponent<Button>();
		Button off = new GameObject("off").AddComponent<Button>();
		off.enabled = false;

		BBaseUI.DisableAllButtons();
		Assert.False(on.enabled);
		// The repeated disable must not record the already disabled "on" button as off; otherwise
		// EnableAllButtons would leave it disabled.
		BBaseUI.DisableAllButtons();
		BBaseUI.EnableAllButtons();
		Assert.True(on.enabled);
		Assert.False(off.enabled);
	}

	[Fact]
	public void PersistentObjectOutlivesALoad_ItsCopyFromTheNextLoadIsDestroyedWhole()
	{
		Host.Reset();
		Host.RegisterScene("Level", () =>
		{
			GameObject keeper = new GameObject("keeper");
			keeper.AddComponent<BPersistentGameObject>();
			keeper.AddComponent<Button>();
		});
		Host.LoadScene("Level");
		Host.RunFrame();
		Button first = UnityEngine.Object.FindObjectsOfType<Button>()[0];
		Host.LoadScene("Level");
		Host.RunFrame();
		// Each load builds a new keeper, but only the first Button remains, so the copy was
		// destroyed with its Button and not just its BPersistentGameObject.
		Assert.Equal(new[] { first }, UnityEngine.Object.FindObjectsOfType<Button>());
	}

	[Fact]
	public void PlayUISfxPlaysTheLoadedClipAndThrowsOnAnUnknownSound()
	{
		Host.Reset();
		// PlayUISfx is static, but it is called only after a BBaseUI exists in the scene.
		new GameObject("ui").AddComponent<BBaseUI>();
		BBaseUI.PlayUISfx(CFUISfx.ButtonForward);
		Assert.Contains(UnityEngine.Object.FindObjectsOfType<AudioSource>(), _source => _source.isPlaying && _source.clip.name == "Audio/button_forward");
		Assert.Throws<ArgumentOutOfRangeException>(() => BBaseUI.PlayUISfx((CFUISfx)99));
	}
}
