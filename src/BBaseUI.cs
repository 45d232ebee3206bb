/*
 * Shared UI base that loads three button clips once into static fields and plays them by CFUISfx.
 * It can also disable every Button in the scene while remembering each one's enabled state, and
 * later restore those states.
 */
using System;
using UnityEngine;
using UnityEngine.UI;

public class BBaseUI : MonoBehaviour
{
	public static void PlayUISfx(CFUISfx _type)
	{
		// None plays nothing; any value outside the four listed cases throws.
		switch (_type)
		{
			case CFUISfx.None:
				break;
			case CFUISfx.ButtonForward:
				BAudioManager.Instance.CreateAndPlayAudio(buttonFwd);
				break;
			case CFUISfx.ButtonBackward:
				BAudioManager.Instance.CreateAndPlayAudio(buttonBkwd);
				break;
			case CFUISfx.ButtonBigSound:
				BAudioManager.Instance.CreateAndPlayAudio(buttonBig);
				break;
			default:
				throw new ArgumentOutOfRangeException();
		}
	}

	protected virtual void Awake()
	{
		// The static clips are loaded by the first instance to awake and reused by all later ones.
		if (buttonFwd == null)
		{
			buttonFwd = Resources.Load<AudioClip>("Audio/button_forward");
		}
		if (buttonBkwd == null)
		{
			buttonBkwd = Resources.Load<AudioClip>("Audio/button_backward");
		}
		if (buttonBig == null)
		{
			buttonBig = Resources.Load<AudioClip>("Audio/button_big");
		}
	}

	protected virtual void Start()
	{
	}

	private static AudioClip buttonFwd;
	private static AudioClip buttonBkwd;
	private static AudioClip buttonBig;

	private bool skippedFirstOnSelect;

	private static Button[] allButtons;
	private static bool[] states;

	public static void DisableAllButtons()
	{
		// Restores a pending snapshot first, so the states recorded next are the real ones and not
		// the already-disabled ones.
		if (allButtons != null)
			EnableAllButtons();

		allButtons = FindObjectsOfType<Button>();
		states = new bool[allButtons.Length];

		for (int i = 0; i < allButtons.Length; i++)
		{
			states[i] = allButtons[i].enabled;
			allButtons[i].enabled = false;
		}
	}

	public static void EnableAllButtons()
	{
		if (allButtons != null)
		{
			for (int i = 0; i < states.Length; i++)
			{
				allButtons[i].enabled = states[i];
			}

			allButtons = null;
			states = null;
		}
	}
}
