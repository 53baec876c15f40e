using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// Shows the current streak count as up to three digit images with colored outlines. It plays a
/// sound chosen by the count and a particle burst tinted with the streak color. Show and Hide only
/// set Animator triggers, and the hashes for those triggers are computed once when the object is
/// created.
/// </summary>
public class StreakScript : MonoBehaviour {
    public static StreakScript instance;

    //serialized fields
    public Image image100;
    public Image image10;
    public Image image1;
    public Image image100Stroke;
    public Image image10Stroke;
    public Image image1Stroke;
    
	public Sprite[] sprites;
	public Sprite[] strokes;
    public Animator anim;
    public AudioSource audioSource;
    public AudioClip[] audioClips;
    public ParticleSystem party;
    private int showHash = Animator.StringToHash("Show");
    private int hideHash = Animator.StringToHash("Hide");

    void Awake()
    {
        instance = this;
    }
	public void Show(int colorIndex, int streak) {
        anim.SetTrigger(showHash);
        // The clip is chosen by the last digit and the pitch rises with each ten. A streak of 23
        // plays clip 3 at pitch 3, so audioClips needs at least 10 entries.
        audioSource.clip = audioClips[streak%10];
        audioSource.pitch = 1+Mathf.FloorToInt(streak/10);
        audioSource.Play();
        party.Play();
        party.startColor = ColorManager.instance.lightColors[colorIndex];
        
        // 123 splits into hundreds 1, tens 2 and units 3. The hundreds image shows only hundreds %
        // 10, so 1234 shows 2 there.
        int hundreds = Mathf.FloorToInt(streak/100);
        if(hundreds>0)
        {
            image100.sprite = sprites[hundreds%10];
		    image100.gameObject.SetActive(true);
            image100Stroke.sprite = strokes[hundreds%10];
		    image100Stroke.gameObject.SetActive(true);
            image100Stroke.color = ColorManager.instance.lightColors[colorIndex];
        }
        else
        {
		    image100.gameObject.SetActive(false);
		    image100Stroke.gameObject.SetActive(false);
        }
        
        // The tens image is hidden whenever its digit is 0, whether or not a hundreds digit is
        // shown.
        int tens = Mathf.FloorToInt((streak-hundreds*100)/10);
        if(tens>0)
        {
            image10.sprite = sprites[tens%10];
		    image10.gameObject.SetActive(true);
            image10Stroke.sprite = strokes[tens%10];
		    image10Stroke.gameObject.SetActive(true);
            image10Stroke.color = ColorManager.instance.lightColors[colorIndex];
        }
        else
        {
            image10.gameObject.SetActive(false);
		    image10Stroke.gameObject.SetActive(false);
        }
        
        // The units image is always shown, so the sprites and strokes arrays need entries 0 to 9.
        int current = streak-hundreds*100-tens*10;
        image1.sprite = sprites[current];
        image1Stroke.sprite = strokes[current];
        image1Stroke.color = ColorManager.instance.lightColors[colorIndex];

        // Resizes every image to its sprite, including hidden ones, so digits with different
        // widths keep their proper size.
        image1Stroke.SetNativeSize();
        image10Stroke.SetNativeSize();
        image100Stroke.SetNativeSize();
        image1.SetNativeSize();
        image10.SetNativeSize();
        image100.SetNativeSize();
        
    }
    
    public void Hide()
    {
        //hide animation
        anim.SetTrigger(hideHash);
    }
}
