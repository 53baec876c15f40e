/*
 * Shares light and dark color palettes through a static instance set in Awake.
 */
using UnityEngine;

public class ColorManager : MonoBehaviour {
    public static ColorManager instance;
    public Color[] lightColors;
    public Color[] darkColors;

    void Awake() {
        instance = this;
    }
}
