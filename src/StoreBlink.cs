/*
 * Makes an image pulse with the music: alpha is the square of the music beat value, but never less
 * than one minus the background's alpha. For example, beat 0.5 gives 0.25, and a fully transparent
 * background keeps the image fully opaque.
 */
using UnityEngine;
using UnityEngine.UI;

public class StoreBlink : MonoBehaviour {

	public Image image;
    public Image bgImage;
    private Color color;
    private float alpha;
    void OnEnable()
    {
        color = Color.white;
        alpha = 0;
    }
    void Update ()
    {
        alpha = Mathf.Pow(MusicManager.instance.beat, 2);
        color.a = Mathf.Max(alpha, 1-bgImage.color.a);
        image.color = color;
	}
}
