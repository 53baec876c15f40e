// The scene, built in code the way the Unity scene holds it: the singletons, the shop floor, the
// screens with their buttons, the pooled prefabs and the game data.
using System;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using UnityEngine.Audio;
using UnityEngine.UI;

/// <summary>
/// Builds the scene under an inactive root and activates it once every field is set, so each Awake
/// (run in creation order) finds what it reads: MainScript before WeaponsManager before Clerk, and
/// StartScreen's Start after MainScript's. The game group sits at the origin with scale 1, so world
/// and game positions are the same.
/// </summary>
public static class Scene
{
    /// <summary>
    /// Game.Look walks this root's whole tree for the texts it reports, so every UI object must sit
    /// somewhere under it.
    /// </summary>
    public static GameObject root;
    /// <summary>Every screen, for look.</summary>
    public static List<ScreenScript> screens;
    /// <summary>The UI buttons in creation order (later ones lie on top): press name, object, handler.</summary>
    public static List<(string name, GameObject go, Action handler)> buttons;
    /// <summary>
    /// One 4x4 sprite shared by every renderer and image. Sprites(n) repeats this same reference n
    /// times rather than making new sprites.
    /// </summary>
    static Sprite blank;
    const float Walk = 0.5f; // length of a zombie's six-step walk cycle at Speed 1

