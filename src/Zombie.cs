/*
 * Defines a pooled zombie. Init sets it up and hides it for a delay that grows with its distance
 * from x = 0; it then fades in and slides toward its target x. Outside calls to ZombieWalk mark it
 * attacking once its y drops to startAttackY and steer it toward the clerk. At endAttackY it
 * jumps, kills a living clerk and reports to MainScript. Step1 to Step6 set a step distance that
 * LateUpdate applies once. Remove, Shoot and Fall end it through the dead state and inform
 * MainScript and StatsManager. Clean then shrinks it until Hide stops its sounds.
 */
using UnityEngine;
using System.Collections.Generic;

/// <summary>
/// A per-type sound set: one jump clip plus pools of idle and angry clips, from which Update and
/// ZombieWalk pick at random.
/// </summary>
[System.Serializable]
public class ZombieSounds : ScriptableObject {

	public AudioClip jumpClip;
	public List<AudioClip> idleClips = new List<AudioClip>();
	public List<AudioClip> angryClips = new List<AudioClip>();
	public int idleSize = 5, angrySize = 3;
}


public class Zombie : PooledMonoBehaviour  {

	public enum State {
		init,
		locked,
		idle,
		attacking,
		jumping,
		dead,
		clean
	}

	/// <summary>
	/// Moves from init until Show, to idle or locked while approaching, to attacking once y is at
	/// or below startAttackY, then to jumping, or to dead and later clean.
	/// </summary>
	public State state;

	/// <summary>
	/// LateUpdate floors frame to pick a sprite, so frame must stay below the sprite count;
	/// sortingFix offsets draw order.
	/// </summary>
	public float fadeInAlpha, fadeOutAlpha, frame, sortingFix, moveFix, lastMoveFix;

	[HideInInspector]
	public SpriteRenderer zombieRenderer;

	public int colorIndex;
	public int index, rowIndex;
	[HideInInspector]
	public SpriteList[] spriteList;
	[HideInInspector]
	public int zombieType;
	public Texture2D[] tintTextures;
	public Transform bloodSplatterPrefab, splatterPrefab;

	[HideInInspector]
	public Vector3 currentPos, targetPos;

	public bool isClickable, isSelected, isClose;


	MaterialPropertyBlock block;

	Sprite[] sprites = new Sprite[0];

	float fadeInTime = 1, currentAlpha = 0;
	int lastStep;

	float waitTime, elapsedTime, progress, moveY, scale, speed, endAttackY, startAttackY, closeAttackY;

	public AudioSource splatterSource, deadSource, zombieSource, thudSource;

	public AudioClip[] splatterClips, deadClips, thudClips;
	public AudioClip shirtClip;

	public ZombieSounds zombieSounds;
	public ZombieSounds[] zombieSoundsList;

	Animator anim;

	void Awake() {
		anim = GetComponent<Animator>();
		block = new MaterialPropertyBlock();
	}

	public void Init(int zombieType, Vector3 pos, int index, int row, bool isClickable, int colorIndex) {
		this.zombieType = zombieType;
		// zombieType must be a valid index into spriteList, zombieSoundsList and tintTextures.
		sprites = spriteList[zombieType].list;

		rowIndex = row;
		this.index = index;
		currentPos = pos;
		targetPos = pos;

		zombieSounds = zombieSoundsList[zombieType];

		this.isClickable = isClickable;
		isSelected = false;

		this.colorIndex = colorIndex;
		// The property block tints this renderer per zombie without a separate material;
		// colorIndex must be valid for both ColorManager arrays.
		block.SetColor("_ColorLight", ColorManager.instance.lightColors[colorIndex]);
		block.SetColor("_ColorDark", ColorManager.instance.darkColors[colorIndex]);
		block.SetTexture("_TShirtTex", tintTextures[zombieType]);

		zombieRenderer.SetPropertyBlock(block);


		scale = 3;
		transform.localScale = Vector3.one * scale;
		fadeOutAlpha = 1;
		fadeInAlpha = 0;
		elapsedTime = 0;
		// fadeInAlpha is 0 here, so x starts at 0 and moves to targetPos.x as the fade grows.
		currentPos.x = fadeInAlpha * fadeInAlpha * targetPos.x;
		state = State.init;
		progress = 0;
		isActive = true;
		anim.Play("InitState");
		moveY = 0;
		zombieRenderer.sortingLayerName = "Game";

		lastStep = 0;
		moveFix = 0;
		lastMoveFix = 0;

		zombieRenderer.enabled = false;

		endAttackY = 108;
		startAttackY = 300;
		closeAttackY = 200;

		isClose = false;

		// Negative x waits longer: x = 40 gives normX 0.5 and a 0.225 s wait, while x = -40 gives
		// normX 1.0 and a 0.3 s wait.
		float normX = targetPos.x / 80f;
		if (normX < 0) {
			normX = -normX + 0.5f;
		}

		waitTime = 0.2f + normX * normX * 0.1f;
		Invoke("Show", waitTime);
	}

