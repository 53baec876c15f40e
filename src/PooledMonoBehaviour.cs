/*
 * Base for pooled objects: setting isActive also sets the layer of the object and all its
 * children, 5 when true, 0 when false.
 */
using UnityEngine;

//used on pooled objects
public class PooledMonoBehaviour : MonoBehaviour
{
	private bool _isActive;
	public bool isActive {
		get{ return _isActive; }
		set {
			_isActive = value;
			GameObjectExtensions.SetLayerRecursively(gameObject, value?5:0);
		}
	}

	public virtual void Hide ()
	{
		// Pool hiding clears isActive, so calling Hide again does nothing.
		if (isActive)
			PoolManager.instance.Hide (this);
	}
}
