/*
 * Draws the cheat menu with Unity's immediate-mode GUI. Each OnGUI pass reads the active section
 * from the CheatModule singleton and draws its title between previous and next buttons. It then
 * draws one row per cheat, laid out by cheat type. Buttons call into the cheats, and text typed
 * into input rows is kept between passes in a per-cheat map. Sizes scale with screen width, and
 * the shared skin's font sizes are changed for the pass and written back at the end.
 */
using UnityEngine;
using System.Collections.Generic;
using BelmeZa;

public class CheatConsole : UnityBehaviour
{
	private const string HD_RETINA_VALUE = "HD";

	/// <summary>
	/// One-pixel white texture created in Start and used as the background of row boxes and
	/// navigation buttons.
	/// </summary>
	private Texture2D mDummyColor;

	/// <summary>
	/// Immediate-mode text fields keep no state of their own, so each input cheat's text lives here
	/// between frames, seeded once from its DefaultValue.
	/// </summary>
	private Dictionary<AbstractCheat, string> mInputCheatToValueMap = new Dictionary<AbstractCheat, string>();

	protected override void OnDestroy()
	{
		mInputCheatToValueMap.Clear();
		mInputCheatToValueMap = null;

		mDummyColor = null;

		base.OnDestroy();
	}

	void Start() 
	{
		mDummyColor = new Texture2D(1, 1);
		mDummyColor.SetPixel(0, 0, Color.white);
	}

	public static int ScaleValue
	{
		// Integer step from screen width: 1024 px gives 0 + 1 = 1, 2048 px gives 2, 4096 px gives
		// 3.
		get { return (int)(Screen.width / 2048f) + 1; }
	}

	public static int FontSize
	{
		// Grows in proportion to width: 1024 px gives 20, 2048 px gives 40.
		get { return (int)(Screen.width / 2048f * 40f); }
	}

