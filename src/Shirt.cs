using UnityEngine;

/// <summary>
/// A pooled shirt that either animates onto the rack from startPos to endPos, shrinking to half
/// width with an ease-out over 0.5 s, or appears there already hung. Init and FakeInit both tint
/// the shirt from ColorManager's light colors and register it with FillRack. Update runs the
/// animation only while isActive is set.
/// </summary>
public class Shirt : PooledMonoBehaviour {
    //plain variables
    public Vector3 startPos;
    public Vector3 endPos;
    public Vector3 startScale;
    public Vector3 endScale;
    public SpriteRenderer spRenderer;
    public Sprite normal;
    public Sprite hanged;
    private float elapsedTime;
    private float duration = 0.5f;
    public AudioSource audioSource;
    public AudioClip[] audioClips;
    
    /// <summary>
    /// Picks a random clip from audioClips, so the array must not be empty. It also resets the
    /// tween: scale goes from (1,1,1) to (0.5,1,1), and position goes from startPos to endPos,
    /// which are set elsewhere.
    /// </summary>
    public void Init(int colorIndex)
    {
		spRenderer.color = ColorManager.instance.lightColors[colorIndex];
        FillRack.instance.AddShirt(this);
        
        audioSource.clip = audioClips[Random.Range(0,audioClips.Length)];
        spRenderer.sprite = normal;
        audioSource.Play();
        //reset speed
        elapsedTime = 0f;
        isActive = true;
        startScale = Vector3.one;
        endScale = startScale;
        endScale.x *= 0.5f;
    }
    /// <summary>
    /// Skips the animation: the shirt shows the hanged sprite and is placed at endPos at once, and
    /// isActive stays false so Update leaves it alone.
    /// </summary>
    public void FakeInit(int colorIndex)
    {
		spRenderer.color = ColorManager.instance.lightColors[colorIndex];
        FillRack.instance.AddShirt(this);
        
        isActive = false;
        spRenderer.sprite = hanged;
        transform.localPosition = endPos;
    }
    
    #region MonoBehaviour
    
    void Update()
    {
        if (!isActive) return;
        
         //run lerp
        elapsedTime = Mathf.Min(elapsedTime + Time.deltaTime, duration);
        // elapsedTime is clamped to duration, so once 0.5 s has passed the easing keeps returning
        // exactly endPos and endScale. The shirt keeps being set there every frame while active.
        transform.localPosition = RSLerp.EaseOutQuad(startPos, endPos, elapsedTime, duration);
        transform.localScale = RSLerp.EaseOutQuad(startScale, endScale, elapsedTime, duration);
    }
        
    #endregion
}
