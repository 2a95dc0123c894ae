/*
 * Subscribes to the static ad events of AdmobAdAgent while enabled, and logs each event when debug
 * is set. Awake passes a static flag by reference and this GameObject to
 * AdmobAdAgent.RetainGameObject, then calls AdmobAd.Instance(). The banner and interstitial
 * handlers mirror each other. Only two interstitial handlers do more than log: after a failed load
 * and after presentation, each requests another interstitial with LoadInterstitialAd(true).
 * Handlers are added in OnEnable and removed in OnDisable, so the static events stop holding
 * delegates bound to this component once it is disabled.
 */
using UnityEngine;

public class AdmobAdListener : MonoBehaviour
{
    /// <summary>
    /// Gates only the Debug.Log calls. The interstitial reload requests run whatever its value.
    /// </summary>
    public bool debug = true;


    /// <summary>
    /// Static, so one value is shared by every AdmobAdListener and outlives any single instance. It
    /// is handed by reference, so RetainGameObject can read and change it.
    /// </summary>
    static bool _instanceFound = false;
    void Awake()
    {
        AdmobAdAgent.RetainGameObject(ref _instanceFound, this.gameObject);
		AdmobAd.Instance ();
    }


    /// <summary>
    /// Each += below must have a matching -= in OnDisable. Otherwise the static event keeps calling
    /// into this component after it is disabled.
    /// </summary>
    void OnEnable()
    {
        //register as a listener for AdObject events
        AdmobAdAgent.OnReceiveAd += OnReceiveAd;
        AdmobAdAgent.OnFailedToReceiveAd += OnFailedToReceiveAd;
        AdmobAdAgent.OnPresentScreen += OnPresentScreen;
        AdmobAdAgent.OnDismissScreen += OnDismissScreen;
        AdmobAdAgent.OnLeaveApplication += OnLeaveApplication;
        AdmobAdAgent.OnReceiveAdInterstitial += OnReceiveAdInterstitial;
        AdmobAdAgent.OnFailedToReceiveAdInterstitial += OnFailedToReceiveAdInterstitial;
        AdmobAdAgent.OnPresentScreenInterstitial += OnPresentScreenInterstitial;
        AdmobAdAgent.OnDismissScreenInterstitial += OnDismissScreenInterstitial;
        AdmobAdAgent.OnLeaveApplicationInterstitial += OnLeaveApplicationInterstitial;
        AdmobAdAgent.OnAdShown += OnAdShown;
        AdmobAdAgent.OnAdHidden += OnAdHidden;
    }

    void OnDisable()
    {
        //un-register
        AdmobAdAgent.OnReceiveAd -= OnReceiveAd;
        AdmobAdAgent.OnFailedToReceiveAd -= OnFailedToReceiveAd;
        AdmobAdAgent.OnPresentScreen -= OnPresentScreen;
        AdmobAdAgent.OnDismissScreen -= OnDismissScreen;
        AdmobAdAgent.OnLeaveApplication -= OnLeaveApplication;
        AdmobAdAgent.OnReceiveAdInterstitial -= OnReceiveAdInterstitial;
        AdmobAdAgent.OnFailedToReceiveAdInterstitial -= OnFailedToReceiveAdInterstitial;
        AdmobAdAgent.OnPresentScreenInterstitial -= OnPresentScreenInterstitial;
        AdmobAdAgent.OnDismissScreenInterstitial -= OnDismissScreenInterstitial;
        AdmobAdAgent.OnLeaveApplicationInterstitial -= OnLeaveApplicationInterstitial;
        AdmobAdAgent.OnAdShown -= OnAdShown;
        AdmobAdAgent.OnAdHidden -= OnAdHidden;

    }

    void OnReceiveAd()
    {
        //wow, an AdmobAd object fired! we better listen up...
        if (debug)
        {
            Debug.Log(GetType().ToString() + " - OnReceiveAd() Fired.");
        }

    }

    /// <summary>
    /// err is joined into the message with +. A null value adds nothing to the text instead of
    /// throwing.
    /// </summary>
    void OnFailedToReceiveAd(string err)
    {
        //Awww, AdmobAd was feeling shy today
        if (debug)
        {
            Debug.Log(GetType().ToString() + " - OnFailedToReceiveAd() Fired. Error: " + err);
        }
    }

    void OnPresentScreen()
    {
        //Huzzah, AdmobAd has opened a screen on top of our app
        if (debug)
        {
            Debug.Log(GetType().ToString() + " - OnPresentScreen() Fired.");
        }
    }

    void OnDismissScreen()
    {
        //Welcome back Unity. Our AdmobAd screen is gone.
        if (debug)
        {
            Debug.Log(GetType().ToString() + " - OnDismissScreen() Fired.");
        }
    }

    void OnLeaveApplication()
    {
        //while this doesn't date back to the 80s, it will tell us if the user clicked
        //on an AdmobAd ad and caused the app to become inactive - AKA app left.
        if (debug)
        {
            Debug.Log(GetType().ToString() + " - OnLeaveApplication() Fired.");
        }
    }

    void OnReceiveAdInterstitial()
    {
        if (debug)
        {
            Debug.Log(GetType().ToString() + " - OnReceiveAdInterstitial() Fired.");
        }
    }

    void OnFailedToReceiveAdInterstitial(string err)
    {
        if (debug)
        {
            Debug.Log(GetType().ToString() + " - OnFailedToReceiveAdInterstitial() Fired. Error: " + err);
        }
		// Runs on every failure event, so repeated failures issue repeated load requests with no
		// delay between them.
		AdmobAd.Instance ().LoadInterstitialAd (true);
    }

    void OnPresentScreenInterstitial()
    {
        if (debug)
        {
            Debug.Log(GetType().ToString() + " - OnPresentScreenInterstitial() Fired.");
        }
		// The next interstitial is requested when the current one is presented, not when it is
		// dismissed. OnDismissScreenInterstitial only logs.
		AdmobAd.Instance ().LoadInterstitialAd (true);
    }

    void OnDismissScreenInterstitial()
    {
        if (debug)
        {
            Debug.Log(GetType().ToString() + " - OnDismissScreenInterstitial() Fired.");
        }
    }

    void OnLeaveApplicationInterstitial()
    {
        if (debug)
        {
            Debug.Log(GetType().ToString() + " - OnLeaveApplicationInterstitial() Fired.");
        }
    }

    void OnAdShown()
    {
        if (debug)
        {
            Debug.Log(GetType().ToString() + " - OnAdShown() Fired.");
        }
    }

    void OnAdHidden()
    {
        if (debug)
        {
            Debug.Log(GetType().ToString() + " - OnAdHidden() Fired.");
        }
    }

}
