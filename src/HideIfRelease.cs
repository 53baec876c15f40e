/*
 * Deactivates its own GameObject in Awake, when it is first loaded.
 */
using UnityEngine;

public class HideIfRelease : MonoBehaviour {
    void Awake() {
        gameObject.SetActive(false);
    }
}
