/*
 * Awake puts this wall in LeftDoor.instance, replacing any earlier one.
 */
using UnityEngine;

public class LeftDoor : WallScript
{
	public static LeftDoor instance;

	void Awake()
	{
		instance = this;	
	}
}
