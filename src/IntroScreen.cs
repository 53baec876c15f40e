using UnityEngine;

public class IntroScreen : ScreenScript {

	public static IntroScreen instance;

	void Awake() {
		instance = this;
	}

	/// <summary>
	/// The intro's button goes on to the tutorial or the night.
	/// </summary>
	public void Close() {
		Hide();
		MainScript.instance.StartGameAfterIntro();
	}
}
