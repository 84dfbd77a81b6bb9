/*
 * Runs the dress-up game scene: it turns named events into state changes, and its per-frame
 * update() drives a countdown timer, mouse raycast hover and click handling, item highlighting and
 * animation playback on the clicked item. Events such as playAnimOnCurrentItem and
 * clearCurrentItem set fields that update() acts on in the next frames, so receiveEvent and update
 * share currentItem, currentItemAnimationName and the mode flags. Saving and loading run as
 * callback chains against a remote API singleton. Loading goes avatar data, then game data, then
 * balance, and each step starts the next whether it succeeds or fails.
 */
using UnityEngine;
using TorroNor;
using System.Xml;

public class FriendsGameSceneFacade : GameSceneFacade
{
    /// <summary>
    /// Flags below gate what update() does each frame; most are set through the public properties
    /// or the "Is..." events.
    /// </summary>
    private bool doDisplayFreestyle = false;
    private bool doUpdateGameTime = false;
    private bool isSelectingClothes = false;

    private bool isBackgroundOn = false;
    private bool isWalkingToItem = false;
    private bool isCutSceneMode = false;
    private bool hasPlayedTickTock = false;
    private bool hasAskedToSignIn = false;
    private bool isItemInRay = false;
    private bool isOverAnItem = false;
    private bool isOverHUD = false;
    private bool isMirrorMode = false;
    private bool isDoubleTime = false;
    private bool hasSelectedAllClothes = false;

    /// <summary>
    /// Tag of the object under the pointer this frame, or "girl" for the object named Girl; reset
    /// to empty at the start of every raycast pass.
    /// </summary>
    private string tagName = string.Empty;

    /// <summary>
    /// Length of a timed round in seconds; init overwrites this default with the configured value.
    /// </summary>
    private float totalGameTime = 10.0f;

    /// <summary>
    /// Recomputed every frame by the raycast; null when nothing is hit or raycasting is gated off.
    /// </summary>
    private GameObject itemInRay = null;
    /// <summary>
    /// The item last clicked; animation and particle events act on it, and it stays set until
    /// another item is clicked.
    /// </summary>
    private GameObject currentItem = null;
    private GameItem_CameraManager cameraManager = null;
    private GameItem particles = null;
    private GameItem glowParticles = null;
    private GameItem glowLight = null;

    /// <summary>
    /// Seconds elapsed in the current round, counting up toward totalGameTime; runs twice as fast
    /// while IsDoubleTime is set.
    /// </summary>
    private float gameTime;
    private float timerTick = 0.0f;
    private int score = 0;
    private int bonusItemClickCounter = 0;

    private AvatarItem savedPlayer;


    private string gameMode = string.Empty;
    private string friendName = string.Empty;
    /// <summary>
    /// Name of the animation that update() cross-fades on currentItem each frame; an empty string
    /// means none is playing.
    /// </summary>
    private string currentItemAnimationName = string.Empty;
    /// <summary>
    /// Animation queued by clearCurrentItem to replace the current one, or empty if the event gave
    /// no closeAnim.
    /// </summary>
    private string currentItemAnimationName_Close = string.Empty;
    private AudioFacade audioFacade = null;
    /// <summary>
    /// Human-readable status of the last save or load step, overwritten by each callback.
    /// </summary>
    public string loggedInState = "waiting...";

    private string signInGameOption = string.Empty;

    //*****************************

    public static bool IS_STANDALONE = true;

    //*******************************

    public override void init()
    {
        // Base init runs first so that getItem can find the configured values read below.
        base.init();
        totalGameTime = getItem("totalGameTime").Value.Float;
        IS_STANDALONE = getItem("isStandAlone").Value.Bool;

        
        // The avatar stored under "Default" becomes the player that save and load read and write.
        savedPlayer = Facades<AvatarFacade>.Instance["Default"];
        audioFacade = Facades<AudioFacade>.Instance;

        score = 0;
    }

