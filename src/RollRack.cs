/*
 * Rolls a cart across the screen and knocks over zombies it touches. Init places it 500 units off
 * one side, and Update moves it 400 units per second until it passes 600 on the far side. Trigger
 * hits make the zombie fall toward the travel direction.
 */
using UnityEngine;

public class RollRack : MonoBehaviour
{
	public static RollRack instance;

	public SpriteRenderer spriteRenderer;

	public AudioSource audioSource;
	public AudioSource bowlingSource;
	public AudioSource cartSource;

	bool firstHit;
	bool isMoving;
	float speed = 400f;

	Vector3 currentPos;
	Vector3 move;

	int row;

	bool isRight;

	// Use this for initialization
	void Awake ()
	{
		instance = this;	
	}

	public void Init(bool isRight, float y)
	{
		this.isRight = isRight;

		if (isRight) {
			move = Vector3.right * speed;
			// The ten-unit lift lines the cart up with the ground row.
			currentPos = new Vector3 (-500, y + 10, 0);
		} else {
			move = Vector3.left * speed;
			currentPos = new Vector3 (500, y + 10, 0);
		}

		// Lower rows draw in front, so y=100 gives order 17000 and y=200 gives 14000.
		spriteRenderer.sortingOrder = 20000 - 30 * Mathf.FloorToInt (currentPos.y);

		transform.localPosition = currentPos;

		// Re-arms the bowling sound for each new run.
		firstHit = true;
		isMoving = true;

		cartSource.Play ();
	}
	
	// Update is called once per frame
	void Update ()
	{
		if (isMoving) {
			currentPos += move * Time.deltaTime;

			transform.localPosition = currentPos;

			if(isRight)
			{
				if(currentPos.x > 600)
				{
					isMoving = false;	
				}
			}else
			{
				if(currentPos.x < -600)
				{
					isMoving = false;	
				}
			}
		}
	}

	void OnTriggerEnter2D(Collider2D other)
	{
		Zombie zombie = other.transform.GetComponent<Zombie> ();

		if (zombie != null) {
			if (zombie.state == Zombie.State.dead || zombie.state == Zombie.State.jumping) {
				return;
			}

			// Zombies that are still fading in cannot be hit yet.
			if (zombie.fadeInAlpha < 1) {
				return;
			}

			// Compares rows after shifting the zombie up 40, so a zombie at y=50 (90) and a cart
			// at y=110 differ by 20 and the hit counts.
			if (Mathf.Abs (zombie.currentPos.y + 40 - currentPos.y) > 100) {
				return;
			}

			audioSource.Play ();

			if (firstHit) {
				bowlingSource.Play ();
			}
			firstHit = false;

			zombie.Fall (isRight);

		}
	}
}
