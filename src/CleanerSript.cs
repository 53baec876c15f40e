/*
 * Sweeps a cleaner sprite back and forth across the scene, dropping 50 units at each edge and
 * cleaning any Zombie it touches. StartCleaning begins a run after two seconds, and Update moves
 * the sprite and turns it at x = ±600. StopCleaning ends the run, hides the sprite and calls Reset
 * after three seconds to put it back at the top right.
 */
using UnityEngine;
using UnityEngine.UI;

public class CleanerSript : MonoBehaviour {
    public static CleanerSript instance;

    Vector3 currentPos;
    float speed;
    public SpriteRenderer spRenderer;
    public AudioSource startSource, motorSource;
    public AudioSource[] suckSources;
    public AudioClip startClip, endClip;
    bool isRunning;
    bool isStopping;
    int suckSourceIndex;
    float pitch;

    void Awake() {
        instance = this;
    }

    void Update() {

        // Motor pitch climbs from 0.5 to 1.0 at 0.75 per second, about two-thirds of a second
        // after StartCleaningNow zeroes it.
        pitch = Mathf.Min(0.5f, pitch + 0.1f * Time.deltaTime * 7.5f);
        motorSource.pitch = 0.5f + pitch;
        if (!isRunning) return;
        currentPos += Vector3.left * speed * Time.deltaTime;
        if (Mathf.Abs(currentPos.x) > 600f ) {
            // A run ends at the first edge reached below y = 150; starting from 730, that comes
            // after 12 turns, when y is 130.
            if (currentPos.y < 150f) isStopping = true;
            if (isStopping) {
                StopCleaning();
                isRunning = false;
                isStopping = false;
                return;
            } else {
                Vector3 s = transform.localScale;
                s.x *= -1;
                transform.localScale = s;
                speed *= -1;
                // Clamping back to ±600 stops the next frame from counting the same edge again.
                if (currentPos.x > 600f) currentPos.x = 600;
                if (currentPos.x < -600f) currentPos.x = -600;
                currentPos.y -= 50f;
                currentPos.z = currentPos.y;
                // Each unit lower in y raises the sorting order by 30, so the cleaner draws in
                // front of higher rows as it descends.
                spRenderer.sortingOrder = 20000 - 30 * Mathf.FloorToInt(currentPos.y - 20f);
            }
        }
        transform.localPosition = currentPos;
    }

    void OnTriggerEnter2D(Collider2D other) {
        if (!isRunning) return;
        Zombie zombie = other.transform.GetComponent<Zombie>();
        if (zombie != null) {
            // Rotating through the suck sources lets hits close together overlap rather than
            // restart one clip.
            suckSourceIndex++;
            suckSources[suckSourceIndex % suckSources.Length].Play();
            zombie.Clean();
        }
    }

    public void StopCleaning() {
        // Cancelling a pending start means a StopCleaning during the two-second delay also aborts
        // the run.
        CancelInvoke("StartCleaningNow");
        if (isRunning) {
            startSource.clip = endClip;
            startSource.Play();
            motorSource.Stop();
        }
        isRunning = false;
        spRenderer.enabled = false;
        Invoke("Reset", 3f);
    }

    public void Reset() {
        // The start position is (600, 730, 730); z follows y, as it does after each turn.
        currentPos = Vector3.one * 730;
        currentPos.x = 600;
        spRenderer.sortingOrder = 20000 - 30 * Mathf.FloorToInt(currentPos.y - 20f);
        transform.localPosition = currentPos;
        Vector3 s = transform.localScale;
        s.x = Mathf.Abs(s.x);
        transform.localScale = s;
        isRunning = false;
        spRenderer.enabled = true;
    }

    public void StartCleaning() {
        Invoke("StartCleaningNow",2f);
    }
    void StartCleaningNow()
    {
        // A Reset still pending from an earlier StopCleaning is cancelled, so it can't snap the
        // cleaner back mid-run.
        CancelInvoke("Reset");
        Reset();
        isRunning = true;
        isStopping = false;
        speed = 100f;
        startSource.clip = startClip;
        startSource.Play();
        pitch = 0f;
        motorSource.pitch = 0.5f + pitch;
        motorSource.Play();
    }
} 
