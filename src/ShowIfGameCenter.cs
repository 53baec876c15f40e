/*
 * Hides its game object by deactivating it when it awakens.
 */
using UnityEngine;
using UnityEngine.UI;

public class ShowIfGameCenter : MonoBehaviour
{
	void Awake ()
	{
		gameObject.SetActive(false);
	}
}
