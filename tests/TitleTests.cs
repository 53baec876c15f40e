/*
 * Checks the title screen, the timing of the music, the first play's intro and tutorial, the
 * settings switches and their saved keys, reset and test mode. Tests start the game with
 * Play.Start and drive it with presses, keys and typed fields. Restart saves PlayerPrefs and
 * starts again on the same file, to check what is kept. The shorthand properties read the current
 * singletons on each use. NightDigits gives the night label ten distinct sprites, so the shown
 * digit can be matched by reference.
 */
using System.Linq;
using UnityEngine;
using UnityEngine.Audio;
using Xunit;

/// <summary>The title, a first play, the settings and test mode.</summary>
public class TitleTests
{
    static MainScript Main => MainScript.instance;
    static MusicManager Music => MusicManager.instance;
    static string Title => StartScreen.instance.anim.currentState;
    static string Mix => AudioMixerSnapshot.current.name;
    static NightLabelScript Label => Main.nightLabel.GetComponent<NightLabelScript>();
    /// <summary>
    /// Finds a scene button by its name and returns its SwitchButton. First throws if no button has
    /// that name.
    /// </summary>
    static SwitchButton Switch(string name) => Scene.buttons.First(b => b.name == name).go.GetComponent<SwitchButton>();

    /// <summary>A restart of the program: PlayerPrefs saved as on quit, then a new start on the same file.</summary>
    static Game Restart(string prefs)
    {
        PlayerPrefs.Save();
        return Play.Start(prefs);
    }

    /// <summary>Gives the night label ten different digit sprites, so the digit it shows can be told.</summary>
    static Sprite[] NightDigits() => Label.sprites = Enumerable.Range(0, 10)
        .Select(i => Sprite.Create(new Texture2D(1, 1), new Rect(0, 0, 1, 1), Vector2.zero)).ToArray();

    [Fact]
    public void TheTitleIntroPlaysAfterASecondSkipStartsTheMenuMusicInSixteenSecondBlocksAndBackQuits()
    {
        Game game = Play.Start();
        // The scene's intro and game sources hold one-second clips: give them the lengths the music is built on.
        Music.introSource.clip = AudioClip.Create("intro", 44100 * 9 / 2, 1, 44100, false);
        Music.gameSource.clip = AudioClip.Create("game", 44100 * 16, 1, 44100, false);
        // The title is hidden at 0.9 s, and its intro is showing by 1.1 s.
        game.Wait(0.9f);
        Assert.Equal("HideTitle", Title);
        game.Wait(0.2f);
        Assert.Equal("ShowTitleIntro", Title);
        // The dspTime at the skip is the base for every timing check below.
        double skip = AudioSettings.dspTime;
        game.Do("press skip");
        Assert.Equal("ShowTitle", Title);
        Assert.True(StartScreen.instance.isShowing);
        game.Wait(1);
        Assert.True(Music.introSource.isPlaying);
        game.Wait(4);
        // Five seconds after the skip, menu0 and the game source are both playing.
        Assert.Equal("menu0", Music.menuSources[0].clip.name);
        Assert.True(Music.menuSources[0].isPlaying && Music.gameSource.isPlaying);
        // The loop starts 5 s after the skip; the next block is scheduled a second before each 16 s block ends.
        game.Until(() => AudioSettings.dspTime >= skip + 19.8);
        Assert.Equal(0, Music.index);
        game.Until(() => AudioSettings.dspTime >= skip + 20.2);
        Assert.Equal(1, Music.index);
        Assert.Equal("menu1", Music.menuSources[1].clip.name);
        game.Until(() => AudioSettings.dspTime >= skip + 35.8);
        Assert.Equal(1, Music.index);
        game.Until(() => AudioSettings.dspTime >= skip + 36.2);
        // The two menu sources alternate: the third block loads menu2 into source 0.
        Assert.Equal("menu2", Music.menuSources[0].clip.name);
        // Escape on the title quits and sets game.Quit.
        game.Do("key escape");
        Assert.True(Play.Logged("[quit]"));
        Assert.True(game.Quit);
        Play.Clean();
    }

