/*
 * Exposes the last-awakened right wall statically; all behavior is inherited.
 */
using UnityEngine;

public class RightWall : WallScript
{
	public static RightWall instance;

	void Awake()
	{
		instance = this;	
	}
}
