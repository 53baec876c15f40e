/*
 * Controls a character on a line: walking in 40-unit steps, weapon-specific aim and shoot
 * animations, warning and success voice lines, and a death sequence. Callers drive it through
 * Walk, Aim, Shoot, NoAmmo, Warn, Die and Done. LateUpdate moves currentPos toward targetPos and
 * snaps the drawn position to multiples of 3. The state field gates actions: once dead, Walk, Aim,
 * Shoot, NoAmmo and Die return early until Init sets the idle state again.
 */
using UnityEngine;
using System.Collections;

public class Clerk : MonoBehaviour {
    public static Clerk instance;

    public enum State  {
        init, intro, idle, walkLeft, walkRight, aiming, shooting, dead
    }

    public State state;

    Vector2 startPos;
    Vector2 targetPos;

    public SpriteRenderer spriteRenderer;

    Animator anim;
    public Vector2 currentPos;

    public Transform puffTarget, puffPrefab;
    float animTime;
    public float speed;
    public Transform splatterPrefab;
    public AudioClip[] reloadSounds, shotSounds, noAmmoSounds;
    public AudioClip[] screamClips;
    public AudioClip[] startClips, warningClips, doneClips;
    public AudioSource reloadSource, shotSource, talkSource, chewSource;
    int weaponType;
    string weapon;
    int warnings;

    void Awake() {
        instance = this;
        anim = GetComponent<Animator>();
        startPos = Vector2.up * 16;

        currentPos = transform.localPosition;
        targetPos = startPos;
        state = State.idle;
        // The weapon is read here and again in Init, so a change of equipped gun takes effect at
        // the next Init.
        weapon = WeaponsManager.instance.GetGunString();
        weaponType = WeaponsManager.instance.eqiuppedGun;
    }

    public void Intro() {
        state = State.intro;
        anim.Play("Clerk_Idle");

        currentPos = transform.localPosition;
        // The intro places the clerk at x = 27 and makes that the target, so nothing pulls it
        // elsewhere.
        currentPos.x = 27;
        targetPos = currentPos;
    }

    public void Init() {
        state = State.idle;
        anim.Play("Clerk_Idle");
        currentPos = transform.localPosition;
        targetPos = startPos;
        weapon = WeaponsManager.instance.GetGunString();
        weaponType = WeaponsManager.instance.eqiuppedGun;
        warnings = 0;
        Invoke("TalkNow", 2f);
    }

    void TalkNow() {
        anim.Play("Clerk_Intro");
        talkSource.clip = startClips[Random.Range(0, startClips.Length)];
        talkSource.Play();
    }

    void LateUpdate() {

        if (state == State.walkLeft || state == State.walkRight) {
            float delta = targetPos.x - currentPos.x;
            // Speed is ±2 by the sign of delta; once within one unit, the clerk snaps onto the
            // target and goes idle.
            if (Mathf.Abs(delta) > 1) {
                speed = 2 * delta / Mathf.Abs(delta);
                anim.SetFloat("Speed", Mathf.Abs(speed) * 2);
            } else {
                anim.Play("Clerk_Idle");
                anim.SetFloat("Speed", Mathf.Abs(speed));
                state = State.idle;
                currentPos = targetPos;
            }
            // At 2 × 120 the clerk covers 240 units per second, and the clamp stops overshoot:
            // with 8 units left and a 10-unit step, it moves only 8.
            float move = speed * Time.deltaTime * 120;
            if (Mathf.Abs(move) > Mathf.Abs(targetPos.x - currentPos.x)) move = targetPos.x - currentPos.x;
            currentPos.x += move;
        }

        Vector2 pos = currentPos;
        // Only the drawn position is rounded, so x 40.7 draws at 42 while currentPos keeps the
        // fraction.
        pos.x = 3 * Mathf.RoundToInt(currentPos.x / 3);
        transform.localPosition = pos;
    }

    public void Die(float posX) {
        // Cancelling first keeps a pending StopFire from replacing the death animation.
        CancelInvoke("StopFire");
        if (state == State.dead) return;
        state = State.dead;

        anim.Play("Clerk_Die");

        currentPos.x = posX;
        transform.localPosition = currentPos;

        MainScript.instance.GameOver();
        StopCoroutine("Dead");
        StartCoroutine("Dead");
    }

    /// <summary>
    /// Cancels any pending warning line so the scream plays uninterrupted, then after one second
    /// starts chewing and spawns five splatters half a second apart.
    /// </summary>
    IEnumerator Dead() {
        CancelInvoke("WarnNow");
        talkSource.clip = screamClips[Random.Range(0, screamClips.Length)];
        talkSource.Play();
        yield return new WaitForSeconds(1f);
        chewSource.Play();
        for (int i = 0;i < 5;i++) {
            Splatter();
            yield return new WaitForSeconds(0.5f);
        }
    }