    [Fact]
    public void TheTitleIntroStartsTheMusicOnceAndASkipBeforeItCancelsIt()
    {
        Game game = Play.Start();
        // Without a skip, the intro starts menu0 somewhere between 1.8 s and 2.2 s.
        game.Wait(1.8f);
        Assert.NotEqual("menu0", Music.menuSources[0].clip.name);
        game.Wait(0.4f);
        Assert.Equal("menu0", Music.menuSources[0].clip.name);
        // After 21 s more the loop has reached index 1, and a late skip leaves it there.
        game.Wait(21);
        Assert.Equal(1, Music.index);
        game.Do("press skip");
        Assert.Equal(1, Music.index);

        game = Play.Start();
        // A skip right away shows the title, and 1.5 s later it still shows.
        game.Do("press skip");
        game.Wait(1.5f);
        Assert.Equal("ShowTitle", Title);
        Play.Clean();
    }

    [Fact]
    public void AFirstPlayShowsTheIntroThenTheTutorialThenDuskAndTheNight()
    {
        Game game = Play.Start();
        // The first play goes to the intro: the clerk at x 27 and both doors open.
        game.Do("press skip", "press play");
        Assert.Equal(MainScript.State.intro, Main.state);
        Assert.True(IntroScreen.instance.isShowing);
        Assert.False(StartScreen.instance.isShowing);
        Assert.Equal(Clerk.State.intro, Clerk.instance.state);
        Assert.Equal(27, Clerk.instance.currentPos.x);
        Assert.Equal("OpenDoor", Main.door1.currentState);
        Assert.Equal("OpenDoor", Main.door2.currentState);
        // press intro closes the doors and shows the tutorial.
        game.Do("press intro");
        Assert.Equal("CloseDoor", Main.door1.currentState);
        Assert.Equal("CloseDoor", Main.door2.currentState);
        Assert.False(IntroScreen.instance.isShowing);
        Assert.True(TutorialScreen.instance.isShowing);
        TutorialScreen tut = TutorialScreen.instance;
        // Before a gun is equipped, next shows the pick page. After one is equipped, next
        // alternates between the shoot and pick pages.
        game.Do("press next");
        Assert.True(tut.pickTut.activeSelf && !tut.shootTut.activeSelf);
        WeaponsManager.instance.BuyWeapon(1);
        WeaponsManager.instance.eqiuppedGun = 1;
        game.Do("press next");
        Assert.True(tut.shootTut.activeSelf && !tut.pickTut.activeSelf);
        game.Do("press next");
        Assert.True(tut.pickTut.activeSelf && !tut.shootTut.activeSelf);
        // The sprites are swapped before close, so the night-1 digit can be matched by reference;
        // the tens image stays hidden for a one-digit night.
        Sprite[] digits = NightDigits();
        game.Do("press close");
        Assert.False(TutorialScreen.instance.isShowing);
        Assert.Equal(MainScript.State.dusk, Main.state);
        Assert.True(Main.nightLabel.activeSelf);
        Assert.Same(digits[1], Label.image1.sprite);
        Assert.False(Label.image10.gameObject.activeSelf);
        game.Wait(1.5f);
        // Over dusk the sky angle sweeps toward 360, and dusk turns to running between 2.8 s and
        // 3.1 s.
        Assert.InRange(TimeScript.instance.angle, 290, 340);
        game.Wait(1.3f);
        Assert.Equal(MainScript.State.dusk, Main.state);
        Assert.InRange(TimeScript.instance.angle, 350, 360);
        game.Wait(0.3f);
        Assert.Equal(MainScript.State.running, Main.state);
        Assert.False(Main.nightLabel.activeSelf);
        Play.Clean();
    }