    public override void receiveEvent(TreeItem eventTreeItem)
    {
        // Every event carries its kind in the "event" child; kinds not matched below fall through
        // to the base class unchanged.
        string name = eventTreeItem.getItem("event").Value.String; 

        switch(name)
        {
            case "setGameMode":
                GameMode = eventTreeItem.getItem("mode").Value.String;
                break;

            case "setUpFriend":
                Debug.Log("++++++++++++++++++++++++++++++++++++++++++++++++++++++++++++ setUpFriend");
                Facades<AvatarFacade>.Instance.getNextFriendAvatar();

                // Asks the avatar facade to advance to the next friend, then sets up the compare
                // model from the event's girlCompare item.
                GameItem_Girl compareGirl = eventTreeItem.getItem("girlCompare").Value.GameItem as GameItem_Girl;
                compareGirl.setUpCompareGirl();
                break;

            case "startGame":
                GameItem_Girl girlCompare = eventTreeItem.getItem("girlCompare").Value.GameItem as GameItem_Girl;

                // Only "bedroom" and "freestyle" reset game state; every mode still plays a cut
                // scene named from the mode, for example "bedroomStartCutScene".
                if(GameMode == "bedroom")
                {
                    girlCompare.setUpCompareGirl();
                    startBedroomGame(girlCompare);
                }
                else if(GameMode == "freestyle")
                {
                    startFreeStyle();
                }
                Facades<CutSceneFacade>.Instance.Play(GameMode + "StartCutScene");
                break;

            case "startTimer":
                DoUpdateGameTime = true;
                break;

            case "stopTimer":
                DoUpdateGameTime = false;
                break;

            case "addToScore":
                addToScore(eventTreeItem.getItem("score").Value.Int);
                break;

            case "endBedroomGame":
                endBedroomGame();
                break;


            case "IsSelectingClothes":
                IsSelectingClothes = eventTreeItem.getItem("IsSelectingClothes").Value.Bool;
                break;

            case "IsCutSceneMode":
                IsCutSceneMode = eventTreeItem.getItem("IsCutSceneMode").Value.Bool;
                break;

            case "highlightObject":
                // A missing node clears the highlight rather than moving it.
                if (eventTreeItem.getItem("node") == null)
                {
                    highlightObject(null);
                }
                else
                {
                    // Throws if the node names no GameItem, since the result is used without a check.
                    highlightObject(eventTreeItem.getItem("node").Value.GameItem.gameObject);
                }
                break;

            // Moves the view to the clicked item; with no clicked item the event does nothing.
            case "moveToCurrentItem" :

                if(currentItem == null)
                {
                    break;
                }

                // Prefers a camera named after the item, so an item called X uses "X_Cam".
                Camera cam = CameraManager.GetCamera(currentItem.name + "_Cam");

                // Without a dedicated camera, GirlCam is moved 4.5 units in front of the item
                // (negative z) and 2.5 above, pitched 11 degrees down.
                if(cam == null)
                {
                    cam = CameraManager.GetCamera("GirlCam");
                    Vector3 movePos = currentItem.transform.position;
                    movePos.z -= 4.5f;
                    movePos.y += 2.5f;

                    cam.transform.position = movePos;
                    cam.transform.eulerAngles = new Vector3(11f, 0f, 0f);
                }

                // The transition runs from MoveCam to the chosen camera over 2.0 seconds.
                CameraManager.Select("MoveCam");
                CameraManager.TransitionTo("MoveCam", cam.name, 2.0f, false, true);
                break;

            case "moveToCurrentItemEnd" :
                // Clearing the walking flag re-enables raycast picking in update().
                IsWalkingToItem = false;
                startCurrentItemParticles(false);
                currentItemAnimationName = string.Empty;
                break;

            case "playAnimOnCurrentItem" :
                // The animation name set here is not played at once; update() starts the
                // cross-fade on the next frame.
                TreeItem closeAnimItem = eventTreeItem.getItem("closeAnim");
                currentItemAnimationName = eventTreeItem.getItem("anim").Value.String;
                currentItemAnimationName_Close = (closeAnimItem == null)?string.Empty:closeAnimItem.Value.String;

                if (eventTreeItem.getItem("emit") != null && eventTreeItem.getItem("emit").Value.Bool)
                {
                    startCurrentItemParticles(true);
                }
                break;

            case "clearCurrentItem":

                // Stops the running animation and swaps in the close animation, which update()
                // then plays; with no close animation both names end up empty.
                if (currentItem == null || currentItem.animation == null)
                {
                    break;
                }


                if( currentItemAnimationName != string.Empty)
                {
                    currentItem.animation.Stop(currentItemAnimationName);
                }
                currentItemAnimationName = currentItemAnimationName_Close;
                break;


            case "emitOnCurrentItem" :
                startCurrentItemParticles(true);
                break;


            case "DoDisplayFreestyle":
                DoDisplayFreestyle = true;
                break;

            case "bonusItemClicked":
            // Random.Range with ints excludes the upper bound, giving 0 to 19, so the bonus fires
            // on one click in twenty.
            int randomBonus = Random.Range(0,20);
            Debug.Log(randomBonus);
            if (randomBonus == 1)
            {
                dispatchEvent("CommonGame.bonus");
            }
            break;
        }
        // The base handler sees every event, including those handled above.
        base.receiveEvent(eventTreeItem);
    }

