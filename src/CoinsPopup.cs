using UnityEngine;
using UnityEngine.Advertisements;

public class CoinsPopup : ScreenScript {
    public static CoinsPopup instance;
    public GameObject videoButton;
    

    void Awake() {
        instance = this;
        string gameId = string.Empty;
        #if UNITY_ANDROID
        gameId = "YOUR_ANDROID_GAME_ID";
        #elif UNITY_IOS
        // iOS specific code
        gameId = "YOUR_IOS_GAME_ID";
        #endif
        if ( Advertisement.isSupported) { // If the platform is supported
            Advertisement.Initialize(gameId, false); // We initialize the ad services
        } else {
            Debug.Log("Platform not supported");
        }
    }

    void OnEnable() {
    }

    public void ShowUnityAd() {
        if (Advertisement.IsReady("rewardedVideoZone")) {
            Advertisement.Show("rewardedVideoZone", new ShowOptions {
                resultCallback = result => {
                    HandleShowResult(result);
                }
            });
        }        
    }


    void HandleShowResult(ShowResult result) {
        switch (result) {
            case ShowResult.Finished:
            Debug.Log("The ad was successfully shown.");
            ShopScreen.instance.ShowVideoFinished();
            GameOverScreen.instance.ShowVideoFinished();
            break;
            case ShowResult.Skipped:
            Debug.Log("The ad was skipped before reaching the end.");
            break;
            case ShowResult.Failed:
            Debug.LogError("The ad failed to be shown.");
            break;
        }
    }
}
