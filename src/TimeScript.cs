/*
 * Drives a day-night cycle from one angle in degrees, which Awake sets to 270. Each frame the
 * angle rotates the sky pivot, the sun and moon snap onto their targets, the stars fade with the
 * angle's sine and the sky is tinted from a gradient. StartDusk, StartDawn and StartDay ease the
 * angle toward 360, 180 or 270 over a given duration.
 */
using UnityEngine;

[ExecuteInEditMode]
public class TimeScript : MonoBehaviour {
	public static TimeScript instance;

	public Transform rotationObject;

	public Transform moon;
	public Transform moonTarget;
	public Transform sun;
	public Transform sunTarget;
	public SpriteRenderer[] stars;

	public SpriteRenderer skyRenderer;
	public Gradient dayColors;

	public float angle = 0;

	public AudioSource audioSource;

	float step;
	float targetAngle = 0;
	float startAngle;
	float duration;
	float elapsedTime;

	bool goTarget = false;

	void Awake() {
		instance = this;
		angle = 270;
	}

	void Update () {
		if (goTarget) {
			elapsedTime += Time.deltaTime;
			angle = RSLerp.EaseInOut(startAngle, targetAngle, elapsedTime, duration);

			if (elapsedTime >= duration) {
				angle = targetAngle;
				goTarget = false;
			}
		}


		rotationObject.rotation = Quaternion.AngleAxis(-angle, Vector3.forward);

		moon.position = moonTarget.position;
		sun.position = sunTarget.position;


		Color col = Color.white;
		// The fifth power keeps stars faint until near 90 degrees: at 60 degrees the sine is about
		// 0.87, which gives an alpha of about 0.49.
		float alpha = Mathf.Sin(angle * Mathf.Deg2Rad);
		alpha = alpha * alpha * alpha * alpha * alpha;

		col.a = alpha;
		foreach(SpriteRenderer star in stars) {
			star.color = col;
		}

		skyRenderer.color = dayColors.Evaluate((angle%360)/360);
	}


	public void StartDusk(float duration) {
		targetAngle = 360;
		this.duration = duration;
		elapsedTime = 0;
		startAngle = angle;
		goTarget = true;

		// Adds whole turns so the angle only moves forward; from 400 the dusk target 360 becomes
		// 720.
		while (targetAngle < startAngle) {
			targetAngle += 360;
		}
	}


	public void StartDawn(float duration) {
		targetAngle = 180;
		this.duration = duration;
		elapsedTime = 0;
		startAngle = angle;
		goTarget = true;

		while (targetAngle < startAngle) {
			targetAngle += 360;
		}
	}


	public void StartDay(float duration) {
		// The morning sound is scheduled only when the previous target was not already day.
		if (targetAngle % 360 != 270) {
			Invoke("Morning", 1f);
		}

		targetAngle = 270;
		this.duration = duration;
		elapsedTime = 0;
		startAngle = angle;
		goTarget = true;

		while (targetAngle < startAngle) {
			targetAngle += 360;
		}
	}

	void Morning() {
		audioSource.Play();
	}
}