    /// <summary>
    /// Turns emission on or off for the clicked item's own emitter and for every emitter among its
    /// children; with no clicked item it does nothing.
    /// </summary>
    private void startCurrentItemParticles(bool emit)
    {
        if(currentItem == null)
        {
            return;
        }

        if(currentItem.particleEmitter != null)
        {
            currentItem.particleEmitter.emit = emit;
        }



        foreach(ParticleEmitter emitter in currentItem.GetComponentsInChildren<ParticleEmitter>())
        {
            emitter.emit = emit;
        }
    }

    /// <summary>
    /// Called once per frame by its owner; the timer, picking, input and animation steps run in
    /// that order, so a click this frame can start an animation checked at the end.
    /// </summary>
    public void update()
    {
        // Example with totalGameTime 10: the tick sound plays once gameTime passes 5, and in
        // double time that happens after 2.5 real seconds.
        if (doUpdateGameTime && gameTime < totalGameTime)
        {
            float deltaTime = Time.deltaTime;
            if(IsDoubleTime)
            {
                deltaTime *= 2;
            }
            gameTime += deltaTime;
            
            if(!hasPlayedTickTock && gameTime > totalGameTime - 5)
            {
                hasPlayedTickTock = true;
                audioFacade.PlaySFX("timer_tick");
            }
        }

        // Turning the timer off first makes the time-up sound and the two events fire once;
        // gameTime can overshoot totalGameTime by up to one frame's delta.
        if(doUpdateGameTime && gameTime >= totalGameTime)
        {
            doUpdateGameTime = false;

            audioFacade.PlaySFX("failure");
            dispatchEvent("Bedroom.startGameOverMode");
            dispatchEvent("Bedroom.timeUp");
        }

        // Hover state is rebuilt from scratch each frame, so stale hits never carry over.
        isItemInRay = false;
        tagName = string.Empty;
        itemInRay = null;

        // && binds tighter than ||: bedroom and menu pick only while not walking to an item, and
        // freestyle picks only while not selecting clothes.
        if((GameMode == "bedroom" || GameMode == "menu") && !IsWalkingToItem || GameMode == "freestyle" && !IsSelectingClothes)
        {
            Ray ray = CameraManager.GetSelectedCamera().ScreenPointToRay(Input.mousePosition);
            RaycastHit hit;

            isItemInRay = Physics.Raycast(ray, out hit);

            if (isItemInRay)
            {
                itemInRay = hit.collider.gameObject;
                tagName = itemInRay.tag;

                if (itemInRay.name == "Girl")
                {
                    tagName = "girl";
                }
            }
        }

        // The highlight is cleared every frame unless walking and selecting are both set; the mode
        // branches below put it back if the pointer is still over a valid target.
        if(!IsWalkingToItem || !IsSelectingClothes)
        {
            highlightObject(null);
        }

        // Hovering over the HUD or walking to an item suppresses all hover and click handling and
        // resets isOverAnItem.
        if (isItemInRay && !IsWalkingToItem && !IsOverHUD)
        {
            switch(GameMode)
            {
                case "bedroom":
                    // Bedroom picking works only while the round's timer runs and no item
                    // animation is playing, so a clicked item can't be replaced mid-animation.
                    if (DoUpdateGameTime && currentItemAnimationName.Length == 0)
                    {
                        if (tagName == "itemHair" ||
                            tagName == "itemTop" ||
                            tagName == "itemBottom" ||
                            tagName == "itemShoes")
                        {
                            // isOverAnItem holds across frames, so the rollover sound plays only
                            // when the pointer moves onto an item, not on every frame it stays
                            // there.
                            if(!isOverAnItem)
                            {
                                audioFacade.PlaySFX("rollover_bedroom");
                            }
                            isOverAnItem = true; highlightObject(itemInRay);

                            // GetMouseButton reads the held state; setting IsWalkingToItem stops
                            // picking on later frames, so holding the button does not click again.
                            if (Input.GetMouseButton(0))
                            {
                                IsWalkingToItem = true;
                                currentItem = itemInRay;

                                dispatchEvent("Bedroom.click_item");

                                // The event name carries the tag, for example
                                // "Bedroom.click_itemTop".
                                dispatchEvent("Bedroom.click_" + tagName);
                            }
                        }
                        else
                        {
                            isOverAnItem = false;
                        }
                    }
                    break;


                case "freestyle":
                    if(IsSelectingClothes)
                    {
                        break;
                    }

                    // Freestyle accepts any tag starting with "item" rather than the four bedroom
                    // tags.
                    if (tagName.StartsWith("item"))
                    {
                        highlightObject(itemInRay);
                        if(!isOverAnItem)
                        {
                            audioFacade.PlaySFX("rollover_bedroom");
                        }
                        isOverAnItem = true;
                    }
                    else
                    {
                        isOverAnItem = false;
                    }

                    if (Input.GetMouseButton(0))
                    {
                        if (tagName.StartsWith("item"))
                        {
                            IsWalkingToItem = true;
                            currentItem = itemInRay;

                            dispatchEvent("Bedroom.click_item");

                            dispatchEvent("Bedroom.click_" + tagName);
                        }
                        else if (tagName == "girl")
                        {
                            IsWalkingToItem = true;
                            dispatchEvent("Bedroom.click_girl");
                        }
                    }
                    break;


                // Menu highlights whatever the ray hit, whatever its tag, and sends a rollover
                // event named from the tag only when the pointer first moves onto it.
                case "menu":
                    if(IsCutSceneMode)
                    {
                        break;
                    }

                    highlightObject(itemInRay);
                    if(!isOverAnItem)
                    {
                        dispatchEvent("FrontGarden.rollover_" + tagName);
                    }
                    isOverAnItem = true;

                    if (Input.GetMouseButton(0))
                    {
                        if (tagName.StartsWith("item"))
                        {
                            IsWalkingToItem = true;
                            currentItem = itemInRay;

                            dispatchEvent("FrontGarden.click_item");

                            dispatchEvent("FrontGarden.click_" + tagName);

                        }
                        else if (tagName == "girl")
                        {
                            IsWalkingToItem = true;
                            dispatchEvent("FrontGarden.click_girl");
                        }
                    }
                    break;
            }
        }
        else
        {
            isOverAnItem = false;
        }

        // The animation is cross-faded every frame it is set; a ClampForever clip is stopped and
        // cleared once it reaches its end, while other wrap modes keep playing until
        // clearCurrentItem or moveToCurrentItemEnd.
        if( currentItem != null && 
            currentItemAnimationName.Length > 0 && 
            currentItem.animation != null)
        {
            currentItem.animation.CrossFade(currentItemAnimationName);

            if (currentItem.animation[currentItemAnimationName].wrapMode == WrapMode.ClampForever &&
                currentItem.animation[currentItemAnimationName].normalizedTime >= 1.0f)
            {
                currentItem.animation.Stop(currentItemAnimationName);
                currentItemAnimationName = string.Empty;
            }
        }
    }

