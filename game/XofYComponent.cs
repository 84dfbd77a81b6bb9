/*
 * Draws "X/Y" from digit glyph styles and a slash glyph, centred in area as a single string.
 */
using System;
using UnityEngine;
using TorroNor;

public class XofYComponent : ComponentGroup
{
	public int NumberX;
	public int NumberY;
	public Rect area;
	
	private float[] charWidths = new float[]{28, 18, 27, 28, 28, 28, 28, 28, 28, 28};
	private float charW = 28;
	private float charH = 35;
	private float charSpecialW = 22;

	public XofYComponent()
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
		
		string numberStringX = NumberX.ToString();
		string numberStringY = NumberY.ToString();
		
		float wCalc = 0;
		float padd = -6;
		// The width sums every digit of X and Y, each narrowed by 6, plus the slash. For 3 of 10
		// it is 22 + 12 + 22 + 22 = 78, so drawing starts 39 left of the area centre. Neither
		// value may be negative, because '-' is not a digit int.Parse can read.
		foreach (char ch in (numberStringX+numberStringY).ToCharArray()) {
			wCalc += charWidths[int.Parse(ch.ToString())] + padd;
		}
		wCalc += charSpecialW;
		
		float startX = area.x + ((area.width/2) - wCalc/2);
		// The row sits two pixels below the exact vertical centre.
		float startY = area.y + ((area.height/2) - charH/2) + 2;

		foreach (char ch in numberStringX.ToCharArray()) {
			float wCurrent = charWidths[int.Parse(ch.ToString())];
			GUI.Label(new Rect(containingBox.x + startX, containingBox.y + startY, wCurrent, charH), 
				string.Empty, NUMBER_SKIN+ch);
			startX += wCurrent + padd;
		}
		
		GUI.Label(new Rect(containingBox.x + startX, containingBox.y + startY, charSpecialW, charH), 
				string.Empty, NUMBER_SKIN+"Slash");
		// After the slash, the Y digits continue with the same 6-pixel overlap.
		startX += charSpecialW + padd;
		
		foreach (char ch in numberStringY.ToCharArray()) {
			float wCurrent = charWidths[int.Parse(ch.ToString())];
			GUI.Label(new Rect(containingBox.x + startX, containingBox.y + startY, wCurrent, charH), 
				string.Empty, NUMBER_SKIN+ch);
			startX += wCurrent + padd;
		}
	}
}