    /// <summary>
    /// Game's constructor calls this after EngineHost.Reset. Each call starts new screen and button
    /// lists and a new root, so a rebuilt game never sees buttons from the previous one.
    /// </summary>
    public static void Build()
    {
        screens = new List<ScreenScript>();
        buttons = new List<(string, GameObject, Action)>();
        // The rect matches the 4x4 texture, and the pivot is at the bottom-left corner.
        blank = Sprite.Create(new Texture2D(4, 4), new Rect(0, 0, 4, 4), Vector2.zero);
        root = new GameObject("Scene");
        root.SetActive(false);
        Transform r = root.transform;
        Add<Camera>(Obj("Camera", r));

        // Prefabs: the pool's originals, under a holder that stays inactive so they never wake.
        Transform p = Obj("Prefabs", r).transform;
        // The holder stays inactive even after the root turns on at the end. Only the pool's
        // copies of these prefabs ever run.
        p.gameObject.SetActive(false);
        Transform stain = Stain("Stain", p), wallStain = Stain("WallStain", p);
        var drop = Add<SplatterParticle>(Obj("Droplet", p));
        drop.spriteRenderer = Add<SpriteRenderer>(drop.gameObject);
        drop.speed = 1; drop.bounce = 0.5f; drop.friction = 0.1f; drop.shootSpeed = 0.2f;
        // The droplet leaves stains from these two prefabs, so they must be created before it.
        drop.stainPrefab = stain; drop.wallStainPrefab = wallStain; drop.splatterSprites = Sprites(3);
        // The two emitters share one droplet prefab and differ only in how many droplets each
        // fires, 6 or 12.
        Transform splatter = Emitter("Splatter", p, drop.transform, 6), blood = Emitter("BloodSplatter", p, drop.transform, 12);
        var puff = Add<PuffScript>(Obj("Puff", p));
        Add<SpriteRenderer>(puff.gameObject);
        puff.anim = Anim(puff.gameObject, "Hide");
        // Show is a 0.3 second clip whose last moment fires Remove, so a puff ends itself when the
        // clip ends.
        puff.anim.AddClip("Show", 0.3f, false, null, (0.3f, "Remove"));

        var bonus = Add<BonusScript>(UI("Bonus", p));
        Transform b = bonus.transform, digits = UI("Digits", b).transform;
        bonus.dollar = Img("Dollar", digits); bonus.image1000 = Img("Bonus1000", digits); bonus.image100 = Img("Bonus100", digits);
        bonus.image10 = Img("Bonus10", digits); bonus.image1 = Img("Bonus1", digits);
        bonus.dollarStroke = Img("DollarStroke", b); bonus.image1000Stroke = Img("Stroke1000", b); bonus.image100Stroke = Img("Stroke100", b);
        bonus.image10Stroke = Img("Stroke10", b); bonus.image1Stroke = Img("Stroke1", b);
        bonus.image = Img("Image", b); bonus.imageStroke = Img("ImageStroke", b);
        // The digits and their strokes share one array of ten sprites, one per decimal digit.
        bonus.sprites = bonus.strokes = Sprites(10);
        bonus.images = bonus.imageStrokes = Sprites(2);
        bonus.audioSource = Src(bonus.gameObject);
        bonus.party = Add<ParticleSystem>(bonus.gameObject);
        bonus.anim = Anim(bonus.gameObject, "InitState");
        // The event times fall inside the 1.5 second clip: Play fires at 0.2 and Remove at the
        // very end.
        bonus.anim.AddClip("ShowState", 1.5f, false, null, (0.2f, "Play"), (1.5f, "Remove"));

        var shirt = Add<Shirt>(Obj("Shirt", p));
        shirt.spRenderer = Add<SpriteRenderer>(shirt.gameObject);
        shirt.normal = shirt.hanged = blank;
        shirt.audioSource = Src(shirt.gameObject);
        shirt.audioClips = Clips("shirt", 3);

        var z = Add<Zombie>(Obj("Zombie", p));
        GameObject zg = z.gameObject;
        z.zombieRenderer = Add<SpriteRenderer>(zg);
        Box(zg, 20, 40, 20); // 60 x 120 above the feet at the zombie's scale of 3
        AudioSource[] zs = Sources(zg, 4);
        z.splatterSource = zs[0]; z.deadSource = zs[1]; z.zombieSource = zs[2]; z.thudSource = zs[3];
        z.splatterClips = Clips("splatter", 3); z.deadClips = Clips("dead", 3); z.thudClips = Clips("thud", 2);
        z.shirtClip = Clip("pick");
        z.bloodSplatterPrefab = blood; z.splatterPrefab = splatter;
        // All three arrays have three entries, filled in step by the loop below.
        z.spriteList = new SpriteList[3]; z.zombieSoundsList = new ZombieSounds[3]; z.tintTextures = new Texture2D[3];
        for (int i = 0; i < 3; i++)
        {
            (z.spriteList[i] = ScriptableObject.CreateInstance<SpriteList>()).list = Sprites(4);
            ZombieSounds s = z.zombieSoundsList[i] = ScriptableObject.CreateInstance<ZombieSounds>();
            s.jumpClip = Clip("jump");
            s.idleClips.AddRange(Clips("idle", 3));
            s.angryClips.AddRange(Clips("angry", 3));
            z.tintTextures[i] = new Texture2D(4, 4);
        }
        Animator za = Anim(zg, "InitState");
        var steps = new (float, string)[6];
        // Each event sits at the middle of one sixth of the cycle. Step1 fires at 0.5 × 0.5 / 6 ≈
        // 0.042 s and Step6 at 0.5 × 5.5 / 6 ≈ 0.458 s.
        for (int i = 0; i < 6; i++) steps[i] = (Walk * (i + 0.5f) / 6, "Step" + (i + 1));
        // Idle and selected walks share the same six step events, and their playback rate follows
        // the Speed parameter.
        za.AddClip("IdleState", Walk, true, "Speed", steps);
        za.AddClip("SelectedState", Walk, true, "Speed", steps);
        foreach (string s in new[] { "RemoveState", "ShotState", "FallLeftState", "FallRightState" })
            za.AddClip(s, 0.5f, false, null, (0.2f, "Died"));
        za.AddClip("JumpState", 0.5f, false, null, (0.5f, "Jumped"));
        za.AddClip("FakeJumpState", 0.5f, false, null, (0.5f, "Jumped"));
        // The order fixes the index of each prefab in every pool list below. The zombie is index
        // 0, which Game.Look finds through pool.prefabs.IndexOf(m.zombiePrefab).
        Transform[] pooled = { z.transform, shirt.transform, bonus.transform, puff.transform, splatter, blood, drop.transform, stain, wallStain };

        // Singletons, the labels first: MainScript's ammo refreshes the ammo label from WeaponsManager's Awake.
        Transform m = Obj("Managers", r).transform, g = Obj("Game", r).transform;
        Transform ui = UI("UI", r).transform, hud = UI("HUD", ui).transform;
        // Only the UI root gets a Canvas, and the HUD and screens hang under it.
        Add<Canvas>(ui.gameObject);
        var score = Add<ScoreLabel>(UI("ScoreLabel", hud));
        score.label = Add<Text>(score.gameObject);
        var ammo = Add<AmmoLabel>(UI("AmmoLabel", hud));
        ammo.label = Add<Text>(ammo.gameObject);
        // These are packed 0xRRGGBB values for Rgb to unpack: ten colours, with light and dark
        // variants made from each.
        int[] rgb = { 0xE84A4A, 0xF39C33, 0xF2D43A, 0x5BC85B, 0x3FC6C6, 0x4A7CE8, 0x9B5BD9, 0xE86AB8, 0x9C6B42, 0xF0F0F0 };
        var colors = Single<ColorManager>(m);
        colors.lightColors = Array.ConvertAll(rgb, v => Rgb(v, 1));
        // The dark variant is the same colour with each channel scaled by 0.55.
        colors.darkColors = Array.ConvertAll(rgb, v => Rgb(v, 0.55f));
        var stats = Single<StatsManager>(m);
        stats.bonusPrefab = bonus.transform;
        stats.streakBonus = new[] { 0, 0, 0, 5, 10, 20, 30, 50, 75, 100 };
        Single<AdsManager>(m);
        Single<LoginController>(m);
        var iap = Single<IAPController>(m);
        iap.coinProducts = new[] { "coins1000", "coins5000" };
        // This list pairs index for index with coinProducts. The two coin buttons buy product 0
        // from the shop and product 1 from the coins popup.
        iap.coinAmounts = new[] { 1000, 5000 };
        var music = Single<MusicManager>(m);
        GameObject mg = music.gameObject;
        music.introSource = Src(mg); music.introMenuSource = Src(mg); music.gameSource = Src(mg);
        music.menuSources = Sources(mg, 2);
        music.menuClips = Clips("menu", 6);
        music.menu = Snap("menu"); music.game = Snap("game"); music.menuNoFX = Snap("menuNoFX"); music.menuNoMusic = Snap("menuNoMusic");
        music.gameNoFX = Snap("gameNoFX"); music.gameNoMusic = Snap("gameNoMusic"); music.noSound = Snap("noSound");
        var pool = Single<PoolManager>(m);
        pool.parent = g;
        // Each of these lists has one entry per pooled prefab, in the same order. Counts start at
        // zero, nothing is locked, and each prefab gets its own empty shown and hidden wrappers.
        pool.prefabs = pooled.ToList();
        pool.prefabNames = pooled.Select(t => t.gameObject.name).ToList();
        pool.prefabCount = pooled.Select(t => 0).ToList();
        pool.addedCount = pooled.Select(t => 0).ToList();
        pool.lockedAmount = pooled.Select(t => false).ToList();
        pool.hiddenObjects = pooled.Select(t => new ListWrapper()).ToList();
        pool.shownObjects = pooled.Select(t => new ListWrapper()).ToList();
        // This is the prefab count, 9, and it matches the length of each list above.
        pool.prefabSize = pooled.Length;

        var main = Single<MainScript>(m);
        main.cartSource = Src(main.gameObject);
        main.countSources = Sources(main.gameObject, 3);
        main.zombiePrefab = z.transform; main.shirtPrefab = shirt.transform; main.parentGroup = g;
        main.ammoSprites = Sprites(3);
        // Night N plays levels[N]; night 1 is short, later nights are longer, wider, faster and more colourful.
        main.levels = new LevelSettings[13];
        // Index 0 uses the same settings as night 1, because k clamps both to 0.
        for (int n = 0; n < 13; n++)
        {
            // For night 5, k is 4, which gives levelTime 70, zombieWidth 6, minSpeed 1.6, maxSpeed
            // 2.8, colours 5 and 3 zombie types. From night 7 on, levelTime stops at 90, and width
            // reaches 8 from night 9.
            int k = Math.Max(n, 1) - 1;
            main.levels[n] = new LevelSettings { levelTime = 30 + 10 * Math.Min(k, 6), zombieWidth = Math.Min(4 + k / 2, 8),
                minSpeed = 1 + 0.15f * k, maxSpeed = 2 + 0.2f * k, killSpeed = 1, colors = Math.Min(3 + k / 2, 9), zombieTypes = Math.Min(1 + k, 3) };
        }
        var weapons = Single<WeaponsManager>(m);
        // Each weapon kind has a four-entry ammo list and a four-entry price list, while each name
        // list has three entries.
        weapons.gunAmmoList = new[] { 0, 5, 8, 12 };
        weapons.shotGunAmmoList = new[] { 0, 4, 6, 9 };
        weapons.machineGunAmmoList = new[] { 0, 3, 5, 8 };
        weapons.gunPrices = new[] { 100, 200, 400, 400 };
        weapons.shotGunPrices = new[] { 250, 400, 700, 700 };
        weapons.machineGunPrices = new[] { 500, 800, 1200, 1200 };
        weapons.gunNames = new[] { "PISTOL", "REVOLVER", "MAGNUM" };
        weapons.shotGunNames = new[] { "SHOTGUN", "DOUBLE BARREL", "COMBAT SHOTGUN" };
        weapons.machineGunNames = new[] { "UZI", "SMG", "MINIGUN" };

        // The shop floor: sky, back wall with doors (z 750), carts, racks, roll cart, cleaner, clerk.
        var sky = Single<TimeScript>(g);
        Transform skyTransform = sky.transform;
        sky.skyRenderer = Add<SpriteRenderer>(sky.gameObject);
        Add<SortingLayer>(sky.gameObject);
        sky.rotationObject = Obj("SkyRotation", skyTransform).transform;
        // The targets sit 600 above and 600 below the rotation object's centre, on opposite sides
        // of the pivot.
        sky.moonTarget = Obj("MoonTarget", sky.rotationObject, 0, 600).transform;
        sky.sunTarget = Obj("SunTarget", sky.rotationObject, 0, -600).transform;
        sky.moon = SR("Moon", skyTransform).transform;
        sky.sun = SR("Sun", skyTransform).transform;
        sky.stars = new[] { SR("Star1", skyTransform, -300, 1000), SR("Star2", skyTransform, 100, 1050), SR("Star3", skyTransform, 350, 980) };
        sky.audioSource = Src(sky.gameObject);
        sky.dayColors = new Gradient();
        // The first and last keys match, so the gradient ends where it starts. One alpha key keeps
        // the sky fully opaque.
        sky.dayColors.SetKeys(new[] { new GradientColorKey(Rgb(0x101830, 1), 0), new GradientColorKey(Rgb(0xF08848, 1), 0.5f),
            new GradientColorKey(Rgb(0x88C8F0, 1), 0.75f), new GradientColorKey(Rgb(0x101830, 1), 1) }, new[] { new GradientAlphaKey(1, 0) });

        // Wall sets y 900 and z 750. The 400-wide walls at x ±400 and the 200-wide doors at ±100
        // run edge to edge from −600 to 600.
        Wall<LeftWall>(g, "LeftWall", -400, 400);
        var leftDoor = Wall<LeftDoor>(g, "LeftDoor", -100, 200);
        var rightDoor = Wall<RightDoor>(g, "RightDoor", 100, 200);
        Wall<RightWall>(g, "RightWall", 400, 400);
        // Only the left door gets these two scripts. The right door goes back to idle through its
        // own RightDoor handling.
        Add<OpenDoor>(leftDoor.gameObject);
        Add<DoorIdle>(leftDoor.gameObject);
        main.door1 = DoorAnim(leftDoor.gameObject);
        // The right door's animator goes both to MainScript and to the door script, which uses it
        // with its four clips.
        main.door2 = rightDoor.anim = DoorAnim(rightDoor.gameObject);
        rightDoor.openDoorClip = Clip("openDoor"); rightDoor.doorOpenClip = Clip("doorOpen");
        rightDoor.closeOpenClip = Clip("closeDoor"); rightDoor.doorClosedClip = Clip("doorClosed");

        var palettes = new ColorPalette[2];
        for (int i = 0; i < 2; i++)
        {
            palettes[i] = ScriptableObject.CreateInstance<ColorPalette>();
            palettes[i].fromColors = new[] { Color.clear };
            // The two palettes map clear to light colours 0 and 5, one palette each.
            palettes[i].toColors = new[] { colors.lightColors[i * 5] };
        }
        // Each side gets two wagons, one above the other at y 130 and 70. The right ones mirror
        // the left ones in x.
        main.leftWagons = new[] { Wagon("WagonL1", g, -230, 130, palettes), Wagon("WagonL2", g, -260, 70, palettes) };
        main.rightWagons = new[] { Wagon("WagonR1", g, 230, 130, palettes), Wagon("WagonR2", g, 260, 70, palettes) };

        var fill = Single<FillRack>(g);
        // Width 200 matches the 200-wide fill image each rack builds in MakeRack.
        fill.width = 200;
        fill.shirtPrefab = shirt.transform;
        fill.pos1 = Obj("RackPos1", g, -330, 40).transform;
        fill.pos2 = Obj("RackPos2", g, -230, 40).transform;
        // The racks lie 500 apart in x under the FillRack object. Game.Look prints their fill
        // amounts in this order.
        fill.racks = new[] { MakeRack("Rack1", fill.transform, 0), MakeRack("Rack2", fill.transform, -500) };

        var cart = Single<RollRack>(g);
        cart.transform.localPosition = new Vector3(0, -1000);
        cart.spriteRenderer = Add<SpriteRenderer>(cart.gameObject);
        Box(cart.gameObject, 60, 100, 0);
        AudioSource[] cs = Sources(cart.gameObject, 3);
        // Each of the three sources is a separate component on the cart, set in the order Sources
        // returns them.
        cart.audioSource = cs[0]; cart.bowlingSource = cs[1]; cart.cartSource = cs[2];

        var cleaner = Single<CleanerSript>(g);
        cleaner.transform.localPosition = new Vector3(600, 730, 730);
        (cleaner.spRenderer = Add<SpriteRenderer>(cleaner.gameObject)).enabled = false;
        Box(cleaner.gameObject, 80, 60, 0); // 60 tall: the rows it sweeps lie 50 apart
        AudioSource[] ls = Sources(cleaner.gameObject, 5);
        // Two sources go to start and motor, and the remaining three become the suck sources.
        cleaner.startSource = ls[0]; cleaner.motorSource = ls[1]; cleaner.suckSources = ls.Skip(2).ToArray();
        cleaner.startClip = Clip("cleanerStart"); cleaner.endClip = Clip("cleanerEnd");

        var clerk = Single<Clerk>(g);
        GameObject cg = clerk.gameObject;
        cg.transform.localPosition = new Vector3(0, 16);
        clerk.spriteRenderer = Add<SpriteRenderer>(cg);
        Animator ca = Anim(cg, "Clerk_Idle", "Clerk_Intro", "Clerk_Die", "Clerk_Happy");
        // The walk clips loop and follow Speed, while the aim and shoot clips below play once.
        ca.AddClip("Clerk_WalkLeft", 0.5f, true, "Speed");
        ca.AddClip("Clerk_WalkRight", 0.5f, true, "Speed");
        // This makes an aim clip and a shoot clip for each of the three gun names, six clips in
        // all.
        foreach (string gun in new[] { "Gun", "Shotgun", "Machinegun" })
        {
            ca.AddClip("Clerk_Aim_" + gun, 1, false, "Speed");
            ca.AddClip("Clerk_Shoot_" + gun, 1, false, "Speed");
        }
        AudioSource[] ks = Sources(cg, 4);
        clerk.reloadSource = ks[0]; clerk.shotSource = ks[1]; clerk.talkSource = ks[2]; clerk.chewSource = ks[3];
        clerk.reloadSounds = Clips("reload", 3); clerk.shotSounds = Clips("shot", 3); clerk.noAmmoSounds = Clips("click", 3);
        clerk.screamClips = Clips("scream", 2); clerk.startClips = Clips("start", 2);
        clerk.warningClips = Clips("warning", 2); clerk.doneClips = Clips("done", 2);
        // Puffs are aimed at a point 20 right and 80 up from the clerk's origin.
        clerk.puffTarget = Obj("PuffTarget", cg.transform, 20, 80).transform;
        clerk.puffPrefab = puff.transform;
        clerk.splatterPrefab = blood;
        main.targetObject = Obj("Target", g).transform;
        main.aimSprite = SR("Aim", g);
        main.ammoList = new SpriteRenderer[12];
        // There are twelve ammo sprites in one row at y −40, from x −330 to −110 in steps of 20.
        for (int i = 0; i < 12; i++) main.ammoList[i] = SR("Ammo" + i, g, -330 + 20 * i, -40);

        // The rest of the UI: streak, night label, rack button and the screens.
        var streak = Add<StreakScript>(UI("Streak", hud));
        Transform st = streak.transform;
        streak.image100 = Img("Streak100", st); streak.image10 = Img("Streak10", st); streak.image1 = Img("Streak1", st);
        streak.image100Stroke = Img("StreakStroke100", st); streak.image10Stroke = Img("StreakStroke10", st); streak.image1Stroke = Img("StreakStroke1", st);
        streak.sprites = streak.strokes = Sprites(10);
        streak.anim = Anim(streak.gameObject, "Show", "Hide");
        streak.audioSource = Src(streak.gameObject);
        streak.audioClips = Clips("streak", 10);
        streak.party = Add<ParticleSystem>(streak.gameObject);
        var night = Add<NightLabelScript>(UI("NightLabel", hud));
        night.image100 = Img("Night100", night.transform); night.image10 = Img("Night10", night.transform); night.image1 = Img("Night1", night.transform);
        night.sprites = Sprites(10);
        (main.nightLabel = night.gameObject).SetActive(false);
        // The rack button calls FillRack.MoveRack directly, with no screen involved.
        Btn("rack", hud, fill.MoveRack);

        var start = Scr<StartScreen>(ui);
        Transform sc = start.child.transform;
        start.anim = Anim(start.gameObject, "HideTitle", "ShowTitle");
        // ShowTitleIntro fires StartMusic halfway through its two seconds.
        start.anim.AddClip("ShowTitleIntro", 2, false, null, (1, "StartMusic"));
        main.titleObject = UI("Title", sc);
        var drip = Add<DrippScript>(UI("Drip", main.titleObject.transform));
        drip.anim = Add<Animator>(drip.gameObject);
        drip.anim.AddClip("DrippState", 2, true);
        // This text only says "debug build"; HideIfRelease decides whether it shows.
        Add<HideIfRelease>(Txt("DebugInfo", sc, "debug build").gameObject);
        Add<ShowIfGameCenter>(UI("GameCenter", sc));
        main.testObject = UI("Test", sc);
        // The test fields start hidden. Game.Type still writes to them by index: 0 is StartLevel
        // and 1 is TimeScale, in the order of this array.
        main.testObject.SetActive(false);
        main.inputFields = new[] { Field("StartLevel", main.testObject.transform), Field("TimeScale", main.testObject.transform) };
        // This "play" is the first of three. Game.Press picks the last active button with a name,
        // so whichever screen is showing decides which play is tapped.
        Add<ButtonBeat>(Btn("play", sc, main.StartGameTapped));
        Btn("skip", sc, start.SkipIntro);
        GameObject shopButton = Btn("shop", sc, ToShop);
        var blink = Add<StoreBlink>(shopButton);
        blink.bgImage = shopButton.GetComponent<Image>();
        blink.image = Img("Blink", shopButton.transform);
        // SettingsScreen.instance is read when the button is clicked, because the settings screen
        // is only built further down.
        Btn("settings", sc, () => { start.Hide(); SettingsScreen.instance.Show(); });
        Btn("test", sc, main.ToggleTest);

        var intro = Scr<IntroScreen>(ui);
        Btn("intro", intro.child.transform, intro.Close);

        var tut = Scr<TutorialScreen>(ui);
        Transform tc = tut.child.transform;
        tut.pickTut = UI("PickTutorial", tc);
        tut.pickAnim = Anim(tut.pickTut, "TutorialState", "HideState");
        tut.shootTut = UI("ShootTutorial", tc);
        tut.shootAnim = Anim(tut.shootTut, "TutorialState", "HideState");
        // Next is called on the TutorialScript that Btn<T> adds to this same button.
        Btn<TutorialScript>("next", tc, t => t.Next());
        Btn("close", tc, tut.Close);

        var wave = Scr<WaveOverScreen>(ui);
        wave.text = Txt("WaveText", wave.child.transform);
        Btn("play", wave.child.transform, main.StartGameTapped);
        Btn("shop", wave.child.transform, ToShop);

        var over = Scr<GameOverScreen>(ui);
        Transform oc = over.child.transform;
        Btn("play", oc, main.StartGameTapped);
        // CoinsPopup.instance is read at click time, because the popup is built further down.
        Btn("video", oc, () => CoinsPopup.instance.ShowUnityAd());
        Btn("shop", oc, ToShop);

        var pay = Scr<PayCheckScreen>(ui);
        Transform pc = pay.child.transform;
        pay.gameScoreText = Txt("Earnings", pc); pay.nightBonusText = Txt("NightBonus", pc);
        pay.paymentText = Txt("Payment", pc); pay.balanceText = Txt("PayBalance", pc);
        (pay.hiscore = SR("Hiscore", pc)).enabled = false;
        (pay.record = SR("Record", pc)).enabled = false;
        pay.audioSource = Src(pay.gameObject); pay.payCheckSource = Src(pay.gameObject);
        pay.countSources = Sources(pay.gameObject, 3);
        pay.anim = Anim(pay.gameObject, "InitState");
        // Within the 1.5 second clip, the score shows at 0.5 s and the count starts at 1 s.
        pay.anim.AddClip("ShowPayCheck", 1.5f, false, null, (0.5f, "ShowScore"), (1, "StartCount"));

        var shop = Scr<ShopScreen>(ui);
        Transform hc = shop.child.transform;
        var money = Add<MoveMoneyBoxIfGoogle>(UI("MoneyBox", hc));
        money.pos1 = UI("MoneyPos1", hc).transform;
        money.pos2 = UI("MoneyPos2", hc).transform;
        shop.totalScoreText = Txt("ShopBalance", money.transform);
        shop.videoText = Txt("VideoText", hc);
        shop.countSources = Sources(shop.gameObject, 3);
        // The three weapon panels get types 1 to 3. Their buttons are registered as buy1–buy3 and
        // equip1–equip3.
        weapons.buttons = new[] { Weapon(1, hc), Weapon(2, hc), Weapon(3, hc) };
        Btn("video", hc, shop.ShowVideo);
        Btn("coins", hc, () => iap.PurchaseProduct(iap.coinProducts[0]));
        Add<ShowIfGoogle>(Btn("removeads", hc, shop.RemoveAds));
        Btn("tshirts", hc, shop.GoTShirtShop);
        Btn("back", hc, () => { shop.Hide(); start.Show(); });

        var settings = Scr<SettingsScreen>(ui);
        Transform ec = settings.child.transform;
        Switch("fx", ec, SwitchButton.SwitchType.soundFXToggle);
        Switch("music", ec, SwitchButton.SwitchType.musicToggle);
        Switch("tutorials", ec, SwitchButton.SwitchType.tutorialsToggle);
        // The type is set after Btn<T> returns. Clicked runs only later, so it reads the right
        // type.
        Btn<SettingsButton>("facebook", ec, s => s.Clicked()).type = SettingsButton.SettingsType.facebookPage;
        Btn<SettingsButton>("restore", ec, s => s.Clicked()).type = SettingsButton.SettingsType.restoreButton;
        Btn("reset", ec, weapons.Reset);
        Btn("removeads", ec, shop.RemoveAds);
        Btn("tshirts", ec, shop.GoTShirtShop);
        Btn("back", ec, () => { settings.Hide(); start.Show(); });

        var coins = Scr<CoinsPopup>(ui);
        Transform pp = coins.child.transform;
        coins.videoButton = Btn("video", pp, shop.ShowVideo);
        Btn("coins", pp, () => iap.PurchaseProduct(iap.coinProducts[1]));
        Btn("back", pp, coins.Hide);
        var gunPopup = Scr<GunPopup>(ui);
        Btn("back", gunPopup.child.transform, gunPopup.Hide);
        // Only the popup's content is hidden; the popup object itself stays active.
        Scr<ProgressPopup>(ui).child.SetActive(false);

        // This one call wakes the whole tree in creation order, so each Awake finds the fields set
        // above. The prefab holder stays inactive.
        root.SetActive(true);
    }

