/*
 * Simulates one blood splatter droplet as a small state machine in pseudo-3D, where the floor is
 * the plane y = z in local space. In the move state it falls, bounces on the floor and leaves
 * floor stains; when it crosses local depth 750 inside a wall's bounds, it sticks to that wall. In
 * the wall state it slides and leaves wall stains until it leaves the wall's bounds. In the fade
 * state it darkens and becomes transparent over lifeTime before hiding. Stains are taken from the
 * pool and moved to the droplet's final world position at the end of the same Update.
 */
using UnityEngine;
using System.Collections.Generic;

public class SplatterParticle : PooledMonoBehaviour {
    
	public enum State
	{
		move,
		wall,
		floor,
		fade,
	}
	//serialized fields
    public State state;
	public float speed;
	public float bounce;
	public float friction;
	public float shootSpeed;
	public Transform stainPrefab;
	public Transform wallStainPrefab;
	public Sprite[] splatterSprites;
    
    //fields
    private Vector3 currentPos;
    private Vector3 move;
    private Vector3 lastStainPos;
	private Vector3 lastPos;
	private Vector3 testPos;
	private Transform stainTRN;
	private bool isOnWall;
    public SpriteRenderer spriteRenderer;
    private float lifeTime;
    private float elapsedTime;
    private WallScript wall;
    private List<WallScript> walls = new List<WallScript>();
	
    //methods    
	public void Init (Vector3 startOffset, float lifeTime) 
	{
		if(splatterSprites.Length > 0)
		{
			spriteRenderer.sprite = splatterSprites[Random.Range(0, splatterSprites.Length)];
		}
        // move is a per-frame step at 60 fps. Update scales it by 60 * deltaTime so the motion
        // does not depend on frame rate.
        move = startOffset * speed;
        this.lifeTime = lifeTime;
        //
        Vector3 shootOffset = (transform.position-Clerk.instance.transform.position).normalized*10;
        // Adds a push directly away from the clerk: a unit direction times 10, scaled by
        // shootSpeed.
        move += shootOffset*shootSpeed;
        //
		currentPos = transform.localPosition;
        // The wall list is rebuilt on each Init because pooled droplets are reused.
        walls.Clear();
        walls.Add(RightDoor.instance);
        walls.Add(LeftDoor.instance); 
        walls.Add(RightWall.instance); 
        walls.Add(LeftWall.instance);
        
        // Movement toward negative depth is cut to one eighth. For example, move.z of -4 becomes
        // -0.5.
        if(move.z <0)
        {
            move.z *=0.125f;
        }
        state = State.move;
        isActive = true;
        spriteRenderer.color = Color.white;
        lastStainPos = Vector3.zero;
        lastPos = Vector3.zero;
        testPos = Vector3.zero;
        spriteRenderer.sortingLayerName = "Game";
	}
    #region MonoBehaviour
    
