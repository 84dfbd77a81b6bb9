/// <summary>
/// A clothing-carousel HUD with left/right step arrows, spin buttons, a colour palette bar, a price
/// readout and an owned-of-total counter. Its behaviour splits on GameMode. "bedroom" runs a fixed
/// selection flow, and any other mode runs free style with buying and colour changes. reset picks
/// the flags for each mode. receiveEvent switches palettes and slides groups in or out. update
/// polls the mouse and keys each frame and works out the submit button's state from the highlighted
/// item. onGUI then applies the hover overlays and price visibility from the flags that update set.
/// onButtonPress turns presses into DressUp events and purchases.
/// </summary>
public class DressUpScreen : FriendsScreen
{
	private const int colBarWidth = 378;

	private const int colBarHeight = 110;

	private TorroNor.ComponentGroup leftGrp;

	private TorroNor.ComponentGroup rightGrp;

	private TorroNor.ComponentGroup spinCWGrp;

	private TorroNor.ComponentGroup spinCCWGrp;

	private TorroNor.ButtonSuperclass btnLeft;

	private TorroNor.ButtonSuperclass btnRight;

	private TorroNor.ButtonSuperclass btnScore;

	private TorroNor.ButtonSuperclass btnColBar;

	private TorroNor.ButtonSuperclass btnSpinCW;

	private TorroNor.ButtonSuperclass btnSpinCCW;

	private TorroNor.ButtonSuperclass btnCollected;

	private TorroNor.AnimatedComponentGroup btnLeftOver;

	private TorroNor.AnimatedComponentGroup btnRightOver;

	private TorroNor.AnimatedComponentGroup btnSpinCWOver;

	private TorroNor.AnimatedComponentGroup btnSpinCCWOver;

	private ColorPaletteComponent barGrp;

	private NumberComponent purchaseGrp;

	private NumberComponent percentageGrp;

	private XofYComponent progressGrp;

	private bool isRightBtnOver;

	private bool isLeftBtnOver;

	private bool doShowArrows;

	private bool doShowConfirm;

	private bool isSkinMode;

	private bool isEyeMode;

	private bool isCWBtnOver;

	private bool isCCWBtnOver;

	private bool doShowSpin;

	private bool doDisplayPurchaseNumber;

	private CarouselFacade carouselFacade;

	/// <summary>
	/// The colour bar is centred horizontally, 10 px above the bottom edge. On a 1024x768 screen
	/// that gives x = 512 - 189 = 323 and y = 768 - 110 - 10 = 648.
	/// </summary>
	private UnityEngine.Rect bar_ONSCREEN = new UnityEngine.Rect(UnityEngine.Screen.width / 2 - colBarWidth / 2, UnityEngine.Screen.height - colBarHeight - 10, colBarWidth, colBarHeight);

	/// <summary>
	/// This is the on-screen y moved down by 195 px (-5 + 200), which gives 843 on a 768-high
	/// screen, below the bottom edge.
	/// </summary>
	private UnityEngine.Rect bar_OFFSCREEN = new UnityEngine.Rect(UnityEngine.Screen.width / 2 - colBarWidth / 2, UnityEngine.Screen.height - colBarHeight - 10 - 5 + 200, colBarWidth, colBarHeight);

	/// <summary>
	/// The arrow and spin groups are full-screen rects shifted 200 px sideways. A 140 px button at
	/// x = 0 therefore ends at -60 and is fully out of view, and the right-edge button starts 60 px
	/// past the screen width.
	/// </summary>
	private UnityEngine.Rect left_ONSCREEN = new UnityEngine.Rect(0f, 0f, UnityEngine.Screen.width, UnityEngine.Screen.height);

	private UnityEngine.Rect left_OFFSCREEN = new UnityEngine.Rect(-200f, 0f, UnityEngine.Screen.width, UnityEngine.Screen.height);

	private UnityEngine.Rect right_ONSCREEN = new UnityEngine.Rect(0f, 0f, UnityEngine.Screen.width, UnityEngine.Screen.height);

