using System;
using UnityEngine;

/// <summary>Boots the game as the engine would, runs it until the main menu shows and quits; the
/// log is written as it goes.</summary>
public static class Program
{
	public static void Main()
	{
		GameSetup.Boot();
		bool shown = GameSetup.RunUntilMainScreen();
		Console.WriteLine("Main screen visible: " + shown);
		Engine.Quit();
	}
}
