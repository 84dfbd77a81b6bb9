/// <summary>
/// A screen that names the friend whose outfit the player must match, with a header bar and a star
/// labelled with the friend's localised name that slides in and out with the HUD. A start-mode flag
/// splits its flow. The flag is set on init and by the "start" and "startUpMode" events, and
/// cleared by the first submit. While it is set, update keeps the exit button. Otherwise update
/// keeps the back button and forces the submit flag off. Incoming events toggle submit, enter hint
/// mode at double time, or show the final score with a success or fail header. Button presses
/// dispatch CompareScreen events chosen by start mode and clothes selection.
/// </summary>
public class CompareScreen : FriendsScreen
{
	private bool isHintMode;

	private bool isStartMode = true;

	private TorroNor.ButtonSuperclass btnHeader;

	private TorroNor.ButtonSuperclass btnStar;

	private TorroNor.ComponentGroup starGrp;

	/// <summary>
	/// The star group slides vertically between a full-screen rect at the origin and the same rect
	/// 600 px lower. Both rects are sized from the screen when the object is constructed.
	/// </summary>
	private UnityEngine.Rect star_ONSCREEN = new UnityEngine.Rect(0f, 0f, UnityEngine.Screen.width, UnityEngine.Screen.height);

	private UnityEngine.Rect star_OFFSCREEN = new UnityEngine.Rect(0f, 600f, UnityEngine.Screen.width, UnityEngine.Screen.height);

	private string headerText = string.Empty;

	private string successText = string.Empty;

	private string failText = string.Empty;

	public override void init()
	{
		FriendsScreen.SCREEN_NAME = "compareScreen";
		base.init();
		int headerWidth = 373;
		int headerHeight = 48;
		int starHeight = 141;
		int starWidth = 145;
		TorroNor.TreeItem headingItem = TorroNor.FacadeManager.Instance.getItem("localisation.dressUp.compareHeading");
		// Each localised string falls back to a literal when its tree item is absent, so the
		// header and result texts are never null.
		this.headerText = ((headingItem != null) ? headingItem.Value.String : "Dress like...");
		TorroNor.TreeItem successItem = TorroNor.FacadeManager.Instance.getItem("localisation.dressUp.success");
		this.successText = ((successItem != null) ? successItem.Value.String : "Well Done!");
		TorroNor.TreeItem failItem = TorroNor.FacadeManager.Instance.getItem("localisation.dressUp.fail");
		this.failText = ((failItem != null) ? failItem.Value.String : "Bad Luck");
		// The header is centred on centreX, at x = centreX - 186.5 for a width of 373. It sits in
		// scoreGrp and so moves with that group.
		this.btnHeader = base.addButton("btnHeader", this.scoreGrp, new UnityEngine.Rect(this.centreX - headerWidth / 2f, 10f, headerWidth, headerHeight), this.headerText, "DUG_headerBar");
		// The group starts off screen and showHud tweens it in. Its button label is replaced by
		// setFriendName in both reset and showHud.
		this.starGrp = base.createGroup("starGrp", this.star_OFFSCREEN, "DUG_empty");
		this.btnStar = base.addButton("btnStar", this.starGrp, new UnityEngine.Rect(this.centreX - starWidth / 2f, this.centerY - starHeight / 2f, starWidth, starHeight), "Stephanie", "DUG_star");
		this.isStartMode = true;
		this.doDisplaySubmit = true;
		base.setSubmitButon();
		this.doDisplayBack = true;
		base.setExitButon();
		base.addAudioButton();
	}

