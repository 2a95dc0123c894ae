// Stand-in for the AdMob ad plug-in (a plain one: no ad service here). Nothing is fetched and no
// event comes on its own: loading an interstitial reports it received, showing one presents a
// blank interstitial and dismisses it at once.
using System;
using UnityEngine;

/// <summary>
/// The one ad object.
/// </summary>
public class AdmobAd
{
    private static AdmobAd instance;

    public static AdmobAd Instance() => instance ?? (instance = new AdmobAd());

    public void LoadInterstitialAd(bool isTesting) => AdmobAdAgent.OnReceiveAdInterstitial?.Invoke();

    public void ShowInterstitialAd()
    {
        AdmobAdAgent.OnPresentScreenInterstitial?.Invoke();
        AdmobAdAgent.OnDismissScreenInterstitial?.Invoke();
    }
}

/// <summary>
/// The plug-in's events, and the keeper of the listener's object.
/// </summary>
public static class AdmobAdAgent
{
    public static Action OnReceiveAd;
    public static Action<string> OnFailedToReceiveAd;
    public static Action OnPresentScreen;
    public static Action OnDismissScreen;
    public static Action OnLeaveApplication;
    public static Action OnReceiveAdInterstitial;
    public static Action<string> OnFailedToReceiveAdInterstitial;
    public static Action OnPresentScreenInterstitial;
    public static Action OnDismissScreenInterstitial;
    public static Action OnLeaveApplicationInterstitial;
    public static Action OnAdShown;
    public static Action OnAdHidden;

    /// <summary>
    /// Keeps the first object through scene loads and destroys later copies.
    /// </summary>
    public static void RetainGameObject(ref bool found, GameObject gameObject)
    {
        if (found)
        {
            UnityEngine.Object.Destroy(gameObject);
            return;
        }
        found = true;
        UnityEngine.Object.DontDestroyOnLoad(gameObject);
    }
}
