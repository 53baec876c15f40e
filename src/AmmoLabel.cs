/*
 * Shows an integer ammo count in a UI text, reached through the static instance set in Awake.
 */
using UnityEngine;
using UnityEngine.UI;

public class AmmoLabel : MonoBehaviour {
    public Text label;
    public static AmmoLabel instance;

    void Awake() {
        instance = this;
    }

    public void Refresh(int value) {
        label.text = value.ToString();
    }
}
