/*
 * Fills a rack display with shirts up to 1000, keeping the count in PlayerPrefs so progress
 * survives restarts. AddShirt parents each incoming shirt to the current rack and counts it. Half
 * a second later, NewShirt hides that shirt and advances the fill image and the marker sprite. A
 * full rack blinks, and MoveRack, when MainScript allows it, flushes the queued shirts, sends the
 * rack away and switches to the other of two racks with the count at zero.
 */
using UnityEngine;
using UnityEngine.UI;
using System.Collections.Generic;

public class FillRack : MonoBehaviour {
    public static FillRack instance;
    public float width;
    int maxRack = 1000;
    public Rack[] racks;
    public Transform shirtPrefab;
    public int _shirtCount;
    int rackIndex = 0;
    bool isFull = false;
    List<Shirt> shirts = new List<Shirt>();

    public Transform pos1;
    public Transform pos2;
    
    /// <summary>
    /// The setter saves on every change, while Start writes the field directly to load the stored
    /// value without saving it again.
    /// </summary>
    public int shirtCount {
        get {
            return _shirtCount;
        }
        set {
            _shirtCount = value;
            PlayerPrefs.SetInt("shirtCount", _shirtCount);
            PlayerPrefs.Save();
        }
    }

    void Awake() {
        instance = this;
    }

    void Start() {

        transform.position = (pos1.position + pos2.position) / 2;

        racks[rackIndex].Init();
        _shirtCount = PlayerPrefs.GetInt("shirtCount");
        if (shirtCount > 0) {
            racks[rackIndex].shirtImage.fillAmount = (float)shirtCount / maxRack;
            Vector2 pos = racks[rackIndex].shirtSprite.transform.localPosition;
            // The marker sits left by the filled fraction of the image width, so 250 shirts on a
            // 400-wide image put it at x = -100.
            pos.x = -racks[rackIndex].shirtImage.rectTransform.sizeDelta.x * shirtCount / maxRack;
            racks[rackIndex].shirtSprite.transform.localPosition = pos;
            racks[rackIndex].shirtSprite.color = ColorManager.instance.lightColors[0];
        }

        if (shirtCount >= maxRack) {
            racks[rackIndex].Blink();
            isFull = true;
        }
    }

    public void AddShirt(Shirt newShirt) {
        newShirt.transform.parent = racks[rackIndex].transform;
        newShirt.startPos = newShirt.transform.localPosition + Vector3.up * 40;
        newShirt.endPos = GetEndPos();

        newShirt.transform.localScale = Vector3.one;
        // The count stops at maxRack, so extra shirts on a full rack don't advance it.
        shirtCount = Mathf.Min(shirtCount + 1, maxRack);
        
        shirts.Add(newShirt);

        // One NewShirt is scheduled per added shirt, and each call takes the oldest queued shirt.
        Invoke("NewShirt", 0.5f);

        if (shirtCount >= maxRack) {
            racks[rackIndex].Blink();
            isFull = true;
        }
    }

    void NewShirt() {
        Shirt shirt = shirts[0];
        shirts.RemoveAt(0);
        racks[rackIndex].shirtSprite.color = shirt.spRenderer.color;
        Vector2 pos = racks[rackIndex].shirtSprite.transform.localPosition;
        pos.x = -racks[rackIndex].shirtImage.rectTransform.sizeDelta.x * shirtCount / maxRack ;
        racks[rackIndex].shirtSprite.transform.localPosition = pos;
        shirt.Hide();
        racks[rackIndex].shirtImage.fillAmount = (float)shirtCount / maxRack;
    }

    Vector3 GetEndPos() {
        int n = Mathf.Min(shirtCount, maxRack);
        // End positions step left by 0.3 × width / 1000 per shirt; with width 1000 the first shirt
        // lands at x = 150 and the 1000th at -149.7, 7 units down.
        return Vector3.right * (width / 2 - (n - 1) * (width / maxRack)) * 0.3f + Vector3.down * 7;
    }

    public void MoveRack(){        
        if (!isFull) return;
        if (MainScript.instance.state != MainScript.State.running) return;
        // The swap happens only if MainScript accepts it, and whether rackIndex is even is passed
        // as the flag.
        if (MainScript.instance.AddRollRack(rackIndex % 2 == 0)) {
            CancelInvoke("NewShirt");
            while (shirts.Count > 0) NewShirt();
            racks[rackIndex].Move();
            // rackIndex alternates between 0 and 1.
            rackIndex = 1 - rackIndex;
            racks[rackIndex].Reset();
            shirtCount = 0;
            isFull = false;
        }        
    }
}
