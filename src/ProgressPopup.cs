/*
 * Keeps the last ProgressPopup to run Awake in a static field.
 */
using UnityEngine;

public class ProgressPopup : ScreenScript
{
	public static ProgressPopup instance;

	void Awake()
	{
		instance = this;
	}
}
