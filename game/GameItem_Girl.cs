/*
 * Drives one dress-up character from tree events: it sorts its child meshes into clothing and face
 * slots, shows the mesh and material that match an AvatarItem, moves along path nodes or to single
 * targets, and runs the bedroom and freestyle game steps. receiveEvent is the entry point, and
 * most cases only set state, animationName, isWalking or a walk target. Update reads those fields
 * each frame to crossfade the animation and move the character. The list items holds the visible
 * mesh per slot. Slots 0-3 are hair, top, bottom and shoes, and slot 4 is the face; these indices
 * match avatar.apparelItems and carouselFacade.currentReelID. init must run before any event,
 * because it fills items.
 */
using UnityEngine;
using System.Collections.Generic;
using TorroNor;

public class GameItem_Girl : GameItem {
	private GameItem_PathHolder pathHolder;
	/// <summary>
	/// Copied into speed by Start. Update moves the character by speed * Time.deltaTime units per
	/// frame.
	/// </summary>
	public float targetSpeed = 2.0f;
	public float speed;
	/// <summary>
	/// A walk target counts as reached once the character is closer to it than this distance.
	/// </summary>
	public float hitRadius = 0.1f;
	public float rotationSpeed = 60.0f;
	/// <summary>
	/// Seconds left before updateRotation eases the character back toward DressUpLocator's yaw.
	/// Each rotate event resets it to rotateTimerWaitTime.
	/// </summary>
	private float rotateTimer;
	private Vector3 targetPosition;
	private Vector3 targetRotation;
	/// <summary>
	/// Index into PathHolder.nodes. It wraps to 0 after the last node.
	/// </summary>
	private int currentNode;
	/// <summary>
	/// Update moves the character only while this is true. Animation crossfading still runs when it
	/// is false.
	/// </summary>
	public bool isWalking = false;
	public bool isWalkingToItem = false;
	public bool hasStartedGame = false;
	/// <summary>
	/// Set by rotateLeft and rotateRight. Cleared by updateRotation once the yaw is within one
	/// degree of the dress-up locator.
	/// </summary>
	public bool hasBeenRotated = false;
	public bool isCompareGirl = false;
	public bool isGlowing = false;
	public string bedroomCamName = "BedroomMoveCam";
	/// <summary>
	/// Candidate meshes per slot, in reel id order: hair, top, bottom, shoes, faces.
	/// </summary>
	private List<List<GameObject>> allItems;
	/// <summary>
	/// The visible mesh for each of the five slots. Swapped in by updateBodyPartMeshMaterial.
	/// </summary>
	private List<GameObject> items;
	private List<GameObject> meshHair;
	private List<GameObject> meshTop;
	private List<GameObject> meshBottom;
	private List<GameObject> meshShoes;
	private List<GameObject> meshFaces;
	public string dressUpMainLocator = "Locator_dressUpAreaMain";
	public string dressUpCamLocator = "Locator_DressAreaCam";
	/// <summary>
	/// A value of -1 means no timed glow. A positive value counts down in Update, and
	/// glowBodyPart(-1) fires when it reaches zero.
	/// </summary>
	private float glowTimer = -1f;
	
	
	private GameItem glowParticles;
	private GameItem itemGlowFx;
	public AvatarFacade avatarFacade;
	private FriendsGameSceneFacade gameSceneFacade;
	private CarouselFacade carouselFacade;
	private GameItem_Locator dressUpLocator;
	private GameItem_CameraManager cameraManager;
	private AudioFacade audioFacade;
	public AvatarItem avatar;
	public AvatarItem avatarTempSave;
	public string avatarName = "Default";
	private string DEFAULT_IDLE = "happy_idle";
	
	private GameObject itemFX;
	/// <summary>
	/// Particle clones spawned by glowBodyPart. All of them are destroyed together when the glow
	/// stops.
	/// </summary>
	private List<GameObject> glowCopies = new List<GameObject>();

	
	// Beginning and ends of Texture locations
	private string materialPath = "prototypes.additionalAssets.";
	
	/// <summary>
	/// Movement mode string. Update acts only on "nodeWalk" and "walkToNode"; other values such as
	/// "idle", "stop" and "nodeHit" leave walking to isWalking alone.
	/// </summary>
	private string state = string.Empty;
	private string animationName = "happy_idle";
	/// <summary>
	/// Dispatched when a walkToNode target is reached. An empty string dispatches nothing.
	/// </summary>
	private string finishedEventName = string.Empty;
	private string dressUpMode = string.Empty;
	/// <summary>
	/// Name of the dress-up station the character last went to, used to build PathHolder_ and
	/// PathLocator_ keys. Empty means no station yet.
	/// </summary>
	private string currentNodeName = string.Empty;
	
	private float rotateTimerWaitTime = 1.0f;
	
	/// <summary>
	/// One flag per clothing slot. When all four are true, dressUpStart sets HasSelectedAllClothes.
	/// </summary>
	private bool[] hasSelected = new bool[4];
	
	private int currentReelID;
	/// <summary>
	/// Index in this array is the reel id. bodyPartID and returnToDressUp both depend on this
	/// order.
	/// </summary>
	private string[] bodyParts = new string[]{"Hair", "Top", "Bottom", "Shoes"};
	private string friendsShaderName = "Custom/FriendsShader";
	
	
	public GameItem_Girl(){
	}
	
