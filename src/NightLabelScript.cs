/*
 * Shows levelIndex as up to three digit sprites and hides leading zeros, refreshed each time the
 * object is enabled.
 */
using UnityEngine;
using UnityEngine.UI;

public class NightLabelScript : MonoBehaviour {
	public static NightLabelScript instance;
	
	public Image image100;
	public Image image10;
	public Image image1;
	
	public Sprite[] sprites;
	
	void Awake () {
		instance = this;
	}
	
	void OnEnable () {
	
		int index = MainScript.instance.levelIndex;
		
		int x100 = Mathf.FloorToInt(index/100);
		if (x100 > 0)
		{
			// sprites is indexed by digit, so it needs ten entries. Hundreds wrap modulo 10 from
			// 1000 up.
			image100.sprite = sprites[x100 % 10];
			image100.gameObject.SetActive(true);
		} else {
			image100.gameObject.SetActive(false);
		}
		
		int x10 = Mathf.FloorToInt((index - x100*100)/10);
		// The tens digit stays visible as a zero when hundreds exist. Example: 105 shows 1, 0, 5.
		if (x10 > 0 || x100 > 0)
		{
			image10.sprite = sprites[x10 % 10];
			image10.gameObject.SetActive(true);
		} else {
			image10.gameObject.SetActive(false);
		}
		
		int x1 = index - x100*100 - x10*10;
		image1.sprite = sprites[x1];

	}
}
