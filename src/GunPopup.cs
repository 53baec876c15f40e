/*
 * Awake stores this screen in the static instance field, so the most recently awakened one wins.
 */
using UnityEngine;

public class GunPopup : ScreenScript {

	public static GunPopup instance;

	void Awake() {
		instance = this;
	}
}