	void Show() {
		// Fall can mark the zombie dead during the wait, so it is not revealed in that case.
		if (state == State.dead) {
			return;
		}

		state = State.idle;
		zombieRenderer.enabled = true;
		anim.Play("IdleState");
	}

	public void SetLayer(string layerName) {
		zombieRenderer.sortingLayerName = layerName;
	}


	void Update () {
		if (!isActive) {
			return;
		}

		if (state == State.init) {
			return;
		}

		// Only clickable zombies make sounds, and only when the previous clip has finished.
		if (isClickable && !zombieSource.isPlaying) {
			List<AudioClip> clips = new List<AudioClip>();

			if (state == State.idle) {
				clips = zombieSounds.idleClips;

			} else if (state == State.attacking) {
				// Once the clerk is dead, attackers fall back to idle sounds.
				if (Clerk.instance.state == Clerk.State.dead) {
					clips = zombieSounds.idleClips;
				} else {
					clips = zombieSounds.angryClips;
				}

			}

			if (clips.Count > 0) {
				AudioClip clip = clips[Random.Range(0, clips.Count)];
				// Re-rolls until the clip differs from the one just played.
				while (clip == zombieSource.clip) {
					clip = clips[Random.Range(0, clips.Count)];
				}

				zombieSource.clip = clip;

				zombieSource.Play();
			}
		}
	

		if (state == State.jumping) {
			return;
		}

		// The fade advances only while idle or locked and reaches 1 after fadeInTime, 1 s.
		if (state == State.idle || state == State.locked) {
			elapsedTime += Time.deltaTime;
			fadeInAlpha = Mathf.Min(1, elapsedTime / fadeInTime);
		}

		// Brightness is 0.9 × fadeIn² × fadeOut, scaled to 0.4 for unclickable living zombies;
		// fadeIn 0.5 gives 0.225.
		Color col = new Color(0.9f, 0.9f, 0.9f) * fadeInAlpha * fadeInAlpha * fadeOutAlpha * (isClickable || state == State.dead ? 1 : 0.4f);

		// While fading in, brightness is capped at 0.4: clickable at fade 0.8 would be 0.576 and
		// becomes 0.4.
		if (col.r > 0.4 && fadeInAlpha < 1) {
			col = new Color(0.4f, 0.4f, 0.4f);
		}

		col.a = 1;
		zombieRenderer.color = col;

		// A cleaned zombie shrinks from scale 3 to 0 over 0.5 s, then hides.
		if (state == State.clean) {
			float time = 0.5f;
			elapsedTime += Time.deltaTime;
			scale = RSLerp.EaseInOutQuad(3, 0, elapsedTime, time);

			transform.localScale = Vector3.one * scale;

			if (elapsedTime > time) {
				Hide();
			}
		}
	}


	void LateUpdate() {
		if (!isActive) {
			return;
		}

		if (state == State.init) {
			return;
		}

		// set sprite
		if (sprites.Length > 0) {
			zombieRenderer.sprite = sprites[Mathf.FloorToInt(frame)];
		}

		// move Y
		if (moveY > 0) {
			// The step distance is applied once and cleared, so each Step call moves it down only
			// once.
			currentPos.y -= moveY;
			currentPos.z = currentPos.y;
			moveY = 0;
		}


		// move X
		if (state == State.idle || state == State.locked) {
			currentPos.x = fadeInAlpha * fadeInAlpha * targetPos.x;
		}


		currentPos.z = currentPos.y;
		Vector3 pos = currentPos;
		// While fading in it sits up to 60 units higher and drops into place.
		pos += (1-fadeInAlpha) * Vector3.up * 60;
		// Snaps x to the scale grid: at scale 3, x = 10 gives round(3.33) = 3, so x becomes 9.
		pos.x = scale * Mathf.RoundToInt(currentPos.x / scale);
		transform.localPosition = pos;

		// Lower zombies draw in front: y = 100 gives 17000, minus floor(waitTime × 40), which is 9
		// for a 0.225 s wait, plus sortingFix.
		zombieRenderer.sortingOrder = 20000 - 30 * Mathf.FloorToInt(currentPos.y);
		zombieRenderer.sortingOrder -= Mathf.FloorToInt(waitTime * 40);
		zombieRenderer.sortingOrder += Mathf.FloorToInt(sortingFix);
	}

