/*
 * Base for walls with a door: holds a collider and audio sources, plus empty door hooks that
 * subclasses override.
 */
using UnityEngine;

public class WallScript : MonoBehaviour {

	[HideInInspector]
	public BoxCollider2D boxCollider;
	[HideInInspector]
	public AudioSource bellSource, doorSource;

	public virtual void OpenDoor() {}
	public virtual void DoorOpen() {}
	public virtual void CloseDoor() {}
	public virtual void DoorClosed() {}
}