    /// <summary>The shop buttons of the title, wave-over and game-over screens.</summary>
    static void ToShop()
    {
        // All four screens that can lead to the shop are hidden, whichever one is showing, then
        // the shop opens.
        StartScreen.instance.Hide();
        WaveOverScreen.instance.Hide();
        GameOverScreen.instance.Hide();
        PayCheckScreen.instance.Hide();
        ShopScreen.instance.Show();
    }

    static GameObject Obj(string name, Transform parent, float x = 0, float y = 0, float z = 0)
    {
        var go = new GameObject(name);
        // With worldPositionStays false, the new object takes its parent's frame and its local
        // position is set directly.
        go.transform.SetParent(parent, false);
        go.transform.localPosition = new Vector3(x, y, z);
        return go;
    }

    static GameObject UI(string name, Transform parent)
    {
        // UI objects get a RectTransform from the start. Their position is left at the parent's
        // origin.
        var go = new GameObject(name, typeof(RectTransform));
        go.transform.SetParent(parent, false);
        return go;
    }

    static T Add<T>(GameObject go) where T : Component => go.AddComponent<T>();
    /// <summary>
    /// The object is named after its component type, for example "Clerk" or "PoolManager".
    /// </summary>
    static T Single<T>(Transform parent) where T : Component => Add<T>(Obj(typeof(T).Name, parent));
    /// <summary>
    /// The bytes are unpacked as red, green and blue, then scaled by k. For example, 0x804020 with
    /// k 0.5 gives about (0.251, 0.125, 0.063).
    /// </summary>
    static Color Rgb(int v, float k) => new Color((v >> 16 & 255) / 255f * k, (v >> 8 & 255) / 255f * k, (v & 255) / 255f * k);
    static Sprite[] Sprites(int n) => Enumerable.Repeat(blank, n).ToArray();
    /// <summary>
    /// Each clip is one second of mono audio, 44100 samples at 44100 Hz.
    /// </summary>
    static AudioClip Clip(string name) => AudioClip.Create(name, 44100, 1, 44100, false);
    static AudioClip[] Clips(string name, int n) => Enumerable.Range(0, n).Select(i => Clip(name + i)).ToArray();
    static AudioSource Src(GameObject go)
    {
        var source = Add<AudioSource>(go);
        // Every source gets its own clip, so none starts with no clip.
        source.clip = Clip("sound");
        return source;
    }
    static AudioSource[] Sources(GameObject go, int n) => Enumerable.Range(0, n).Select(i => Src(go)).ToArray();
    static AudioMixerSnapshot Snap(string name) => new AudioMixerSnapshot { name = name };

