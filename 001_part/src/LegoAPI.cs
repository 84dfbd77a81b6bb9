using System;
using TorroNor;
using UnityEngine;
using System.Xml;

/// <summary>
/// Singleton holding sign-in, save, load and currency calls; every call here is an empty body that
/// never invokes its callbacks.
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
    }

    /// <summary>
    /// Empty body: neither callback ever runs.
    /// </summary>
    public void SaveDressUpGame(XmlDocument xmlSaveData, ReturnFunction onSaveSuccess, ReturnFunction onSaveFail)
    {
    }

    public void SaveAvatarImage(XmlDocument xmlSaveData, ReturnFunction onSaveSuccess, ReturnFunction onSaveFail)
    {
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
    }

    /// <summary>
    /// Gets the login url.
    /// </summary>
    /// <param name="onGetLoginURLSuccess">On get login URL success.</param>
    /// <param name="onGetLoginURLFail">On get login URL fail.</param>
    public void GetLoginURL(ReturnFunction onGetLoginURLSuccess, ReturnFunction onGetLoginURLFail)
    {
    }

    /// <summary>
    /// Gets the balance.
    /// </summary>
    /// <param name="onBalanceSuccess">On balance success.</param>
    /// <param name="onBalanceFail">On balance fail.</param>
    public void GetBalance(ReturnFunction onBalanceSuccess, ReturnFunction onBalanceFail)
    {
    }

    /// <summary>
    /// Withdraws currency.
    /// </summary>
    /// <param name="withdrawAmount">Set Currency value.</param>
    /// <param name="onWithdrawSuccess">On withdraw success.</param>
    /// <param name="onWithdrawFail">On withdraw fail.</param>
    public void WithdrawCurrency(int withdrawAmount, ReturnFunction onWithdrawSuccess, ReturnFunction onWithdrawFail)
    {
    }

    /// <summary>
    /// Deposits currency.
    /// </summary>
    /// <param name="depositAmount">Set Currency value.</param>
    /// <param name="onDepositSuccess">On deposit success.</param>
    /// <param name="onDepositFail">On deposit fail.</param>
    public void DepositCurrency(int depositAmount, ReturnFunction onDepositSuccess, ReturnFunction onDepositFail)
    {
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