	//main program
	void Update () {
        if (!isActive) return;
        
        switch (state)
        {
            // Gravity adds 7.5 per second to the downward step, and position advances by move * 60
            // * deltaTime.
            case State.move:
                //drag downwards
                move += Vector3.down * 7.5f * Time.deltaTime;

                //run position
                currentPos += move * 60 * Time.deltaTime;
                
                // Clamping y to at least z keeps the droplet on or above the depth-dependent
                // floor.
                currentPos.y = Mathf.Max(currentPos.y, currentPos.z);
                // Depth 750 is measured in the emitter's parent space, so the parent's z is added
                // to the droplet's local z.
                if (currentPos.z + transform.parent.localPosition.z >= 750)
                {
                    if (lastStainPos.z + transform.parent.localPosition.z < 750)
                    {
                        // Containment is tested with z moved onto the door's plane, so only x and
                        // y decide which wall is hit.
                        Vector3 globalPosition = transform.position;
                        globalPosition.z = RightDoor.instance.transform.position.z;
                        for (int i = 0; i < walls.Count; i++)
                        {
                            // The loop does not stop at the first match. If more than one wall
                            // contains the point, the last one in the list wins.
                            if (walls[i].boxCollider.bounds.Contains(globalPosition))
                            {
                                // After these three lines move.z is negative, with its size scaled
                                // by bounce twice. For example, bounce 0.5 and move.z 4 give -2,
                                // then -1.
                                move.z *= -bounce;
                                move.x *= bounce;
                                move.z = -Mathf.Abs(move.z * bounce);
                                currentPos.z = 750 - transform.parent.localPosition.z;
                                // Reparenting keeps the world position, and currentPos is then
                                // read again in the wall's local space.
                                globalPosition = transform.position;
                                transform.SetParent(walls[i].transform);
                                transform.position = globalPosition;
                                currentPos = transform.localPosition;
                                wall = walls[i];
                                state = State.wall;
                                spriteRenderer.sortingLayerName = "BehindGame";
                            }
                        }
                        // Past depth 750 the floor bounce is skipped for this frame, whether or
                        // not a wall was hit.
                        break;
                    }
                }
                //bounce on floor
                if (currentPos.y <= currentPos.z)
                {
                    currentPos.y = currentPos.z;
                    // The vertical step is reflected upward and scaled by bounce. Depth loses
                    // speed to friction twice as fast as x does.
                    move.y = Mathf.Abs(move.y * bounce);
                    move.x *= 1 - friction;
                    move.z *= 1 - friction*2;
                    // Droplets that land at depth above -5 move to the background sorting layer.
                    if(currentPos.z >-5)
                    {
                        spriteRenderer.sortingLayerName = "BackGround";
                    }
                    // A bounce that moved less than 1 unit since last frame counts as coming to
                    // rest and starts the fade.
                    if(Vector3.Distance(lastPos,currentPos)<1)
                    {
                        state = State.fade;
                        elapsedTime=0;
                    }
                    //add blot
                    testPos = currentPos;
                    // Stain spacing ignores depth. A new floor stain appears only after more than
                    // 12 units of travel in x and y.
                    testPos.z = 0;
                    if (Vector3.Distance(lastStainPos, testPos) > 12 && stainPrefab != null)
                    {
                        //show stain
                        stainTRN = PoolManager.instance.Show(stainPrefab);
                        stainTRN.SetParent(transform.parent);
                        stainTRN.localScale = Vector3.one*3;
                        StainScript stainScript = stainTRN.GetComponent<StainScript>();
                        stainScript.Init(lifeTime);
                        lastStainPos = testPos;             
                    }
               }
				break;
			case State.wall:
                // On a wall, gravity is stronger at 10 per second, and friction below damps the
                // whole velocity every frame.
                move += Vector3.down * 10 * Time.deltaTime;
                 
                //run position
                currentPos += move * 60 * Time.deltaTime;
				
				move *= 1-friction;
                Vector3 wallPosition = transform.position;
                wallPosition.z = RightDoor.instance.transform.position.z;
                // A droplet that slides off its wall's bounds, again tested on the door's plane,
                // is hidden at once.
                if(!wall.boxCollider.bounds.Contains(wallPosition))
                {
                    Hide();
                    return;
                }
                //add wall blot
				if(Vector3.Distance(lastStainPos, currentPos) > 6 && wallStainPrefab != null)
				{
					//show stain
					stainTRN = PoolManager.instance.Show(wallStainPrefab);
					stainTRN.SetParent(transform.parent);
                    stainTRN.localScale = Vector3.one*3;
					StainScript stainScript = stainTRN.GetComponent<StainScript>();
					stainScript.Init(lifeTime);
					// Wall stains are spaced more than 6 units apart, measured in full 3D
					// wall-local space.
					lastStainPos = currentPos;
				}
                break;
            case State.floor:
            case State.fade:
                // Clamping to lifeTime makes the exact equality check below reachable.
                elapsedTime = Mathf.Min(lifeTime, elapsedTime + Time.deltaTime);
                Color newColor = Color.white;
                // Alpha falls linearly while brightness falls twice as fast, down to 0.4. With
                // lifeTime 2 and elapsed 0.5, alpha is 0.75 and brightness is 0.5. At elapsed 1,
                // alpha is 0.5 and brightness stays at 0.4.
                newColor.a = (lifeTime - elapsedTime) / lifeTime;
                newColor.r = Mathf.Max(0.4f,(lifeTime - elapsedTime*2) / lifeTime);
                newColor.g = newColor.r;
                newColor.b = newColor.r;
                spriteRenderer.color = newColor;
                if(elapsedTime==lifeTime)
                {
                    Hide();
                    return;
                }
                break;
		}
		
		// lastPos feeds the rest check in the next frame's floor bounce.
		lastPos = currentPos;
        //set position
        transform.localPosition = currentPos;
		
		// A stain made this frame is moved to the droplet's updated world position and then
		// released from tracking.
		if(stainTRN != null)
		{
			stainTRN.transform.position = transform.position;
			stainTRN=null;
		}
    }
	#endregion
}