    static SpriteRenderer SR(string name, Transform parent, float x = 0, float y = 0)
    {
        // The sprite renderer sits on a new child at local (x, y), and it always shows the blank
        // sprite.
        var sr = Add<SpriteRenderer>(Obj(name, parent, x, y));
        sr.sprite = blank;
        return sr;
    }

    static Image Img(string name, Transform parent)
    {
        var image = Add<Image>(UI(name, parent));
        image.sprite = blank;
        return image;
    }

    static Text Txt(string name, Transform parent, string text = "")
    {
        var t = Add<Text>(UI(name, parent));
        t.text = text;
        return t;
    }

    static BoxCollider2D Box(GameObject go, float w, float h, float y)
    {
        // The offset moves the box up from the object's origin. An offset of half the height, as
        // the zombie's 40-high box with offset 20 shows, puts its bottom edge at the origin.
        var box = Add<BoxCollider2D>(go);
        box.size = new Vector2(w, h);
        box.offset = new Vector2(0, y);
        return box;
    }

    /// <summary>An animator with one-second clips of the given states and no events.</summary>
    static Animator Anim(GameObject go, params string[] states)
    {
        var a = Add<Animator>(go);
        // Every state made this way is a one-second clip added in the given order.
        foreach (string s in states) a.AddClip(s, 1);
        return a;
    }