	/// <summary>
	/// Splits the child objects into slot lists by the first two characters of their names. Each
	/// child name needs at least two characters, and each of the five lists needs at least one
	/// entry, or the indexing that follows throws.
	/// </summary>
	public override void init(TreeItem treeItemReference){
		base.init(treeItemReference);
		
		gameSceneFacade = Facades<FriendsGameSceneFacade>.Instance;
		
		carouselFacade = Facades<CarouselFacade>.Instance;
		avatarFacade = Facades<AvatarFacade>.Instance;
		audioFacade = Facades<AudioFacade>.Instance;
		
		// Template for the glow particles. glowBodyPart clones it and does nothing when it is
		// null.
		itemFX = FacadeManager.kickStart.createObject(FacadeManager.Instance.getItem("prototypes.girlItemFX").Value.GameObject) as GameObject;
		itemFX.name = "HELLO";
		
		// Left null so the CameraManager property looks it up on first use.
		cameraManager = null;
		
		items = new List<GameObject>();
		
		meshHair = new List<GameObject>();
		meshTop = new List<GameObject>();
		meshBottom = new List<GameObject>();
		meshShoes = new List<GameObject>();
		meshFaces = new List<GameObject>();
		
		allItems = new List<List<GameObject>>();
		allItems.Add(meshHair);
		allItems.Add(meshTop);
		allItems.Add(meshBottom);
		allItems.Add(meshShoes);
		allItems.Add(meshFaces);
		
		//  MESH
		for(int l = 0; l < transform.GetChildCount(); l++){
			GameObject obj = transform.GetChild(l).gameObject;
			string objName = obj.name.Substring(0,2);
			// Every child starts hidden. Faces, Head and children without a slot prefix are turned
			// back on below.
			obj.active = false;
			if (objName == "H_"){
				meshHair.Add(obj);	
			} else if (objName == "T_"){
				meshTop.Add(obj);
			} else if (objName == "L_"){
				meshBottom.Add(obj);
			} else if (objName == "S_"){
				meshShoes.Add(obj);
			} else if (objName == "F_" || obj.name == "Head"){
				obj.active = true;
				// Each face mesh and Head gets three separate copies of its material, all switched
				// to the custom shader. updateEyeColor writes to the first copy, and
				// updateSkinTone writes to all three.
				obj.renderer.materials = new Material[] { new Material(obj.renderer.material), new Material(obj.renderer.material), new Material(obj.renderer.material) };
				obj.renderer.materials[0].shader = Shader.Find(friendsShaderName);
				obj.renderer.materials[1].shader = Shader.Find(friendsShaderName);
				obj.renderer.materials[2].shader = Shader.Find(friendsShaderName);
				meshFaces.Add(obj);	
			} else {
				obj.active = true;
			}
			// Only the clothing meshes that are still hidden get the custom shader on their single
			// material. Other visible children keep their shader.
			if (!obj.active){
				obj.renderer.material.shader = Shader.Find(friendsShaderName);
			}
		}
		
		// The first mesh found in each list becomes the starting choice. The clothing meshes stay
		// inactive until updateBodyPartMeshMaterial enables them.
		items.Add(meshHair[0]);
		items.Add(meshTop[0]);
		items.Add(meshBottom[0]);
		items.Add(meshShoes[0]);
		items.Add(meshFaces[0]);
		
	}
	
	/// <summary>
	/// Turns off the optional GlowParticles emitter and puts the walking, idle, jump and dance
	/// clips on layer 0, so the CrossFade call in Update blends between them.
	/// </summary>
	private void Start(){	
		if (gameSceneFacade.getGameItemReference("GlowParticles") != null){
			glowParticles = gameSceneFacade.getGameItemReference("GlowParticles").Value.GameItem;
			glowParticles.particleEmitter.emit = false;	
		}
		
		speed = targetSpeed;
		
		
		animationName = DEFAULT_IDLE;
		
		animation["happy_idle"].layer = 0;
		animation["walking_8"].layer = 0;
		animation["joyful_jump"].layer = 0;
		animation["dance"].layer = 0;
		animation[DEFAULT_IDLE].layer = 0;
		animation.SyncLayer(0);
		
		animation.playAutomatically = false;
		animation.Play(DEFAULT_IDLE);
	}
	