	private UnityEngine.Rect right_OFFSCREEN = new UnityEngine.Rect(200f, 0f, UnityEngine.Screen.width, UnityEngine.Screen.height);

	private UnityEngine.Rect spinCW_ONSCREEN = new UnityEngine.Rect(0f, 0f, UnityEngine.Screen.width, UnityEngine.Screen.height);

	private UnityEngine.Rect spinCW_OFFSCREEN = new UnityEngine.Rect(-200f, 0f, UnityEngine.Screen.width, UnityEngine.Screen.height);

	private UnityEngine.Rect spinCCW_ONSCREEN = new UnityEngine.Rect(0f, 0f, UnityEngine.Screen.width, UnityEngine.Screen.height);

	private UnityEngine.Rect spinCCW_OFFSCREEN = new UnityEngine.Rect(200f, 0f, UnityEngine.Screen.width, UnityEngine.Screen.height);

	/// <summary>
	/// This array is indexed directly by carouselFacade.currentReelID, so reels 0 to 3 pick these
	/// badge skins in this order.
	/// </summary>
	private string[] collectedBG = new string[]
	{
		"DUG_itemCountHairs",
		"DUG_itemCountTops",
		"DUG_itemCountBottoms",
		"DUG_itemCountShoes"
	};

	public override void init()
	{
		FriendsScreen.SCREEN_NAME = "dressUpScreen";
		base.init();
		// The carousel facade is shared state. Ownership, prices, the current reel and the current
		// palette are all read from it every frame.
		this.carouselFacade = TorroNor.Facades<CarouselFacade>.Instance;
		this.leftGrp = base.createGroup("leftGrp", this.left_OFFSCREEN, "DUG_empty");
		this.rightGrp = base.createGroup("rightGrp", this.right_OFFSCREEN, "DUG_empty");
		this.spinCWGrp = base.createGroup("spinCWGrp", this.left_OFFSCREEN, "DUG_empty");
		this.spinCCWGrp = base.createGroup("spinCCWGrp", this.right_OFFSCREEN, "DUG_empty");
		this.barGrp = new ColorPaletteComponent();
		this.barGrp.init("colourGrp", this, this.bar_OFFSCREEN, string.Empty, FriendsScreen.SKIN_PATH, "DUG_colourBarBG");
		base.addComponentGroup(this.barGrp);
		int buttonWidth = 140;
		int buttonHeight = 140;
		this.btnLeft = base.addButton("btnLeft", this.leftGrp, new UnityEngine.Rect(0f, (UnityEngine.Screen.height - buttonHeight) / 2, buttonWidth, buttonHeight), string.Empty, "DUG_btnMoveLeft");
		// Each hover overlay shares its button's rect but stays hidden. onGUI shows it only while
		// that button's group is shown and the pointer is over it.
		this.btnLeftOver = base.addAnimation("btnLeftOver", new UnityEngine.Rect(0f, (UnityEngine.Screen.height - buttonHeight) / 2, buttonWidth, buttonHeight), "DUG_empty", 26);
		this.btnLeftOver.addAnimation(TorroNor.EAnimationState.ANIMATING, new UnityEngine.Rect(0f, 0f, 700f, 840f), "DUG_btnMoveLeftOver", 26);
		this.btnLeftOver.setVisiblity(false);
		// The x value works out to Screen.width - 140, so the right-hand buttons sit flush with
		// the right edge.
		this.btnRight = base.addButton("btnRight", this.rightGrp, new UnityEngine.Rect(UnityEngine.Screen.width - buttonWidth - 10 + 10, (UnityEngine.Screen.height - buttonHeight) / 2, buttonWidth, buttonHeight), string.Empty, "DUG_btnMoveRight");
		this.btnRightOver = base.addAnimation("btnRightOver", new UnityEngine.Rect(UnityEngine.Screen.width - buttonWidth - 10 + 10, (UnityEngine.Screen.height - buttonHeight) / 2, buttonWidth, buttonHeight), "DUG_empty", 26);
		this.btnRightOver.addAnimation(TorroNor.EAnimationState.ANIMATING, new UnityEngine.Rect(0f, 0f, 700f, 840f), "DUG_btnMoveRightOver", 26);
		this.btnRightOver.setVisiblity(false);
		this.btnSpinCW = base.addButton("btnSpinCW", this.spinCWGrp, new UnityEngine.Rect(0f, (UnityEngine.Screen.height - buttonHeight) / 2, buttonWidth, buttonHeight), string.Empty, "DUG_btnSpinCW");
		this.btnSpinCCW = base.addButton("btnSpinCCW", this.spinCCWGrp, new UnityEngine.Rect(UnityEngine.Screen.width - buttonWidth - 10 + 10, (UnityEngine.Screen.height - buttonHeight) / 2, buttonWidth, buttonHeight), string.Empty, "DUG_btnSpinCCW");
		this.btnSpinCWOver = base.addAnimation("btnSpinCWOver", new UnityEngine.Rect(0f, (UnityEngine.Screen.height - buttonHeight) / 2, buttonWidth, buttonHeight), "DUG_empty", 26);
		this.btnSpinCWOver.addAnimation(TorroNor.EAnimationState.ANIMATING, new UnityEngine.Rect(0f, 0f, 700f, 840f), "DUG_btnSpinCWOver", 26);
		this.btnSpinCWOver.setVisiblity(false);
		this.btnSpinCCWOver = base.addAnimation("btnSpinCCWOver", new UnityEngine.Rect(UnityEngine.Screen.width - buttonWidth - 10 + 10, (UnityEngine.Screen.height - buttonHeight) / 2, buttonWidth, buttonHeight), "DUG_empty", 26);
		this.btnSpinCCWOver.addAnimation(TorroNor.EAnimationState.ANIMATING, new UnityEngine.Rect(0f, 0f, 700f, 840f), "DUG_btnSpinCCWOver", 26);
		this.btnSpinCCWOver.setVisiblity(false);
		this.btnCollected = base.addButton("btnCollected", this.scoreGrp, new UnityEngine.Rect(10f, 10f, 127f, 133f), string.Empty, "DUG_itemCountHairs");
		this.purchaseGrp = new NumberComponent();
		this.purchaseGrp.init("purchaseGrp", this, this.action_ONSCREEN, FriendsScreen.SKIN_PATH, "DUG_empty");
		// The price readout sits in the bottom-right corner, inset by btnOffset, at the place the
		// submit/purchase button uses.
		this.purchaseGrp.area = new UnityEngine.Rect(UnityEngine.Screen.width - FriendsScreen.btnWidth - FriendsScreen.btnOffset, UnityEngine.Screen.height - FriendsScreen.btnHeight - FriendsScreen.btnOffset, FriendsScreen.btnWidth, FriendsScreen.btnHeight);
		this.doDisplayPurchaseNumber = false;
		base.addComponentGroup(this.purchaseGrp);
		this.percentageGrp = new NumberComponent();
		this.percentageGrp.init("percentageGrp", this, this.score_ONSCREEN, FriendsScreen.SKIN_PATH, "DUG_empty");
		// The percentage and progress readouts share the collected badge's rect (10, 10, 127,
		// 133), so the numbers draw over the badge.
		this.percentageGrp.area = new UnityEngine.Rect(10f, 10f, 127f, 133f);
		this.percentageGrp.IsPercentage = true;
		base.addComponentGroup(this.percentageGrp);
		this.progressGrp = new XofYComponent();
		this.progressGrp.init("progressGrp", this, this.score_ONSCREEN, FriendsScreen.SKIN_PATH, "DUG_empty");
		this.progressGrp.area = new UnityEngine.Rect(10f, 10f, 127f, 133f);
		base.addComponentGroup(this.progressGrp);
		base.addAudioButton();
		// reset comes last in init because it uses barGrp, carouselFacade and btnSubmit, which
		// must already exist.
		this.reset();
	}

