/*
 * Awake puts this wall in LeftWall.instance, replacing any earlier one.
 */
using UnityEngine;

public class LeftWall : WallScript
{
	public static LeftWall instance;

	void Awake()
	{
		instance = this;	
	}
}