    public void Walk(float posX) {
        CancelInvoke("StopFire");
        if (state == State.dead) return;

        // Targets snap to 40-unit steps and are clamped to the level width; posX 95 with
        // zombieWidth 2 becomes 80.
        targetPos.x = 40 * Mathf.RoundToInt(posX / 40);

        int zombieWidth = 40 * MainScript.instance.level.zombieWidth;
        targetPos.x = Mathf.Clamp(targetPos.x, -zombieWidth, zombieWidth);

        // A target within 4 units counts as reached, and the walk animation restarts only on a
        // change of direction.
        if (Mathf.Abs(targetPos.x - currentPos.x) > 4) {
            if (targetPos.x > currentPos.x && state != State.walkRight) {
                state = State.walkRight;
                anim.Play("Clerk_WalkRight");
            } else if (targetPos.x < currentPos.x && state != State.walkLeft) {
                state = State.walkLeft;
                anim.Play("Clerk_WalkLeft");
            }
        } else {
            if (state == State.idle) return;
            state = State.idle;
            anim.Play("Clerk_Idle");
        }
    }

    public void NoAmmo(Vector2 aimPos) {
        if (state == State.dead) return;
        state = State.aiming;
        // Sound arrays are indexed by weaponType - 1, so eqiuppedGun must be at least 1 and no
        // larger than each array's length.
        shotSource.clip = noAmmoSounds[weaponType - 1];
        shotSource.Play();
        Aim(aimPos);
    }

    public void Aim(Vector2 aimPos) {
        if (state == State.dead) return;
        // A zero aim position is ignored, leaving the pose and any pending StopAim or StopFire
        // untouched.
        if (aimPos == Vector2.zero) return;
        CancelInvoke("StopAim");
        CancelInvoke("StopFire");
        // The reload sound plays only on entering the aiming state, not on every aim update.
        if (state != State.aiming) {
            reloadSource.clip = reloadSounds[weaponType - 1];
            reloadSource.Play();
        }
        state = State.aiming;
        float angle = RSMath.FixAngle(180+RSMath.GetAngle(instance.currentPos, aimPos));
        // The angle picks the clip's start point as 0.5 - angle / 150, clamped to 0..1, so angle 0
        // starts mid-clip and angle -75 at the end.
        animTime = Mathf.Clamp01(0.5f - angle / 150);
        anim.SetFloat("Speed", 0);
        anim.Play("Clerk_Aim_" + weapon, 0, animTime);
    }

    public void Shoot(Vector3 aimPos) {
        CancelInvoke("StopFire");
        if (state == State.dead) return;
        state = State.shooting;
        shotSource.clip = shotSounds[weaponType - 1];
        shotSource.Play();

        float angle = RSMath.FixAngle(180 + RSMath.GetAngle(instance.currentPos, aimPos));
        animTime = Mathf.Clamp01(0.5f - angle / 150);
        anim.SetFloat("Speed", 0);
        anim.Play("Clerk_Shoot_" + weapon, 0, animTime);

        // The muzzle puff is taken from the pool and placed at puffTarget on each shot.
        Transform puff = PoolManager.instance.Show(puffPrefab);
        PuffScript puffScript = puff.GetComponent<PuffScript>();
        puff.position = puffTarget.position;
        puffScript.Init();

        // After 0.1 s StopFire returns to the aim pose at the same normalized time, unless Shoot,
        // Aim, Walk or Die cancels it first.
        Invoke("StopFire", 0.1f);
    }

    public void StopFire() {
        anim.Play("Clerk_Aim_" + weapon, 0, animTime);
    }

    public void Splatter() {
        Transform splatter = PoolManager.instance.Show(splatterPrefab);
        splatter.SetParent(transform.parent);
        splatter.localScale = Vector3.one;
        Vector3 pos = currentPos;
        // Splatters appear at the clerk's x at a fixed y of -70, under the clerk's own parent.
        pos.y = -70;
        splatter.localPosition = pos;
        SplatterEmitter splatterScript = splatter.GetComponent<SplatterEmitter>();
        splatterScript.Init();
    }

    public void Warn(bool warn)
    {
        if (warn)
        {
            // warnings counts outstanding warn requests; only the first schedules a voice line,
            // 0.5 s later, and any Warn(false) cancels it.
            warnings++;
            if (warnings == 1)
            {
                CancelInvoke("WarnNow");
                Invoke("WarnNow", 0.5f);
            }
        }
        else
        {
            CancelInvoke("WarnNow");
            warnings--;
        }
    }
    void WarnNow()
    {
        talkSource.clip = warningClips[Random.Range(0, warningClips.Length)];
        talkSource.Play();
    }

    public void Done() {
        anim.Play("Clerk_Happy");
        talkSource.clip = doneClips[Random.Range(0, doneClips.Length)];
        talkSource.Play();
    }

}
