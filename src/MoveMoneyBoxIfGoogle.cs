/*
 * On each enable, places the object at the midpoint between pos1 and pos2.
 */
using UnityEngine;

public class MoveMoneyBoxIfGoogle : MonoBehaviour {

    public Transform pos1;
    public Transform pos2;

    void OnEnable() {
        transform.position = (pos1.position + pos2.position) / 2f;
    }
}