	public override void showScreen()
	{
		UnityEngine.Debug.Log("FREE STYLE screen shown");
		base.showScreen();
		this.reset();
		this.showHud();
		this.hideAction();
		this.showArrows();
		// The timer is shown only when reset has turned it on, which happens in bedroom mode only.
		if (this.doDisplayTimer)
		{
			this.showTimer();
		}
	}

	public override void hideHud()
	{
		base.hideHud();
		// Setting containingBox snaps the action and bar groups off screen at once. hideBar then
		// also starts a tween to the same off-screen rect.
		this.actionGrp.containingBox = this.action_OFFSCREEN;
		this.barGrp.containingBox = this.bar_OFFSCREEN;
		this.hideArrows();
		this.hideBar();
		this.hideSpin();
		this.hideTimer();
	}

	public void hideArrows()
	{
		// The hover flags are cleared along with the arrows so that onGUI cannot leave an overlay
		// visible once the arrows slide away.
		this.doShowArrows = false;
		this.isLeftBtnOver = false;
		this.isRightBtnOver = false;
		this.leftGrp.move(this.left_OFFSCREEN, this.tweenSpeed, null);
		this.rightGrp.move(this.right_OFFSCREEN, this.tweenSpeed, null);
	}

	public void showArrows()
	{
		this.doShowArrows = true;
		this.leftGrp.move(this.left_ONSCREEN, this.tweenSpeed, null);
		this.rightGrp.move(this.right_ONSCREEN, this.tweenSpeed, null);
	}

