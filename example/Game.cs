// The player's part: builds the scene, runs frames at a fixed step and turns typed commands into
// touches, button taps and keys; look tells what the screen shows.
using System;
using System.Globalization;
using System.Linq;
using System.Text;
using UnityEngine;
using UnityEngine.Audio;
using UnityEngine.EventSystems;
using UnityEngine.UI;

public class Game
{
    public const float Step = 1f / 30;
    public const string Help = "commands: wait S | tap X Y | hold X Y S | press NAME | key escape | type startlevel|timescale VALUE | look | quit";
    bool quit;

    /// <summary>True after the quit command or once the game called Application.Quit.</summary>
    public bool Quit => quit || EngineHost.quitRequested;

    /// <summary>A fresh start: PlayerPrefs read from prefsPath (kept in memory only when null), random numbers from seed.</summary>
    public Game(string prefsPath = null, int seed = 0)
    {
        CultureInfo.CurrentCulture = CultureInfo.InvariantCulture;
        EngineHost.Reset();
        PlayerPrefs.path = string.IsNullOrEmpty(prefsPath) ? null : prefsPath;
        UnityEngine.Random.InitState(seed);
        Scene.Build();
        // The first frame runs before the player can touch anything.
        EngineHost.Frame(Step);
    }

    /// <summary>Runs one typed command.</summary>
    public void Run(string commandLine)
    {
        string[] a = commandLine.Split((char[])null, StringSplitOptions.RemoveEmptyEntries);
        try
        {
            switch (a.Length == 0 ? "" : a[0])
            {
                case "": break;
                case "wait": Wait(F(a[1])); break;
                case "tap": Finger(F(a[1]), F(a[2]), 0); break;
                case "hold": Finger(F(a[1]), F(a[2]), F(a[3])); break;
                case "press": Press(a[1]); break;
                case "key": Key(Enum.Parse<KeyCode>(a[1], true)); break;
                case "type": Type(Array.IndexOf(new[] { "startlevel", "timescale" }, a[1]), a.Length > 2 ? a[2] : ""); break;
                case "look": EngineHost.output?.Invoke(Look()); break;
                case "quit": quit = true; break;
                default: throw new FormatException();
            }
        }
        catch (Exception e) when (e is FormatException || e is IndexOutOfRangeException || e is ArgumentException)
        {
            EngineHost.Log("? " + commandLine.Trim() + " (" + Help + ")");
        }
    }

    /// <summary>Runs the frames of the given seconds of game time.</summary>
    public void Wait(float seconds)
    {
        for (int n = Frames(seconds); n > 0 && !Quit; n--) EngineHost.Frame(Step);
    }

    static int Frames(float seconds) => Mathf.RoundToInt(seconds / (Step * Time.timeScale));
    static float F(string s) => float.Parse(s, CultureInfo.InvariantCulture);

    /// <summary>A touch at world point x, y: down for a frame (kept hold seconds), up, then a frame without it.</summary>
    void Finger(float x, float y, float hold)
    {
        var p = new Vector2(x, y);
        MainScript.instance.OnPointerDown(new PointerEventData { position = p });
        Touch(p, TouchPhase.Began);
        for (int n = Frames(hold); n > 0; n--) Touch(p, TouchPhase.Stationary);
        Touch(p, TouchPhase.Ended);
        Input.touches = new Touch[0];
        EngineHost.Frame(Step);
    }

    static void Touch(Vector2 p, TouchPhase phase)
    {
        Input.touches = new[] { new Touch { position = p, phase = phase } };
        EngineHost.Frame(Step);
    }

    void Key(KeyCode key)
    {
        Input.PressKey(key);
        EngineHost.Frame(Step);
        Input.ReleaseKey(key);
        EngineHost.Frame(Step);
    }

    /// <summary>Taps the topmost button of that name on screen: pointer down, its handler, pointer up, in one frame.</summary>
    void Press(string name)
    {
        var named = Scene.buttons.Where(b => b.name == name).ToList();
        var button = named.LastOrDefault(b => b.go.activeInHierarchy);
        if (button.go == null)
        {
            EngineHost.Log(named.Count == 0 ? "? no button " + name : name + " is not on screen");
            return;
        }
        var move = button.go.GetComponent<MoveButton>();
        var data = new PointerEventData();
        move.OnPointerDown(data);
        EngineHost.Guard(button.handler);
        move.OnPointerUp(data);
        EngineHost.Frame(Step);
    }

    /// <summary>Writes a test-mode field (0 start level, 1 time scale) and hands it to MainScript.</summary>
    void Type(int field, string value)
    {
        InputField f = MainScript.instance.inputFields[field];
        f.text = value;
        EngineHost.Guard(() =>
        {
            if (field == 0) MainScript.instance.SetStartLevel(f);
            else MainScript.instance.SetTimeScale(f);
        });
    }

    /// <summary>What the screen shows: state, open screens, texts, ammo and money, the clerk, the zombies, the rack, the mix.</summary>
    public string Look()
    {
        var sb = new StringBuilder();
        MainScript m = MainScript.instance;
        StatsManager s = StatsManager.instance;
        PayCheckScreen pay = PayCheckScreen.instance;
        sb.AppendLine("state " + m.state + " night " + m.levelIndex + " | screens: " + string.Join(" ", Scene.screens.Where(x => x.isShowing).Select(x => x.GetType().Name))
            + (pay.record.enabled ? " record" : "") + (pay.hiscore.enabled ? " hiscore" : "") + " | title " + StartScreen.instance.anim.currentState);
        Texts(Scene.root.transform, sb);
        sb.AppendLine("ammo " + m.ammo + " gun " + WeaponsManager.instance.eqiuppedGun + " | balance " + s.balance + " earnings " + s.earnings
            + " | nights " + s.nights + " kills " + s.kills);
        sb.AppendLine("clerk " + Clerk.instance.state + " x " + Clerk.instance.currentPos.x.ToString("0"));
        PoolManager pool = PoolManager.instance;
        var zombies = pool.shownObjects[pool.prefabs.IndexOf(m.zombiePrefab)].list.Select(t => t.GetComponent<Zombie>()).Where(z => z.isActive);
        foreach (Zombie z in zombies.OrderBy(z => z.currentPos.y).ThenBy(z => z.currentPos.x))
            sb.AppendLine("zombie " + z.currentPos.x.ToString("0") + " " + z.currentPos.y.ToString("0") + " colour " + z.colorIndex + " " + z.state
                + (z.isSelected ? " selected" : "") + (z.isClickable && z.fadeInAlpha == 1 && (z.state == Zombie.State.idle || z.state == Zombie.State.attacking) ? " tappable" : ""));
        Rack[] racks = FillRack.instance.racks;
        sb.Append("rack " + FillRack.instance.shirtCount + " shirts, fill " + string.Join(" ", racks.Select(r => r.shirtImage.fillAmount.ToString("0.###")))
            + " | mixer " + AudioMixerSnapshot.current?.name);
        return sb.ToString();
    }

    static void Texts(Transform t, StringBuilder sb)
    {
        if (!t.gameObject.activeInHierarchy) return;
        string text = t.GetComponent<Text>()?.text ?? t.GetComponent<InputField>()?.text;
        if (!string.IsNullOrEmpty(text)) sb.AppendLine(t.gameObject.name + ": " + text.Replace("\n", " / "));
        foreach (Transform child in t) Texts(child, sb);
    }
}