	/// <summary>
	/// Branches on the "event" string. Cases that break early still reach base.receiveEvent at the
	/// end, as do unknown names.
	/// </summary>
	public override void receiveEvent(TreeItem eventTreeItem) {
		string eventName = eventTreeItem.getItem("event").Value.String;
		switch (eventName){
		case "startGardenSelect":
			lookAt(eventTreeItem.getItem("lookAt").Value.GameItem);
			stopNodeWalk();
			animationName = "nina@wave";
			state = "idle";
			// The camera goes 4.5 units back and 2.5 units up from the character, pitched down 11
			// degrees. For a character at (0,0,0), that puts it at (0,2.5,-4.5).
			Camera girlCam = CameraManager.GetCamera("GirlCam");
			Vector3 _pos = transform.position;
			_pos.z -= 4.5f;
			_pos.y += 2.5f;
			girlCam.transform.position = _pos;
			girlCam.transform.eulerAngles = new Vector3(11, 0, 0);
			CameraManager.Select("MoveCam");
			CameraManager.TransitionTo("MoveCam", "GirlCam", 2.0f, false, true);
			glowBodyPart(3);
			break;
		case "startGardenSelectEnd":
			glowBodyPart(-1);
			gameSceneFacade.IsWalkingToItem = false;
			break;
		case "startNodeWalking":
			startNodeWalking();
			break;
		case "nextWalkNode":
			nextWalkNode();
			break;
		case "walkToNode":
			GameItem node = eventTreeItem.getItem("node").Value.GameItem;
			// "finishedEvent" is optional. When it is absent, the walk ends without dispatching
			// anything.
			walkToNode(node.transform, eventTreeItem.getItem("finishedEvent") == null ? string.Empty : eventTreeItem.getItem("finishedEvent").Value.String);
			break;
		case "moveToNode":
			GameItem moveNode = eventTreeItem.getItem("node").Value.GameItem;
			moveToNode(moveNode.transform);
			break;
		case "stopWalk":
			state = "stop";
			animationName = DEFAULT_IDLE;
			isWalking = false;
			break;
		case "startBedroomGame":
			if (!hasStartedGame){
				hasStartedGame = true;
			}
			GameItem startNode = null;
			// In bedroom mode, or before any station has been visited, the character is placed on
			// the given node and the carousel receives this avatar's items. Otherwise it returns
			// to PathLocator_ of its last station, and the four clothing stations also re-dispatch
			// girlSelect.
			if (gameSceneFacade.GameMode == "bedroom" || currentNodeName == string.Empty){
				startNode = eventTreeItem.getItem("node").Value.GameItem;
				currentNodeName = string.Empty;
				state = "idle";
				animationName = "nina@bored";
				gameSceneFacade.IsWalkingToItem = false;
				Facades<CarouselFacade>.Instance.addFriendAvatarItems(avatar);
			} else {
				startNode = gameSceneFacade.getGameItemReference("PathLocator_" + currentNodeName).Value.GameItem;
				if (currentNodeName == "Hair" || currentNodeName == "Top" || currentNodeName == "Bottom" || currentNodeName == "Shoes"){
					treeItemReference.dispatchEvent("Bedroom.girlSelect");
				} 
			}
			if (startNode != null){
				moveToNode(startNode.transform);
			}
			lookAt(gameSceneFacade.getGameItemReference(bedroomCamName).Value.GameItem);
			break;
		case "setState":
			state = eventTreeItem.getItem("state").Value.String;
			animationName = eventTreeItem.getItem("animation").Value.String;
			break;
		case "setAvatar":
			string _avatarName = eventTreeItem.getItem("avatarName").Value.String;
			makeGirlFromAvatar(_avatarName);
			break;
		case "lookAt":
			lookAt(eventTreeItem.getItem("node").Value.GameItem);
			break;
		case "saveCurrentClothes":
			saveCurrentClothes();
			break;
		case "loadCurrentClothes":
			loadCurrentClothes();
			break;
		case "changePart":
			string bodyPart = eventTreeItem.getItem("bodyPart").Value.String;
			GameItem_Girl fromGirl = eventTreeItem.getItem("fromGirl").Value.GameItem as GameItem_Girl;
			// bodyPartID maps an unrecognised name to 0, which is hair.
			updatePartFromGirl(fromGirl, bodyPartID(bodyPart));
			break;
		case "checkMatch":
			if (gameSceneFacade.GameMode != "bedroom"){
				break;
			}
			
			gameSceneFacade.DoUpdateGameTime = false;
			
			GameItem_Girl girlCompare = eventTreeItem.getItem("girlCompare").Value.GameItem as GameItem_Girl;
			
			// A win needs all four clothing slots to equal the compare girl's. The face slot is
			// not compared. startGameOverMode is dispatched before the result event.
			bool hasWon = true;
			for (int i = 0; i < 4; i++){
				if (!avatar.apparelItems[i].IsEqual(girlCompare.avatar.apparelItems[i])){
					hasWon = false;
				}
			}
			
			treeItemReference.dispatchEvent("Bedroom.startGameOverMode");
			
			if (hasWon){
				audioFacade.PlaySFX("success");
				treeItemReference.dispatchEvent("Bedroom.submitGood");
			} else {
				audioFacade.PlaySFX("failure");
				treeItemReference.dispatchEvent("Bedroom.submitFail");
			}
			break;
		case "rotateRight":
			// Turns by 75 degrees per second of frame time for each event. At 60 fps one event
			// turns the character about 1.25 degrees. Resetting rotateTimer delays the ease back
			// by one second after the last press.
			transform.Rotate(0, -75.0f * Time.deltaTime, 0);
			rotateTimer = rotateTimerWaitTime;
			hasBeenRotated = true;
			animationName = "turn_left";
			break;
		case "rotateLeft":
			transform.Rotate(0, 75.0f * Time.deltaTime, 0);
			rotateTimer = rotateTimerWaitTime;
			hasBeenRotated = true;
			animationName = "turn_right";
			break;
		case "itemClicked":
			gameSceneFacade.IsWalkingToItem = true;
			gameSceneFacade.DoUpdateGameTime = false;
			string itemName = eventTreeItem.getItem("itemName").Value.String;
			float time = eventTreeItem.getItem("time").Value.Float;
			string endEvent = eventTreeItem.getItem("endEvent").Value.String;
			// The key is built from the current station and the clicked item. For example,
			// clicking "Top" at "Hair" looks up PathHolder_Hair-Top. Without such a path, the
			// character walks straight to PathLocator_Top.
			TreeItem _pathHolderItem = gameSceneFacade.getGameItemReference("PathHolder_" + currentNodeName + "-" + itemName);
			if (_pathHolderItem == null){
				GameItem_PathLocator locator = gameSceneFacade.getGameItemReference("PathLocator_" + itemName).Value.GameItem as GameItem_PathLocator;
				walkToNode(locator.transform, endEvent);
			} else {
				PathHolder = _pathHolderItem.Value.GameItem as GameItem_PathHolder;
				PathHolder.lastNodeEvent = endEvent;
				startNodeWalking();
				// A stored path supplies its own duration, which replaces the event's time for the
				// camera transition below.
				time = PathHolder.time;
			}
			
			
			CameraManager.Select(bedroomCamName);
			Camera _cam = CameraManager.GetCamera(itemName + "Cam");
			if (_cam != null){
				// The transition runs only if a camera named itemName + "Cam" exists.
				CameraManager.TransitionTo(bedroomCamName, itemName + "Cam", time, false, true);
			}
			
			dressUpMode = itemName;
			
			// currentNodeName changes here only in freestyle mode.
			if (gameSceneFacade.GameMode == "freestyle"){
				currentNodeName = itemName;
			}
			
			break;
		case "zoomCameraIn":
			gameSceneFacade.IsWalkingToItem = true;
			lookAt(eventTreeItem.getItem("lookAt").Value.GameItem);
			animationName = DEFAULT_IDLE;
			state = "idle";
			Camera zoomCam = CameraManager.GetCamera("GirlCam");
			Vector3 _zoomPos = transform.position;
			_zoomPos.z -= 4.5f;
			_zoomPos.y += 2.5f;
			zoomCam.transform.position = _zoomPos;
			zoomCam.transform.eulerAngles = new Vector3(11, 0, 0);
			CameraManager.Select(bedroomCamName);
			CameraManager.TransitionTo(bedroomCamName, "GirlCam", 2.0f, false, true);
			break;
		case "teleportCameraInFront":
			gameSceneFacade.IsWalkingToItem = true;
			animationName = DEFAULT_IDLE;
			state = "idle";
			Vector3 _girlCamPos = transform.position;
			_girlCamPos.z -= 4.5f;
			_girlCamPos.y += 2.5f;
			// Moves the Locator_GirlCam locator to the in-front position and then teleports the
			// bedroom camera onto it, instead of moving a camera directly.
			GameItem_Locator _locator = gameSceneFacade.getGameItemReference("Locator_GirlCam").Value.GameItem as GameItem_Locator;
			_locator.transform.position = _girlCamPos;
			_locator.transform.eulerAngles = new Vector3(11, 0, 0);
			CameraManager.Teleport(bedroomCamName, _locator);
			CameraManager.Select(bedroomCamName);
			lookAt(_locator);
			break;
		case "endGirlSelect":
			rotateTimer = 0;
			gameSceneFacade.IsWalkingToItem = false;
			break;
		case "hideGlow":
			break;
		case "glowHair":
			glowBodyPart(0);
			break;
		case "glowTop":
			glowBodyPart(1);
			break;
		case "glowBottom":
			glowBodyPart(2);
			break;
		case "glowShoes":
			glowBodyPart(3);
			break;
		case "noGlow":
			glowBodyPart(-1);
			break;
		case "startFreeStyle":
			// Snapshot that freeStyleRevert restores.
			avatarTempSave = avatar.getCopy();
			break;
		case "updateBodyPartFromCarousel":
			
			ApparelItem newItem = carouselFacade.currentHighlightedItem();
			Debug.Log("ABOUT TO CHANGE TO: - " + newItem.meshLocation + " + " + newItem.materialLocation + " + " + newItem.Color);
			updatePart(newItem, carouselFacade.currentReelID);
			break;
		case "updateClothingColor":
			Debug.Log("updateClothingColor");
			Color _colour = carouselFacade.CurrentColor;
			// The colour is written both to the visible material and to the avatar data, so a
			// later save keeps it.
			items[carouselFacade.currentReelID].renderer.material.SetColor("_ClothingColor", _colour);
			avatar.apparelItems[carouselFacade.currentReelID].setClothingColor(_colour);
			break;
		case "updateSkinColor":
			updateSkinTone(carouselFacade.CurrentSkinColor);
			break;
		case "updateEyeColor":
			updateEyeColor(carouselFacade.CurrentEyeColor);
			break;
		case "setDressUpMode":
			dressUpMode = eventTreeItem.getItem("dressUpMode").Value.String;
			Debug.Log(dressUpMode);
			break;
		case "returnToDressUp":
			// Builds the event name from the reel, so reel 2 gives "Bedroom.hitReturnBottom". Only
			// reel ids 0-3 have names here.
			treeItemReference.dispatchEvent("Bedroom.hitReturn" + bodyParts[carouselFacade.currentReelID]);
			break;
		case "dressUpStart":
			if (gameSceneFacade.GameMode == "bedroom"){
				gameSceneFacade.DoUpdateGameTime = true;
				GameItem_Girl _girlCompare = eventTreeItem.getItem("girlCompare").Value.GameItem as GameItem_Girl;
				for (int i = 0; i < 4; i++){
					// In bedroom mode, slots that already match the compare girl count as
					// selected.
					if (avatar.apparelItems[i].IsEqual(_girlCompare.avatar.apparelItems[i])){
						hasSelected[i] = true;
					}
				}
			}
			gameSceneFacade.IsSelectingClothes = true;
			GameItem_Locator _dressUpLocator = gameSceneFacade.getGameItemReference(dressUpMainLocator).Value.GameItem as GameItem_Locator;
			moveToNode(_dressUpLocator.transform);
			animationName = "nina@bored";
			// dressUpMode must name one of the four clothing slots, because "Face" maps to 4 and
			// hasSelected holds only four flags.
			int _currentReelID = bodyPartID(dressUpMode);
			hasSelected[_currentReelID] = true;
			
			bool _hasSelectedAll = true;
			
			foreach (bool hasSel in hasSelected){
				if (!hasSel){
					_hasSelectedAll = false;
				}
			}
			if (_hasSelectedAll){
				// This only ever sets the flag to true.
				gameSceneFacade.HasSelectedAllClothes = _hasSelectedAll;	
			}
			
			treeItemReference.dispatchEvent("Bedroom.startDressUp");
			break;
		case "mirrorCheck":
			// The child key read here is the current game mode name, so each mode can map to its
			// own event.
			string mirrorEvent = eventTreeItem.getItem(gameSceneFacade.GameMode).Value.String;
			treeItemReference.dispatchEvent(mirrorEvent);
			break;
		case "itemSelect":
			gameSceneFacade.IsSelectingClothes = false;
			gameSceneFacade.IsWalkingToItem = false;
			treeItemReference.dispatchEvent("Bedroom.startInRoom");
			break;
		case "freeStyleItemSelect":
			freeStyleItemSelectEnd(true);
			break;
		case "freeStyleItemBack":
			freeStyleItemSelectEnd(false);
			break;
		case "freeStyleMirrorItemSelect":
			freeStyleItemSelectEnd(true);
			treeItemReference.dispatchEvent("Bedroom.startInRoom");
			// freeStyleItemSelectEnd clears IsSelectingClothes, so it is set back to true after
			// the call.
			gameSceneFacade.IsSelectingClothes = true;
			break;
		case "freeStyleMirrorItemBack":
			freeStyleItemSelectEnd(false);
			treeItemReference.dispatchEvent("Bedroom.showMirrorOptions");
			gameSceneFacade.IsSelectingClothes = true;
			break;
		case "timeUp":
			gameSceneFacade.IsSelectingClothes = false;
			gameSceneFacade.IsWalkingToItem = false;
			break;
		case "bedroomGameOver":
			break;
		case "freeStyleRevert":
			// The snapshot is copied into SavedPlayer and then reloaded, so the shown avatar and
			// the saved copy match.
			gameSceneFacade.SavedPlayer = avatarTempSave.getCopy();
			loadCurrentClothes();
			break;
		case "save":
			gameSceneFacade.saveGame();
			break;
		case "takeAvatarPicture":
			Debug.Log(" ////    takeAvatarPicture");
			animationName = DEFAULT_IDLE;
			Camera pictureCam = CameraManager.GetCamera("PictureCam");
			Vector3 _pictureCamPos = transform.position;
			_pictureCamPos.z -= 4.5f;
			_pictureCamPos.y += 2.8f;
			pictureCam.transform.position = _pictureCamPos;
			pictureCam.transform.eulerAngles = new Vector3(11, 0, 0);
			lookAt(gameSceneFacade.getGameItemReference("PictureCam").Value.GameItem);
			
			int width = 130;
			int height = 225;
			
			// Renders the picture camera once into a 130x225 target with a 24-bit depth buffer. It
			// then reads the pixels into a texture, encodes them as PNG and stores them as base64
			// on SavedPlayer.
			RenderTexture rt = new RenderTexture(width, height,24);
			pictureCam.targetTexture = rt;
			Texture2D screenShot = new Texture2D(width, height, TextureFormat.RGB24, false);
			pictureCam.Render();
			// ReadPixels reads from RenderTexture.active, so the target is set just before the
			// read and cleared just after.
			RenderTexture.active = rt;
			screenShot.ReadPixels(new Rect(0, 0, width, height), 0, 0);
			pictureCam.targetTexture = null;
			RenderTexture.active = null;
			Destroy(rt);
			byte[] bytes = screenShot.EncodeToPNG();
			Destroy(screenShot);
			gameSceneFacade.SavedPlayer.avatarImage = System.Convert.ToBase64String(bytes);
			Debug.Log(gameSceneFacade.SavedPlayer.avatarImage);
			gameSceneFacade.saveAvatarImage();
			break;
		}
		
		base.receiveEvent(eventTreeItem);
	}
	
