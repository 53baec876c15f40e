/*
 * Spawns a burst of pooled splatter particles as children of this emitter and hides the emitter
 * once it has no children left. Each particle starts at a random point on a sphere-shaped shell,
 * raised 80 units, and gets its offset as its initial direction along with the shared lifeTime.
 * Particles that land on a wall are reparented to that wall, so they stop counting toward this
 * emitter's children.
 */
using UnityEngine;
using System.Collections.Generic;

public class SplatterEmitter : PooledMonoBehaviour {
    //serialized fields
	public int particleAmount;
	public float minStartDist;
	public float maxStartDist;
    public float lifeTime;
	public Transform splatterPrefab;
    private List<GameObject> children;
	
    //methods
    public void Init()
    {
        // Marks the emitter active before spawning, so Update begins checking the child count on
        // the next frame.
        isActive = true;
        
        for(int i = 0; i < particleAmount; i++) 
        {
            //show and parent
			Transform newParticleTRN = PoolManager.instance.Show(splatterPrefab);
			// Parenting to this emitter is what lets the childCount check in Update track how many
			// particles are still here.
			newParticleTRN.SetParent(transform);
            
            //position
            Vector3 startOffset = Vector3.forward * (minStartDist + Random.value * (maxStartDist - minStartDist));
            // The starting distance is uniform between minStartDist and maxStartDist along
            // forward. The two random rotations, around up and then around right, turn it into a
            // random direction.
            startOffset = Quaternion.AngleAxis(Random.value * 360, Vector3.up) * startOffset;
            startOffset = Quaternion.AngleAxis(Random.value * 360, Vector3.right) * startOffset;
			// The 80-unit lift goes only into the position. The offset passed to Init excludes it,
			// so the particle's velocity comes from the shell direction alone.
			newParticleTRN.localPosition = startOffset + Vector3.up*80;
            
            //scale
            newParticleTRN.localScale = Vector3.one*3;
            
            //init sprites
			SplatterParticle newParticleScript = newParticleTRN.GetComponent<SplatterParticle>();
            // The raw offset becomes the particle's starting velocity once scaled by its speed, so
            // farther start points fly faster.
            newParticleScript.Init(startOffset,lifeTime);
        }
    }
    #region MonoBehaviour
    
    void Update() 
    {
        if (!isActive) return;
        
        //kill self if no children left
        if(transform.childCount == 0) 
        {
			// Reached once every particle has been hidden or moved under a wall.
			Hide();
        }
    }
	
    #endregion
}
