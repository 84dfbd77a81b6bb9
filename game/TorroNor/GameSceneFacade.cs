/*
 * Keeps a registry of the current scene's game objects and runs scene changes driven by tree
 * events. After a level loads, each object tagged "Parsable" is matched to a GameItem component
 * chosen by its name prefix, and a reference item for it is stored under the "objects" child.
 * receiveEvent forwards events naming a "gameItem" to that reference. Otherwise "changeScene"
 * stores the target and locks, "sceneTransitionMidway" unlocks and loads the level, and
 * "onLevelWasLoaded" rebuilds the registry and announces the load. triggerEvent sends OnSceneEvent
 * messages to chosen objects.
 */
using System;
using UnityEngine;

namespace TorroNor
{
	public class GameSceneEvent
	{
		public GameObject caller;
		public string eventType;
		public GameSceneEvent(GameObject _caller, string _eventType)
		{
			caller = _caller;
			eventType = _eventType;
		}
	}

	[Serializable]
	public class SceneEventTarget
	{
		public GameObject[] receivers;
		public string eventToSend = "";

	}

	
	public class GameSceneFacade :TreeItem
	{

		protected bool currentSceneIsGame;
		protected string sceneId;
		protected bool nextSceneIsGame;
		/// <summary>
		/// Set by loadSceneA and cleared by loadSceneB; while it is set, "changeScene" events are
		/// ignored.
		/// </summary>
		protected bool isLocked;

		public TreeItem gameItems
		{
			get{
				return getItem("objects",TreeItem.CreationMode.CreateIfNotExist);
			}
		}

		public string currentSceneId
		{
			get
			{
				return Application.loadedLevelName;
			}
		}

		public bool isGameScene()
		{
			return currentSceneIsGame;
		}

		protected string commonPostLoadGameSceneEvent = "CommonGame.scene_loaded";

		public string CommonPostLoadGameSceneEvent{
			set{commonPostLoadGameSceneEvent = value;}
		}
		

		public override void init()
		{
			base.init();
			removeItem(gameItems);
			addItem(TreeItem.createTreeItem("objects"));
		}
		
		/// <summary>
		/// Re-adds the "objects" child that loadSceneB removed and fills it from the level. It then
		/// dispatches the common event for game scenes and a per-scene event, e.g.
		/// "Menu.scene_loaded" for a level named Menu.
		/// </summary>
		public virtual void sceneLoaded()
		{
			//add it
            addItem(TreeItem.createTreeItem("objects"));

			parseLevel();
			if(currentSceneIsGame)
				dispatchEvent(commonPostLoadGameSceneEvent);
			dispatchEvent(currentSceneId+".scene_loaded");
		}
		
		private void parseLevel()
		{
			gameItems.clearAllItems();
			GameObject[] gos =GameObject.FindGameObjectsWithTag("Parsable");
			
			foreach( GameObject go in gos)
			{
				// The prefix is the name up to the first underscore, so "Door_01" gives "Door"; a
				// name without underscores is used whole.
				string prefix = go.name.Split('_')[0];

				parseObject(go,prefix);
			}
		}
		
		public void parseObject(GameObject gameObject,string prefix)
		{
			UnityEngine.Debug.Log("PREFIX " + prefix);
			// For prefix "Door" an existing "GameItem_Door" component is reused, or else one is
			// added; if adding yields nothing, the plain GameItem is used.
			GameItem gameItemScript= (GameItem)gameObject.GetComponent("GameItem_"+prefix);
			
			if(gameItemScript == null)
			{
				gameItemScript = (GameItem)gameObject.AddComponent("GameItem_"+prefix);
				if(gameItemScript ==null)
				{
					gameObject.AddComponent("GameItem");
					gameItemScript = (GameItem)gameObject.GetComponent("GameItem");
				}
			}
			
			// The reference is stored even when no script was obtained; a false result only leads
			// to this warning.
			if( !registerGameItemReference(gameObject, gameItemScript))
			{
				Debug.LogWarning("GameItem script \"GameItem_"+prefix+"\" was not found on \""+gameObject.name+"\" and it does not exist!");
			}
		}
		
		/// <summary>
		/// Registers any GameObject as a GameItem.
		/// </summary>
		/// <param name='gameObject'>
		/// Game object.
		/// </param>
		public void registerAnyObject(GameObject gameObject)
		{
			if(gameObject == null) return;
			GameItem gameItemScript= (GameItem)gameObject.AddComponent(typeof(GameItem));

			registerGameItemReference(gameObject, gameItemScript);
		}

