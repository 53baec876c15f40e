/*
 * Shown when a night ends: displays the completed night count and triggers an ad placement unless
 * ads were removed.
 */
using UnityEngine;
using UnityEngine.UI;

public class WaveOverScreen : ScreenScript {

	public static WaveOverScreen instance;

	public Text text;

	void Awake() {
		instance = this;
	}


	public override void Show() {
		base.Show();

		text.text = string.Format("night shift {0} completed!", StatsManager.instance.nights);

		// Show Ad here
		if (!StatsManager.instance.removedAds) {
			AdsManager.instance.TriggerAdPlacement();
		}
	}

}
