/*
 * Builds a pooled bonus popup showing an amount as up to four digit sprites, each with a tinted
 * stroke outline, plus a type icon and a dollar sign. Init picks sprites and colors, resets the
 * animator and schedules Show after a delay. Show sizes every image and starts the show animation,
 * Play fires particles and sound, and Remove returns to the initial animation state before hiding.
 */
using UnityEngine;
using UnityEngine.UI;

public class BonusScript : PooledMonoBehaviour {
	public Image image1000, image100, image10, image1,image1000Stroke, image100Stroke, image10Stroke, image1Stroke;
	public Image image, imageStroke, dollar, dollarStroke;
	public Sprite[] sprites, strokes;
	public Sprite[] images, imageStrokes;
	public AudioSource audioSource;
	public Animator anim;
	public ParticleSystem party;

	Color color;

	public void Init(int colorIndex ,  int bonus, int type, float delay) {
		color = ColorManager.instance.lightColors[colorIndex];


		image.sprite = images[type];
		imageStroke.sprite = imageStrokes[type];
		imageStroke.gameObject.SetActive( imageStroke.sprite != null );
		imageStroke.color = color;


		dollarStroke.color = color;


		// Integer division already truncates, so FloorToInt only converts; for bonus 2047, k1000
		// is 2, and the sprite index is taken % 10.
		int k1000 = Mathf.FloorToInt(bonus / 1000);
		if (k1000 > 0) {
			image1000.sprite = sprites[k1000 % 10];
			image1000.gameObject.SetActive(true);

			image1000Stroke.sprite = strokes[k1000 % 10];
			image1000Stroke.gameObject.SetActive(true);
			image1000Stroke.color = color;
		}
		else {			
			image1000.gameObject.SetActive(false);
			image1000Stroke.gameObject.SetActive(false);
		}

		int k100 = Mathf.FloorToInt((bonus - k1000 * 1000) / 100);
		if (k100 > 0) {
			image100.sprite = sprites[k100 % 10];
			image100.gameObject.SetActive(true);

			image100Stroke.sprite = strokes[k100 % 10];
			image100Stroke.gameObject.SetActive(true);
			image100Stroke.color = color;
		}
		else if (k1000 > 0) {
			image100.sprite = sprites[0];
			image100.gameObject.SetActive(true);

			image100Stroke.sprite = strokes[0];
			image100Stroke.gameObject.SetActive(true);
			image100Stroke.color = color;
		}
		else {			
			image100.gameObject.SetActive(false);
			image100Stroke.gameObject.SetActive(false);
		}


		int k10 = Mathf.FloorToInt((bonus - k1000 * 1000 - k100 * 100) / 10);
		if (k10 > 0) {
			image10.sprite = sprites[k10 % 10];
			image10.gameObject.SetActive(true);

			image10Stroke.sprite = strokes[k10 % 10];
			image10Stroke.gameObject.SetActive(true);
			image10Stroke.color = color;
		}
		else if (k100 > 0) {
			image10.sprite = sprites[0];
			image10.gameObject.SetActive(true);

			image10Stroke.sprite = strokes[0];
			image10Stroke.gameObject.SetActive(true);
			image10Stroke.color = color;
		}
		else {			
			image10.gameObject.SetActive(false);
			image10Stroke.gameObject.SetActive(false);
		}

		// The units digit is always shown, and bonus must be zero or more for k1 to be a valid
		// sprite index.
		int k1 = bonus - k1000 * 1000 - k100 * 100 - k10 * 10;
		image1.sprite = sprites[k1];


		image1Stroke.sprite = strokes[k1];
		image1Stroke.color = color;

		party.startColor = color;

		// A fixed sibling order keeps the dollar sign first and the digits in place-value order,
		// whichever of them are active.
		dollar.transform.SetSiblingIndex(0);
		image1000.transform.SetSiblingIndex(1);
		image100.transform.SetSiblingIndex(2);
		image10.transform.SetSiblingIndex(3);

		anim.Play("InitState");

		// isActive is set right away, while the images are only sized and shown once Show runs
		// after delay seconds.
		Invoke("Show", delay);
		isActive = true;
	}

	/// <summary>
	/// Each image is resized to the pixel size of the sprite Init assigned before the show
	/// animation plays.
	/// </summary>
	public void Show() {
		image1Stroke.SetNativeSize();
		image10Stroke.SetNativeSize();
		image100Stroke.SetNativeSize();
		image1000Stroke.SetNativeSize();
		imageStroke.SetNativeSize();
		dollarStroke.SetNativeSize();

		image1.SetNativeSize();
		image10.SetNativeSize();
		image100.SetNativeSize();
		image1000.SetNativeSize();
		image.SetNativeSize();
		dollar.SetNativeSize();
		anim.Play("ShowState");
	}

	public void Play() {		
		party.Play();
		audioSource.Play();
	}

	public void Remove() {
		// Going back to InitState before Hide lets a reused instance start again from its initial
		// pose.
		anim.Play("InitState");
		Hide();
	}
}
