/*
 * Holds the dress-up carousel: four reels of apparel items (hairs, tops, bottoms, shoes), one
 * clothing palette per reel plus skin and eye palettes, the current reel, position and color
 * choice, and ownership state. init must run first; it loads every reel into apparelItems and then
 * builds timedGameItems, a randomly trimmed copy used in every game mode except "freestyle".
 * Lookups choose between the two arrays by the game scene's mode on each call. Ownership is saved
 * and loaded as a comma-separated id list per reel. ColorPaletteFacade wraps ten color entries
 * read from child items.
 */
using System;
using System.Collections.Generic;
using UnityEngine;
using TorroNor;
using System.Xml;
using System.Globalization;

public class CarouselFacade : TreeItem
{	
	/// <summary>
	/// Cap on items per reel in the timed arrays; resetTimedReels trims down to it, while
	/// addFriendAvatarItems can push a reel above it.
	/// </summary>
	private int MAX_NUMBER_OF_ITEMS				= 12;
	
	/// <summary>
	/// Indexed [reel][slot] in parts order; ownership, saving and unlock codes work only on this
	/// full array.
	/// </summary>
	private ApparelItem[][] apparelItems;
	private ApparelItem[][] timedGameItems;
	
	private string[] parts						= new string[] { "hairs", "tops", "bottoms", "shoes" };
		
	public int currentReelID, reelPosition, currentColorID;
	
	
	private List<ColorPaletteFacade> colorPalettes;		// one color palette for each reel
	private ColorPaletteFacade skinPalette;					// we need to deal with skin colour seperately!
	private ColorPaletteFacade eyePalette;						// as well as eye colour
	
	public Color defaultSkinColor;
	
	private FriendsGameSceneFacade gameSceneFacade;
	
	public bool isInUse; //marks if carousel is in use or not
	
	public CarouselFacade()
	{
	}
	
	public override void init()
	{
		Debug.Log ("CarouselFacade init: =============================");
		base.init();
		
		// May be absent, in which case no item is filtered out.
		TreeItem standAloneVersionItem = FacadeManager.Instance.getItem("facades.gameSceneFacade.isStandAlone");
		
		colorPalettes = new List<ColorPaletteFacade>();
		
		gameSceneFacade = Facades<FriendsGameSceneFacade>.Instance;
				
		skinPalette = (ColorPaletteFacade)getItem("skinPalette");
		// Slot 2 of the skin palette is the starting default skin color.
		defaultSkinColor = skinPalette.getColor(2);
		
		eyePalette = (ColorPaletteFacade)getItem("eyePalette");
		
						
		List<ApparelItem[]> apparelItemsList = new List<ApparelItem[]>();
		
		for(int i=0; i<parts.Length; ++i) {
			
			TreeItem part = getItem(parts[i]);
			
			colorPalettes.Add((ColorPaletteFacade)part.getItem("colorPalette"));
			
			TreeItem slots = part.getItem("slots");
	


			List<ApparelItem> itemsList = new List<ApparelItem>();
			
			foreach(ApparelItem ti in slots.items) {
				
				// Every slot item is set up, including ones then left out of the standalone build.
				ti.setup();
				
				if(standAloneVersionItem != null && standAloneVersionItem.Value.Bool && ti.IsNotInStandalone) {}
				else {
					itemsList.Add(ti);
				}
				
			}
			
			apparelItemsList.Add(itemsList.ToArray());		
		}
		
		apparelItems = apparelItemsList.ToArray();
		
		resetTimedReels();
	
	}
	
	public ApparelItem currentHighlightedItem()
	{
		// The highlighted item sits one slot after reelPosition; getApparelItem wraps, so position
		// 11 on a 12-item reel highlights slot 0.
		return getApparelItem(currentReelID, reelPosition+1);
	}
	
	
	public GameObject createGameObject(int reelID, int typeID)
	{
		ApparelItem[][] apparelItemsToUse = gameSceneFacade.GameMode == "freestyle" ? apparelItems : timedGameItems;
		
		Debug.Log(typeID);
		// Wraps typeID into range: with 12 items, 25 gives 1, and -1 stays -1 here and becomes 11
		// on the next line.
		typeID 	%= apparelItemsToUse[reelID].Length ;
		if(typeID < 0) typeID = apparelItemsToUse[reelID].Length + typeID;
		
		Debug.Log("new type: " + typeID + " length: " + apparelItemsToUse[reelID].Length);
		
		// The default skin is set on the reel's own item before copying, so the copy carries it.
		apparelItemsToUse[reelID][typeID].setSkinColor(defaultSkinColor);
		
		return apparelItemsToUse[reelID][typeID].createCopy();
	}
	
	public void resetTimedReels()
	{
		List<ApparelItem[]> apparelItemsList = new List<ApparelItem[]>();
		
		for(int i=0; i<parts.Length; ++i) {
			
			// Copy of the full reel, so removals here leave apparelItems untouched.
			List<ApparelItem> itemsToUse = new List<ApparelItem>(apparelItems[i]);
			
			while(itemsToUse.Count > MAX_NUMBER_OF_ITEMS) {
				// Random removals keep the rest in their original order; a reel of 15 loses 3.
				itemsToUse.RemoveAt(UnityEngine.Random.Range(0, itemsToUse.Count));
			}
			apparelItemsList.Add(itemsToUse.ToArray());	
		}
		
		timedGameItems = apparelItemsList.ToArray();
	}
	
