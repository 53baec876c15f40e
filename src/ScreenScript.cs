/*
 * Base screen that shows or hides its child object and records the state in isShowing.
 */
using UnityEngine;

public class ScreenScript : MonoBehaviour
{
	public GameObject child;
	public bool isShowing;

	public virtual void Show()
	{
		child.SetActive (true);
		isShowing = true;
	}

	public virtual void Hide()
	{
		child.SetActive (false);	
		isShowing = false;
	}
}
