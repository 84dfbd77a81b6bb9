using System;
using System.Collections.Generic;
using UnityEngine;
using TorroNor;

public class AvatarFacade : TreeItem
{
	
	private Dictionary<string, AvatarItem> avatarItems = new Dictionary<string, AvatarItem>();
	
	/// <summary>
	/// Friends are met in this order; Random is the last entry and repeats for good.
	/// </summary>
	private string[] avatarNames = new string[] {"Stephanie", "Andrea", "Mia", "Emma", "Olivia", "Random"};
	private int currentFriendID = 0;
	private AvatarItem currentFriend;
	
	/// <summary>
	/// Initialises this instance.
	/// </summary>
	public override void init ()
	{
		Debug.Log("Avatars init: =============================");
		
		base.init ();
		
		parseAvatars();
	}
	
	/// <summary>
	/// Parses the avatars data and creates new avatar items
	/// </summary>
	private void parseAvatars()
	{
		Debug.Log("Parsing Avatars: =============================");
		foreach(TreeItem avatarTreeItem in items)
		{
			addAvatarItem(avatarTreeItem);
		}
	}
	
	/// <summary>
	/// Adds a new avatar item to the dictionary
	/// </summary>
	/// <param name="avatarTreeItem">
	/// A <see cref="TreeItem"/> - which is the raw xml part of an avatar
	/// </param>
	private void addAvatarItem(TreeItem avatarTreeItem)
	{
		string avatarName = avatarTreeItem.getId();
		
		Debug.Log("Adding Avatar Item: "+ avatarName);
		// Dictionary.Add throws on a duplicate avatar id.
		avatarItems.Add(avatarName, new AvatarItem(avatarTreeItem));
	}
	
	/// <summary>
	/// Gets the current friend, usually this is the last friend you partook in a challenge with 
	/// </summary>
	/// <returns>
	/// The friend avatar <see cref="AvatarItem"/>
	/// </returns>
	public AvatarItem getFriendAvatar()
	{
		return currentFriend;
	}
	
	/// <summary>
	/// Gets the next friend avatar -  a copy of the avatar item is made
	/// </summary>
	/// <returns>
	/// The next friend avatar - a clone
	/// </returns>
	public AvatarItem getNextFriendAvatar()
	{	
		// The index stops at 5, so every later call gives a Random friend.
		string name = avatarNames[currentFriendID];	
		
		if(currentFriendID < 5)
		{
			currentFriendID++;
		}
		
		if(name != "Random")
		{
			// A copy is handed out so changes to the friend leave the stored avatar alone.
			currentFriend = this[name].getCopy();
			return currentFriend;
		}
		else
		{
			// Int Range excludes 5, so only the five named avatars serve as the base.
			int randID = UnityEngine.Random.Range(0,5);
			currentFriend = this[avatarNames[randID]].getCopy();
			
			// Parts 1 to 3 are replaced with random items; part 0 stays from the base avatar.
			for(int n = 1; n < 4; n++)
			{
				currentFriend.updatePart(n, Facades<CarouselFacade>.Instance.getRandomApparelItem(n));
			}
			
			return currentFriend;
		}
	}
	
	/// <summary>
	/// Returns the an avatar item from the dictionary, by name
	/// </summary>
	/// <param name="avatarName">
	/// A <see cref="System.String"/>
	/// </param>
	/// <returns>
	/// An A <see cref="AvatarItem"/>
	/// </returns>
	public AvatarItem this[string avatarName]
	{
		get
		{		
			// An unknown name returns null instead of throwing.
			return (avatarItems.ContainsKey(avatarName)) ? avatarItems[avatarName] : null;
		}
	}	
}