    /// <summary>
    /// Enters cut-scene mode, which blocks menu picking until playTimedGame or playFreeStyleGame
    /// clears it.
    /// </summary>
    public void playTimedGameIntro()
    {
        IsCutSceneMode = true;
        dispatchEvent("MainScreen.play");
    }

    public void playTimedGame()
    {
        Debug.Log("Analytics - GameType/Bedroom");
        // Records the chosen game type with the analytics service before starting.
        Playtomic.Log.CustomMetric("Bedroom", "GameType");
        dispatchEvent("FrontGarden.playGame");
        IsCutSceneMode = false;
        isDoubleTime = false;
    }

    public void playFreeStyleGame()
    {
        Debug.Log("Analytics - GameType/Freestyle");
        Playtomic.Log.CustomMetric("Freestyle", "GameType");
        dispatchEvent("MainScreen.freestyle");
        IsCutSceneMode = false;
        isDoubleTime = false;
    }

    /// <summary>
    /// Resets the round: reels, timer, tick-sound flag and clothing state. The timer stays off
    /// until a startTimer event.
    /// </summary>
    public void startBedroomGame(GameItem_Girl girlCompare)
    {
        Facades<CarouselFacade>.Instance.resetTimedReels();
        timerTick = 0.0f;
        hasPlayedTickTock = false;
        GameTime = 0.0f;
        HasSelectedAllClothes = false;

        girlCompare.setUpCompareGirl();


        currentItemAnimationName = string.Empty;
        IsCutSceneMode = false;
        isDoubleTime = false;
    }