	public void ZombieWalk(float speed) {
		if (state == State.init) {
			return;
		}

		if (state == State.jumping) {
			return;
		}

		if (state == State.dead || state == State.clean) {
			return;
		}

		// progress becomes positive once it is attacking below startAttackY, and from then on it
		// walks at double speed.
		if (progress > 0) {
			speed *= 2;
		}

		anim.SetFloat("Speed", Mathf.Abs(speed) * 0.4f);

		if (currentPos.y <= closeAttackY) {
			isClose = true;
		}

		// At endAttackY the y is clamped and the jump begins; a living clerk dies at this x, and a
		// dead clerk gets only a fake jump.
		if (currentPos.y <= endAttackY) {
			currentPos.y = endAttackY;

			if (Clerk.instance.state == Clerk.State.dead) {
				anim.Play("FakeJumpState");

			} else {
				zombieSource.clip = zombieSounds.jumpClip;
				zombieSource.Play();
				anim.Play("JumpState");

				Clerk.instance.Die(currentPos.x);
			}

			MainScript.instance.JumpAttack(this);

			state = State.jumping;
			transform.localPosition = currentPos;

		} else if (currentPos.y <= startAttackY) {

			// The first frame at or below startAttackY unlocks the zombies behind it, warns a
			// living clerk and plays an angry clip.
			if (state != State.attacking) {
				MainScript.instance.UnlockBehind(this);
				
				state = State.attacking;
				if (Clerk.instance.state != Clerk.State.dead) {
					Clerk.instance.Warn(true);

					AudioClip clip = zombieSounds.angryClips[Random.Range(0, zombieSounds.angryClips.Count)];
					while (clip == zombieSource.clip) {
						clip = zombieSounds.angryClips[Random.Range(0, zombieSounds.angryClips.Count)];
					}

					zombieSource.clip = clip;

					zombieSource.Play();
				}
			}

			// Runs from 0 at startAttackY to 1 at endAttackY: y = 204 gives -96 / -192 = 0.5.
			progress = (currentPos.y - startAttackY) / (endAttackY - startAttackY);

			if (Clerk.instance.state != Clerk.State.dead) {
				float dist = Clerk.instance.currentPos.x - targetPos.x;
				// Steers toward the clerk quadratically; at progress 0.5 it covers a quarter of
				// the x gap.
				currentPos.x = targetPos.x + dist * progress * progress;
			}
		}
	}


	/// <summary>
	/// Sets a short step of one scale; Step3 and Step6 set three scales, and Step6 resets lastStep
	/// to 0.
	/// </summary>
	public void Step1() {
		lastStep = 1;
		moveY = scale;
	}

	public void Step2() {
		lastStep = 2;
		moveY = scale;
	}

	public void Step3() {
		lastStep = 3;
		moveY = scale * 3;
	}

	public void Step4() {
		lastStep = 4;
		moveY = scale;
	}

	public void Step5() {
		lastStep = 5;
		moveY = scale;
	}

	public void Step6() {
		lastStep = 0;
		moveY = scale * 3;
	}


	/// <summary>
	/// For a fully faded idle or locked zombie, moving startAttackY to the current y makes the next
	/// ZombieWalk switch it to attacking.
	/// </summary>
	public void Attack() {
		if (state == State.idle || state == State.locked) {
			if (fadeInAlpha == 1) {
				startAttackY = currentPos.y;
			}
		}
	}


	public void Select() {
		isSelected = true;

		// Keeps the loop phase, so normalizedTime 2.3 resumes SelectedState at 0.3.
		AnimatorStateInfo currentState = anim.GetCurrentAnimatorStateInfo(0);
		float progress = currentState.normalizedTime % 1f;
		anim.Play("SelectedState", -1, progress);

		deadSource.clip = shirtClip;
		deadSource.Play();
	}


	public void Deselect() {
		if (!isSelected) {
			return;
		}

		// A jumping zombie keeps its selected animation.
		if (state == State.jumping) {
			return;
		}

		isSelected = false;

		AnimatorStateInfo currentState = anim.GetCurrentAnimatorStateInfo(0);
		float progress = currentState.normalizedTime % 1f;
		anim.Play("IdleState", -1, progress);
	}


