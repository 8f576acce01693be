/*
 * Starts a Beluga login and waits for its outcome. LoginBeluga clears any stored UID and asks the
 * login manager to log in through Beluga. It then invokes a delegate that starts a coroutine on
 * Main. The coroutine polls BelugaAndroid every 0.1 s until the state leaves "NO". It then reports
 * a failure to the process manager or, on "SUCCESS" with a non-empty UID, stores the UID and
 * requests the hashed account id.
 */
using UnityEngine;
using System.Collections;

public class BelugaFunctions
{
    static BelugaFunctions()
    {
        // Runs once, before the class is first used, so the platform layer's init and login
        // callbacks point at BelugaAndroid.
        Mars.BelugaPlatform.CB_init = BelugaAndroid.init;
        Mars.BelugaPlatform.CB_login = BelugaAndroid.openLoginPanel;
    }

    private static BelugaFunctions _instance;
    public static BelugaFunctions Instance
    {
        get
        {
            if (_instance == null)
            {
                _instance = new BelugaFunctions();
            }
            return _instance;
        }
    }

    public delegate void DelBelugaLogin();
    public DelBelugaLogin BelugaLoginDelegate;
    public bool flagBelugaLogining;

    public void LoginBeluga()
    {
        UnityEngine.Debug.Log("[Beluga] Login by Beluga");

        //Solve old uID binding problem
        BelugaAndroid.clearUID();
        Beluga.instance.uID = null;

        Mars.LoginManager.LoginBySNS(Mars.PlatformDefinition.Beluga, true);
        // Resetting the delegate first means it holds only delegateLoginBeluga, so one call starts
        // one polling coroutine.
        if (BelugaLoginDelegate != null)
        {
            BelugaLoginDelegate = null;
        }

        BelugaLoginDelegate += delegateLoginBeluga;
        BelugaLoginDelegate();

        UnityEngine.Debug.Log("[Beluga] Login done send request");
    }

    void delegateLoginBeluga()
    {
        UnityEngine.Debug.Log("[Beluga] delegateLoginBeluga Entered");
        
        Main.Instance.StartCoroutine(this.checkLoginBeluga());
    }

    IEnumerator checkLoginBeluga()
    {
        while (BelugaAndroid.getState() == "NO")
        {
            UnityEngine.Debug.Log("[Beluga] waitting LoginBeluga getUID...");
            yield return new WaitForSeconds(0.1f);
        }

        // Any other final state, or SUCCESS with an empty UID, ends the coroutine without
        // reporting anything.
        if (BelugaAndroid.getState() == "loginCancelorFail")
        {
            UnityEngine.Debug.Log("[Beluga] loginCancelorFail");
            EldaTor.MainBaseBehaviour.procMgr.onBelugaLoginFail();
        }
        else if (BelugaAndroid.getState() == "SUCCESS" && BelugaAndroid.getUID() != string.Empty)
        {
            Beluga.instance.uID = BelugaAndroid.getUID();

            Mars.LoginManager.RequestHashedAccountIdBySns(Mars.PlatformDefinition.Beluga, BelugaAndroid.getUID());
            UnityEngine.Debug.Log("[Beluga] session sendedUID = " + Beluga.instance.uID);
        }

        BelugaLoginDelegate = null;

        yield break;
    }
}