	void OnGUI()
	{
		// save gui skins
		int lButtonSkinFontSize = GUI.skin.label.fontSize;
		// GUIStyle is a reference type, so setting fontSize through this variable changes the
		// shared skin's label style.
		GUIStyle lBoxSkin = GUI.skin.label;

		GUI.skin.button.fontSize = FontSize;
		GUI.skin.box.fontSize = FontSize;
		lBoxSkin.fontSize = FontSize;

		// Layout is written in units at scale 1, and every coordinate is multiplied by ScaleValue.
		int lYpos = 70 * ScaleValue;

		CheatSection lActiveCheatSection = MonoSingleton<CheatModule>.Instance.ActiveCheatSection;

		// Panel is 590 wide and 790 high; the navigation buttons sit at its left and right edges
		// on the same top line.
		GUI.Box(new Rect(10 * ScaleValue, lYpos, 590 * ScaleValue, 790 * ScaleValue), lActiveCheatSection.Section.ToString());

		GUIStyle lBoxColorBackgroundSkin = new GUIStyle();
		lBoxColorBackgroundSkin.normal.background = mDummyColor;

		GUI.backgroundColor = Color.yellow;
		GUI.contentColor = Color.white;

		if (GUI.Button(new Rect(10 * ScaleValue, lYpos, 50 * ScaleValue, 50 * ScaleValue), " << ", lBoxColorBackgroundSkin))
		{
			MonoSingleton<CheatModule>.Instance.GoToPreviousCheatSection();
		}

		if (GUI.Button(new Rect(540 * ScaleValue, lYpos, 50 * ScaleValue, 50 * ScaleValue), " >> ", lBoxColorBackgroundSkin))
		{
			MonoSingleton<CheatModule>.Instance.GoToNextCheatSection();
		}

		// Rows start 60 below the panel top, just under the 50-high navigation buttons.
		lYpos += 60 * ScaleValue;

		// A copy, so a cheat that changes the section's list while executing doesn't disturb the
		// rows of this pass.
		List<AbstractCheat> lCheatList = new List<AbstractCheat>(lActiveCheatSection.CheatList);
		int lCheatCount = lCheatList.Count;

		GUI.backgroundColor = Color.white;
		GUI.color = Color.white;
		for (int lIdx = 0; lIdx < lCheatCount; lIdx++)
		{
			AbstractCheat lCheat = lCheatList[lIdx];

			if (lCheat.CheatType == ECheatType.Callback || lCheat.CheatType == ECheatType.CallbackObject)
			{
				GUIStyle lBoxStyle = new GUIStyle();
				lBoxStyle.normal.background = mDummyColor;

				GUI.Box(new Rect(10 * ScaleValue, lYpos, 580 * ScaleValue, 50 * ScaleValue), string.Empty, lBoxStyle);

				GUI.color = Color.black;
				GUI.Label(new Rect(10 * ScaleValue, lYpos, 530 * ScaleValue, 50 * ScaleValue), lCheat.Title);
				GUI.color = Color.white;

				if (GUI.Button(new Rect(540 * ScaleValue, lYpos, 50 * ScaleValue, 50 * ScaleValue), " GO "))
				{
					lCheat.Execute();
				}
			}
			else if (lCheat.CheatType == ECheatType.Toggle)
			{
				// The button shows the state before the click; Execute flips it, and the new label
				// appears on the next pass.
				CheatToggle lCheatToggle = lCheat as CheatToggle;

				GUIStyle lBoxStyle = new GUIStyle();
				lBoxStyle.normal.background = mDummyColor;

				GUI.Box(new Rect(10 * ScaleValue, lYpos, 580 * ScaleValue, 50 * ScaleValue), string.Empty, lBoxStyle);

				GUI.color = Color.black;
				GUI.Label(new Rect(10 * ScaleValue, lYpos, 530 * ScaleValue, 50 * ScaleValue), lCheat.Title);

				string lToggleString;
				if (lCheatToggle.IsActive)
				{
					GUI.color = Color.green;
					lToggleString = "ON";
				}
				else
				{
					GUI.color = Color.red;
					lToggleString = "OFF";
				}

				if (GUI.Button(new Rect(540 * ScaleValue, lYpos, 50 * ScaleValue, 50 * ScaleValue), lToggleString))
				{
					lCheatToggle.Execute();
				}

				GUI.color = Color.white;
			}
			else if (lCheat.CheatType == ECheatType.Input)
			{
				CheatInput lCheatInput = lCheat as CheatInput;
				// Seeding happens only the first time a cheat is drawn, so later edits are not
				// overwritten.
				if (!mInputCheatToValueMap.ContainsKey(lCheatInput))
				{
					mInputCheatToValueMap.Add(lCheatInput, lCheatInput.DefaultValue);
				}

				GUIStyle lBoxStyle = new GUIStyle();
				lBoxStyle.normal.background = mDummyColor;

				GUI.Box(new Rect(10 * ScaleValue, lYpos, 580 * ScaleValue, 50 * ScaleValue), string.Empty, lBoxStyle);

				GUI.color = Color.black;
				GUI.Label(new Rect(10 * ScaleValue, lYpos, 530 * ScaleValue, 25 * ScaleValue), lCheat.Title);

				// Title takes the top half of the row and the text field the bottom half.
				mInputCheatToValueMap[lCheatInput] = GUI.TextField(new Rect(10 * ScaleValue, lYpos + (25 * ScaleValue), 530 * ScaleValue, 25 * ScaleValue), mInputCheatToValueMap[lCheatInput]);

				GUI.color = Color.white;

				if (GUI.Button(new Rect(540 * ScaleValue, lYpos, 50 * ScaleValue, 50 * ScaleValue), " GO "))
				{
					// Sends whatever is typed, which may be an empty string.
					lCheatInput.Execute(mInputCheatToValueMap[lCheatInput]);
				}
			}
			else if (lCheat.CheatType == ECheatType.NumericValue)
			{
				CheatNumericValue lCheatNumericValue = lCheat as CheatNumericValue;

				GUIStyle lBoxStyle = new GUIStyle();
				lBoxStyle.normal.background = mDummyColor;

				GUI.Box(new Rect(10 * ScaleValue, lYpos, 580 * ScaleValue, 50 * ScaleValue), string.Empty, lBoxStyle);

				GUI.color = Color.black;
				GUI.Label(new Rect(10 * ScaleValue, lYpos, 530 * ScaleValue, 50 * ScaleValue), lCheat.Title);

				GUI.color = Color.red;
				if (GUI.Button(new Rect(390 * ScaleValue, lYpos, 50 * ScaleValue, 50 * ScaleValue), "-"))
				{
					lCheatNumericValue.ExecuteDown();
				}

				GUI.color = Color.white;

				// The field is refilled from the cheat's value on every pass, so typing takes
				// effect only once it parses to a different number. Example: at 5, typing "7"
				// parses to 7 and calls ExecuteChange(7), and the next pass shows "7".
				string lValueStr = lCheatNumericValue.DefaultValue.ToString();

				lValueStr = GUI.TextField(new Rect(440 * ScaleValue, lYpos, 100 * ScaleValue, 50 * ScaleValue), lValueStr);

				float lValue;
				lValue = 0.0f;
				
				// Clearing the field sets the value to 0.
				if (string.IsNullOrEmpty(lValueStr))
				{
					lValue = 0.0f;
				}
				else
				{
					// Text that is not a number, for example a lone "-", keeps the current
					// value.
					if (!float.TryParse(lValueStr, out lValue))
					{
						lValue = lCheatNumericValue.DefaultValue;
					}
				}
				// Comparing with the current value keeps ExecuteChange from firing every frame
				// when nothing was typed.
				if (lValue != lCheatNumericValue.DefaultValue)
				{
					lCheatNumericValue.ExecuteChange(lValue);
				}

				GUI.color = Color.green;
				if (GUI.Button(new Rect(540 * ScaleValue, lYpos, 50 * ScaleValue, 50 * ScaleValue), "+"))
				{
					lCheatNumericValue.ExecuteUp();
				}

				GUI.color = Color.white;
			}
			else if (lCheat.CheatType == ECheatType.DisplayText)
			{
				GUIStyle lBoxStyle = new GUIStyle();
				lBoxStyle.normal.background = mDummyColor;

				GUI.Box(new Rect(10 * ScaleValue, lYpos, 580 * ScaleValue, 50 * ScaleValue), string.Empty, lBoxStyle);

				GUI.color = Color.black;
				GUI.Label(new Rect(10 * ScaleValue, lYpos, 530 * ScaleValue, 50 * ScaleValue), lCheat.Title);

				GUI.color = Color.white;
			}

			// Rows are 50 high with a 5-unit gap; a cheat whose type matches none of the branches
			// still takes up an empty slot.
			lYpos += 55 * ScaleValue;
		}

		// restore gui skins
		GUIStyle lSkin = GUI.skin.label;

		// The label font size captured at the start is written back to the button, box and label
		// styles alike.
		GUI.skin.button.fontSize = lButtonSkinFontSize;
		GUI.skin.box.fontSize = lButtonSkinFontSize;
		lSkin.fontSize = lButtonSkinFontSize;
	}
}
