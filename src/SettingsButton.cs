/*
 * Handles a settings button press, acting according to the type set in the inspector.
 */
using UnityEngine;

public class SettingsButton : MonoBehaviour
{
	public enum SettingsType
	{
		facebookPage,
		restoreButton
	}

	public SettingsType type;

	// Use this for initialization
	void Start ()
	{
		
	}
	
	public void Clicked()
	{
		switch (type) {
		case SettingsType.facebookPage:
			// Opens a fixed web page in the system browser.
			Application.OpenURL("https://www.facebook.com/examplegamepage");

			break;

		case SettingsType.restoreButton:
			break;
		}   
	}
}