	/// <summary>
	/// Keeps the edits by saving them, or discards them by reloading the saved avatar. Either way
	/// it ends selection and returns to the room.
	/// </summary>
	private void freeStyleItemSelectEnd(bool doSave){
	if (doSave){
			saveCurrentClothes();
		} else {
			loadCurrentClothes();	
		}
		
		gameSceneFacade.IsSelectingClothes = false;
		gameSceneFacade.IsWalkingToItem = false;
		treeItemReference.dispatchEvent("Bedroom.startInRoom");
	}
	
	public void glowBodyPart(string bodyPartName){
		// Drops the first four characters of the name, so "glowHair" becomes "Hair", which maps to
		// id 0.
		int id = bodyPartID(bodyPartName.Substring(4));
		glowBodyPart(id);
	}
	
	public void glowBodyPart(int id){
		glowBodyPart(id, -1f);
	}
	
	/// <summary>
	/// An id of -1 stops the glow. Ids 0-3 spawn a copy of itemFX above that slot, 3, 2, 1.5 and 0
	/// units up for hair to shoes. A _glowTime of -1 leaves the timer unchanged. An id of 4 or more
	/// is outside glowYDiff and throws.
	/// </summary>
	public void glowBodyPart(int id, float _glowTime){
		float[] glowYDiff = new float[]{3.0f, 2.0f, 1.5f, 0.0f};
		
		if (itemFX == null){
			return;	
		}
		
		if (id == -1){
			isGlowing = false;
			glowTimer = -1;
			itemFX.particleEmitter.emit = false;
			foreach (GameObject glowCopy in glowCopies) Destroy(glowCopy);
			glowCopies.Clear();
			return;	
		} 
		isGlowing = true;
		if (_glowTime != -1f){
			glowTimer = _glowTime;
		}
		// A new particle copy is made on every call; stopping the glow destroys the copies.
		GameObject newGlowFX = Instantiate(itemFX) as GameObject;
		glowCopies.Add(newGlowFX);
		newGlowFX.particleEmitter.emit = true;
		Vector3 _pos = transform.position;
		_pos.y += glowYDiff[id];
		_pos.z -= 0.5f;
		newGlowFX.transform.position = _pos;
	}
	
