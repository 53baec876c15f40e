/*
 * End-of-night pay screen. Show reads StatsManager and computes payment as earnings plus nights
 * times 100. It updates the best nights, best earnings and lifetime totals, submits them to
 * LoginController, checks achievement thresholds and resets earnings. Once StartCount sets count,
 * Update eases the displayed balance from oldTotalScore to newTotalScore over two seconds. It
 * plays a count sound, round-robin across countSources, whenever the whole-number value changes.
 */
using UnityEngine;
using UnityEngine.UI;

public class PayCheckScreen : ScreenScript {
	
	public static PayCheckScreen instance;
	
	int nightbonus = 100;
	
	public Text gameScoreText;
	public Text nightBonusText;
	public Text paymentText;
	public Text balanceText;
	
	int oldTotalScore, newTotalScore, oldGameScore, lastFrameScore;
	float gameScore, totalScore, elapsedTime, duration;
	bool count;
	
	public SpriteRenderer hiscore, record;
	
	public AudioSource audioSource;
	public AudioSource payCheckSource;
	public AudioSource[] countSources;
	int countChannel;
	
	public Animator anim;
	
	void Awake () {
		instance = this;
		anim.Play("InitState");
	}
	
	public override void Show () {
		
		base.Show ();
		oldTotalScore = StatsManager.instance.balance;
		totalScore = oldTotalScore;
		lastFrameScore = Mathf.FloorToInt(totalScore);
		
		gameScoreText.text = StatsManager.instance.earnings.ToString();
		
		nightBonusText.text = StatsManager.instance.nights.ToString() + " * " + nightbonus;
		
		paymentText.text = "Ä" + (StatsManager.instance.earnings + StatsManager.instance.nights * nightbonus).ToString("#,##0");
		
		hiscore.enabled = false;
		record.enabled = false;
		// The record badge appears after 1.5 s only when a previous best above zero is beaten, so
		// a first-ever best is stored silently.
		if (StatsManager.instance.nights > StatsManager.instance.bestNights)
		{ 
			if (StatsManager.instance.bestNights > 0) {
				Invoke("ShowRecord",1.5f);
			}
			
			StatsManager.instance.bestNights = StatsManager.instance.nights;
		}
		
		// Same rule for earnings, with the hiscore badge after 2 s.
		if (StatsManager.instance.earnings + StatsManager.instance.nights * nightbonus > StatsManager.instance.bestEarnings)
		{
			if (StatsManager.instance.bestEarnings > 0) {
				Invoke("ShowHiscore",2f);
			}
			
			StatsManager.instance.bestEarnings = StatsManager.instance.earnings + StatsManager.instance.nights * nightbonus;
		}
		
		StatsManager.instance.lifeTimeEarnings += StatsManager.instance.earnings + StatsManager.instance.nights * nightbonus;
		
		LoginController.instance.SubmitStreak (StatsManager.instance.bestStreak);
		LoginController.instance.SubmitScore (StatsManager.instance.bestEarnings);
		LoginController.instance.SubmitNights (StatsManager.instance.bestNights);
		LoginController.instance.SubmitTotalEarnings (StatsManager.instance.lifeTimeEarnings);
		newTotalScore = StatsManager.instance.balance;
		
		// Must come after every payment sum above, since they all read earnings.
		StatsManager.instance.earnings = 0;
		

		duration = 2;
		elapsedTime = 0;
		anim.Play("ShowPayCheck");
		
		payCheckSource.Play();
		
		if (StatsManager.instance.kills >= 100000) {
			LoginController.instance.EmployeeOfTheMonth ();
		}

		if (StatsManager.instance.shot >= 10000) {
			LoginController.instance.TriggerHappy ();
		}
		
		if (StatsManager.instance.bestStreak >= 10) {
			LoginController.instance.ColorPicker ();
		}
		
		if (StatsManager.instance._bestNights >= 7) {
			LoginController.instance.Workaholic ();
		}
		
	}
	
	void Update () {
	
		if (!isShowing) return;
		
		
		if (count) {
			elapsedTime += Time.deltaTime;
			totalScore = RSLerp.EaseInOut(oldTotalScore, newTotalScore, elapsedTime, duration);
			
			if (elapsedTime >= duration){
				// Snaps to the exact target so the final value is not left short of it.
				totalScore = newTotalScore;
				count = false;
			}
		}
		
		// One sound per change of the whole-number value. A source that is still playing is not
		// restarted.
		if (lastFrameScore != Mathf.FloorToInt(totalScore)){
				
			countChannel++;
			// Resets the pitch that ShowScore lowers to 0.8.
			countSources[countChannel%countSources.Length].pitch = 1;
			if (!countSources[countChannel%countSources.Length].isPlaying){
				countSources[countChannel%countSources.Length].Play();
			}
		}
		
		lastFrameScore = Mathf.FloorToInt(totalScore);
		
		// Thousands separators and no decimals, for example 12345 becomes 12,345.
		balanceText.text = "Ä" + lastFrameScore.ToString("#,##0");
		
	}
	
	public void ShowScore () {
		countChannel++;
		countSources[countChannel%countSources.Length].pitch = 0.8f;
		countSources[countChannel%countSources.Length].Play();
	}
	
	public void StartCount () {
		count = true;
	}
	
	void ShowHiscore () {
		hiscore.enabled = true;
		audioSource.Play();
	}
	
	void ShowRecord () {
		record.enabled = true;
		audioSource.Play();
	}
	
	public override void Hide () {
		base.Hide ();
		
		// Returns the animator to its start state so the next Show plays from the beginning.
		anim.Play("InitState");
		
	}
	
}
