/*
 * Shows four apparel pieces of one reel on an ellipse around the second node and turns them as a
 * carousel. receiveEvent picks the reel from an add message and fills the ring through
 * addCarousel, or routes clean, moveLeft and moveRight. Each move swaps one object, reorders the
 * list and sets angle to 90 with a target a quarter turn away. Update then eases angle toward the
 * target every frame and places each object at angle plus its slot offset. On arrival it hides
 * slots 0 and 2 and dispatches the in-position event.
 */
using System.Collections.Generic;
using UnityEngine;
using TorroNor;
using System;

public class GameItem_Carousel : GameItem
{
    /// <summary>
    /// Ring size; Update reads this many slots, and moves replace slot 0 or slot numOfItems - 2.
    /// </summary>
    const int numOfItems = 4;
	
	public Transform[] nodes;
	
	/// <summary>
	/// Sign of the last move: -1 after a left move or addItem, 1 after a right move; it picks which
	/// slot the next move replaces.
	/// </summary>
	float direction = 1;
	float speed = 7;
	private CarouselFacade carouselFacade;
	
	private List<GameObject> objects;
	
	/// <summary>
	/// Depth radius of the ellipse, indexed by currentReelID, so reel IDs must stay 0 to 3.
	/// </summary>
	float[] itemDistance = new float[]
	{
		2.5f,
		4f, 
		4f,
		3.5f
	};
	
	/// <summary>
	/// Angle added per list slot, so slot i sits i quarter turns past the current angle.
	/// </summary>
	float[] angleOffset = new float[]
	{
		0f,
		90f,
		180f,
		270f
	};
	private bool isMovingReel;
	private Vector3 angle;
	private Vector3 targetAngle;
	private ApparelItem currentApparel;
	private AudioFacade audioFacade;
	private GameItem_Girl currentGirl;

	public override void init (TreeItem treeItemReference)
	{
		base.init(treeItemReference);

		audioFacade = Facades<AudioFacade>.Instance;
		
		carouselFacade = Facades<CarouselFacade>.Instance;
		carouselFacade.currentReelID = 0;
		carouselFacade.reelPosition = 0;
		
		objects = new List<GameObject>();
	}
	public override void receiveEvent(TreeItem eventTreeItem)
	{
		string msg = eventTreeItem.getItem("event").Value.String;
		
		switch (msg)
		{
		case "addHair":
			carouselFacade.currentReelID = 0;
			break;
		case "addTop":
			carouselFacade.currentReelID = 1;
			break;
		case "addBottom":
			carouselFacade.currentReelID = 2;
			break;
		case "addShoes":
			carouselFacade.currentReelID = 3;
			break;
		case "clean":
			cleanObjects();
			break;
		case "moveLeft":
			moveLeft();
			break;
		case "moveRight":
			moveRight();
			break;
		}
		
		// Runs after the switch so currentReelID is already set when the girl's apparel for that
		// reel is looked up.
		if (msg.StartsWith("add"))
		{
			if (eventTreeItem.getItem("girl") != null)
			{
				currentGirl = eventTreeItem.getItem("girl").Value.GameItem as GameItem_Girl;
				currentApparel = currentGirl.avatar.apparelItems[carouselFacade.currentReelID];
				Debug.Log("GIRL IS NOT NULL");
			} else {
				currentGirl = null;
				currentApparel = null;
				Debug.Log("GIRL IS NULL");
			}
			
			addCarousel();
		}
	}
	void addCarousel() {
		angle = new Vector3(0f, 90f, 0f);
		targetAngle = angle;
		
		cleanObjects();
		
		carouselFacade.isInUse = true;

		if (currentApparel == null)
		{
			carouselFacade.reelPosition = 0;
		}
		else
		{
			carouselFacade.reelPosition = carouselFacade.findPositionForItem(currentApparel);
		}
		
		for (int a = 0; a < numOfItems; ++a)
		{
			addItem();
		}

		// With items A,B,C,D added, two shifts give [C,D,A,B] and the reorder below gives
		// [C,B,A,D].
		shiftListCW();
		shiftListCW();
		
		List<GameObject> newList = new List<GameObject>();
		newList.Add( objects[0] );
		newList.Add( objects[3] );
		newList.Add( objects[2] );
		newList.Add( objects[1] );
		objects = newList;
		
		angle = new Vector3(0f, 180f, 0f);
		targetAngle = angle;
		
		// At angle 180, slots 0 and 2 land on the depth axis (sin 180 and sin 360 are 0) while 1
		// and 3 sit 1.6 to either side, so only the side pair stays visible.
		objects[0].active = false;
		objects[2].active = false;
		
		treeItemReference.dispatchEvent("DressUp.carouselInPosition");
	}
	
	public void addItem() {
		carouselFacade.moveLeft();
		
		GameObject go = carouselFacade.createGameObject(carouselFacade.currentReelID, carouselFacade.reelPosition+2);
		go.active = true;
		go.renderer.material.SetColor("_SkinColor", carouselFacade.defaultSkinColor);

		objects.Add( go );
		
		direction = -1;
	}
	