    static Animator DoorAnim(GameObject go)
    {
        Animator a = Anim(go, "IdleDoor");
        // OpenDoor fires early at 0.05 s and DoorOpen at the end. OpenAndCloseDoor chains both
        // pairs over two seconds.
        a.AddClip("OpenDoor", 0.5f, false, null, (0.05f, "OpenDoor"), (0.5f, "DoorOpen"));
        a.AddClip("CloseDoor", 0.5f, false, null, (0.05f, "CloseDoor"), (0.5f, "DoorClosed"));
        a.AddClip("OpenAndCloseDoor", 2, false, null, (0.05f, "OpenDoor"), (0.5f, "DoorOpen"), (1.5f, "CloseDoor"), (2, "DoorClosed"));
        return a;
    }

    /// <summary>A button: press-down content, and the handler its click calls, registered under its press name.</summary>
    static GameObject Btn(string name, Transform parent, Action handler)
    {
        GameObject go = UI(name, parent);
        // The Button's target graphic is an Image on the same object.
        Add<Button>(go).image = Add<Image>(go);
        var move = Add<MoveButton>(go);
        move.content = UI("Content", go.transform).transform;
        // This sets the MoveButton's content child and its moveY of 6; what MoveButton does with
        // them is in that class.
        move.moveY = 6;
        // Names repeat across screens, such as play, shop and back. Game.Press tells them apart by
        // which one is active, and later entries win.
        buttons.Add((name, go, handler));
        return go;
    }

