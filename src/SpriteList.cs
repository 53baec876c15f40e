/*
 * Holds a sprite array that Reset refills from every sprite Resources loads under spriteSheetName.
 */
using UnityEngine;

[System.Serializable]
public class SpriteList : ScriptableObject
{
    public string spriteSheetName;
    public Sprite[] list = new Sprite[42];

    public void Reset()
    {
        list = Resources.LoadAll<Sprite>(spriteSheetName);
    }
}
