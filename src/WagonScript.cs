/*
 * Drifts a sprite toward a horizontal target over several seconds with eased motion, after setting
 * its draw order from its height.
 */
using UnityEngine;

public class WagonScript : MonoBehaviour {
	public Vector2 currentPos;
	public Vector2 targetPos;

	private float elapsedTime;
	private float duration;
	private bool isMoving;

	SpriteRenderer spRenderer;

	void Start (){
		spRenderer = GetComponent<SpriteRenderer> ();

		// Set once: higher y gives a lower order, e.g. y=110 gives 20000-300=19700.
		spRenderer.sortingOrder = 20000 - 30 * Mathf.FloorToInt (transform.localPosition.y - 100.0f);

		currentPos = transform.localPosition;
		targetPos = currentPos;
	}

	public void Move (float posX){
		// The integer Range yields -5 to 4, so the offset is -15 to 12.
		targetPos.x = posX + Random.Range(-5, 5) * 3;
		elapsedTime = 0.0f;
		duration = 5 + Random.value * 2;
		isMoving = true;

		currentPos = transform.localPosition;
	}

	void Update (){
		if (isMoving) {
			// Clamping to duration makes the exact equality check below reachable.
			elapsedTime = Mathf.Min (duration, elapsedTime + Time.deltaTime);

			currentPos = RSLerp.EaseInOutSine(currentPos, targetPos, elapsedTime, duration);

			if (elapsedTime == duration) {
				isMoving = false;
			}

			transform.localPosition = currentPos;
		}
	}
}
