using UnityEngine;

/// <summary>
/// Palette asset for PaletteSwapper: a pixel of one of fromColors takes the toColors entry at the same
/// index, any other pixel keeps its colour.
/// </summary>
public class ColorPalette : ScriptableObject {
	public Color[] fromColors = new Color[0];
	public Color[] toColors = new Color[0];
	[System.NonSerialized]
	public Texture2D cachedTexture;

	public Color GetColor (Color color) {
		for (int i = 0; i < fromColors.Length && i < toColors.Length; i ++) {
			if (fromColors[i] == color)
				return toColors[i];
		}
		return color;
	}
}