	/// <summary>
	/// Makes this character the reference outfit. isCompareGirl stops saveCurrentClothes from
	/// writing its avatar into SavedPlayer.
	/// </summary>
	public void setUpCompareGirl(){
		isCompareGirl = true;
		avatar = avatarFacade.getFriendAvatar().getCopy();
		updateBody();
		gameSceneFacade.FriendName = avatar.avatarName;
		Facades<CarouselFacade>.Instance.addFriendAvatarItems(avatar);
	}
	
	
	/// <summary>
	/// Returns 4 for "Face" and the array index for the four names in bodyParts. Any other string
	/// returns 0.
	/// </summary>
	private int bodyPartID(string part){
		if (part == "Face") return 4;
		
		for (int i = 0; i < bodyParts.Length; i++){
			if (bodyParts[i] == part){
				return i;
			}
		}
		return 0;	
	}
	
	public void makeGirlFromAvatar(string avatarName){
		avatar = avatarFacade[avatarName].getCopy();
		updateBody();
	}
	
	/// <summary>
	/// Applies each apparel item with its list index as the reel id, then reapplies the skin tone.
	/// This means newly switched meshes also receive _SkinColor. The list can hold at most five
	/// items, matching items.
	/// </summary>
	public void updateBody(){
		
		Debug.Log("AVATAR NAME - " + avatar.avatarName + " -- " + isCompareGirl);
		
		for (int i = 0; i < avatar.apparelItems.Count; i++){
			updateBodyPartMeshMaterial(i, avatar.apparelItems[i]);
		}
		updateSkinTone(avatar.skinColor);
	}
	
