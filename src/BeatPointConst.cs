/*
 * Beat point colors: plain red normally, and a pink-magenta for combos.
 */
using UnityEngine;

public static class BeatPointConst {
	public static readonly Color defaultColor = Color.red;
	public static readonly Color comboColor = new Color (1f, 0f, 0.84705883f, 1f);
}
