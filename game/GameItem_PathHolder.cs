/*
 * Stores a path's locator nodes, a loop flag, first and last node event names, and a time.
 */
using UnityEngine;
using TorroNor;

public class GameItem_PathHolder : GameItem 
{
	public GameItem_PathLocator[] nodes;
	public bool doLoop;
	public string firstNodeEvent = string.Empty;
	public string lastNodeEvent = string.Empty;
	public float time = 3f; // Defaults to 3s
}
