/*
 * Runs the shop screen's animated balance counter, its purchases and its Escape handling. Buy,
 * BuyIAP and ShowVideoFinished follow the same order: they take the old balance from StatsManager,
 * change one of its stored totals, read the new balance, and start a tween. Update eases
 * totalScore between the two values, shows its floored value as a thousands-grouped label, and
 * plays a tick sound each frame the whole number changes. The remove-ads and shop-link actions log
 * analytics events labelled by whichever screen is showing.
 */
using Prime31;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

public class ShopScreen : ScreenScript {
    #region ScreenScript
    
    public static ShopScreen instance;
    
    #endregion
	public Text totalScoreText;
	public Text videoText;
	/// <summary>
	/// Coins credited by a finished rewarded video. The same value is written into the video
	/// button's label in Awake.
	/// </summary>
	public int videoReward=500;
    /// <summary>
    /// A rotating set of sources for the counting tick, so overlapping ticks can play on different
    /// sources.
    /// </summary>
    public AudioSource[] countSources;
    private int countChannel;
    
    /// <summary>
    /// The start and end of the current counter tween. totalScore holds the eased value in between.
    /// </summary>
    private int oldTotalScore;
    private int newTotalScore;
    /// <summary>
    /// The floored value shown last frame. A tick sound plays whenever it differs from this frame's
    /// value.
    /// </summary>
    private int lastFrameScore;
    private float totalScore;
    
    private float elapsedTime;
    private float duration;
    /// <summary>
    /// Set by each purchase or reward method to start the tween, and cleared by Update once
    /// duration has passed.
    /// </summary>
    private bool count;
    void Awake()
    {
        instance = this;
        videoText.text = string.Format("GET Ä{0} FOR FREE!", videoReward);
    }
    /// <summary>
    /// Starts the display at the current balance with no tween, so reopening the screen shows no
    /// count-up.
    /// </summary>
    public override void Show ()
    {
        base.Show ();
        totalScore = StatsManager.instance.balance;
        lastFrameScore = Mathf.FloorToInt(totalScore);
    }
    /// <summary>
    /// Counts from the last oldTotalScore to the current balance over 1 s. It does not take a new
    /// starting value.
    /// </summary>
    public void Reset()
    {
        newTotalScore = StatsManager.instance.balance;
        
        elapsedTime = 0;
        duration = 1;
        count = true;
    }
	
	/// <summary>
	/// Raising lifeTimeSpent by price lowers balance by price, because balance subtracts spent from
	/// the summed totals. For example, balance 1000 and price 300 count down from 1000 to 700 over
	/// 1 s.
	/// </summary>
	public void Buy(int price)
	{
        oldTotalScore = StatsManager.instance.balance;
        totalScore = oldTotalScore;
		StatsManager.instance.lifeTimeSpent += price;
		newTotalScore = StatsManager.instance.balance;
			
		elapsedTime = 0;
        duration = 1;
        count = true;
        // On the first purchase ever, the stored flag is set and the gun popup opens 1 s later
        // through Invoke by method name.
        if(PlayerPrefs.GetInt("hasSeenGunTutorial")!=1)
        {
            PlayerPrefs.SetInt("hasSeenGunTutorial",1);
            Invoke("ShowGunPopup",1f);
        }
	}
	void ShowGunPopup()
    {
        GunPopup.instance.Show();
    }

	public void BuyIAP(int coins)
	{
		// Coins are credited only while the shop is showing. Otherwise the call returns and
		// nothing is added.
		if (!isShowing) return;
		
        oldTotalScore = StatsManager.instance.balance;
        totalScore = oldTotalScore;
		StatsManager.instance.lifeTimeBought += coins;
		newTotalScore = StatsManager.instance.balance;
			
		elapsedTime = 0;
        duration = 2;
        count = true;
	}
    #region MonoBehaviour
    
    void Update() 
    {
        if (!isShowing) return;
    
        // Escape closes the topmost layer first: the coins popup, then the gun popup, and only
        // then the shop itself.
        if(Input.GetKeyUp(KeyCode.Escape)) 
        {
            //escape!
            if(CoinsPopup.instance.isShowing)
            {
                CoinsPopup.instance.Hide();
            }
            else if(GunPopup.instance.isShowing)
            {
                GunPopup.instance.Hide();
            }
            else
            {
                Hide();
                StartScreen.instance.Show();
            }
        }
        // elapsedTime can exceed duration on the last frame, so totalScore is snapped to the exact
        // target when counting ends.
        if(count)
        {
            elapsedTime += Time.deltaTime;
            totalScore = RSLerp.EaseInOut(oldTotalScore,newTotalScore,elapsedTime,duration);
            if(elapsedTime >= duration)
            {
                totalScore = newTotalScore;
                count = false;
            }
        }
        if(lastFrameScore != Mathf.FloorToInt(totalScore))
        {
            // The channel cycles through the sources by modulo. With 3 sources the channel values
            // 1, 2, 3, 4 pick sources 1, 2, 0, 1. A source that is still playing is not restarted.
            countChannel++;
            countSources[countChannel%countSources.Length].pitch=1f;
            if(!countSources[countChannel%countSources.Length].isPlaying)
            {
                countSources[countChannel%countSources.Length].Play();
            }
        }
        lastFrameScore = Mathf.FloorToInt(totalScore);
        totalScoreText.text = "Ä"+lastFrameScore.ToString("#,##0");
        
    }
	#endregion
	public void RemoveAds()
	{
        Dictionary<string,string> evt = new Dictionary<string, string>();
        evt.Add("product_id", "se.bridetia.zombietshirtstore.removeads");
        // Chooses the analytics label from the visible screen. If neither this nor settings is
        // showing, no event is logged, but the purchase is still requested.
        if (instance.isShowing)
        {
            FlurryAnalytics.logEvent("Purchased Remove Ads at ShopScreen",evt);
        }
        else if (SettingsScreen.instance.isShowing)
        {
            FlurryAnalytics.logEvent("Purchased Remove Ads in Settings",evt);
        }			
        IAPController.instance.PurchaseProduct("se.bridetia.zombietshirtstore.removeads");
	}
	public void GoTShirtShop()
    {
        if (instance.isShowing)
        {
	        FlurryAnalytics.logEvent("Opened T-short Shop from ShopScreen");
        }
        else if (SettingsScreen.instance.isShowing)
        {
	        FlurryAnalytics.logEvent("Opened T-short Shop from Settings");
        }
        Application.OpenURL("http://www.tshirt-shop.example/shop/");
    }

	public void ShowVideo()
	{
		// Only starts the ad. The reward is given when ShowVideoFinished is called.
		CoinsPopup.instance.ShowUnityAd();
	}

	/// <summary>
	/// Closes the coins popup and credits videoReward through the rewarded total, counting up over
	/// 2 s.
	/// </summary>
	public void ShowVideoFinished()
	{
        CoinsPopup.instance.Hide();
        oldTotalScore = StatsManager.instance.balance;
        totalScore = oldTotalScore;
		StatsManager.instance.rewarded += videoReward;
		newTotalScore = StatsManager.instance.balance;
			
		elapsedTime = 0;
        duration = 2;
        count = true;
	}

}