	public void hideSpin()
	{
		this.doShowSpin = false;
		this.spinCWGrp.move(this.spinCW_OFFSCREEN, this.tweenSpeed, null);
		this.spinCCWGrp.move(this.spinCCW_OFFSCREEN, this.tweenSpeed, null);
	}

	public void showSpin()
	{
		this.doShowSpin = true;
		this.spinCWGrp.move(this.spinCW_ONSCREEN, this.tweenSpeed, null);
		this.spinCCWGrp.move(this.spinCCW_ONSCREEN, this.tweenSpeed, null);
	}

	public override void receiveEvent(TorroNor.TreeItem eventTreeItem)
	{
		string eventName = eventTreeItem.getItem("event").Value.String;
		switch (eventName)
		{
		case "updatePalette":
			this.barGrp.updatePalette(this.carouselFacade.CurrentPalette);
			break;
		case "skinMode":
			// Skin and eye modes swap the bar to their own palette and hide the arrows. The flags
			// then route colour presses and the submit press. Submit, back and the bedroom reset
			// clear them.
			this.doShowConfirm = true;
			this.isSkinMode = true;
			this.barGrp.updatePalette(this.carouselFacade.SkinPalette);
			this.hideArrows();
			this.showBar();
			break;
		case "eyesMode":
			this.doShowConfirm = true;
			this.isEyeMode = true;
			this.barGrp.updatePalette(this.carouselFacade.EyePalette);
			this.hideArrows();
			this.showBar();
			break;
		case "showArrows":
			this.showArrows();
			break;
		case "hideArrows":
			this.hideArrows();
			break;
		case "showSpin":
			this.showSpin();
			break;
		case "hideSpin":
			this.hideSpin();
			break;
		case "showBar":
			this.showBar();
			break;
		case "hideBar":
			this.hideBar();
			break;
		}
		base.receiveEvent(eventTreeItem);
	}

