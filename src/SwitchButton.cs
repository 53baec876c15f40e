/*
 * A settings switch: Start reads the current value for its type from MusicManager or the stored
 * tutorials flag and plays the ON or OFF trigger. Toggle flips the value, replays the trigger and
 * writes the value back to the same place.
 */
using UnityEngine;

public class SwitchButton : MonoBehaviour {

	public enum SwitchType {
		soundFXToggle,
		musicToggle,
		tutorialsToggle
	}
	public SwitchType type;
	public Animator anim;
	public bool isOn;
	int onHash = Animator.StringToHash("ON");
	int offHash = Animator.StringToHash("OFF");


	void Start() {
		switch (type) {
			case SwitchType.soundFXToggle:
				isOn = MusicManager.instance.fxOn;
				break;
			case SwitchType.musicToggle:
				isOn = MusicManager.instance.musicOn;
				break;
			case SwitchType.tutorialsToggle:
				// The key stores 1 when tutorials are off, so a missing key (0) reads as on.
				isOn = PlayerPrefs.GetInt("tutorialsOFF") == 0;
				break;
		}
		anim.SetTrigger(isOn ? onHash : offHash);
	}


	public void Toggle() {
		isOn = !isOn;
		anim.SetTrigger(isOn ? onHash : offHash);
		switch (type) {
			case SwitchType.soundFXToggle:
				MusicManager.instance.fxOn = isOn;
				break;
			case SwitchType.musicToggle:
				MusicManager.instance.musicOn = isOn;
				break;
			case SwitchType.tutorialsToggle:
				// Saved at once, because PlayerPrefs is not otherwise flushed here.
				PlayerPrefs.SetInt("tutorialsOFF", isOn ? 0 : 1);
				PlayerPrefs.Save();
				break;
		}
	}
}
