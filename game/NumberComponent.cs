/*
 * Draws a non-negative integer centred in area, one GUI style per digit glyph, with an optional
 * percent glyph after it.
 */
using System;
using UnityEngine;
using TorroNor;

public class NumberComponent : ComponentGroup
{
	public int NumberValue;
	public bool IsPercentage;
	public Rect area;
	
	/// <summary>
	/// Glyph widths indexed by digit value; the glyph for 1 is narrower than the others.
	/// </summary>
	private float[] charWidths = new float[]{28, 18, 27, 28, 28, 28, 28, 28, 28, 28};
	private float charW = 28;
	private float charH = 35;
	private float charSpecialW = 38;

	public NumberComponent()
	{
	}
	
	static string SKIN_PATH = "prototypes.additionalAssets.DressUpAreaGUISkin";
	static string NUMBER_SKIN = "DUG_text";
	
	public void init(String name, ScreenSuperclass parentScreen, Rect box, 
		String skinPath, String guiStyleName) {		
		base.init(name, parentScreen, box, string.Empty, skinPath, guiStyleName);
	}
	
	public override void onGUI()
	{
		base.onGUI();
		if (!isVisible) return;
		
		string numberString = NumberValue.ToString();
		
		float wCalc = 0;
		float padd = -5;
		foreach (char ch in numberString.ToCharArray()) {
			// Each digit adds its width minus 5 for overlap. For 10 with IsPercentage, (18−5) +
			// (28−5) + 38 = 74, so drawing starts 37 left of the area centre, then 3 more. A minus
			// sign would make int.Parse throw.
			wCalc += charWidths[int.Parse(ch.ToString())] + padd;
		}
		if (IsPercentage) wCalc += charSpecialW;
		
		float charHeight = 22;
		float startX = area.x + ((area.width/2) - wCalc/2) - 3;
		float startY = area.y + ((area.height/2) - charH/2);

		foreach (char ch in numberString.ToCharArray()) {
			float wCurrent = charWidths[int.Parse(ch.ToString())];
			GUI.Label(new Rect(containingBox.x + startX, containingBox.y + startY, wCurrent, charH), 
				string.Empty, NUMBER_SKIN+ch);
			startX += wCurrent + padd;
		}
		
		if (IsPercentage) {
			GUI.Label(new Rect(containingBox.x + startX, containingBox.y + startY, charSpecialW, charH), 
				string.Empty, NUMBER_SKIN+"Perc");
		}
	}
}