	public override void update(int elapsedTime)
	{
		base.update(elapsedTime);
		if (!this.isVisible)
		{
			return;
		}
		// The price flag is cleared every frame. It is set again below only when an unowned item
		// is highlighted, and onGUI reads the result.
		this.doDisplayPurchaseNumber = false;
		UnityEngine.Vector2 mousePos = new UnityEngine.Vector2(UnityEngine.Input.mousePosition.x, UnityEngine.Screen.height - UnityEngine.Input.mousePosition.y);
		if (this.doShowArrows)
		{
			this.isLeftBtnOver = this.btnLeft.containingBox.Contains(mousePos);
			this.isRightBtnOver = this.btnRight.containingBox.Contains(mousePos);
			// A key press fires one step, on key-down.
			if (UnityEngine.Input.GetKeyDown(UnityEngine.KeyCode.LeftArrow))
			{
				this.btnKeypress.name = "btnLeft";
			}
			else if (UnityEngine.Input.GetKeyDown(UnityEngine.KeyCode.RightArrow))
			{
				this.btnKeypress.name = "btnRight";
			}
			if (this.btnKeypress.name != "-")
			{
				this.onButtonPress(this.btnKeypress);
				this.btnKeypress.name = "-";
			}
		}
		if (this.doShowSpin)
		{
			this.isCWBtnOver = this.btnSpinCW.containingBox.Contains(mousePos);
			this.isCCWBtnOver = this.btnSpinCCW.containingBox.Contains(mousePos);
		}
		// This check uses GetMouseButton, which is true for as long as the button is held. A held
		// press over an arrow therefore dispatches a step on every frame, while the arrow keys
		// step once per key-down.
		if (UnityEngine.Input.GetMouseButton(0) && this.carouselFacade.isInUse)
		{
			if (this.isLeftBtnOver)
			{
				base.dispatchEvent("DressUp.btnLeft");
			}
			if (this.isRightBtnOver)
			{
				base.dispatchEvent("DressUp.btnRight");
			}
		}
		if (this.doShowConfirm)
		{
			base.setSubmitButon();
		}
		else
		{
			base.setSubmitButonDisabled();
		}
		// Once the carousel is in use, the confirm flag latches true. The check comes after the
		// submit state is set above, so it takes effect on the next frame.
		if (!this.doShowConfirm && this.carouselFacade.isInUse)
		{
			this.doShowConfirm = true;
		}
		// Both readouts are hidden every frame. In bedroom mode the early return keeps them hidden
		// and leaves submit enabled with no label.
		this.percentageGrp.setVisiblity(false);
		this.progressGrp.setVisiblity(false);
		if (this.gameSceneFacade.GameMode == "bedroom")
		{
			base.setSubmitButon();
			this.btnSubmit.labelText = string.Empty;
			this.btnCollected.isVisible = false;
			return;
		}
		this.btnSubmit.labelText = string.Empty;
		if (this.carouselFacade.isInUse)
		{
			// The setters run in order, so the last one that applies wins. Take a score of 50 and
			// a price of 80: setPurchase is followed by setPurchaseLocked with the price shown. If
			// the item is also locked, setItemLocked runs last and the price is hidden.
			ApparelItem apparelItem = this.carouselFacade.currentHighlightedItem();
			if (apparelItem.IsOwned)
			{
				base.setSubmitButon();
			}
			else
			{
				base.setPurchase();
				this.purchaseGrp.NumberValue = apparelItem.MoneyValue;
				this.doDisplayPurchaseNumber = true;
				if (this.gameSceneFacade.Score < apparelItem.MoneyValue)
				{
					base.setPurchaseLocked();
				}
				if (apparelItem.IsLocked)
				{
					this.doDisplayPurchaseNumber = false;
					base.setItemLocked();
				}
			}
			// The counter shows owned over total for the current reel, for example 3 of 8. The
			// badge skin follows the reel.
			int ownedCount = this.carouselFacade.numOfOwnedItemsInReel(this.carouselFacade.currentReelID);
			int totalCount = this.carouselFacade.numOfItemsInReel(this.carouselFacade.currentReelID);
			this.btnCollected.isVisible = true;
			this.progressGrp.NumberX = ownedCount;
			this.progressGrp.NumberY = totalCount;
			this.btnCollected.setButtonSkin(this.collectedBG[this.carouselFacade.currentReelID]);
		}
		else
		{
			this.btnCollected.isVisible = false;
		}
		// progressGrp copies scoreGrp's box every frame so that it moves with the score group's
		// tweens.
		this.progressGrp.containingBox = this.scoreGrp.containingBox;
		this.progressGrp.setVisiblity(this.btnCollected.isVisible);
	}

