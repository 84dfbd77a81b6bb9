using System;
using System.Collections.Generic;
using UnityEngine;

namespace TorroNor
{
/// <summary>
/// An XmlOverlayType defines which XML will take priority
/// 
/// The list order is the order the XML will overlay. i.e.
/// it will load all XMLs with overlay type 1, then all
/// XMLs with overlay type 2, then all XMLs with overlay type 3
/// and thus and thus types 3 will overwrite types 2 which will overwrite types 1
/// </summary>
public enum XmlOverlayType {
	None,		// no affect on other class tree items
	Merge,		// children are overwritten by child Tree items
	Add,		// new children are added
	Override	// old object replaced
}

/// <summary>
/// Lazily created singleton root of the tree that holds facades, loads XML and sends load and save
/// events to its children.
/// </summary>
public class FacadeManager : TreeItem
{
    public static FacadeManager _instance;
    public static KickStart kickStart;
    private XMLData xmlData;
    internal List<UpdatePair> updatePairs = new List<UpdatePair>();

    public FacadeManager() { }

    public static FacadeManager Instance
    {
        get
        {
            return createInstance();
        }
    }
    public static FacadeManager createInstance()
    {
        if (_instance == null)
        {
            _instance = new FacadeManager();
        }
        return _instance;
    }

	private ScreenFacade _screenFacade;

	public TreeItem PreSaveEvent
    {
        get { return preSaveEvent; }
        set { preSaveEvent = value; }
    }
	public TreeItem PostSaveEvent 
    { 
        get { return postSaveEvent; }
        set { postSaveEvent = value; }
    }

	private TreeItem preSaveEvent;
	private TreeItem postSaveEvent;

	private TreeItem onLevelWasLoadedEvent;
	private TreeItem onBundleWasLoadedEvent;

	public XMLData XMLData { get { return xmlData; } }

	public void SetScreenFacade(ScreenFacade screenFacade)
	{
		_screenFacade = screenFacade;
		Facades<ScreenFacade>.Register(screenFacade);
	}

	public void setup(KickStart _kickStart)
	{
		setKickStart(_kickStart);

		xmlData = new XMLData();
		xmlData.init();

		createEvents();
	}

	/// <summary>
	/// Signs in through the web service facade if one is configured, continuing to StartTwo either
	/// way.
	/// </summary>
	public void setupTwo()
	{
		TreeItem webServiceFacadeTreeItem = this.getItem("facades.webServiceFacade");
        if (webServiceFacadeTreeItem != null)
        {
			Facades<WebServiceFacade>.Register((WebServiceFacade)webServiceFacadeTreeItem);
			Facades<WebServiceFacade>.Instance.signIn(kickStart.StartTwo, kickStart.StartTwo, false);
        }
        else
        {
            kickStart.StartTwo();
        }
	}

	public void setKickStart(KickStart kickStart)
	{
		FacadeManager.kickStart = kickStart;
	}

	public override void init()
	{
		base.init();
	}

	private void createEvents()
	{
		// Event items are built once and reused; only their url or level value changes per
		// dispatch.
		onBundleWasLoadedEvent = TreeItem.createTreeItem("onBundleWasLoaded");		
		onBundleWasLoadedEvent.getItem("event", CreationMode.Create).Value.String = "onBundleWasLoaded";
		onBundleWasLoadedEvent.getItem("url", CreationMode.Create);

		onLevelWasLoadedEvent = TreeItem.createTreeItem("onLevelWasLoaded");
		onLevelWasLoadedEvent.getItem("event", CreationMode.Create).Value.String = "onLevelWasLoaded";
		onLevelWasLoadedEvent.getItem("level", CreationMode.Create);
	}

	/// <summary>
	/// Calls each update method that initChildren registered, once a frame.
	/// </summary>
	public void Update()
	{
		foreach (UpdatePair pair in updatePairs)
		{
			pair.methodToCall.Invoke(pair.itemToUpdate, null);
		}
	}

	public void OnGUI()
	{
		_screenFacade.onGUI();
	}

    public void quit()
    {
        // Saving needs both events; without either, quit saves nothing.
        if (preSaveEvent == null || postSaveEvent == null)
        {
            return;
        }

        string saveLocation = preSaveEvent.getItem("location").Value.String;
        string rootName = preSaveEvent.getItem("root").Value.String;

        IEnumerable<TreeItem> children = FacadeManager.Instance.Value.Items;

        // Children prepare before the tree is written as XML and are told afterwards, so the file
        // holds pre-save state.
        foreach (TreeItem ti in children)
        {
            ti.dispatchEvent(preSaveEvent);
        }

        xmlData.saveTreeItemAsXML(FacadeManager.Instance, XmlOverlayType.Override, saveLocation, rootName);

        foreach (TreeItem ti in children)
        {
            ti.dispatchEvent(postSaveEvent);
        }
    }

	public void onLevelWasLoaded(int level)
	{
		onLevelWasLoadedEvent.getItem("level").Value.Int = level;

		IEnumerable<TreeItem> children = this.Value.Items;
		foreach (TreeItem ti in children)
		{
			ti.receiveEvent(onLevelWasLoadedEvent);
		}
	}

    public void onBundleWasLoaded(string url, string error)
    {

        // On error the load is logged and neither PostInit nor the event dispatch runs.
        if (error != null)
        {
            Debug.LogWarning(error + " " + url);
            return;
        }

        Debug.Log("Bundle Load Complete: " + url);
        kickStart.PostInit();

		IEnumerable<TreeItem> children = this.Value.Items;
		if (children != null)
		{
			onBundleWasLoadedEvent.getItem("url").Value.String = url;

			foreach (TreeItem ti in children)
			{
				ti.receiveEvent(onBundleWasLoadedEvent);
			}
		}
    }
}
}