	public override void receiveEvent(TorroNor.TreeItem eventTreeItem)
	{
		// Only known event names change state here. base.receiveEvent still runs afterwards for
		// every event, matched or not.
		string eventName = eventTreeItem.getItem("event").Value.String;
		switch (eventName)
		{
		case "start":
			this.isStartMode = true;
			break;
		case "startUpMode":
			this.isStartMode = true;
			break;
		case "showSubmit":
			UnityEngine.Debug.Log("---------------------------------------------------------- showSubmit ");
			this.doDisplaySubmit = true;
			this.btnSubmit.setVisiblity(this.doDisplaySubmit);
			break;
		case "hideSubmit":
			UnityEngine.Debug.Log("---------------------------------------------------------- hideSubmit ");
			this.doDisplaySubmit = false;
			this.btnSubmit.setVisiblity(this.doDisplaySubmit);
			break;
		case "showHintScreen":
			// Hint mode turns on double time. Both the submit and back handlers turn it off again.
			this.gameSceneFacade.IsDoubleTime = true;
			this.isHintMode = true;
			this.doDisplayHint = false;
			break;
		case "showFinalScore":
			UnityEngine.Debug.Log("Analytics - Bedroom/Score");
			Playtomic.Log.CustomMetric("Score", "Bedroom");
			this.doDisplayHint = false;
			this.doDisplayScore = true;
			this.doDisplayTimer = false;
			this.doShowScoreEffect = false;
			// A "state" value of exactly "good" picks the success text, and any other value picks
			// the fail text. reset puts the plain heading back.
			this.btnHeader.labelText = ((eventTreeItem.getItem("state").Value.String == "good") ? this.successText : this.failText);
			this.showScore();
			this.showSwoosh();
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
		// Unity's mouse position has its origin at the bottom-left, while GUI rects use the
		// top-left, so y is flipped before the hit tests.
		UnityEngine.Vector2 mousePos = new UnityEngine.Vector2(UnityEngine.Input.mousePosition.x, UnityEngine.Screen.height - UnityEngine.Input.mousePosition.y);
		this.gameSceneFacade.IsOverHUD = ((this.doDisplayBack && this.btnBack.containingBox.Contains(mousePos)) || (this.doDisplaySubmit && this.btnSubmit.containingBox.Contains(mousePos)));
		// lastFrameOverHud records the previous frame, so the rollover sound plays once when the
		// pointer enters a button rather than on every frame it stays there.
		if (!this.lastFrameOverHud && this.gameSceneFacade.IsOverHUD)
		{
			this.lastFrameOverHud = true;
			base.playRolloverSound();
		}
		else if (this.lastFrameOverHud && !this.gameSceneFacade.IsOverHUD)
		{
			this.lastFrameOverHud = false;
		}
		// This is re-applied every frame. Outside start mode the submit flag is forced false each
		// update, which overrides a "showSubmit" event by the next frame.
		if (this.isStartMode)
		{
			base.setExitButon();
		}
		else
		{
			base.setBackButon();
			this.doDisplaySubmit = false;
		}
	}

	public override void onButtonPress(TorroNor.ButtonSuperclass btnPressed)
	{
		base.onButtonPress(btnPressed);
		string buttonName = btnPressed.name;
		if (buttonName != null)
		{
			if (buttonName != "btnBack")
			{
				if (buttonName == "btnSubmit")
				{
					UnityEngine.Debug.Log("Analytics - CompareScreen/Begin");
					Playtomic.Log.CustomMetric("Begin", "CompareScreen");
					this.isHintMode = false;
					this.gameSceneFacade.IsDoubleTime = false;
					// The first submit leaves start mode and sends closeFirst. Later submits send
					// close instead.
					if (this.isStartMode)
					{
						this.isStartMode = false;
						base.dispatchEvent("CompareScreen.closeFirst");
					}
					else
					{
						base.dispatchEvent("CompareScreen.close");
					}
					this.playTransitionSound();
					this.hideHud();
				}
			}
			else
			{
				UnityEngine.Debug.Log("Analytics - CompareScreen/Back");
				Playtomic.Log.CustomMetric("Back", "CompareScreen");
				// The friend name is read back from the star label, so it is the localised name
				// when one was found.
				UnityEngine.Debug.Log("Analytics - FriendAbortedOn/" + this.btnStar.labelText);
				Playtomic.Log.CustomMetric(this.btnStar.labelText, "FriendAbortedOn");
				this.isHintMode = false;
				this.gameSceneFacade.IsDoubleTime = false;
				if (this.isStartMode)
				{
					base.dispatchEvent("CompareScreen.exit");
				}
				else
				{
					// Outside start mode, back returns to dressing up only while clothes are being
					// selected. Otherwise it closes the screen.
					base.dispatchEvent(this.gameSceneFacade.IsSelectingClothes ? "CompareScreen.backToDressUp" : "CompareScreen.close");
				}
				this.playTransitionSound();
				this.hideHud();
			}
		}
	}

	public override void onGUI()
	{
		base.onGUI();
		if (!this.isVisible)
		{
			return;
		}
	}

	public override void showScreen()
	{
		UnityEngine.Debug.Log("COMPARE screen shown");
		base.showScreen();
		// reset runs after base.showScreen and before showHud, so labels and flags are set before
		// the HUD tweens in.
		this.reset();
		this.showHud();
		this.showTimer();
	}

	public override void showHud()
	{
		base.showHud();
		this.setFriendName();
		this.starGrp.move(this.star_ONSCREEN, this.tweenSpeed, null);
	}

	public override void hideHud()
	{
		base.hideHud();
		// Hiding the HUD also stops the score effect and the timer, and slides the star group out.
		this.doShowScoreEffect = false;
		this.hideTimer();
		this.starGrp.move(this.star_OFFSCREEN, this.tweenSpeed, null);
	}

	protected override void reset()
	{
		base.reset();
		UnityEngine.Debug.Log("COMPARE SCREEN - RESET");
		this.doDisplayTimer = false;
		this.doDisplaySubmit = true;
		this.doDisplayScore = false;
		this.gameSceneFacade.IsBackgroundOn = true;
		this.btnHeader.labelText = this.headerText;
		this.setFriendName();
	}

	private void setFriendName()
	{
		// The friend name is looked up under "localisation.friends.". If no entry exists, the raw
		// FriendName is shown.
		TorroNor.TreeItem item = TorroNor.FacadeManager.Instance.getItem("localisation.friends." + this.gameSceneFacade.FriendName);
		this.btnStar.labelText = ((item != null) ? item.Value.String : this.gameSceneFacade.FriendName);
	}
}