    /// <summary>A button whose click goes to a component of its own, e.g. a SwitchButton.</summary>
    static T Btn<T>(string name, Transform parent, Action<T> click) where T : Component
    {
        T c = null;
        // The handler captures c. It is assigned in this same statement and read only when the
        // button is clicked, after Build.
        return c = Add<T>(Btn(name, parent, () => click(c)));
    }

    static void Switch(string name, Transform parent, SwitchButton.SwitchType type)
    {
        var s = Btn<SwitchButton>(name, parent, b => b.Toggle());
        s.type = type;
        // The switch gets its own ON and OFF clips for its Toggle to use.
        s.anim = Anim(s.gameObject, "ON", "OFF");
    }

    static T Scr<T>(Transform parent) where T : ScreenScript
    {
        T s = Add<T>(UI(typeof(T).Name, parent));
        // Each screen's content lives in this child, which other code shows and hides. Game.Look
        // lists a screen when isShowing is true.
        s.child = UI("Content", s.transform);
        screens.Add(s);
        return s;
    }

    static InputField Field(string name, Transform parent)
    {
        var f = Add<InputField>(UI(name, parent));
        f.image = Add<Image>(f.gameObject);
        // The hint is a Text named after the field plus "Hint", placed inside the field.
        f.placeholder = Txt(name + "Hint", f.transform);
        return f;
    }