	public override void onButtonPress(TorroNor.ButtonSuperclass btnPressed)
	{
		base.onButtonPress(btnPressed);
		UnityEngine.Debug.Log(btnPressed.name);
		// Any name with this prefix counts as a colour button. The colour index comes from
		// barGrp.currentButtonIndex, not from the button name, and the mode flags pick which
		// colour event is dispatched.
		if (btnPressed.name.StartsWith("colourChange"))
		{
			this.carouselFacade.currentColorID = this.barGrp.currentButtonIndex;
			UnityEngine.Debug.Log("SCREEN SEES INDX: " + this.barGrp.currentButtonIndex + " for " + btnPressed.name);
			if (this.isSkinMode)
			{
				base.dispatchEvent("DressUp.updateSkinColor");
			}
			else if (this.isEyeMode)
			{
				base.dispatchEvent("DressUp.updateEyeColor");
			}
			else
			{
				base.dispatchEvent("DressUp.updateClothingColor");
			}
		}
		string buttonName = btnPressed.name;
		if (buttonName != null)
		{
			if (buttonName != "btnHint")
			{
				if (buttonName != "btnBack")
				{
					if (buttonName != "btnSubmit")
					{
						if (buttonName == "btnLeft")
						{
							base.dispatchEvent("DressUp.btnLeft");
							return;
						}
						if (buttonName != "btnRight")
						{
							return;
						}
						base.dispatchEvent("DressUp.btnRight");
						return;
					}
					else
					{
						// Submit does nothing while confirm is off.
						if (!this.doShowConfirm)
						{
							return;
						}
						if (this.gameSceneFacade.GameMode == "bedroom")
						{
							UnityEngine.Debug.Log("Analytics - Bedroom/ChangedItem");
							Playtomic.Log.CustomMetric("ChangedItem", "Bedroom");
							base.dispatchEvent("DressUp.itemSelect");
							this.playTransitionSound();
							this.hideHud();
							return;
						}
						// In free style, confirming a skin or eye colour clears both modes and
						// dispatches the mirror selection. Otherwise the highlighted item decides
						// what happens.
						UnityEngine.Debug.Log("Analytics - FreeStyle/ChangedItem");
						Playtomic.Log.CustomMetric("ChangedItem", "FreeStyle");
						if (this.isSkinMode || this.isEyeMode)
						{
							this.isSkinMode = false;
							this.isEyeMode = false;
							this.playTransitionSound();
							this.hideHud();
							base.dispatchEvent("DressUp.freeStyleMirrorItemSelect");
							return;
						}
						ApparelItem apparelItem = this.carouselFacade.currentHighlightedItem();
						if (apparelItem.IsOwned)
						{
							// Reel 0 dispatches the mirror selection and other reels the plain
							// item selection. This rule holds for both owned and just-bought
							// items.
							if (this.carouselFacade.currentReelID == 0)
							{
								base.dispatchEvent("DressUp.freeStyleMirrorItemSelect");
							}
							else
							{
								base.dispatchEvent("DressUp.freeStyleItemSelect");
							}
							this.playTransitionSound();
						}
						else
						{
							// This metric is logged for every unowned item submitted, whether or
							// not the purchase goes ahead.
							UnityEngine.Debug.Log("Analytics - Account/ApparelIsLocked");
							Playtomic.Log.CustomMetric("ApparelIsLocked", "Account");
							// A locked or unaffordable item returns early, leaving the HUD open.
							// Otherwise the cash sound plays in place of the transition sound and
							// the item is bought before selection.
							if (apparelItem.IsLocked || this.gameSceneFacade.Score < apparelItem.MoneyValue)
							{
								return;
							}
							this.playCashSound();
							this.carouselFacade.purchaseHighlightedItem();
							if (this.carouselFacade.currentReelID == 0)
							{
								base.dispatchEvent("DressUp.freeStyleMirrorItemSelect");
							}
							else
							{
								base.dispatchEvent("DressUp.freeStyleItemSelect");
							}
						}
						this.hideHud();
						return;
					}
				}
				else
				{
					UnityEngine.Debug.Log("Analytics - FreeStyle/DecideToNotChangeItem");
					Playtomic.Log.CustomMetric("DecideToNotChangeItem", "FreeStyle");
					// Back clears the skin and eye modes and hides the HUD before it dispatches,
					// so the next showScreen starts from the carousel.
					this.isSkinMode = false;
					this.isEyeMode = false;
					this.playTransitionSound();
					this.hideHud();
					base.dispatchEvent("DressUp.freeStyleItemBack");
					return;
				}
			}
			else
			{
				UnityEngine.Debug.Log("Analytics - Bedroom/HintWhilstChangingItem");
				Playtomic.Log.CustomMetric("HintWhilstChangingItem", "Bedroom");
				// Hint requests help and closes the HUD in the same way as the other exit paths.
				base.dispatchEvent("DressUp.help");
				this.playTransitionSound();
				this.hideHud();
				return;
			}
		}
	}

