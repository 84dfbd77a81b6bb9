using System.Collections.Generic;
using UnityEngine;
using TorroNor;

/// <summary>
/// Plays cut scenes: each child is a cut scene whose Clip children are activated once their time
/// (seconds since the scene started) has passed. Several scenes may run side by side, each on its
/// own clock; update is called once a frame (update="update" in the XML).
/// </summary>
public class CutSceneFacade : TreeItem
{
	/// <summary>
	/// A running cut scene: its clock and the clips it has still to activate.
	/// </summary>
	private class RunningScene
	{
		public float time;
		public List<Clip> clips = new List<Clip>();
	}

	private Dictionary<string, RunningScene> running = new Dictionary<string, RunningScene>();

	public override void receiveEvent(TreeItem eventTreeItem)
	{
		switch(eventTreeItem.getItem("event").Value.String)
		{
			case "play":
				Play(eventTreeItem.getItem("name").Value.String);
				break;

			case "skip":
				skip();
				break;
		}
	}

	/// <summary>
	/// Starts the named cut scene, or restarts it from its first clip if it is running.
	/// </summary>
	public void Play(string cutSceneName)
	{
		TreeItem cutScene = getItem(cutSceneName);
		if(cutScene == null)
		{
			Debug.LogWarning("Cut scene not found: " + cutSceneName);
			return;
		}
		RunningScene scene = new RunningScene();
		foreach(TreeItem item in cutScene.items)
		{
			if(item is Clip)
			{
				scene.clips.Add((Clip)item);
			}
		}
		running[cutSceneName] = scene;
	}

	/// <summary>
	/// Ends every running cut scene after activating its remaining mandatory clips.
	/// </summary>
	public void skip()
	{
		List<RunningScene> skipped = new List<RunningScene>(running.Values);
		running.Clear();
		foreach(RunningScene scene in skipped)
		{
			foreach(Clip clip in scene.clips)
			{
				if(clip.ClipIsMandatory)
				{
					clip.activateClip();
				}
			}
		}
	}

	public void update()
	{
		foreach(KeyValuePair<string, RunningScene> pair in new List<KeyValuePair<string, RunningScene>>(running))
		{
			RunningScene scene = pair.Value;
			scene.time += Time.deltaTime;
			// A clip's event may skip or restart scenes, so each step checks the scene still runs;
			// a clip leaves the list before it activates, so a skip from it never repeats it.
			foreach(Clip clip in scene.clips.ToArray())
			{
				if(!isRunning(pair.Key, scene))
				{
					break;
				}
				if(clip.ClipTime <= scene.time)
				{
					scene.clips.Remove(clip);
					clip.activateClip();
				}
			}
			if(scene.clips.Count == 0 && isRunning(pair.Key, scene))
			{
				running.Remove(pair.Key);
			}
		}
	}

	private bool isRunning(string cutSceneName, RunningScene scene)
	{
		RunningScene current;
		return running.TryGetValue(cutSceneName, out current) && current == scene;
	}
}
