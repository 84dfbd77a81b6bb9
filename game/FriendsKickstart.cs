/*
 * Sets up the application at start: it installs the screen facade, starts analytics, and registers
 * each scene facade under its type so that code elsewhere can reach it through
 * Facades<T>.Instance. AudioFacade must be registered before the audio is added, and the main
 * camera is kept alive across scene loads.
 */
using UnityEngine;
using TorroNor;

public class FriendsKickstart : KickStart
{
    private static bool DO_DEBUG = false;
    public LegoAPI legoApi;

    public LegoAPI LegoAPI
    {
        // Returns the shared singleton rather than the legoApi field.
        get { return LegoAPI.Instance; }

    }

    public delegate void XMLReturnFunction(WWW wwwObject);
    private XMLReturnFunction onXMLComplete;
    private Coroutine xmlLoader = null;
    public WWW xmlwww;


    private bool doLoadSaveData = true;

    override public void applicationInit()
    {
        // A direct cast, so a screen facade of another type throws here; a missing one is only
        // logged, and startup goes on with null.
        FriendsScreenFacade tmpScreenFacade = (FriendsScreenFacade)facadeManager.getItem("facades.screenFacade");

        if(tmpScreenFacade == null)
        {
            Debug.LogError("Could not find screen facade");
        }
        //***************************************

        
        //**** ANALYTICS *********************
        Debug.Log("Analytics - Initialize");
        Playtomic.Initialize(0L, "YOUR_PLAYTOMIC_GUID", "YOUR_PLAYTOMIC_API_KEY");
        
        Debug.Log("Analytics - View");
        Playtomic.Log.View();


        facadeManager.SetScreenFacade(tmpScreenFacade);

        //******************* REGISTER FACADES ************************
        Facades<AudioFacade>.Register((AudioFacade)facadeManager.getItem("facades.audioFacade"));
        // Each facade is fetched by its configured path and registered under its type, so
        // Facades<T>.Instance finds it.
        Facades<FriendsGameSceneFacade>.Register((FriendsGameSceneFacade)facadeManager.getItem("facades.gameSceneFacade"));
        Facades<AvatarFacade>.Register((AvatarFacade)facadeManager.getItem("facades.gameData.avatarDataFacade"));
        Facades<CutSceneFacade>.Register((CutSceneFacade)facadeManager.getItem("facades.cutSceneFacade"));
        Facades<ApparelFacade>.Register((ApparelFacade)facadeManager.getItem("facades.gameData.apparelFacade"));
        Facades<CarouselFacade>.Register((CarouselFacade)facadeManager.getItem("facades.gameData.carouselFacade"));

        //*************************************************************

        Facades<AudioFacade>.Instance.addAudio(allAudio);

        GameObject mainCam = GameObject.Find("Main Camera");
        // Keeps the main camera when a new scene loads.
        DontDestroyOnLoad(mainCam);

        Debug.Log("Application Initialised");
    }
}
