/*
 * Shows a two-row grid of ten colour swatches, each a solid texture that updatePalette builds from
 * a ColorPaletteFacade. An invisible button is laid over each swatch. A press is decoded from the
 * button name into a zero-based index, and only a change of selection is forwarded to the parent
 * screen.
 */
using System;
using UnityEngine;
using TorroNor;
using System.Diagnostics;

public class ColorPaletteComponent : ComponentGroup
{
	
	private Texture2D[] colourTextures;
	public int currentButtonIndex;
	private float colOffsetW = 72;
	private float colOffsetH = 46;
	private float colW = 68;
	private float colH = 40;

	public ColorPaletteComponent()
	{
	}
	
	static string SKIN_PATH = "prototypes.additionalAssets.DressUpAreaGUISkin";
	
	public override void init(String name, ScreenSuperclass parentScreen, Rect box, String labelText,  String skinPath, String guiStyleName)
	{
		base.init(name, parentScreen, box, labelText, skinPath, guiStyleName);
		colourTextures = new Texture2D[10];
		for (int i=0; i<10; i++) {
			// Slots 0 to 4 form the top row at y 10 and slots 5 to 9 the second row at y 56. Slot
			// 7 falls in column 2, at x 11.5 + 144 = 155.5. Button numbers start at 1.
			addColourButton(new Rect(11.5f + ((i % 5) * colOffsetW), (i < 5 ? 10 : 10+colOffsetH), colW, colH), i+1);		
		}
	}
	
	private void addColourButton(Rect rect, int number)
	{
		ButtonSuperclass clrBttn = (ButtonSuperclass)Activator.CreateInstance(typeof(ButtonSuperclass));
        clrBttn.init("colourChange" + number, name, parentScreen.screenName, rect, 
			string.Empty, SKIN_PATH, "DUG_empty", onButtonPress);
		addButton(clrBttn);
	}
	
	public override void onButtonPress(ButtonSuperclass btnPressed)
	{
		base.onButtonPress(btnPressed);
		if (btnPressed.isLocked || btnPressed.isMoving) return;
		
		UnityEngine.Debug.Log(btnPressed.name);
		
		// "colourChange" is 12 characters long, so the rest of the name is the button number:
		// "colourChange7" gives 7, which is index 6.
		int buttonNumber = int.Parse(btnPressed.name.Substring(12));
		UnityEngine.Debug.Log("INDX: " + buttonNumber);
		// currentButtonIndex starts at 0, so the first swatch counts as already selected, and
		// pressing it forwards nothing.
		if (currentButtonIndex != buttonNumber-1) {
			currentButtonIndex = buttonNumber-1;
			parentScreen.onButtonPress(btnPressed);
		}
	}
	
	public override void onGUI()
	{
		base.onGUI();
		
		if (!isVisible) return;
		
		for (int i=0; i<colourTextures.Length; i++) {
			// Uses the same grid arithmetic as init, offset by containingBox, so each swatch lines
			// up with its button.
			Rect boxRect = new Rect(containingBox.x + 11.5f + ((i % 5) * colOffsetW), containingBox.y + (i < 5 ? 10 : 10+colOffsetH), colW, colH);
			GUI.DrawTexture(boxRect, colourTextures[i]);
			GUI.Label(boxRect, string.Empty, "DUG_colourBox");
			GUI.Label(boxRect, string.Empty, "DUG_colourHighlight");
		}
	}
	
	public void updatePalette(ColorPaletteFacade palette)
	{
		// palette.numItems must not exceed 10, the fixed slot count. Each slot's old texture is
		// destroyed before its replacement is stored.
		for (int i=0; i<palette.numItems; i++) {
			Color pCol = palette.getColor(i);
			Texture2D storedTexture = new Texture2D(32, 32);
			Color[] pix = storedTexture.GetPixels();
        	for (int j=0; j<pix.Length; j++) pix[j] = pCol;
        	storedTexture.SetPixels(pix);
        	storedTexture.Apply();
			UnityEngine.Object.Destroy(colourTextures[i]);
			colourTextures[i] = storedTexture;
		}
	}
}