	public void updateSkinTone(Color _colour){
		avatar.setSkinColor(_colour);
		// Writes _SkinColor to every material on the five visible meshes, including all three face
		// material copies.
		foreach (GameObject item in items){
			foreach (Material mat in item.renderer.materials){
				mat.SetColor("_SkinColor", _colour);
			}
		}
	}
	
	public void updateEyeColor(Color _colour){
		avatar.setEyeColor(_colour);
		// The eye colour goes into _ClothingColor on the face's first material copy.
		items[4].renderer.materials[0].SetColor("_ClothingColor", _colour);
	}
	
	/// <summary>
	/// The face slot takes the apparel mesh's whole material array. Clothing slots hide the current
	/// mesh and show the candidate whose name matches the apparel mesh. If no candidate matches,
	/// items keeps the old mesh, which stays hidden.
	/// </summary>
	private void updateBodyPartMeshMaterial(int reelID, ApparelItem apparelItem){
		if (reelID == 4){
			
			items[reelID].renderer.materials = apparelItem.mesh.renderer.materials;
		} else {
			if (items[reelID].name != apparelItem.mesh.name){
				items[reelID].active = false;
				foreach (GameObject girlMesh in allItems[reelID]){
					if (girlMesh.name == apparelItem.mesh.name){
						items[reelID] = girlMesh;
						girlMesh.active = true;
					}
				}
			} else {
				if (!items[reelID].active){
					items[reelID].active = true;
				}
			}
			if (apparelItem.material == null){
				Debug.Log("OIOIOIOIOIOIOIOIOIIOIOIOIOIOIOI apparelItem.material null - " + apparelItem.materialLocation);
			}
			if (apparelItem.material != null){
				// Copies the apparel material's properties, after which _ClothingColor is
				// overwritten with the item's own colour.
				items[reelID].renderer.material.CopyPropertiesFromMaterial(apparelItem.material);
			}
			if (reelID < 4){
				items[reelID].renderer.material.SetColor("_ClothingColor",apparelItem.Color);
			}
				
				}
	}
	
