/*
 * Decides whether an interstitial ad may be shown, based on elapsed time and a per-session count.
 * Start stores the timing and cap settings in PlayerPrefs, requests the first ad and sets the
 * earliest show time. Each TriggerAdPlacement call either shows an ad and raises OnShowAd, or
 * raises OnContinue straight away. When a shown ad is dismissed, OnContinue fires and a fresh ad
 * is requested, so callers can resume on OnContinue in both cases.
 */
using UnityEngine;
using System;
using Prime31;

public class AdsManager : MonoBehaviour {
    public delegate void AdsDelegate();
    public static AdsManager instance;
    public static event AdsDelegate OnShowAd;
    public static event AdsDelegate OnContinue;
    const string SECONDS_TO_FIRST_AD = "secondsToFirstAd";
    const string SECONDS_BETWEEN_ADS = "secondsBetweenAds";
    const string CAP = "adCap";

    int adsShown = 0;
    DateTime nextAd;

    void Awake() {
        instance = this;
    }

    void OnEnable() {
        // This subscription is paired with the removal in OnDisable, so a disabled manager stops
        // reacting to dismissals.
        AdMobAndroidManager.interstitialDismissingScreenEvent += OnInterstitialDismissed;
    }

    void OnDisable() {
        AdMobAndroidManager.interstitialDismissingScreenEvent -= OnInterstitialDismissed;
    }

    void Start() {
        PlayerPrefs.SetInt(SECONDS_TO_FIRST_AD, 10);
        PlayerPrefs.SetInt(SECONDS_BETWEEN_ADS, 60);
        PlayerPrefs.SetInt(CAP, 5);        
        PlayerPrefs.Save();
        RequestInterstitial();
        // With the 10 just stored, the first ad can appear no sooner than 10 seconds after Start.
        nextAd = DateTime.Now.AddSeconds(PlayerPrefs.GetInt(SECONDS_TO_FIRST_AD));

    }

    void RequestInterstitial()
    {
        AdMob.requestInterstital("YOUR_ANDROID_INTERSTITIAL_AD_UNIT_ID", "YOUR_IOS_INTERSTITIAL_AD_UNIT_ID");
    }

    public void TriggerAdPlacement() {
        // All four conditions must hold, otherwise the caller is released at once through
        // OnContinue; with a cap of 5, the sixth and later placements continue without an ad.
        if (DateTime.Now > nextAd && adsShown < PlayerPrefs.GetInt(CAP) && AdMob.isInterstitalReady() && !Application.isEditor) {
            nextAd = DateTime.Now.AddSeconds(PlayerPrefs.GetInt(SECONDS_BETWEEN_ADS));
            adsShown++;
            if (OnShowAd != null) OnShowAd();
            AdMob.displayInterstital();
            FlurryAnalytics.logEvent("ShowAd");
        } else {
            if (OnContinue != null) OnContinue();
        }
    }

	void OnInterstitialDismissed()
	{

        if (OnContinue != null) OnContinue();
		// request a new ad since the last one was destroyed
		RequestInterstitial();
	}
}
