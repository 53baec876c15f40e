using UnityEngine;

public class GameOverScreen : ScreenScript {

	public static GameOverScreen instance;

	void Awake() {
		instance = this;
	}

	/// <summary>
	/// The game-over screen carries the run's paycheck.
	/// </summary>
	public override void Show() {
		base.Show();
		PayCheckScreen.instance.Show();
	}

	/// <summary>
	/// A video watched while this screen shows retries the night.
	/// </summary>
	public void ShowVideoFinished() {
		if (!isShowing)
			return;
		Hide();
		MainScript.instance.RetryTapped();
	}
}
