/*
 * Shows StatsManager earnings after a fixed prefix symbol, with thousands separators, so 1234567
 * shows as 1,234,567.
 */
using UnityEngine;
using UnityEngine.UI;

public class ScoreLabel : MonoBehaviour
{
	public Text label;

	public static ScoreLabel instance;
	
	void Awake()
	{
		instance = this;	
	}
	
	// Use this for initialization
	void Start ()
	{
		Refresh ();
	}
	
	public void Refresh()
	{
		label.text = "Ä" + StatsManager.instance.earnings.ToString ("#,##0");
	}
}
