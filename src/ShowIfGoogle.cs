/*
 * Component whose Awake does nothing, so attaching it has no effect.
 */
using UnityEngine;

public class ShowIfGoogle : MonoBehaviour {
	private void Awake (){
	}
}