	public void addFriendAvatarItems(AvatarItem avatar)
	{
		
		for(int i=0; i<parts.Length ; ++i) {
			
			// Relies on AvatarItem.apparelItems using the same hair, top, bottom, shoes order as
			// parts.
			ApparelItem ai = avatar.apparelItems[i];
			
			bool alreadyInside = false;
			
			// already there?
			
			for(int j=0; j<timedGameItems[i].Length; ++j)
				if(timedGameItems[i][j].IsEqual(ai)) {
					alreadyInside = true;
					break;
				}
			
			if(!alreadyInside) {
				List<ApparelItem> listToUse = new List<ApparelItem>(timedGameItems[i]);
				
				// Integer Random.Range excludes the upper bound, so the item lands before the
				// current last item; the avatar's own instance is inserted, not a copy.
				listToUse.Insert(UnityEngine.Random.Range(0, listToUse.Count), ai);
				
				timedGameItems[i] = listToUse.ToArray();
			}
		}
	}
	
	public void purchaseHighlightedItem()
	{
		ApparelItem ai = currentHighlightedItem();
		
		ai.IsOwned = true;		
		// The price comes off the local score and is also sent as a currency withdrawal with no
		// callbacks.
		gameSceneFacade.Score -= ai.MoneyValue;
		
		LegoAPI.Instance.WithdrawCurrency(ai.MoneyValue, null, null);
	}
	
	public int numOfItemsInReel(int reelID)
	{
		ApparelItem[][] apparelItemsToUse = gameSceneFacade.GameMode == "freestyle" ? apparelItems : timedGameItems;
		return apparelItemsToUse[reelID].Length;
	}
	
	public int numOfOwnedItemsInReel(int reelID)
	{
		int num = 0;
		// Counts over the full reel regardless of game mode.
		foreach(ApparelItem item in apparelItems[reelID]) if(item.IsOwned) num++;
		return num;
	}
	
	public ApparelItem getApparelItem(int reelID, int typeId)
	{
		ApparelItem[][] apparelItemsToUse = gameSceneFacade.GameMode == "freestyle" ? apparelItems : timedGameItems;
		// Expects a non-negative typeId, since % keeps the sign; 13 on a 12-item reel gives 1.
		typeId %= apparelItemsToUse[reelID].Length;
		return apparelItemsToUse[reelID][typeId];
	}
	
	public ApparelItem getRandomApparelItem(int reelID)
	{
		ApparelItem[][] apparelItemsToUse = gameSceneFacade.GameMode == "freestyle" ? apparelItems : timedGameItems;
		int typeId = UnityEngine.Random.Range(0, apparelItemsToUse[reelID].Length);
		return apparelItemsToUse[reelID][typeId];
	}
	
	public int findPositionForItem(ApparelItem item)
	{
		ApparelItem[][] apparelItemsToUse = gameSceneFacade.GameMode == "freestyle" ? apparelItems : timedGameItems;
		
		int newPos = 0;
		// Falls back to slot 0 when no item in the current reel is equal.
		for(int i=0; i<apparelItemsToUse[currentReelID].Length; ++i) {
			if(apparelItemsToUse[currentReelID][i].IsEqual(item)) {
				newPos = i;
				break;
			}
		}
		// The matched reel item takes on the given item's clothing color.
		apparelItemsToUse[currentReelID][newPos].setClothingColor(item.Color);
		// Steps back five slots with wrap: a match at 2 on a 12-item reel gives -3, then 9.
		newPos -= 5;
		if(newPos < 0) newPos += apparelItemsToUse[currentReelID].Length;
		
		return newPos;
	}
	
	public void moveLeft()
	{
		reelPosition++;
		// Wraps past the last slot to 0, using the current mode's reel length.
		if(reelPosition > numOfItemsInReel(currentReelID)-1) reelPosition = 0;
	}
	
	public void moveRight()
	{
		reelPosition--;
		if(reelPosition < 0) reelPosition = numOfItemsInReel(currentReelID)-1;
	}
	
	public void loadOwnedItems(string loadString)
	{
	
		XmlDocument doc = new XmlDocument();
		
		doc.LoadXml(loadString);
				
		// Expects the carouselItemsOwned root written by saveItemsString, with one child per reel
		// name.
		XmlNode node = doc.FirstChild;
		
		for(int i=0; i<parts.Length; ++i) {
			
			// split at ,
			
			string allIn = node[parts[i]].InnerText;
			
			// An empty list means nothing owned in that reel; Split would otherwise yield one
			// empty id.
			if(allIn.Length == 0) continue;
				
			string[] items = allIn.Split(',');
			
			
			foreach(string item in items) itemIsOwned(i, item);
		}
	}
	