    static T Wall<T>(Transform parent, string name, float x, float width) where T : WallScript
    {
        // All four wall pieces share y 900 and z 750 and are 400 high. Each has its own bell and
        // door sources.
        var w = Add<T>(Obj(name, parent, x, 900, 750));
        w.boxCollider = Box(w.gameObject, width, 400, 0);
        w.bellSource = Src(w.gameObject);
        w.doorSource = Src(w.gameObject);
        return w;
    }

    static WagonScript Wagon(string name, Transform parent, float x, float y, ColorPalette[] palettes)
    {
        SpriteRenderer sr = SR(name, parent, x, y);
        // Both wagons on a side share the same two palettes array.
        Add<PaletteSwapper>(sr.gameObject).palettes = palettes;
        return Add<WagonScript>(sr.gameObject);
    }

    static Rack MakeRack(string name, Transform parent, float x)
    {
        var rack = Add<Rack>(Obj(name, parent, x));
        Anim(rack.gameObject, "IdleState").AddClip("BlinkState", 0.5f, true);
        rack.shirtImage = Img("RackFill", rack.transform);
        // The fill image gets its own Canvas. It is 200 by 20 and starts empty, with fillAmount 0.
        Add<Canvas>(rack.shirtImage.gameObject);
        rack.shirtImage.rectTransform.sizeDelta = new Vector2(200, 20);
        rack.shirtImage.fillAmount = 0;
        rack.shirtSprite = SR("RackShirt", rack.transform);
        return rack;
    }