    [Fact]
    public void TheIntroAndTutorialShowOnceAndTheTutorialAgainWithItsSwitchBackOn()
    {
        string prefs = Play.NewPrefs();
        Game game = Play.FirstNight(prefs);
        // Left alone, night 1 ends in game over within 70 s. Play from there goes straight to dusk
        // at night 1 and skips the intro and tutorial.
        game.Until(() => GameOverScreen.instance.isShowing, 70);
        game.Do("press play");
        Assert.Equal(MainScript.State.dusk, Main.state);
        Assert.Equal(1, Main.levelIndex);
        Assert.False(IntroScreen.instance.isShowing || TutorialScreen.instance.isShowing);

        // After a restart, play still skips the intro and tutorial, because seeing them once is
        // remembered in the file.
        game = Restart(prefs);
        game.Do("press play");
        Assert.Equal(MainScript.State.dusk, Main.state);
        Assert.False(IntroScreen.instance.isShowing || TutorialScreen.instance.isShowing);

        game = Restart(prefs);
        // Turning tutorials back on brings back the tutorial but not the intro.
        game.Do("press settings", "press tutorials", "press back", "press play");
        Assert.Equal(MainScript.State.tutorial, Main.state);
        Assert.True(TutorialScreen.instance.isShowing);
        Assert.False(IntroScreen.instance.isShowing);
        Play.Clean();
    }

    [Fact]
    public void SettingsSwitchesAreSavedSurviveARestartAndSetTheMixAndBackReturnsToTheTitle()
    {
        string prefs = Play.NewPrefs();
        Game game = Play.Start(prefs);
        game.Do("press skip", "press settings");
        Assert.True(SettingsScreen.instance.isShowing);
        Assert.False(StartScreen.instance.isShowing);
        // Music off gives menuNoMusic, and fx off as well gives noSound.
        game.Do("press music");
        Assert.Equal("menuNoMusic", Mix);
        game.Do("press fx");
        Assert.Equal("noSound", Mix);
        // fx goes back on, so the mix returns to menuNoMusic; tutorials is pressed too, which
        // turns that switch off.
        game.Do("press fx", "press tutorials");
        Assert.Equal("menuNoMusic", Mix);
        game.Do("press facebook", "press restore");
        // Restore does nothing: the facebook page's address is the last line.
        Assert.Equal("[url] https://www.facebook.com/examplegamepage", EngineHost.log.Last());
        // Escape from settings returns to the title without quitting.
        game.Do("key escape");
        Assert.True(StartScreen.instance.isShowing);
        Assert.False(SettingsScreen.instance.isShowing);
        Assert.False(game.Quit);

        // After the restart, the mix and switches are loaded from the file, and a running night
        // uses the game form of the same mix.
        game = Restart(prefs);
        Assert.Equal("menuNoMusic", Mix);
        game.Do("press settings");
        Assert.True(Switch("fx").isOn);
        Assert.False(Switch("music").isOn);
        Assert.False(Switch("tutorials").isOn);
        game.Do("press back", "press play", "press intro");
        Assert.Equal(MainScript.State.dusk, Main.state);
        game.Until(() => Main.state == MainScript.State.running);
        Assert.Equal("gameNoMusic", Mix);
        Play.Clean();
    }

    [Fact]
    public void SwitchesAreStoredAsInvertedKeysAndTheMixFollowsBothInMenusAndNights()
    {
        // Each case holds the fx-off flag, the music-off flag, the expected menu mix and the
        // expected night mix. The keys store 1 for off, so a switch shows on when its key is 0.
        var cases = new[] { (0, 0, "menu", "game"), (0, 1, "menuNoMusic", "gameNoMusic"), (1, 0, "menuNoFX", "gameNoFX"), (1, 1, "noSound", "noSound") };
        foreach (var (fxOff, musicOff, menu, night) in cases)
        {
            string prefs = Play.NewPrefs();
            Game game = Play.Start(prefs);
            // Only cases with something turned off go through settings and a restart. The all-on
            // case reads a new file, where GetInt gives 0.
            if (fxOff + musicOff > 0)
            {
                game.Do("press settings");
                if (fxOff == 1) game.Do("press fx");
                if (musicOff == 1) game.Do("press music");
                game = Restart(prefs);
            }
            Assert.Equal(fxOff, PlayerPrefs.GetInt("soundFXOFF"));
            Assert.Equal(musicOff, PlayerPrefs.GetInt("musicOFF"));
            Assert.Equal(menu, Mix);
            game.Do("press settings");
            Assert.Equal(fxOff == 0, Switch("fx").isOn);
            Assert.Equal(musicOff == 0, Switch("music").isOn);
            game.Do("press back", "press play", "press intro", "press close");
            Assert.Equal(MainScript.State.dusk, Main.state);
            Assert.Equal(night, Mix);
        }
        Play.Clean();
    }

