/*
 * Starts the drip animation after a random delay of 0 to 1 second on each enable.
 */
using UnityEngine;

public class DrippScript : MonoBehaviour {
    public Animator anim;

    void OnEnable() {
        Invoke("StartDripp", Random.value);
    }

    void StartDripp() {
        anim.Play("DrippState");
    }
}
