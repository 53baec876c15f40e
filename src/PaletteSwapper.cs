/*
 * Recolors a sprite at startup by mapping every pixel of its texture through a randomly chosen
 * palette and drawing the result in place of the original. The recolored texture is stored on the
 * palette itself, so later swappers that pick the same palette object reuse it instead of
 * rebuilding it. The renderer then uses that texture through a material property block, which is
 * applied again every frame. The shared material is left untouched.
 */
using UnityEngine;

public class PaletteSwapper : MonoBehaviour {
    public SpriteRenderer spriteRenderer;
    public ColorPalette[] palettes;
    private Texture2D texture;
    private MaterialPropertyBlock block;
    
    void Awake () {
        spriteRenderer = GetComponent<SpriteRenderer>();
        if(palettes.Length > 0)
        {
            // Random.Range with int arguments excludes the upper bound, so any index from 0 to
            // Length-1 can be picked. When the array is empty, no swap happens.
            SwapColors(palettes[Random.Range(0,palettes.Length)]);
        }
    }
    
    void SwapColors (ColorPalette palette) 
    {
        // The recolor is built only on the first use of a palette. After that, only a new property
        // block pointing at the cached texture is made.
        if (palette.cachedTexture == null)
        {
            texture = spriteRenderer.sprite.texture;
            
		    int width = texture.width;
		    int height = texture.height;
            
		    Texture2D tileTex = new Texture2D(width, height);
            tileTex.wrapMode = TextureWrapMode.Repeat;
		    tileTex.filterMode = FilterMode.Point;
            
            // GetPixels reads the whole texture rather than just the sprite's rectangle, and Unity
            // requires the texture to be readable for this call.
            Color[] colors = texture.GetPixels();
            
            for (int i=0; i<colors.Length; i++)
            {
                colors[i] = palette.GetColor(colors[i]);
            }
            
            tileTex.SetPixels(colors);
            tileTex.Apply();
            // The result is cached on the palette object, so it is shared by every swapper holding
            // that same palette.
            palette.cachedTexture = tileTex;
        }
        block = new MaterialPropertyBlock();
		block.AddTexture("_MainTex", palette.cachedTexture);
	}
    void LateUpdate ()
    {
		// The block is pushed again in every LateUpdate, so the texture override holds even if the
		// renderer's properties are changed elsewhere during the frame.
		spriteRenderer.SetPropertyBlock(block);
    }
    
}
