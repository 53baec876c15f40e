/*
 * Each easing turns elapsed and duration into a progress value t from 0 to 1 through Progress,
 * shapes t, and blends from start to end by the result.
 */
using UnityEngine;

/// <summary>
/// Easings from start to end over duration; once elapsed reaches duration the result is end.
/// </summary>
public static class RSLerp {

	static float Progress (float elapsed, float duration) {
		// A duration of zero or less jumps straight to the end.
		return duration > 0 ? Mathf.Clamp01 (elapsed / duration) : 1;
	}

	public static float EaseInOutQuad (float start, float end, float elapsed, float duration) {
		float t = Progress (elapsed, duration) * 2;
		// Progress 0.25 gives t = 0.5 and k = 0.125; the second half mirrors the first.
		float k = t < 1 ? 0.5f * t * t : 1 - 0.5f * (2 - t) * (2 - t);
		return start + (end - start) * k;
	}

	public static float EaseInOut (float start, float end, float elapsed, float duration) {
		float t = Progress (elapsed, duration);
		// This is smoothstep; progress 0.5 gives 0.5, with a flat slope at both ends.
		return start + (end - start) * t * t * (3 - 2 * t);
	}

	public static Vector3 EaseOutQuad (Vector3 start, Vector3 end, float elapsed, float duration) {
		float t = Progress (elapsed, duration);
		return start + (end - start) * (t * (2 - t));
	}

	public static Vector2 EaseInOutSine (Vector2 start, Vector2 end, float elapsed, float duration) {
		float t = Progress (elapsed, duration);
		return start + (end - start) * (0.5f - 0.5f * Mathf.Cos (Mathf.PI * t));
	}
}