    public void addToScore(int val)
    {
        // The local score changes at once, before the remote deposit of the same amount reports
        // back; a later balance fetch overwrites Score with the remote value.
        Score += val;
        LegoAPI.Instance.DepositCurrency(val, new LegoAPI.ReturnFunction(onDepositSuccess), new LegoAPI.ReturnFunction(onDepositFail));
    }

    public void endBedroomGame()
    {
        DoUpdateGameTime = false;
        isDoubleTime = false;
    }


    /// <summary>
    /// Freestyle has no countdown, so the timer is zeroed and left stopped.
    /// </summary>
    public void startFreeStyle()
    {
        GameTime = 0.0f;
        DoUpdateGameTime = false;
        isDoubleTime = false;
    }

    /// <summary>
    /// Moves the shared particles and glow light 2 units above the given object, or switches them
    /// off for null.
    /// </summary>
    private void highlightObject(GameObject go)
    {
        // The references are looked up lazily and cached; a lookup that finds nothing is retried
        // on each call.
        if (particles == null && getGameItemReference("Particles") != null)
        {
            particles = getGameItemReference("Particles").Value.GameItem;
        }

        if (glowLight == null && getGameItemReference("GlowLight") != null)
        {
            glowLight = getGameItemReference("GlowLight").Value.GameItem;
        }

        if (go == null)
        {
            if (particles != null)
            {
                particles.particleEmitter.emit = false;
            }

            if (glowLight != null)
            {
                glowLight.light.enabled = false;
            }

            return;
        }

        if (particles != null)
        {
            particles.particleEmitter.emit = true;

            Vector3 pos = go.transform.position;
            pos.y += 2.0f;
            particles.transform.position = pos;
        }


        if (glowLight != null)
        {
            glowLight.light.enabled = true;

            Vector3 pos = go.transform.position;
            pos.y += 2.0f;
            glowLight.transform.position = pos;
        }

    }


    //********************************
    // Save
    //********************************

    public void saveGame()
    {
        // The avatar's serialized string is wrapped in a save element; LoadXml throws if the
        // result is not well-formed XML.
        string data = "<save>";
            
        data += SavedPlayer.saveString();

        data += "</save>";
        
        Debug.Log("---------------------------------------------------------------------------------------------------");
        Debug.Log("++++++++++++++++++++++++++++++++++++++++++++++++++++++++++++++++++++++++++++++++++++++++++++++++++++");
        Debug.Log(data);
        Debug.Log("---------------------------------------------------------------------------------------------------");
        Debug.Log("++++++++++++++++++++++++++++++++++++++++++++++++++++++++++++++++++++++++++++++++++++++++++++++++++++");
        
        XmlDocument doc = new XmlDocument();
        doc.LoadXml(data);

        // On success the dress-up data is saved next, so the two saves always run in this order.
        LegoAPI.Instance.SaveCommonGame(doc, new LegoAPI.ReturnFunction(onSuccessfulSave), new LegoAPI.ReturnFunction(onFailedSave));

    }

