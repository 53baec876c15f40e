/*
 * The title screen, which plays its intro through an Animator. Start shows the screen with the
 * title hidden and schedules the intro animation for 1 s later. SkipIntro and Show cancel that
 * pending call and jump to the shown title, and SkipIntro also starts the menu music. Pressing
 * Escape while the screen is showing quits the application.
 */
using UnityEngine;

public class StartScreen : ScreenScript {
    #region ScreenScript
    
    public static StartScreen instance;
    public Animator anim;
    private bool showAnim;

    #endregion
    
    
    
    void Awake()
	{
		instance = this;
        
	}
    //start sequence
    public void Start()
    {
        // base.Show is called to mark the screen shown without the override, which would cancel
        // the intro and play ShowTitle.
        base.Show();
        anim.Play("HideTitle");
        Invoke("ShowIntro",1f);
    }
    public void StartMusic()
    {
        MusicManager.instance.StartMenu(0.5f);
    }
    void ShowIntro()
    {
        anim.Play("ShowTitleIntro");
    }
    public void SkipIntro()
    {
        base.Show();
        // Cancels the delayed intro so it cannot replay the intro over the title that is already
        // shown.
        CancelInvoke("ShowIntro");
        anim.Play("ShowTitle");
        StartMusic();
    }
    public override void Show()
    {
        base.Show();
        CancelInvoke("ShowIntro");
        anim.Play("ShowTitle");
    }
    public override void Hide()
    {
        base.Hide();
        anim.Play("HideTitle");
    }
    #region MonoBehaviour
    
    void Update() 
    {
        if (!isShowing) return;
    
        if(Input.GetKeyDown(KeyCode.Escape))
        { 
            // Escape on the title screen quits the application.
            Application.Quit();
        }
    }
    #endregion
	
}
