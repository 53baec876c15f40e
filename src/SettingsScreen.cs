/*
 * A settings screen that registers itself as the static instance. While it is showing, releasing
 * Escape hides it and returns to the start screen.
 */
using UnityEngine;

public class SettingsScreen : ScreenScript {
    #region ScreenScript

    public static SettingsScreen instance;

    #endregion
    
    private void Awake()
    {
        instance = this;
        
    }
    
    #region MonoBehaviour
    
    void Update() 
    {
        if (!isShowing) return;
    
        if(Input.GetKeyUp(KeyCode.Escape)) 
        {
            Hide();
            StartScreen.instance.Show();
        }
    }
    #endregion
}
