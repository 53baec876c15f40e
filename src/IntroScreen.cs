using UnityEngine;

public class IntroScreen : ScreenScript {

	public static IntroScreen instance;

	void Awake() {
		instance = this;
	}

	/// <summary>
	/// The doors open while the intro shows.
	/// </summary>
	public override void Show() {
		base.Show();
		MainScript.instance.OpenDoor();
	}

	/// <summary>
	/// The intro's button closes the doors and goes on to the tutorial or the night.
	/// </summary>
	public void Close() {
		Hide();
		MainScript.instance.CloseDoor();
		MainScript.instance.StartGameAfterIntro();
	}
}
