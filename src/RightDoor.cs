/*
 * Plays door sound clips through the inherited doorSource when the door hooks fire, with the bell
 * added on opening. The last instance to wake is exposed as a static instance.
 */
using UnityEngine;

public class RightDoor : WallScript
{
	public static RightDoor instance;

	public Animator anim;

	public AudioClip openDoorClip;
	public AudioClip doorOpenClip;
	public AudioClip closeOpenClip;
	public AudioClip doorClosedClip;

	void Awake()
	{
		instance = this;	
	}
	
	public override void OpenDoor ()
	{
		bellSource.Play ();
		doorSource.clip = openDoorClip;
		doorSource.Play ();
	}

	public override void DoorOpen ()
	{
		doorSource.clip = doorOpenClip;
		doorSource.Play ();
	}

	public override void CloseDoor ()
	{
		doorSource.clip = closeOpenClip;
		doorSource.Play ();
	}

	public override void DoorClosed ()
	{
		doorSource.clip = doorClosedClip;
		doorSource.Play ();
		// After the closing sound, the animator goes back to the idle door state.
		anim.Play ("IdleDoor");
	}
}
