/*
 * Animates a rack sliding along local x with a linear one-second tween. Reset and Init bring it in
 * from 500 to the left, while Move sends it back out. Both calls share startTime, startPos and
 * endPos, so whichever runs last sets the path.
 */
using UnityEngine;
using UnityEngine.UI;

public class Rack : MonoBehaviour
{
	bool move;
	bool init;

	float duration = 1;
	float startTime;

	Vector3 startPos;
	Vector3 endPos;

	public int sortingOrder;

	public Image shirtImage;
	public SpriteRenderer shirtSprite;

	Animator anim;

	// Use this for initialization
	void Awake ()
	{
		anim = GetComponent<Animator> ();
	}

	public void Move ()
	{
		move = true;

		startPos = new Vector3 (0, 0, 0);
		// Vector2 converts implicitly to Vector3 with z set to 0.
		endPos = Vector2.left * 500;

		startTime = Time.time;

		anim.Play ("IdleState");
	}

	/// <summary>
	/// Also empties the shirt fill and makes the sprite fully transparent for the next reveal.
	/// </summary>
	public void Reset ()
	{
		init = true;

		startPos = Vector2.left * 500;
		endPos = new Vector3 (0, 0, 0);

		startTime = Time.time;

		anim.Play ("IdleState");

		Color white = Color.white;
		white.a = 0;
		shirtImage.fillAmount = 0;
		shirtSprite.color = white;
	}

	/// <summary>
	/// Snaps to the origin first, so the rack jumps there before Reset's slide restarts from the
	/// left.
	/// </summary>
	public void Init()
	{
		transform.localPosition = new Vector3 (0, 0, 0);

		Reset ();
	}

	public void Blink()
	{
		anim.Play ("BlinkState");
	}

	// Update is called once per frame
	void Update ()
	{	
		if (init) {
			shirtImage.canvas.enabled = false;

			float t = Time.time - startTime;

			// Clamping makes the last frame land exactly on endPos and clears the flag.
			if (t > duration) {
				init = false;
				t = duration;
			}

			float ratio = t / duration;

			// Linear interpolation, so at t=0.25 s a Reset rack sits at (-375,0,0).
			transform.localPosition = startPos * (1 - ratio) + endPos * ratio;
			shirtImage.canvas.enabled = true;
		}

		if (move) {
			shirtImage.canvas.enabled = false;

			float t = Time.time - startTime;

			if (t > duration) {
				move = false;
				t = duration;
			}

			float ratio = t / duration;

			transform.localPosition = startPos * (1 - ratio) + endPos * ratio;
			shirtImage.canvas.enabled = true;
		}
	}
}