	/// <summary>
	/// Changes the avatar data first, and then redraws every slot from it.
	/// </summary>
	public void updatePart(ApparelItem apparelItem, int reelID){
		avatar.updatePart(reelID, apparelItem);
		updateBody();
	}
	
	public void updatePartFromGirl(GameItem_Girl fromGirl, int reelID){
		updatePart(fromGirl.avatar.apparelItems[reelID], reelID);
		
	}
	
	public void loadCurrentClothes(){
		avatar = gameSceneFacade.SavedPlayer.getCopy();
		updateBody();
	}
	
	/// <summary>
	/// Writes a copy of this avatar into SavedPlayer, unless this is the compare girl or no avatar
	/// is set.
	/// </summary>
	public void saveCurrentClothes(){
		if (!isCompareGirl){
			if (avatar != null){
				gameSceneFacade.SavedPlayer = avatar.getCopy();
			}
		}
	}
	
	private void walkToNode(GameItem_PathLocator _locator, string eventName){
		walkToNode(_locator.transform, eventName);
	}
	
	/// <summary>
	/// setWalkTarget switches state to "walkToNode". Update dispatches eventName when the target is
	/// reached.
	/// </summary>
	private void walkToNode(Transform _transform, string eventName){
		setWalkTarget(_transform);
		finishedEventName = eventName;
		
	}
	
	/// <summary>
	/// Snaps position and rotation to the node and stops movement. It leaves state and
	/// animationName unchanged.
	/// </summary>
	private void moveToNode(Transform _transform){
		transform.position = _transform.position;
		transform.rotation = _transform.rotation;
		isWalking = false;
	}
	
	/// <summary>
	/// Order each frame: rotation easing, glow countdown, animation crossfade, then movement.
	/// </summary>
	private void Update () {
		updateRotation();
		
		if (isGlowing){
			if (glowTimer > 0){
				glowTimer-=Time.deltaTime;
				if (glowTimer <= 0){
					glowBodyPart(-1);
				}
			}
		}
		
		base.animation.CrossFade(animationName);
		// The crossfade has already used the turn animation this frame. Resetting to idle
		// afterwards means a turn clip keeps playing only while rotate events or the easing in
		// updateRotation keep setting it.
		if (hasBeenRotated){
			animationName = DEFAULT_IDLE;
		}
		if (!isWalking){
			return;
		}
		
		if (state == "nodeWalk"){
			Vector3 fromRotation = transform.eulerAngles;
			transform.LookAt(targetPosition);
			Vector3 toRotation = transform.eulerAngles;

			// Compensate for the transition from 360 to 0.
			if (fromRotation.y <= 90 && toRotation.y >= 270) {
				// For example, from 350 to 10 makes from 710? No: the from value stays 350 and the
				// to value becomes 370, so the turn is 20 degrees rather than 340.
				fromRotation.y += 360;
			}
			else if (toRotation.y <= 90 && fromRotation.y >= 270) {
				toRotation.y += 360;
			}

			// Rotate from the current direction towards the target direction
			transform.eulerAngles = Vector3.RotateTowards (fromRotation, toRotation, Time.deltaTime, 5f);
			
		} else {
			transform.LookAt(targetPosition);
		}
		// Steps along the current facing toward a point 20 units ahead, not straight at the
		// target. At a speed of 2 and 60 fps this is about 0.033 units per frame, so during a node
		// walk the turning rate shapes the path.
		Vector3 direction = transform.forward * 20;
		transform.position = Vector3.MoveTowards(transform.position, transform.position + direction, speed * Time.deltaTime);
		bool hitTarget = (Vector3.Distance(transform.position, targetPosition) < hitRadius);
		switch(state){
		case "nodeWalk":
			if (hitTarget){
				nextNode();
			}
			break;
		case "walkToNode":
			if (hitTarget){
				stopNodeWalk();
				// Stops the current clip. The next frame's CrossFade picks up the idle set by
				// stopNodeWalk.
				animation.Stop();
				if (finishedEventName.Length > 0){
					treeItemReference.dispatchEvent(finishedEventName);
				} 
			}
			break;
		}
	}
	
	/// <summary>
	/// Once rotateTimer has run out, this blends the yaw toward the dress-up locator by a factor of
	/// deltaTime * 4, about 0.067 per frame at 60 fps. It stops when the yaw is within plus or
	/// minus one degree of the locator's.
	/// </summary>
	private void updateRotation(){
		if (!hasBeenRotated){
			return;	
		}
		if (rotateTimer > 0){
			rotateTimer -= Time.deltaTime;
			if (rotateTimer <= 0){
				rotateTimer = 0;
			}
		} else {
			Vector3 lerpRotation = Vector3.Lerp(transform.eulerAngles, DressUpLocator.transform.eulerAngles, Time.deltaTime * 4.0f);
			transform.eulerAngles = lerpRotation;
			animationName = "turn_left";
			
			if (lerpRotation.y < DressUpLocator.transform.eulerAngles.y + 1){
				if (lerpRotation.y > DressUpLocator.transform.eulerAngles.y - 1){
					hasBeenRotated = false;
					animationName = DEFAULT_IDLE;
				}
			}
		}
	}
	