		/// <summary>
		/// The reference item is named after the object, so lookups in getGameItemReference and
		/// receiveEvent go by object name; init runs only when a script exists.
		/// </summary>
		private bool registerGameItemReference(GameObject gameObject, GameItem gameItemScript)
		{
			TreeItem gameItemReference = TreeItem.createTreeItem(gameObject.name, "TorroNor.GameItemReference");
			gameItemReference.Value.GameItem = gameItemScript;
			gameItems.addItem(gameItemReference);
			
			if(gameItemScript!=null)
			{
				gameItemScript.init(gameItemReference);
			}
			else
			{
				return false;
			}
			return true;
		}
		
		public Camera getMainCamera()
		{
			UnityEngine.Object[] cams = UnityEngine.Object.FindObjectsOfType(typeof(Camera));
			foreach(UnityEngine.Object obj in cams)	
			{
				if(obj.name == "Main Camera")
				{
					return (Camera)obj;
				}		
			}
			return null;
		}
		
		public GameItemReference getGameItemReference(string name)
		{
			return (GameItemReference)gameItems.getItem(name);
		}

		/// <summary>
		/// Needs an "event" child. A "gameItem" child names the registered object that receives the
		/// whole event, and when it is present the switch below is skipped.
		/// </summary>
		public override void receiveEvent (TreeItem treeItem)
		{
			TreeItem eventItem = treeItem.getItem("event");
			string eventName = eventItem.Value.String;

			Debug.Log("Event received at gameSceneFacade : "+treeItem.getId());
			TreeItem toId = treeItem.getItem("gameItem");
			if(toId != null)
			{
				TreeItem gameItemReference = gameItems.getItem(toId.Value.String);
				if(gameItemReference != null)
				{
					gameItemReference.receiveEvent (treeItem);
				}
				else
				{
					Debug.Log("Unable to find gameItemReference: "+toId.Value.String);
				}

			}else
			{

			switch(eventName)
			{
			//Done in two phases either side of dispatching a postEvent
			case "changeScene":
				if(isLocked)return;
				loadSceneA(treeItem);
				break;
			case "sceneTransitionMidway":
				loadSceneB();
				break;
			case "onLevelWasLoaded":
				sceneLoaded();
				break;
			default:
				//ignore, asuming this is all thats allowed
				break;
			}
			}
		}
		
		//declared virtual to allow loading FX to be implemented by subclasses

		public virtual void loadSceneA(TreeItem treeItem)
		{
			//data for load item
			//whether the new scene is a game
			TreeItem isGameItem = treeItem.getItem ("game");
			//convention requires a scene
			TreeItem sceneNameItem = treeItem.getItem("scene");
			//maybe request post event
			TreeItem postEvent = treeItem.getItem("postEvent");

			//event logging...
			UnityEngine.Debug.Log(" LOADING NEW SCENE : "+sceneNameItem.Value.String);
			// "scene" is required here; a missing "game" child means the next scene is not a game.
			sceneId = sceneNameItem.Value.String;
			nextSceneIsGame = isGameItem!=null && isGameItem.Value.Bool;
			//lock the current facade against double activation
			//from impatient players
			isLocked = true;


			
			//Dispatch a pre-load event
			if(postEvent!=null)
				dispatchEvent(postEvent.Value.String);
		}
		
		/// <summary>
		/// Relies on loadSceneA having set sceneId and nextSceneIsGame; the registry dropped here
		/// is rebuilt when "onLevelWasLoaded" arrives.
		/// </summary>
		public virtual void loadSceneB()
		{
			//unlock the facade ready for the next load.
			isLocked = false;
			Application.LoadLevel(sceneId);
			//Clear out the old game item data
			removeItem(getItem("objects"));
			
			//update the current game state
			currentSceneIsGame = nextSceneIsGame;
		}
		
		public void triggerEvent(GameObject caller, string eventType,System.Type type)
		{
			foreach(TreeItem child in gameItems.items)
			{
				GameItemReference gameItemReference = child as GameItemReference;
				GameItem gameItem = gameItemReference.Value.GameItem;
				// Matches the given type or any subclass of it, so typeof(GameItem) reaches every
				// registered script.
				if(type.IsAssignableFrom(gameItem.GetType()))
				{
					gameItem.gameObject.SendMessage("OnSceneEvent", new GameSceneEvent(caller,eventType), SendMessageOptions.DontRequireReceiver);
				}
			}
		}
		

		public void triggerEvent(GameObject caller, string eventType,GameObject[] items)
		{	
			// Sends to the given objects whether or not they are registered under "objects".
			foreach(GameObject go in items)
			{
				go.SendMessage("OnSceneEvent", new GameSceneEvent(caller,eventType), SendMessageOptions.DontRequireReceiver);
			}	
		}
	}
}
