/*
 * Start asks Social to authenticate the local user. Each public method then passes one value to a
 * leaderboard, or one fixed achievement ID to Unlock. Every result callback is empty, so a failed
 * sign-in or report goes unnoticed, and nothing checks sign-in before reporting.
 */
using UnityEngine;

/// <summary>
/// Signs the player in and submits the leaderboard scores and achievements through Social.
/// </summary>
public class LoginController : MonoBehaviour {
	public static LoginController instance;

	/// <summary>
	/// SubmitScore reports to best_earnings, while SubmitTotalEarnings reports to total_earnings.
	/// </summary>
	const string streakBoard = "best_streak", scoreBoard = "best_earnings", nightsBoard = "best_nights", earningsBoard = "total_earnings";

	void Awake() {
		instance = this;
	}

	void Start() {
		Social.localUser.Authenticate(success => {});
	}

	public void SubmitStreak(int streak) {
		Social.ReportScore(streak, streakBoard, success => {});
	}

	public void SubmitScore(int score) {
		Social.ReportScore(score, scoreBoard, success => {});
	}

	public void SubmitNights(int nights) {
		Social.ReportScore(nights, nightsBoard, success => {});
	}

	public void SubmitTotalEarnings(int earnings) {
		Social.ReportScore(earnings, earningsBoard, success => {});
	}

	public void EmployeeOfTheMonth() {
		Unlock("employee_of_the_month");
	}

	public void TriggerHappy() {
		Unlock("trigger_happy");
	}

	public void ColorPicker() {
		Unlock("color_picker");
	}

	public void Workaholic() {
		Unlock("workaholic");
	}

	public void GunCollector() {
		Unlock("gun_collector");
	}

	/// <summary>
	/// Progress 100 reports the achievement as fully complete, which unlocks it in one call.
	/// </summary>
	void Unlock(string achievement) {
		Social.ReportProgress(achievement, 100, success => {});
	}
}