	public void moveLeft()
	{
		Debug.Log("LEFT");
		// Ignores the request while a turn runs; Update clears the flag once angle is within 3
		// degrees of the target.
		if (isMovingReel) return;

		isMovingReel = true;

		audioFacade.PlaySFX("rotate_piece");

		carouselFacade.moveLeft();
		
		foreach(GameObject obj in objects)
		{
			obj.active = true;
		}
		
		// After a left move or addCarousel slot 2 is replaced, after a right move slot 0.
		int objectIndex = direction > 0 ? 0 : (numOfItems - 2);
		
		GameObject.DestroyImmediate( objects[objectIndex] );
		objects.RemoveAt(objectIndex);
			
		GameObject go = carouselFacade.createGameObject(carouselFacade.currentReelID, carouselFacade.reelPosition+2);
		Vector3 pos = posFromPivot(90f);
		go.transform.position = pos;
		go.transform.eulerAngles = new Vector3(0f,180f,0f);
		go.renderer.material.SetColor("_SkinColor", carouselFacade.defaultSkinColor);
		
		objects.Insert(objectIndex, go);
			
		// After a right move two more shifts follow; three CCW shifts of four items equal one CW
		// shift.
		shiftListCCW();
		if (direction > 0) {
			shiftListCCW();
			shiftListCCW();
		}

		angle = new Vector3(0f, 90f, 0f);
		// Starting from 90 lets Update animate a quarter turn up to 180.
		targetAngle = new Vector3(0f, angle.y + 90f, 0f);
		direction = -1;
	}
	
	public void moveRight()
	{
		if (isMovingReel) return;
		
		isMovingReel = true;
		
		audioFacade.PlaySFX("rotate_piece");
		
		carouselFacade.moveRight();
		
		foreach(GameObject obj in objects)
		{
			obj.active = true;
		}
		
		// Mirrors moveLeft: slot 2 after a left move or addCarousel, otherwise slot 0.
		int objectIndex = direction < 0 ? (numOfItems - 2) : 0;
		
		GameObject.DestroyImmediate( objects[objectIndex] );
		objects.RemoveAt(objectIndex);
			
		GameObject go = carouselFacade.createGameObject(carouselFacade.currentReelID, carouselFacade.reelPosition);
		Vector3 pos = posFromPivot(0f);
		go.transform.position = pos;
		go.transform.eulerAngles = new Vector3(0f,180f,0f);
		go.renderer.material.SetColor("_SkinColor", carouselFacade.defaultSkinColor);
		
		objects.Insert(objectIndex, go);
			
		shiftListCW();
		if (direction < 0) {
			shiftListCW();
			shiftListCW();
		}

		angle = new Vector3(0f, 90f, 0f);
		// Target 0, so the turn runs the opposite way from moveLeft.
		targetAngle = new Vector3(0f, angle.y - 90f, 0f);
		direction = 1;
	}
	
	/// <summary>
	/// Rotates the list: [A,B,C,D] becomes [B,C,D,A].
	/// </summary>
	void shiftListCW() {
		GameObject first = objects[0];
		objects.Remove( first );
		objects.Add( first );
	}
	
	/// <summary>
	/// Rotates the list: [A,B,C,D] becomes [D,A,B,C].
	/// </summary>
	void shiftListCCW() {
		GameObject last = objects[objects.Count-1];
		objects.Remove( last );
		objects.Insert(0, last);
	}
	
	void cleanObjects() {
		// addCarousel sets isInUse back to true after calling this.
		carouselFacade.isInUse = false;
		while( objects.Count > 0 ) {
			GameObject.DestroyImmediate( objects[0] );
			objects.RemoveAt( 0 );
		}
	}
	
	void Update()
	{
		if (objects == null) return;
		if (objects.Count == 0) return;
		
		// Each frame covers a fraction of the remaining gap (speed 7 at 60 fps is about 12%), so
		// angle nears the target but never reaches it exactly.
		angle = Vector3.Lerp(angle, targetAngle, Time.deltaTime * speed);

		for (int a = 0; a < numOfItems; ++a)
		{
			GameObject obj = objects[a];
			obj.name = "obj" + a;
			obj.transform.position = posFromPivot(angle.y + angleOffset[a]);
			obj.transform.eulerAngles = new Vector3(0f,180f,0f);
		}

		// Hence the 3 degree window for arrival.
		if (isMovingReel && angle.y < targetAngle.y + 3 && angle.y > targetAngle.y - 3)
		{
			isMovingReel = false;

			objects[0].active = false;
			objects[2].active = false;
			
			treeItemReference.dispatchEvent("DressUp.carouselInPosition");

			if (currentGirl != null)
			{
				currentGirl.glowBodyPart(carouselFacade.currentReelID, 0.5f);
			}

			audioFacade.PlaySFX("attach_piece");
		}
	}
	
	Vector3 posFromPivot( float degrees ) {
		float rad = degrees * Mathf.Deg2Rad;
		Vector3 pivot = new Vector3( nodes[1].position.x, nodes[1].position.y, 0 );
		// Ellipse with x radius 1.6 and a per-reel z radius; 90 degrees gives pivot + (1.6, 0, 0),
		// and 180 on reel 0 gives pivot + (0, 0, -2.5). The pivot's z is forced to 0.
		return pivot + new Vector3( Mathf.Sin(rad) * 1.6f, 0f, Mathf.Cos(rad) * itemDistance[carouselFacade.currentReelID] );
	}
}