    /// <summary>
    /// Chains into the second save; a failure of the first save never reaches it.
    /// </summary>
    private void onSuccessfulSave()
    {
        Debug.Log("++++++++++++++++++++++++++++++++++++++++++++++++++++++++++++++++++++++++++++++++++  SUCCESS SAVE");
        loggedInState = "++++++  SUCCESS SAVE";

        
        saveDressUpGame();
    }

    public void saveDressUpGame()
    {
        string data = "<save>";

        // Saves the carousel's item data in a separate save element through the dress-up endpoint.
        data += Facades<CarouselFacade>.Instance.saveItemsString();

        data += "</save>";

        Debug.Log("---------------------------------------------------------------------------------------------------");
        Debug.Log("++++++++++++++++++++++++++++++++++++++++++++++++++++++++++++++++++++++++++++++++++++++++++++++++++++");
        Debug.Log(data);
        Debug.Log("---------------------------------------------------------------------------------------------------");
        Debug.Log("++++++++++++++++++++++++++++++++++++++++++++++++++++++++++++++++++++++++++++++++++++++++++++++++++++");

        XmlDocument doc = new XmlDocument();
        doc.LoadXml(data);

        // Shares onFailedSave with saveGame, so loggedInState can't tell which of the two saves
        // failed.
        LegoAPI.Instance.SaveDressUpGame(doc, new LegoAPI.ReturnFunction(onSuccessfulGameSave), new LegoAPI.ReturnFunction(onFailedSave));
    }
 
        private void onSuccessfulGameSave()
        {
            Debug.Log("++++++++++++++++++++++++++++++++++++++++++++++++++++++++++++++++++++++++++++++++++  SUCCESS SAVE");
            loggedInState = "++++++  SUCCESS GAME SAVE";
        }


    private void onFailedSave()
    {
        Debug.Log("++++++++++++++++++++++++++++++++++++++++++++++++++++++++++++++++++++++++++++++++++  FAILED SAVE");
        loggedInState = "+++++++++++++  FAILED SAVE";
    }


    //**********************
    // Save avatar image
    //**********************
    public void saveAvatarImage()
    {
       
        string data = "<save>";
        // The avatar image string is placed as the element's content without escaping.
        data = data + "<avatarImage>" + SavedPlayer.avatarImage + "</avatarImage>";
        data += "</save>";

        Debug.Log("---------------------------------------------------------------------------------------------------");
        Debug.Log("++++++++++++++++++++++++++++++++++++++++++++++++++++++++++++++++++++++++++++++++++++++++++++++++++++");
        Debug.Log(data);
        Debug.Log("---------------------------------------------------------------------------------------------------");
        Debug.Log("++++++++++++++++++++++++++++++++++++++++++++++++++++++++++++++++++++++++++++++++++++++++++++++++++++");
        
        XmlDocument doc = new XmlDocument();
        doc.LoadXml(data);

        LegoAPI.Instance.SaveAvatarImage(doc, new LegoAPI.ReturnFunction(onSuccessfulAvatarImageSave), new LegoAPI.ReturnFunction(onFailedAvatarImageSave));

    }

    private void onSuccessfulAvatarImageSave()
    {
        Debug.Log("++++++++++++++++++++++++++++++++++++++++++++++++++++++++++++++++++++++++++++++++++  SUCCESS AVATAR IMAGE SAVE");
        loggedInState = "++++++  SUCCESS AVATAR IMAGE SAVE";
    }

    private void onFailedAvatarImageSave()
    {
        Debug.Log("++++++++++++++++++++++++++++++++++++++++++++++++++++++++++++++++++++++++++++++++++  FAILED AVATAR IMAGE SAVE");
        loggedInState = "+++++++++++++  FAILED AVATAR IMAGE SAVE";
    }
    //********************************
    // Load
    //********************************

