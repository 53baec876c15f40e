/*
 * Runs a two-page tutorial. Show opens the pick page. Each Next swaps to the other page and
 * animator, but only while a gun is equipped. Close hides both pages and tells the main script to
 * start the game.
 */
using UnityEngine;

public class TutorialScreen : ScreenScript {

	public static TutorialScreen instance;

	public GameObject pickTut, shootTut;
	public Animator pickAnim, shootAnim;

	int animIndex;

	void Awake() {
		instance = this;
	}

	public override void Show() {
		base.Show();

		animIndex = 1;

		pickAnim.Play("TutorialState");
		shootAnim.Play("HideState");

		pickTut.SetActive(true);
		shootTut.SetActive(false);
	}

	public void Next() {
		if (!isShowing) {
			return;
		}


		if (WeaponsManager.instance.eqiuppedGun > 0) {

			// At index 1, shootAnim plays TutorialState and the shoot page shows, while the pick
			// page hides; index 2 swaps back.
			Animator oldAnim = animIndex % 2 == 0 ? pickAnim : shootAnim;
			Animator newAnim = animIndex % 2 == 1 ? pickAnim : shootAnim;
			pickTut.SetActive(animIndex % 2 == 0);
			shootTut.SetActive(animIndex % 2 == 1);
			oldAnim.Play("TutorialState");
			newAnim.Play("HideState");
			animIndex++;
		}
	}

	public void Close() {
		pickAnim.Play("HideState");
		shootAnim.Play("HideState");
		Hide();
		MainScript.instance.StartGameAfterTutorial();
	}
}