	/// <summary>
	/// Marks the first full-reel item with exactly this id as unlocked and owned; an unknown id
	/// only logs a warning.
	/// </summary>
	private void itemIsOwned(int reelID, string itemName)
	{
		
		foreach(ApparelItem item in apparelItems[reelID]) {
			
			if(item.getId() == itemName) {
				item.IsLocked = false;
				item.IsOwned = true;
				return;
			}
			
		}
		
		Debug.LogWarning("Apparel Item Owned not found!");
	}

	public string saveItemsString()
	{
		
		string itemsOwned = "<carouselItemsOwned>";
		
		for(int i=0; i<parts.Length; ++i) {
			
			string owned = string.Empty;
			
			foreach(ApparelItem item in apparelItems[i]) 
				if(item.IsOwned)
					owned += item.getId() + ",";		// hair01,hair02,
		
			// Drops the trailing comma; a reel with nothing owned stays empty.
			if(owned.Length > 0) owned = owned.Substring(0, owned.Length-1);	// remove ,
			
			itemsOwned += "<"+parts[i]+">"+owned+"</"+parts[i]+">";	// <hairs>allOwnedHairs</hairs>
		}
		
		itemsOwned += "</carouselItemsOwned>";
		
		return itemsOwned;
	}
	
	/// <summary>
	/// Returns 0 for an empty code or no match, 1 when items were newly unlocked, and 2 on reaching
	/// a matching item already owned, returning at once even if earlier matches were just unlocked.
	/// Case is ignored, and every matching item in every reel is unlocked.
	/// </summary>
	public int unlockItem(string code)
	{
		if(code.Length == 0) return 0;
		
		bool unlocked = false;
		
		for(int i=0; i<parts.Length; ++i) {
			foreach(ApparelItem item in apparelItems[i]) {
				if(item.UnlockCode.ToLower() == code.ToLower()) {		// unlocked!
					if(item.IsOwned) return 2;	// already unlocked
					unlocked = true;
					item.IsLocked = false;
					item.IsOwned = true;
				}
			}
		}
		
		return unlocked ? 1 : 0;
	}

	public ColorPaletteFacade CurrentPalette {
		
		get { return colorPalettes[currentReelID]; }
		
	}
	
	public ColorPaletteFacade SkinPalette {
	
		get { return skinPalette; }
	}
	
	public ColorPaletteFacade EyePalette {
		get { return eyePalette; }
		
	
	}
	
	public ColorPaletteFacade[] ColorPalettes {
	
		get { return colorPalettes.ToArray(); }
	}
	
	public Color CurrentColor {
		// All three Current color properties index with currentColorID, so one choice selects the
		// same slot in the clothing, skin or eye palette.
		get { return CurrentPalette.getColor(currentColorID); }
	}
	
	public Color CurrentSkinColor {
		get { return SkinPalette.getColor(currentColorID); }
	}
	
	public Color CurrentEyeColor {
		get { return EyePalette.getColor(currentColorID); }
	}

}

public class ColorPaletteFacade : TreeItem
{	
	/// <summary>
	/// Each palette reads exactly ten entries, from children color0 to color9.
	/// </summary>
	private const int NUM_COLORS = 10;
	private AvatarItem avatar;
	
	private TreeItem[] colors = new TreeItem[NUM_COLORS];
	
	public ColorPaletteFacade()
	{
	}
	
	public override void init()
	{		
		for(int i=0; i<NUM_COLORS; ++i)
			colors[i] = getItem("color"+i);
	}
	
	public void setAvatar(AvatarItem _avatar)
	{
		avatar = _avatar;
	}
	
	public void setColor(int index, string colorString)
	{
		if(index < 0 || index >= NUM_COLORS) return;
		
		// Writes the entry's text value; out-of-range indexes do nothing.
		colors[index].Value.String = colorString;		
	}
	
	public void setColor(int index, Color color)
	{
		// Same invariant-culture "r,g,b,a" text that AvatarItem uses for colors.
		setColor (index, color.r.ToString(CultureInfo.InvariantCulture) + "," + color.g.ToString(CultureInfo.InvariantCulture) + "," + color.b.ToString(CultureInfo.InvariantCulture) + "," + color.a.ToString(CultureInfo.InvariantCulture));
	}
	
	public TreeItem getColorItem(int index)
	{
		if(index < 0 || index >= NUM_COLORS) return null;
		
		return colors[index];
	}
	
	public Color getColor(int index)
	{
		// Out-of-range indexes give black instead of failing.
		if(index < 0 || index >= NUM_COLORS) return Color.black;
		
		return colors[index].Value.Colour;
	}
	
	public string getColorString(int index)
	{
		// Out-of-range indexes give the three-part text 0,0,0.
		if(index < 0 || index >= NUM_COLORS) return "0,0,0";
		
		return colors[index].Value.String;
	}
	
	public void DebugColours() 
	{
		Debug.Log("----------------------------------------------------------------------------------");
		Debug.Log(" - " + getId());
		for(int i=0; i<NUM_COLORS; ++i) Debug.Log(colors[i].Value.String);
		Debug.Log("----------------------------------------------------------------------------------");
	}
	
}
