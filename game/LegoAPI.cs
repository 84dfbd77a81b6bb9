using System;
using System.Collections;
using System.Text;
using TorroNor;
using UnityEngine;
using System.Xml;

/// <summary>
/// Singleton holding sign-in, save, load and currency calls. Each call sends one request to the
/// account service at the configured URL, then sets its field and calls the success callback, or
/// the fail callback on an error.
/// </summary>
public class LegoAPI : TreeItem
{
    public static LegoAPI _instance = null;

    private LUFSettings commonGameSettings;
    private LUFSettings dressUpGameSettings;
    private LUFSettings avatarImageSettings;

    public ESignedIn isSignedIn = ESignedIn.PENDING;
    public string loginURL = string.Empty;

    public delegate void ReturnFunction();

    private ReturnFunction onLoggedInSuccess;
    private ReturnFunction onLoggedInFail;

    private ReturnFunction onSaveSuccess;
    private ReturnFunction onSaveFail;

    private XmlDocument saveXML;

    private ReturnFunction onLoadSuccess;
    private ReturnFunction onLoadFail;

    public string xmlStringLoaded;
    public string xmlStringGameLoaded;

    private ReturnFunction onGetLoginURLSuccess;
    private ReturnFunction onGetLoginURLFail;

    private ReturnFunction onBalanceSuccess;
    private ReturnFunction onBalanceFail;

    private ReturnFunction onDepositSuccess;
    private ReturnFunction onDepositFail;

    private ReturnFunction onWithdrawSuccess;
    private ReturnFunction onWithdrawFail;

    private bool isSaveCommon = false;
    private bool isLoadCommon = false;

    public int currentBalance = 0;
    private int currentWithdraw = 0;
    private int currentDeposit = 0;

    private string serviceUrl = null;

    public LegoAPI()
    {
        // Any construction replaces the shared instance, so creating a second object with new
        // makes Instance return it.
        _instance = this;
    }

    public static LegoAPI Instance
    {
        // Every read creates the instance on first use, so it is never null.
        get { return createInstance(); }
    }

    public static LegoAPI createInstance()
    {
        if (_instance == null)
        {
            _instance = new LegoAPI();
        }
        return _instance;
    }

    /// <summary>
    /// Sets the value if attribute exists in the config xml data
    /// </summary>
    /// <returns>
    /// The value if attribute exists.
    /// </returns>
    /// <param name='parent'>
    /// Parent.
    /// </param>
    /// <param name='returnString'>
    /// Return string.
    /// </param>
    /// <param name='attributeName'>
    /// Attribute name.
    /// </param>
    private string setValueIfAttributeExists(TreeItem parent, string returnString, string attributeName)
    {
        // Returns returnString unchanged when the attribute is missing, so it acts as the default.
        TreeItem optionalParam = parent.getItem(attributeName);
        if (optionalParam != null) returnString = optionalParam.Value.String;

        return returnString;
    }

    /// <summary>
    /// Reads the service URL and the save keys from this item's children on the first call: the
    /// sign-in check at boot comes before the facades' init.
    /// </summary>
    private void readSettings()
    {
        if (serviceUrl != null) return;

        serviceUrl = setValueIfAttributeExists(this, "http://127.0.0.1:8085/", "serviceUrl");
        commonGameSettings = new LUFSettings(getItem("commonGame"), setValueIfAttributeExists(this, "commonSave", "commonGame.key"));
        dressUpGameSettings = new LUFSettings(getItem("dressUpGame"), setValueIfAttributeExists(this, "dressUpSave", "dressUpGame.key"));
        avatarImageSettings = new LUFSettings(getItem("avatarImage"), setValueIfAttributeExists(this, "avatarImageSave", "avatarImage.key"));
    }

    /// <summary>
    /// Sends one request (a POST when postData is given) from a coroutine on the kick start;
    /// onAnswer gets the response text, onFail runs on an error unless it is null.
    /// </summary>
    private void send(string path, byte[] postData, Action<string> onAnswer, ReturnFunction onFail)
    {
        readSettings();
        FacadeManager.kickStart.StartCoroutine(waitForAnswer(serviceUrl + path, postData, onAnswer, onFail));
    }

    private IEnumerator waitForAnswer(string url, byte[] postData, Action<string> onAnswer, ReturnFunction onFail)
    {
        WWW www = postData == null ? new WWW(url) : new WWW(url, postData);
        yield return www;

        if (www.error == null) onAnswer(www.text);
        else if (onFail != null) onFail();
    }

    private static void call(ReturnFunction function)
    {
        if (function != null) function();
    }

    private void save(LUFSettings settings, XmlDocument xmlSaveData, ReturnFunction onSaveSuccess, ReturnFunction onSaveFail)
    {
        send("save?key=" + settings.key, Encoding.UTF8.GetBytes(xmlSaveData.OuterXml), delegate(string text) { call(onSaveSuccess); }, onSaveFail);
    }

    /// <summary>
    /// Takes the new balance from the answer into currentBalance, then calls onSuccess.
    /// </summary>
    private Action<string> balanceAnswer(ReturnFunction onSuccess)
    {
        return delegate(string text)
        {
            currentBalance = int.Parse(text);
            call(onSuccess);
        };
    }