    [Fact]
    public void ResetClearsAllProgressAndTheShopShowsIt()
    {
        Game game = Play.Start();
        StatsManager stats = StatsManager.instance;
        // A rewarded total of 600 gives enough balance to buy the pistol.
        stats.rewarded = 600;
        game.Do("press skip", "press shop", "press buy1");
        Assert.Equal(1, WeaponsManager.instance.eqiuppedGun);
        // The stats are set by hand so the reset has something to clear.
        stats.lifeTimeEarnings = 300;
        stats.kills = 9;
        stats.bestStreak = 4;
        stats.colorCount = new[] { 1, 2, 3, 0, 0, 0, 0, 0, 0 };
        game.Do("press back", "press settings", "press reset");
        Assert.Equal(0, stats.balance);
        Assert.Equal(0, WeaponsManager.instance.gunLevel);
        Assert.Equal(0, WeaponsManager.instance.eqiuppedGun);
        Assert.Equal(0, Main.ammo);
        Assert.Equal(0, stats.kills);
        Assert.Equal(0, stats.bestStreak);
        Assert.All(stats.colorCount, n => Assert.Equal(0, n));
        // After the reset the shop shows a balance of 0 and a buy label.
        game.Do("press back", "press shop");
        game.Wait(1.1f);
        Assert.Equal("Ä0", ShopScreen.instance.totalScoreText.text);
        Assert.Equal("buy", WeaponsManager.instance.buttons[0].buttonText.text);
        Play.Clean();
    }

    [Fact]
    public void TestModeStartsANewRunAtTheTypedNightAndRunsAtTheTypedSpeed()
    {
        Game game = Play.Start();
        game.Do("press skip", "press test");
        Assert.False(Main.titleObject.activeSelf);
        Assert.True(Main.testObject.activeSelf);
        // The typed fields set the start night to 4 and the time scale to 3.
        game.Do("type startlevel 4", "type timescale 3");
        // An empty field is a mistake the game shrugs off: both values stay.
        game.Do("type startlevel", "type timescale");
        // Each logged exception must be a FormatException, and the time scale stays at 3.
        Assert.All(EngineHost.log.Where(l => l.StartsWith("[exception]")), l => Assert.Contains("FormatException", l));
        Assert.Equal(3, Time.timeScale);
        Sprite[] digits = NightDigits();
        game.Do("press play", "press intro", "press close");
        Assert.Equal(4, Main.levelIndex);
        Assert.Same(digits[4], Label.image1.sprite);
        // At a time scale of 3, 3.1 s of game time takes about 1.03 s of dspTime, hence the range
        // 1.0 to 1.1.
        double real = AudioSettings.dspTime;
        game.Wait(2.8f);
        Assert.Equal(MainScript.State.dusk, Main.state);
        game.Wait(0.3f);
        Assert.Equal(MainScript.State.running, Main.state);
        Assert.InRange(AudioSettings.dspTime - real, 1.0, 1.1);
    }

    [Fact]
    public void StartLevelIsAtLeastOneAndCountsOnlyInTestModeAndTimeScaleIsAtLeastATenth()
    {
        string prefs = Play.NewPrefs();
        Game game = Play.FirstNight(prefs);
        game = Restart(prefs);
        // startlevel 0 is raised to 1 and timescale 0 to 0.1, and both fields show the raised
        // values.
        game.Do("press test", "type startlevel 0", "type timescale 0");
        Assert.Equal("1", Main.inputFields[0].text);
        Assert.Equal(0.1f, Time.timeScale);
        Assert.Equal("0.1", Main.inputFields[1].text);
        // The time scale goes back to 1, and night 6 starts.
        game.Do("type timescale 1", "type startlevel 6", "press play");
        Assert.Equal(6, Main.levelIndex);

        game = Restart(prefs);
        // Pressing test a second time leaves test mode, so the typed night is ignored and night 1
        // starts at dusk.
        game.Do("press test", "type startlevel 6", "press test", "press play");
        Assert.Equal(MainScript.State.dusk, Main.state);
        Assert.Equal(1, Main.levelIndex);
        Play.Clean();
    }
}