    public void loadGame()
    {
         // Starts the load chain; the true flag selects the data whose result appears in
         // xmlStringLoaded.
         loggedInState = "+++++++++++++  PRE PRE LOAD";

        
        Debug.Log("getting balance");
        
        
        Debug.Log("still getting balance");


        LegoAPI.Instance.LoadGame(true, new LegoAPI.ReturnFunction(onLoadSuccess), new LegoAPI.ReturnFunction(onLoadFail));
    }

    private void onLoadSuccess()
    {
        Debug.Log("++++++++++++++++++++++++++++++++++++++++++++++++++++++++++++++++++++++++++++++++++  SUCCESS LOAD");

        // Empty data means nothing saved yet, and the game-data load still runs below.
        if( LegoAPI.Instance.xmlStringLoaded.Length > 0)
        {
            XmlDocument temp = new XmlDocument();
            temp.LoadXml(LegoAPI.Instance.xmlStringLoaded);

            // FirstChild is expected to be the save root written by saveGame, with avatar and
            // avatarImage children either of which may be absent.
            XmlNode save = temp.FirstChild;

            if (save != null)
            {
                if (save["avatar"] != null)
                {
                    loggedInState = save["avatar"].OuterXml;
                    SavedPlayer.load(save["avatar"].OuterXml);
                }
                if (save["avatarImage"] != null)
                {
                    SavedPlayer.avatarImage = save["avatarImage"].InnerText;
                }
                
            }
        }


        // The false flag selects game data, which arrives in xmlStringGameLoaded.
        LegoAPI.Instance.LoadGame(false, new LegoAPI.ReturnFunction(onLoadGameSuccess), new LegoAPI.ReturnFunction(onLoadGameFail));

    }

    /// <summary>
    /// A failed avatar load still goes on to load game data, so the chain always ends in a balance
    /// request.
    /// </summary>
    private void onLoadFail()
    {
        Debug.Log("++++++++++++++++++++++++++++++++++++++++++++++++++++++++++++++++++++++++++++++++++  FAILED LOAD");

        Debug.Log("++++++ Trying to LOAD Game Data...");
        LegoAPI.Instance.LoadGame(false, new LegoAPI.ReturnFunction(onLoadGameSuccess), new LegoAPI.ReturnFunction(onLoadGameFail));

    }

    private void onLoadGameSuccess()
    {
        Debug.Log("++++++++++++++++++++++++++++++++++++++++++++++++++++++++++++++++++++++++++++++++++  SUCCESS GAME LOAD");

        Debug.Log(LegoAPI.Instance.xmlStringGameLoaded);

        // A new player's game data may be empty or lack carouselItemsOwned; the balance is still
        // fetched.
        if (LegoAPI.Instance.xmlStringGameLoaded.Length > 0)
        {
            XmlDocument temp = new XmlDocument();
            temp.LoadXml(LegoAPI.Instance.xmlStringGameLoaded);

            // Reads the root's carouselItemsOwned child and hands its full XML to the carousel
            // facade.
            XmlNode data = temp.FirstChild;
            if (data["carouselItemsOwned"] != null)
            {
                loggedInState = data["carouselItemsOwned"].OuterXml;
                Facades<CarouselFacade>.Instance.loadOwnedItems(data["carouselItemsOwned"].OuterXml);
                Debug.Log("++++++++++++++++++++++++++++++++++++++++++++++++++++++++++++++++++++++++++++++++++  CAROUSEL UPDATED");
            }
        }
        getBalance();
    }

    private void onLoadGameFail()
    {
        Debug.Log("++++++++++++++++++++++++++++++++++++++++++++++++++++++++++++++++++++++++++++++++++  FAILED GAME LOAD");
        Debug.Log("++++++ Trying to LOAD Balance...");
        getBalance();
    }