	/// <summary>
	/// Needs a PathHolder. It snaps to node 0, and then nextNode targets node 1.
	/// </summary>
	private void startNodeWalking(){
		if (PathHolder.firstNodeEvent.Length > 0){
			treeItemReference.dispatchEvent(PathHolder.firstNodeEvent);
		}
		moveToNode(PathHolder.nodes[0].transform);
		currentNode = 0;
		state = "nodeWalk";
		animationName = "walking_8";
		isWalking = true;
		nextNode();
	}
	
	
	
	/// <summary>
	/// Continues a path that was paused by a node's customEvent. It advances currentNode past the
	/// paused index, wraps like nextNode, and sets the next target.
	/// </summary>
	private void nextWalkNode(){
		if (PathHolder == null){
			return;
		}
		isWalking = true;
		state = "nodeWalk";
		animationName = "walking_8";
		currentNode++;
		if (currentNode >= PathHolder.nodes.Length){
			currentNode = 0;
			if (!PathHolder.doLoop){
				stopNodeWalk();
			}
			if (PathHolder.lastNodeEvent.Length > 0){
				treeItemReference.dispatchEvent(PathHolder.lastNodeEvent);
			}
			if (!PathHolder.doLoop){
				return;
			}
		}
		if (isWalking){
			setWalkTarget(PathHolder.nodes[currentNode]);
			state = "nodeWalk";
			animationName = "walking_8";
		}
		
	}
	
	/// <summary>
	/// Advances to the next node. Past the end it wraps to 0, stops unless the path loops, and
	/// dispatches lastNodeEvent.
	/// </summary>
	private void nextNode(){
		currentNode++;
		if (currentNode >= PathHolder.nodes.Length){
			currentNode = 0;
			if (!PathHolder.doLoop){
				stopNodeWalk();
			}
			if (PathHolder.lastNodeEvent.Length > 0){
				treeItemReference.dispatchEvent(PathHolder.lastNodeEvent);
			} 
			
			if (!PathHolder.doLoop){
				return;
			}
		}
	
			// A node with a customEvent is not walked to. The character stops at the previous node
			// and dispatches the event, and nextWalkNode later moves on to the index after it.
			if (PathHolder.nodes[currentNode].customEvent.Length > 0){
				state = "nodeHit";
				stopNodeWalk();
				treeItemReference.dispatchEvent(PathHolder.nodes[currentNode].customEvent);
			} else {
				setWalkTarget(PathHolder.nodes[currentNode]);
				state = "nodeWalk";
				animationName = "walking_8";
			}
		
	}
	
	private void stopNodeWalk(){
		animationName = DEFAULT_IDLE;
		state = "stop";
		isWalking = false;
	}
	
	/// <summary>
	/// Starts a direct walk. Node walking sets state back to "nodeWalk" after calling this.
	/// </summary>
	private void setWalkTarget(Transform _transform){
		isWalking = true;
		targetRotation = _transform.rotation.eulerAngles;
		targetPosition = _transform.position;
		state = "walkToNode";
		animationName = "walking_8";
	}
	
	private void setWalkTarget(GameItem_PathLocator _locator){
		setWalkTarget(_locator.transform);
	}
	
	/// <summary>
	/// Turns the character to face the node's position on the ground plane only, by zeroing pitch
	/// and roll.
	/// </summary>
	private void lookAt(GameItem lookAtNode){
		transform.LookAt(lookAtNode.transform.position);
		transform.eulerAngles = new Vector3(0, transform.eulerAngles.y, 0);
	}
	
	private GameItem_Locator DressUpLocator{
		get{
			if (dressUpLocator == null){
				dressUpLocator = gameSceneFacade.getGameItemReference(dressUpMainLocator).Value.GameItem as GameItem_Locator;
			}
			return dressUpLocator;
		}
	}
	
	/// <summary>
	/// Falls back to the scene's default "PathHolder" reference. A holder assigned by itemClicked
	/// stays in use until it is replaced.
	/// </summary>
	private GameItem_PathHolder PathHolder{
		get{
			if (pathHolder == null){
				if (gameSceneFacade.getGameItemReference("PathHolder") != null){
					pathHolder = gameSceneFacade.getGameItemReference("PathHolder").Value.GameItem as GameItem_PathHolder;
				}
			}
			return pathHolder;
		}
		set{
			pathHolder = value;
		}
	}
	
	/// <summary>
	/// Looked up once on first use and then cached.
	/// </summary>
	private GameItem_CameraManager CameraManager{
		get{
			if (cameraManager == null){
				cameraManager = gameSceneFacade.getGameItemReference("CameraManager").Value.GameItem as GameItem_CameraManager;
			}
			return cameraManager;
		}
	}
	
}