	private void showBar()
	{
		this.barGrp.move(this.bar_ONSCREEN, this.tweenSpeed, null);
	}

	private void hideBar()
	{
		this.barGrp.move(this.bar_OFFSCREEN, this.tweenSpeed, null);
	}

	public override void onGUI()
	{
		base.onGUI();
		// The overlays are driven entirely by the flags that update computed, so they are shown
		// only while their group is shown and the pointer is over the matching button.
		this.btnLeftOver.setVisiblity(this.doShowArrows && this.isLeftBtnOver);
		this.btnRightOver.setVisiblity(this.doShowArrows && this.isRightBtnOver);
		this.btnSpinCWOver.setVisiblity(this.doShowSpin && this.isCWBtnOver);
		this.btnSpinCCWOver.setVisiblity(this.doShowSpin && this.isCCWBtnOver);
		this.purchaseGrp.setVisiblity(this.doDisplayPurchaseNumber);
	}

	/// <summary>
	/// This reset does not call base.reset. It sets every flag it uses for the current mode.
	/// </summary>
	private void reset()
	{
		UnityEngine.Debug.Log("FREESTYLE SCREEN - RESET");
		this.gameSceneFacade.IsBackgroundOn = true;
		// Bedroom mode has no back button, shows hint and timer, and keeps the colour bar hidden.
		if (this.gameSceneFacade.GameMode == "bedroom")
		{
			this.doShowConfirm = true;
			this.doShowArrows = false;
			this.isRightBtnOver = false;
			this.isLeftBtnOver = false;
			this.isSkinMode = false;
			this.isEyeMode = false;
			this.isCWBtnOver = false;
			this.isCCWBtnOver = false;
			this.doDisplayBack = false;
			this.doDisplaySubmit = true;
			this.doDisplayScore = false;
			this.doDisplayHint = true;
			this.doDisplayTimer = true;
			this.doDisplayPurchaseNumber = false;
			base.setSubmitButon();
			base.setBackButon();
			this.hideBar();
			return;
		}
		// Free style shows back and score, refreshes the bar from the current palette and slides
		// the bar in. Unlike bedroom mode, it leaves the skin and eye flags as they were.
		this.doShowConfirm = true;
		this.doShowArrows = false;
		this.isRightBtnOver = false;
		this.isLeftBtnOver = false;
		this.isCWBtnOver = false;
		this.isCCWBtnOver = false;
		this.doDisplayBack = true;
		this.doDisplaySubmit = true;
		this.doDisplayScore = true;
		this.doDisplayHint = false;
		this.doDisplayTimer = false;
		this.doDisplayPurchaseNumber = false;
		base.setSubmitButon();
		base.setBackButon();
		this.btnSubmit.labelText = string.Empty;
		this.barGrp.updatePalette(this.carouselFacade.CurrentPalette);
		this.showBar();
	}
}
