/*
 * Forwards a Next call to the shared TutorialScreen instance.
 */
using UnityEngine;

public class TutorialScript : MonoBehaviour {
	public void Next (){
		TutorialScreen.instance.Next ();
	}
}
