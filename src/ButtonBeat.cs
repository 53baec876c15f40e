/*
 * Pulses the uniform scale while music plays: the base scale from Awake plus (beat % 0.5) squared,
 * so beat 1.3 adds 0.09.
 */
using UnityEngine;

public class ButtonBeat : MonoBehaviour {
    float scale;
    float grow;

    void Awake() {
        scale = transform.localScale.x;
    }

	void Update () {
        if (MusicManager.instance.musicOn) {
            grow = scale +  Mathf.Pow( MusicManager.instance.beat %0.5f, 2f);
            transform.localScale = Vector3.one * grow;
        }
        else {
            transform.localScale = Vector3.one * scale;
        }
	}
}
