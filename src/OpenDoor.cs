/*
 * WallScript subclass that publishes the most recently awakened instance through a static field.
 */
using UnityEngine;

public class OpenDoor : WallScript {

	public static OpenDoor instance;

	void Awake () {
		instance = this;
	}
}