    static WeaponButton Weapon(int type, Transform parent)
    {
        var w = Add<WeaponButton>(UI("Weapon" + type, parent));
        w.weaponType = type;
        w.bigbutton = Img("Panel" + type, w.transform);
        w.details = Txt("Details" + type, w.transform);
        w.buyObject = Btn("buy" + type, w.transform, w.BuyButtonTapped);
        w.button = w.buyObject.GetComponent<Button>();
        w.buttonText = Txt("BuyLabel" + type, w.buyObject.transform);
        w.priceText = Txt("Price" + type, w.buyObject.transform);
        // The equip button's Button component is kept, while the buy button's object and Button
        // are both kept.
        w.equipButton = Btn("equip" + type, w.transform, w.EquipButtonTapped).GetComponent<Button>();
        w.equippedColor = Color.white;
        w.notEquippedColor = Color.gray;
        return w;
    }

    static Transform Stain(string name, Transform parent)
    {
        var s = Add<StainScript>(Obj(name, parent));
        s.spRenderer = Add<SpriteRenderer>(s.gameObject);
        return s.transform;
    }

    static Transform Emitter(string name, Transform parent, Transform droplet, int amount)
    {
        var e = Add<SplatterEmitter>(Obj(name, parent));
        // Each emitter starts its droplets 1 to 3 from its origin, and they live 3 s.
        e.particleAmount = amount; e.minStartDist = 1; e.maxStartDist = 3; e.lifeTime = 3;
        e.splatterPrefab = droplet;
        return e.transform;
    }
}

/// <summary>
/// Stands in for the door animator controller's exit transition: the left door, like RightDoor.DoorClosed
/// does for the right one, goes back to its idle state once closed, so the next row can open it again.
/// </summary>
public class DoorIdle : MonoBehaviour
{
    /// <summary>
    /// This plays IdleDoor when a DoorClosed message reaches the left door; the CloseDoor and
    /// OpenAndCloseDoor clips name a DoorClosed event at their end.
    /// </summary>
    void DoorClosed() => GetComponent<Animator>().Play("IdleDoor");
}
