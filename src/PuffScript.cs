/*
 * Puff effect that plays a Show animation when initialised and a Hide animation when removed.
 */
using UnityEngine;

public class PuffScript : PooledMonoBehaviour
{
    public Animator anim;

    public void Init()
    {
        isActive = true;
        anim.Play("Show");
    }

    public void Remove()
    {
        anim.Play("Hide");
        // Goes back to the pool only while still active.
        Hide();
    }
}
