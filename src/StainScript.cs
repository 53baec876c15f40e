using UnityEngine;

/// <summary>
/// A pooled stain that Init makes fully opaque. Update then fades its alpha linearly to zero over
/// lifeTime and hides it when the time is up. lifeTime stays at 100 until Init sets it.
/// </summary>
public class StainScript : PooledMonoBehaviour {
    
    
    private float lifeTime = 100;
    private float elapsedTime;
    public SpriteRenderer spRenderer;
	// Use this for initialization
	public void Init (float lifeTime) {
        this.lifeTime = lifeTime;
        spRenderer.color = Color.white;
        isActive = true;
        elapsedTime = 0;
	}
    #region MonoBehaviour
	// Update is called once per frame
	void Update () {
        if (!isActive) return;
        
	    // Clamping lets elapsedTime reach lifeTime exactly, so the equality check below can end
	    // the fade.
	    elapsedTime = Mathf.Min(lifeTime,elapsedTime + Time.deltaTime);
        Color newColor = Color.white;
        newColor.a = (lifeTime - elapsedTime) / lifeTime;
        spRenderer.color = newColor;
        if(elapsedTime==lifeTime)
        {
            Hide();
        }
	}
    #endregion
}