	public void Remove(float delay) {
		// Only idle or attacking zombies can be removed; marking them dead at once makes repeat
		// calls and the delayed Show ignore them.
		if (state != State.idle && state != State.attacking) {
			return;
		}

		if (state == State.attacking) {
			// An attacking zombie had warned the clerk, so the warning is cleared.
			Clerk.instance.Warn(false);
		}

		isSelected = false;
		isClickable = false;

		state = State.dead;

		// The death effects run after the delay, through RemoveNow.
		Invoke("RemoveNow", delay);
	}


	public void RemoveNow() {
		anim.Play("RemoveState");
		Splatter();

		splatterSource.clip = splatterClips[Random.Range(0, splatterClips.Length)];
		splatterSource.Play();
		zombieSource.Stop();

		MainScript.instance.RemoveShirt(this);
		MainScript.instance.RemoveZombie(this);
		StatsManager.instance.Kill(this);
		
	}


	public void Shoot(float delay) {
		if (state != State.idle && state != State.attacking) {
			return;
		}

		if (state == State.attacking) {
			Clerk.instance.Warn(false);
		}

		isSelected = false;
		isClickable = false;

		state = State.dead;

		Invoke("ShootNow", delay);
	}

	public void ShootNow() {
		anim.Play("ShotState");
		BloodSplatter();
		splatterSource.clip = splatterClips[Random.Range(0, splatterClips.Length)];
		splatterSource.Play();
		zombieSource.Stop();

		// The clerk fires toward this zombie's position.
		Clerk.instance.Shoot(currentPos);
		
		StatsManager.instance.Shoot(this);
		MainScript.instance.RemoveShirt(this);
		MainScript.instance.RemoveZombie(this);
	}


	public void BloodSplatter() {
		Transform trans = PoolManager.instance.Show(bloodSplatterPrefab);
		SplatterEmitter splatter = trans.GetComponent<SplatterEmitter>();
		trans.SetParent(transform.parent);
		trans.localScale = Vector3.one;
		// The splatter is placed under the same parent, 40 units above the zombie.
		trans.localPosition = transform.localPosition + Vector3.up * 40;

		splatter.Init();
	}


	public void Splatter() {
		Transform trans = PoolManager.instance.Show(splatterPrefab);
		SplatterEmitter splatter = trans.GetComponent<SplatterEmitter>();
		trans.SetParent(transform.parent);
		trans.localScale = Vector3.one;

		trans.localPosition = transform.localPosition + Vector3.up * 10;

		splatter.Init();
	}


	/// <summary>
	/// Unlike Remove and Shoot, this acts at once and works in any state except dead or jumping.
	/// </summary>
	public void Fall(bool fallRight) {
		if (state == State.dead) {
			return;
		}

		if (state == State.jumping) {
			return;
		}

		isSelected = false;
		isClickable = false;

		state = State.dead;

		anim.Play(fallRight ? "FallRightState" : "FallLeftState");
		StatsManager.instance.Fall(this);

		MainScript.instance.RemoveShirt(this);
		MainScript.instance.RemoveZombie(this);

		splatterSource.clip = splatterClips[Random.Range(0, splatterClips.Length)];
		splatterSource.Play();
		zombieSource.Stop();
	}

	public void Died() {
		// Moves the body to the layer behind gameplay and plays a death cry and a thud.
		zombieRenderer.sortingLayerName = "BehindGame";
		deadSource.clip = deadClips[Random.Range(0, deadClips.Length)];
		deadSource.Play();
		thudSource.clip = thudClips[Random.Range(0, thudClips.Length)];
		thudSource.Play();
	}


	public void Jumped() {
		isSelected = false;
		isClickable = false;

		Hide();
	}


	public void Clean() {
		// Only dead zombies can be cleaned; the body draws just behind the cleaner sprite while
		// Update shrinks it.
		if (state == State.dead) {
			state = State.clean;
			elapsedTime = 0;
			zombieRenderer.sortingOrder = CleanerSript.instance.spRenderer.sortingOrder - 1;
		}
	}


	public override void Hide() {
		// Also stops all four audio sources so no sound outlives the hidden zombie.
		base.Hide();

		splatterSource.Stop();
		deadSource.Stop();
		zombieSource.Stop();
		thudSource.Stop();
	}
}