    /// <summary>
    /// Checks if the user is logged in
    /// </summary>
    public void checkLogIn(ReturnFunction onLoggedInSuccess, ReturnFunction onLoggedInFail)
    {
        // A response of 0 is passed when no login response is given.
        checkLogIn(onLoggedInSuccess, onLoggedInFail, 0);
    }

    /// <summary>
    /// Checks the user is logged in
    /// </summary>
    /// <param name="onLoggedInSuccess">
    /// A <see cref="ReturnFunction"/>
    /// </param>
    /// <param name="onLoggedInFail">
    /// A <see cref="ReturnFunction"/>
    /// </param>
    public void checkLogIn(ReturnFunction onLoggedInSuccess, ReturnFunction onLoggedInFail, int logInResponse)
    {
        send("checkLogIn", null, delegate(string text)
        {
            isSignedIn = text == "true" ? ESignedIn.SIGNED_IN : ESignedIn.NOT_SIGNED_IN;
            call(IsSignedIn ? onLoggedInSuccess : onLoggedInFail);
        }, onLoggedInFail);
    }

    /// <summary>
    /// Saves the game
    /// </summary>
    /// <param name="xmlSaveData">
    /// A <see cref="System.Xml.XmlDocument"/>
    /// </param>
    /// <param name="onSaveSuccess">
    /// A <see cref="ReturnFunction"/>
    /// </param>
    /// <param name="onSaveFail">
    /// A <see cref="ReturnFunction"/>
    /// </param>
    public void SaveCommonGame(XmlDocument xmlSaveData, ReturnFunction onSaveSuccess, ReturnFunction onSaveFail)
    {
        readSettings();
        save(commonGameSettings, xmlSaveData, onSaveSuccess, onSaveFail);
    }

    /// <summary>
    /// Saves the dress-up game data (the owned items) under its own key.
    /// </summary>
    public void SaveDressUpGame(XmlDocument xmlSaveData, ReturnFunction onSaveSuccess, ReturnFunction onSaveFail)
    {
        readSettings();
        save(dressUpGameSettings, xmlSaveData, onSaveSuccess, onSaveFail);
    }

    public void SaveAvatarImage(XmlDocument xmlSaveData, ReturnFunction onSaveSuccess, ReturnFunction onSaveFail)
    {
        readSettings();
        save(avatarImageSettings, xmlSaveData, onSaveSuccess, onSaveFail);
    }
    
    /// <summary>
    /// Loads common game data
    /// </summary>
    /// <param name="isCommonLoad">
    /// A <see cref="System.Boolean"/>
    /// </param>
    /// <param name="onLoadSuccess">
    /// A <see cref="ReturnFunction"/>
    /// </param>
    /// <param name="onLoadFail">
    /// A <see cref="ReturnFunction"/>
    /// </param>
    public void LoadGame(bool isCommonLoad, ReturnFunction onLoadSuccess, ReturnFunction onLoadFail)
    {
        readSettings();
        send("load?key=" + (isCommonLoad ? commonGameSettings : dressUpGameSettings).key, null, delegate(string text)
        {
            if (isCommonLoad) xmlStringLoaded = text;
            else xmlStringGameLoaded = text;
            call(onLoadSuccess);
        }, onLoadFail);
    }

    /// <summary>
    /// Gets the login url.
    /// </summary>
    /// <param name="onGetLoginURLSuccess">On get login URL success.</param>
    /// <param name="onGetLoginURLFail">On get login URL fail.</param>
    public void GetLoginURL(ReturnFunction onGetLoginURLSuccess, ReturnFunction onGetLoginURLFail)
    {
        send("loginUrl", null, delegate(string text)
        {
            loginURL = text;
            call(onGetLoginURLSuccess);
        }, onGetLoginURLFail);
    }

    /// <summary>
    /// Gets the balance.
    /// </summary>
    /// <param name="onBalanceSuccess">On balance success.</param>
    /// <param name="onBalanceFail">On balance fail.</param>
    public void GetBalance(ReturnFunction onBalanceSuccess, ReturnFunction onBalanceFail)
    {
        send("balance", null, balanceAnswer(onBalanceSuccess), onBalanceFail);
    }

    /// <summary>
    /// Withdraws currency.
    /// </summary>
    /// <param name="withdrawAmount">Set Currency value.</param>
    /// <param name="onWithdrawSuccess">On withdraw success.</param>
    /// <param name="onWithdrawFail">On withdraw fail.</param>
    public void WithdrawCurrency(int withdrawAmount, ReturnFunction onWithdrawSuccess, ReturnFunction onWithdrawFail)
    {
        send("withdraw?amount=" + withdrawAmount, null, balanceAnswer(onWithdrawSuccess), onWithdrawFail);
    }

    /// <summary>
    /// Deposits currency.
    /// </summary>
    /// <param name="depositAmount">Set Currency value.</param>
    /// <param name="onDepositSuccess">On deposit success.</param>
    /// <param name="onDepositFail">On deposit fail.</param>
    public void DepositCurrency(int depositAmount, ReturnFunction onDepositSuccess, ReturnFunction onDepositFail)
    {
        send("deposit?amount=" + depositAmount, null, balanceAnswer(onDepositSuccess), onDepositFail);
    }

    public bool IsSignedIn
    {
        // Only SIGNED_IN counts; PENDING and every other state read as not signed in.
        get
        {
            return isSignedIn == ESignedIn.SIGNED_IN;
        }
    }
}