    /// <summary>
    /// Last step of the load chain; it can also be called on its own to refresh Score.
    /// </summary>
    public void getBalance()
    {
        Debug.Log("++++++++++++++++++++++++++++++++++++++++++++++++++++++++++++++++++++++++++++++++++  getBalance");
        LegoAPI.Instance.GetBalance(new LegoAPI.ReturnFunction(onBalanceSuccess), new LegoAPI.ReturnFunction(onBalanceFail));
    }

	private void onBalanceSuccess()
	{
        Debug.Log("++++++++++++++++++++++++++++++++++++++++++++++++++++++++++++++++++++++++++++++++++  getBalance - SUCCESS");
        // Replaces any locally accumulated score with the remote balance.
        Score =  LegoAPI.Instance.currentBalance;

        Debug.Log("GOT BALANCE!! - " + Score);
    }

    private void onBalanceFail()
    {
        Debug.Log("++++++++++++++++++++++++++++++++++++++++++++++++++++++++++++++++++++++++++++++++++  getBalance - FAIL");
    }

    private void onDepositSuccess()
    {
 
    }

    private void onDepositFail()
    {
 
    }

	private void onWithdrawSuccess()
	{
		
    }
	
	private void onWithdrawFail()
	{

    }

    //*******************************
    // Properties
    //*******************************

    public bool DoUpdateGameTime
    {
        get { return doUpdateGameTime; }
        set { doUpdateGameTime = value;  }
    }

    public bool DoDisplayFreestyle
    {
        get { return doDisplayFreestyle; }
        set { doDisplayFreestyle = value; }
    }

    public bool IsSelectingClothes
    {
        get { return isSelectingClothes; }
        set { isSelectingClothes = value; }
    }

    public bool IsWalkingToItem
    {
        get { return isWalkingToItem; }
        set { isWalkingToItem = value; }
    }

    public bool IsCutSceneMode
    {
        get { return isCutSceneMode; }
        set { isCutSceneMode = value; }
    }

    public bool IsBackgroundOn
    {
        get { return isBackgroundOn; }
        set { isBackgroundOn = value; }
    }

    public bool IsMirrorMode
    {
        get { return isMirrorMode; }
        set { isMirrorMode = value; }
    }

    public bool IsOverHUD
    {
        get { return isOverHUD; }
        set { isOverHUD = value; }
    }

    public bool HasSelectedAllClothes
    {
        get { return hasSelectedAllClothes; }
        set { hasSelectedAllClothes = value; }
    }

    public bool HasAskedToSignIn
    {
        get { return hasAskedToSignIn; }
        set { hasAskedToSignIn = value; }
    }


    public bool IsDoubleTime
    {
        get { return isDoubleTime;}
        set { isDoubleTime = value; }
    }


    public float GameTime
    {
        get { return gameTime; }
        set { gameTime = value; }
    }

    /// <summary>
    /// Truncates toward zero: with gameTime 7.5 and totalGameTime 10 it returns 75.
    /// </summary>
    public int getGameTimePercentage()
    {
        return (int)((gameTime * 100) / totalGameTime);
    }

    public string GameMode
    {
        get { return gameMode; }
        set { gameMode = value; }
    }

    public string SignInGameOption
    {
        get { return signInGameOption; }
        set { signInGameOption = value; }
    }
    //variable string that will hold which friends clothes are gonna be seen through an opened door
    public string FriendName
    {
        // Both accessors log the value each time they run.
        get { 
            Debug.Log(" _________get___________ "+ friendName); 
            return friendName; 
            }
        
        set { 
            friendName = value;
            Debug.Log(" __________set__________ " + friendName);  
            }
    }

    public int Score
    {
        get { return score; }
        set { score = value; }
    }


    public AvatarItem SavedPlayer
    {
        get { return savedPlayer; }
        set { savedPlayer = value; }
    }

    /// <summary>
    /// Resolved lazily from the "CameraManager" reference on first use and cached after that.
    /// </summary>
    public GameItem_CameraManager CameraManager
    {
        get 
        {
            if(cameraManager == null)
            {
                cameraManager = (getGameItemReference("CameraManager").Value.GameItem as GameItem_CameraManager);
            }
            return cameraManager; 
        }
        set { cameraManager = null; }
    }
 
}
