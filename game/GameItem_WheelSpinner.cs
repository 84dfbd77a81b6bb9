/*
 * Spins the object around its x axis when a spin event arrives, slowing it each frame. Once the
 * spin time has passed and the angle reaches the centre of a randomly chosen segment, it snaps to
 * that angle and dispatches a stop event. While spinning, it maps the current angle to a category
 * name.
 */
using UnityEngine;
using System;
using TorroNor;

public class GameItem_WheelSpinner : GameItem {
	
	// spin parameters
	public float INITIAL_VELOCITY = 40f;
	public float friction = 2.5f;
	public float spinTime = 2f;
	
	// other
	public int segments = 8;
		
	private bool doSpin = false;
	
	// register behaviour categories
	public string[] categories;
	
	private int lastCategory = -1;
	private int targetCategory;
	
	private float velocity;
	private float segmentAngle;
	private float currentAngle;
	private float targetAngle;
	private float timer;
	
	private string categoryText = "HELLO";
	
	public override void init( TreeItem treeItemReference ) 
	{
		base.init( treeItemReference );
		
		// For example, 8 segments give 45 degrees each.
		segmentAngle = 360f/segments;
		currentAngle = 0;
	}
	
	private void Update() 
	{
		if ( doSpin ) 
		{
			// deacelerate
			float velDelta = velocity/friction * Time.deltaTime;
			// Each second the velocity loses velocity divided by friction; with 40, friction 2.5
			// and a 0.02 s frame, it drops by 0.32 to 39.68.
			velocity -= velDelta;
			
			timer += Time.deltaTime;
			
			// rotate by current velocity
			gameObject.transform.Rotate(new Vector3(velocity, 0f, 0f));
			currentAngle = gameObject.transform.eulerAngles.x;
			
			// if spinning is done try to dock to final position
			if ( timer>=spinTime && currentAngle>=targetAngle ) 
			{
				// Stopping needs both the elapsed time and an angle at or past the target, so the
				// wheel keeps turning until it reaches the chosen segment.
				timer = spinTime;
				currentAngle = targetAngle;
				
				//docking
				Vector3 angles = gameObject.transform.eulerAngles;
				angles.x = currentAngle;
				gameObject.transform.eulerAngles = angles; 
				
				doSpin = false;
			}
			
			// Fires only on the frame the wheel docks, because doSpin is then false and later
			// frames skip this block.
			if( !doSpin )
			{
				treeItemReference.dispatchEvent("WheelSpinner.spinStopped");
			}
			
			// register behaviour
			float dividedByAngle = currentAngle / segmentAngle;
			int currentCategory = Mathf.FloorToInt(dividedByAngle); // floor here
			// normalize angle
			if ( currentCategory>3 ) 
			{
				// Categories above 3 are shifted down by 4; for example, 200 degrees divided by 45
				// gives 4.44, which floors to 4 and becomes category 0.
				currentCategory -= 4;
			}
			
			categoryText = " cat: " + categories[currentCategory];
		}
	}
	
	private void spin()
	{
		doSpin = true;
		velocity = INITIAL_VELOCITY;
		
		targetCategory = UnityEngine.Random.Range(0, categories.Length);
		
		// Aims at the middle of the chosen segment: category 2 with 45-degree segments gives
		// 112.5.
		targetAngle = targetCategory * segmentAngle + segmentAngle/2;
		timer = 0;
	}
	
	public override void receiveEvent( TreeItem eventTreeItem ) 
	{
		Debug.Log ( "event for " + name);
		string eventType = eventTreeItem.getItem( "event" ).Value.String;
		switch (eventType) 
		{			
		case "spin":  spin(); break;			
		}
	}
}
