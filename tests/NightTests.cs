/*
 * Plays nights end to end and checks zombie rows, tap chains, the three guns, speed, the end of a
 * night, the helper row, game over, the paycheck, the shirt rack, saved stats and pooled effects.
 * Each test starts a fresh game with Play.Start or Play.FirstNight and drives it with typed
 * commands (tap, hold, press) and frame-by-frame waits. It then reads the outcome from static
 * singletons such as MainScript.instance and StatsManager.instance. ArmedNight and ShortNight
 * build the shared starting states, and PlayOut plays a night until it stops running. Most tests
 * end with Play.Clean, which fails if the game logged an exception or error.
 */
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using Xunit;

public class NightTests
{
    /// <summary>
    /// These are expression-bodied, so they are read on each use and always give the instance of
    /// the game the test started last, not one cached from an earlier start.
    /// </summary>
    static MainScript Main => MainScript.instance;
    static StatsManager Stats => StatsManager.instance;

    /// <summary>Owns gun type at level 3 and equips it, as the shop does.</summary>
    static void Arm(int type)
    {
        // Each BuyWeapon raises the gun one level, as the shop tests show, so three calls take an
        // unowned gun to level 3.
        WeaponsManager.instance.BuyWeapon(type);
        WeaponsManager.instance.BuyWeapon(type);
        WeaponsManager.instance.BuyWeapon(type);
        // Equipping is a plain field write. The value is the gun type, and 0 means nothing is
        // equipped, as the reset test expects.
        WeaponsManager.instance.eqiuppedGun = type;
    }

    static Game ArmedNight(int type)
    {
        // Arm runs between Play.Start and the four presses, so the gun is owned and equipped
        // before dusk loads the ammo.
        Game game = Play.Start();
        Arm(type);
        game.Do("press skip", "press play", "press intro", "press close");
        // Waits for both the running state and a full load: ammo must equal GetAmmo(), because at
        // dusk it counts up one round at a time.
        game.Until(() => Main.state == MainScript.State.running && Main.ammo == WeaponsManager.instance.GetAmmo());
        return game;
    }

    /// <summary>Clears pairs of one colour, lowest first, and shoots a lone zombie that comes close, until the night is over.</summary>
    static void PlayOut(Game game, float max = 200)
    {
        game.Until(() =>
        {
            if (Main.state != MainScript.State.running) return true;
            // Groups the tappable zombies by colour and keeps only the colours with at least two
            // zombies. From those it takes the group whose lowest member has the smallest y. The
            // result is null when no colour has a pair.
            var pair = Play.Tappable().GroupBy(z => z.colorIndex).Where(g => g.Count() >= 2).OrderBy(g => g.Min(z => z.currentPos.y)).FirstOrDefault();
            // The lowest tappable zombie with y under 300, or null when none is that far down.
            Zombie close = Play.Tappable().Where(z => z.currentPos.y < 300).OrderBy(z => z.currentPos.y).FirstOrDefault();
            // Shoots only when there is ammo and the close zombie is lower than the pair, or no
            // pair exists. For example, a close zombie at y 120 against a pair whose lowest is at
            // 200 gets shot; against a pair at 100 the pair is tapped instead.
            if (close != null && Main.ammo > 0 && (pair == null || close.currentPos.y < pair.Min(z => z.currentPos.y)))
                game.Hold(close, 0.4f);
            else if (pair != null)
            {
                // Two taps of one colour start a chain. The 0.6 s wait gives it time to clear
                // itself, which the chain test shows happens between 0.4 s and 0.8 s.
                game.Tap(pair.First());
                game.Tap(pair.Skip(1).First());
                game.Wait(0.6f);
            }
            // Returning false makes Until run another frame. The loop ends when the state leaves
            // running, or fails after max seconds.
            return false;
        }, max);
    }

    [Fact]
    public void ANightSpawnsStaggeredRowsThatWalkDownAndAttack()
    {
        Game game = Play.FirstNight();
        var row = game.FrontRow();
        // The first row stands four wide, 80 apart and centred on x 0.
        Assert.Equal(new[] { -120f, -40f, 40f, 120f }, row.Select(z => z.currentPos.x).OrderBy(x => x));
        float y = row[0].currentPos.y;
        // Rows arrive one after another, so this waits until the second row (rowIndex 1) has all
        // three of its zombies.
        game.Until(() => Play.Zombies().Count(z => z.rowIndex == 1) == 3);
        var second = Play.Zombies().Where(z => z.rowIndex == 1).ToList();
        // The second row sits at the midpoints between front neighbours, and none of it can be
        // tapped while the front row still stands.
        Assert.Equal(new[] { -80f, 0f, 80f }, second.Select(z => z.targetPos.x).OrderBy(x => x));
        Assert.All(second, z => Assert.False(z.isClickable));
        game.Wait(2);
        // y falls as the row walks down.
        Assert.True(row[0].currentPos.y < y);
        // The front row gets up to 90 s to reach its attack.
        game.Until(() => row.Any(z => z.state == Zombie.State.attacking), 90);
        Play.Clean();
    }

    [Fact]
    public void TheZombiesBehindAreTheNextRowsNeighboursAndUnlockWhenTheFrontClears()
    {
        Game game = Play.FirstNight();
        var front = game.FrontRow();
        game.Until(() => Play.Zombies().Count(z => z.rowIndex == 1) == 3);
        var second = Play.Zombies().Where(z => z.rowIndex == 1).ToList();
        // A front zombie's behind set is exactly the second-row zombies 40 away in x. For example,
        // the zombie at -40 has -80 and 0 behind it, and the one at -120 has only -80.
        foreach (Zombie z in front)
            Assert.Equal(second.Where(s => Mathf.Abs(s.targetPos.x - z.targetPos.x) == 40).OrderBy(s => s.index), Main.FindBehind(z).OrderBy(s => s.index));
        // The inner zombie (x ±40) has two zombies behind it. Removing it unlocks both, while the
        // second-row zombie behind only the remaining front pair stays locked.
        Zombie inner = front.OrderBy(z => Mathf.Abs(z.currentPos.x)).First();
        Main.RemoveZombie(inner);
        Assert.All(Main.FindBehind(inner), s => Assert.True(s.isClickable));
        Assert.Contains(second, s => !s.isClickable);
    }

    [Fact]
    public void TapsChainOneColourAndTheChainClearsItself()
    {
        Game game = Play.FirstNight();
        var row = game.FrontRow();
        // Colours are set so that row[0] and row[1] match and the other two cannot join their
        // chain.
        row[0].colorIndex = row[1].colorIndex = 0;
        row[2].colorIndex = row[3].colorIndex = 1;
        game.Tap(row[0]);
        game.Tap(row[1]);
        Assert.True(row[0].isSelected && row[1].isSelected);
        // At 0.4 s the chain has not cleared and no kill is counted; by 0.8 s both zombies are
        // dead.
        game.Wait(0.4f);
        Assert.Equal(0, Stats.kills);
        game.Wait(0.4f);
        Assert.Equal(Zombie.State.dead, row[0].state);
        Assert.Equal(Zombie.State.dead, row[1].state);
        Assert.Equal(2, Stats.kills);
        // Each kill earns 1, so two kills give earnings 2 and add two to colour 0's count.
        Assert.Equal(2, Stats.earnings);
        Assert.Equal(new[] { 2, 0 }, Stats.colorCount.Take(2));
        Assert.Equal("Ä2", ScoreLabel.instance.label.text);
        game.Wait(1);
        // A second later the rack holds one shirt per kill.
        Assert.Equal(2, FillRack.instance.shirtCount);
        Play.Clean();
    }

    [Fact]
    public void ARepeatTapOrAnotherColourEndsTheChainAndLongStreaksPayABonus()
    {
        Game game = Play.FirstNight();
        // Sorting left to right makes the indexes match positions, so the colours read 0, 1, 0, 0
        // across the row.
        var row = game.FrontRow().OrderBy(z => z.currentPos.x).ToList();
        row[0].colorIndex = row[2].colorIndex = row[3].colorIndex = 0;
        row[1].colorIndex = 1;
        // Another colour drops a single pick and starts anew.
        game.Tap(row[1]);
        game.Tap(row[0]);
        Assert.False(row[1].isSelected);
        Assert.True(row[0].isSelected);
        // While chaining, a tap nearer another colour takes a zombie of the chain's colour within reach.
        game.Run($"tap {row[1].currentPos.x + 10} {row[1].currentPos.y + 100}");
        Assert.True(row[2].isSelected);
        Assert.False(row[1].isSelected);
        // row[3] makes the chain three long before the repeat tap on row[0] ends it.
        game.Tap(row[3]);
        // A repeat tap clears at once; three of a kind pay streakBonus[3].
        game.Tap(row[0]);
        game.Wait(0.5f);
        // Three kills pay 3 plus streakBonus[3], and bestStreak records the chain's length.
        Assert.Equal(3, Stats.kills);
        Assert.Equal(3 + Stats.streakBonus[3], Stats.earnings);
        Assert.Equal(3, Stats.bestStreak);
        Play.Clean();
    }

    [Fact]
    public void EachGunKillsItsOwnListAndCountsAmmo()
    {
        // Gun: the zombie aimed at; ammo counts up at dusk one per 0.1 s and down per shot.
        Game game = Play.Start();
        Arm(1);
        game.Do("press skip", "press play", "press intro", "press close");
        // At one round per 0.1 s, 0.35 s into dusk the count is part way, somewhere between 1 and
        // 11.
        game.Wait(0.35f);
        Assert.InRange(Main.ammo, 1, 11);
        game.Until(() => Main.state == MainScript.State.running);
        // A level-3 pistol loads 12 rounds, and the ammo label shows the same number.
        Assert.Equal(12, Main.ammo);
        Assert.Equal("12", AmmoLabel.instance.label.text);
        Zombie target = game.FrontRow()[0];
        // One hold on the aimed zombie spends one round, kills it and counts one in shot.
        game.Hold(target);
        game.Wait(0.2f);
        Assert.Equal(11, Main.ammo);
        Assert.Equal(1, Stats.shot);
        Assert.Equal(Zombie.State.dead, target.state);
        // A mouse held with no touches aims and shoots as a finger does.
        target = game.FrontRow()[0];
        // The mouse point adds the same 100 to y that Play's tap and hold commands add to a
        // zombie's position.
        Input.mousePosition = new Vector3(target.currentPos.x, target.currentPos.y + 100);
        // A 0.5 s press with no touches fires once, taking ammo from 11 to 10.
        Input.mouseButtons[0] = true;
        game.Wait(0.5f);
        Input.mouseButtons[0] = false;
        game.Wait(0.2f);
        Assert.Equal(10, Main.ammo);
        Assert.Equal(Zombie.State.dead, target.state);
        Play.Clean();

        // Shotgun: every zombie within 140 of the one aimed at.
        game = ArmedNight(2);
        target = game.FrontRow().OrderBy(z => z.currentPos.x).First();
        // Only zombies fully faded in and within 140 of the leftmost front zombie count. The shot
        // total must equal the size of this list exactly.
        var near = Play.Zombies().Where(z => z.fadeInAlpha == 1 && Vector3.Distance(z.currentPos, target.currentPos) < 140).ToList();
        game.Hold(target);
        game.Wait(0.2f);
        Assert.Equal(near.Count, Stats.shot);
        Assert.All(near, z => Assert.Equal(Zombie.State.dead, z.state));

        // Machine gun: the front zombie of each column, from the side aimed at, one each 0.1 s.
        game = ArmedNight(3);
        var row = game.FrontRow();
        game.Hold(row[0]);
        // Right after the hold at least one zombie is down, but not the whole row; the next 0.5 s
        // finishes it.
        Assert.InRange(Stats.shot, 1, row.Count - 1);
        game.Wait(0.5f);
        Assert.All(row, z => Assert.Equal(Zombie.State.dead, z.state));
        Play.Clean();
    }

    [Fact]
    public void AnEmptyGunClicksAndKillsNothing()
    {
        Game game = ArmedNight(1);
        // Ammo is emptied by hand after the full load has arrived.
        Main.ammo = 0;
        Zombie target = game.FrontRow()[0];
        game.Hold(target);
        game.Wait(0.2f);
        Assert.Equal(0, Stats.shot);
        Assert.NotEqual(Zombie.State.dead, target.state);
        // The clerk still aims and plays a clip whose name starts with click, but no shot is
        // counted.
        Assert.Equal(Clerk.State.aiming, Clerk.instance.state);
        Assert.StartsWith("click", Clerk.instance.shotSource.clip.name);
        Play.Clean();
    }

    [Fact]
    public void SpeedRisesWithTimeAndKillsUpToTheNightsMaximum()
    {
        Game game = Play.FirstNight();
        LevelSettings level = Main.level;
        // The night starts at the level's minSpeed. Halfway through levelTime the speed has risen
        // by 0.5, and interval is always 5 / speed, so a speed of 2 gives 2.5.
        Assert.Equal(level.minSpeed, Main.speed, 2);
        game.Until(() => Main.elapsedTime >= level.levelTime / 2);
        Assert.Equal(level.minSpeed + 0.5f, Main.speed, 1);
        Assert.Equal(5 / Main.speed, Main.interval, 3);
        var row = game.FrontRow();
        float before = Main.speed;
        // Each removal adds killSpeed / 100 to the speed. For example, a row of 4 with a killSpeed
        // of 5 adds 0.2.
        foreach (Zombie z in row) Main.RemoveZombie(z);
        // One frame gives the speed update time to take the removals in.
        game.Wait(Game.Step);
        Assert.Equal(before + level.killSpeed * row.Count / 100f, Main.speed, 2);
        // A hundred more removals push the speed past its cap, and it stops at exactly maxSpeed.
        for (int i = 0; i < 100; i++) Main.RemoveZombie(row[0]);
        game.Wait(Game.Step);
        Assert.Equal(level.maxSpeed, Main.speed);
    }

    [Fact]
    public void TheNightEndsWhenItsLastZombieIsClearedAfterClosingTime()
    {
        Game game = Play.FirstNight();
        // PlayOut returns once the state is no longer running, here because the wave is over.
        PlayOut(game);
        Assert.Equal(MainScript.State.waveover, Main.state);
        Assert.True(Main.isClosed);
        // By the end, the doors have closed and the helper row has come this night.
        Assert.True(Main.didHelp);
        // After 3.5 s the clerk plays the happy animation and the wave-over screen names the night
        // shift.
        game.Wait(3.5f);
        Assert.Equal("Clerk_Happy", Clerk.instance.GetComponent<Animator>().currentState);
        Assert.True(WaveOverScreen.instance.isShowing);
        Assert.Equal("night shift 1 completed!", WaveOverScreen.instance.text.text);
        // The cleaner sweeps the dead away.
        game.Until(() => Play.Zombies().Count == 0, 120);
        game.Do("press play");
        game.Until(() => Main.state == MainScript.State.running);
        // Play on the wave-over screen starts the next night, so levelIndex becomes 2.
        Assert.Equal(2, Main.levelIndex);
        // A start soon after a stop is not undone by the stop's pending reset.
        CleanerSript.instance.StopCleaning();
        CleanerSript.instance.StartCleaning();
        game.Wait(4);
        // The cleaner's x under 600 after 4 s shows the start took effect after the stop.
        Assert.True(CleanerSript.instance.transform.localPosition.x < 600);
        Play.Clean();
    }

    /// <summary>Night 1 with a closing time of 2 s: the first row stands, faded in, when the doors close.</summary>
    static Game ShortNight()
    {
        Game game = Play.FirstNight();
        // levelTime is cut to 2 s, and frames then run until isClosed is set.
        Main.level.levelTime = 2;
        game.Until(() => Main.isClosed);
        return game;
    }

    [Fact]
    public void AfterClosingTimeTheHelperRowPartnersLoneColoursOnce()
    {
        Game game = ShortNight();
        var row = Play.Tappable();
        // Removing the other two leaves two lone colours, 0 and 1.
        row[0].colorIndex = 0;
        row[1].colorIndex = 1;
        row[2].Remove(0);
        row[3].Remove(0);
        // Help comes within 20 s. After it, each lone colour has a partner, giving colours 0, 0,
        // 1, 1 among the living zombies.
        game.Until(() => Main.didHelp, 20);
        game.Wait(1);
        var colours = Play.Zombies().Where(z => z.state != Zombie.State.dead).Select(z => z.colorIndex).OrderBy(c => c);
        Assert.Equal(new[] { 0, 0, 1, 1 }, colours);
        // Another interval passes with no second helper row, so four zombies are still alive.
        game.Wait(Main.interval + 1);
        Assert.Equal(4, Play.Zombies().Count(z => z.state != Zombie.State.dead));
        Play.Clean();
    }

    [Fact]
    public void WhileAColourHasAPairNoHelpComes()
    {
        Game game = ShortNight();
        var row = Play.Tappable();
        // A pair of colour 0 plus one zombie left after the removal. The pair keeps help away for
        // longer than an interval, and the count stays at three.
        row[0].colorIndex = row[1].colorIndex = 0;
        row[2].Remove(0);
        game.Wait(Main.interval + 1);
        Assert.False(Main.didHelp);
        Assert.Equal(3, Play.Zombies().Count(z => z.state != Zombie.State.dead));
    }

    [Fact]
    public void WithNoAmmoAndNoPairLeftEveryZombieAttacks()
    {
        Game game = ShortNight();
        // didHelp is set, so no helper row is due and the only way out is a pair or ammo.
        Main.didHelp = true;
        var row = Play.Tappable();
        // Colours 0, 1, 0, 1 form two pairs, so every zombie stays idle.
        for (int i = 0; i < row.Count; i++) row[i].colorIndex = i % 2;
        game.Wait(0.5f);
        Assert.All(row, z => Assert.Equal(Zombie.State.idle, z.state));
        // Every colour differs and no gun is owned, so every zombie turns to attack.
        for (int i = 0; i < row.Count; i++) row[i].colorIndex = i;
        game.Wait(0.5f);
        Assert.All(row, z => Assert.Equal(Zombie.State.attacking, z.state));
    }

    [Fact]
    public void AZombieReachingTheClerkEndsTheRunAndAVideoRetriesTheNight()
    {
        Game game = Play.FirstNight();
        // Nobody plays, so within 60 s a zombie reaches the clerk.
        game.Until(() => Main.state == MainScript.State.gameover, 60);
        Assert.Equal(Clerk.State.dead, Clerk.instance.state);
        // An empty gun's click leaves the dead clerk dead; dawn turns the sky forward from any angle.
        Clerk.instance.NoAmmo(Vector2.one);
        Assert.Equal(Clerk.State.dead, Clerk.instance.state);
        // The angle is set to 720. The later check expects it to end between 720 and 900.
        TimeScript.instance.angle = 720;
        // Exactly one zombie jumps at the clerk.
        Assert.Single(Play.Zombies(), z => z.state == Zombie.State.jumping);
        // The others fake a jump; the run ends once.
        game.Until(() => Play.Zombies().Any(z => z.GetComponent<Animator>().currentState == "FakeJumpState"));
        game.Wait(3.5f);
        Assert.InRange(TimeScript.instance.angle, 720, 900);
        // The best-nights leaderboard report of 0 is logged once, as the run ends only once.
        Assert.Single(EngineHost.log, "[leaderboard] best_nights 0");
        Assert.True(GameOverScreen.instance.isShowing);
        Assert.True(PayCheckScreen.instance.isShowing);
        // The video retries night 1 from dusk and closes the game-over screen.
        game.Do("press video");
        Assert.False(GameOverScreen.instance.isShowing);
        Assert.Equal(MainScript.State.dusk, Main.state);
        Assert.Equal(1, Main.levelIndex);
        game.Until(() => Main.state == MainScript.State.gameover, 60);
        game.Wait(3.5f);
        // After a second game over, play also restarts at night 1, dusk.
        game.Do("press play");
        Assert.Equal(MainScript.State.dusk, Main.state);
        Assert.Equal(1, Main.levelIndex);
        Play.Clean();
    }

    [Fact]
    public void ThePaycheckPaysEarningsAndANightBonusAndShowsNewBestsOnlyOverAnEarlierOne()
    {
        // A first run sets its bests without a banner.
        Game game = Play.FirstNight();
        // On the first run there is no earlier best, so neither banner shows.
        game.Until(() => PayCheckScreen.instance.isShowing, 60);
        game.Wait(3);
        Assert.False(PayCheckScreen.instance.record.enabled || PayCheckScreen.instance.hiscore.enabled);

        // One night done, then the clerk dies: the earnings plus 100 a night.
        game = ArmedNight(1);
        // bestEarnings is set to 1, so the coming total beats an earlier best and the hiscore
        // banner shows.
        Stats.bestEarnings = 1;
        PlayOut(game);
        game.Until(() => WaveOverScreen.instance.isShowing);
        game.Do("press play");
        game.Until(() => Main.state == MainScript.State.gameover, 200);
        // The snapshot is taken before the paycheck pays out and sets earnings to 0.
        int earnings = Stats.earnings, balance = Stats.balance;
        game.Until(() => PayCheckScreen.instance.isShowing);
        game.Wait(Game.Step);
        // The pay is earnings plus 100 per night, so earnings of 40 over one night show 140.
        Assert.Equal("Ä" + (earnings + 100), PayCheckScreen.instance.paymentText.text);
        Assert.Equal("1 * 100", PayCheckScreen.instance.nightBonusText.text);
        Assert.Equal(earnings + 100, Stats.lifeTimeEarnings);
        Assert.Equal(earnings + 100, Stats.bestEarnings);
        Assert.Equal(1, Stats.bestNights);
        Assert.Equal(0, Stats.earnings);
        // The balance label starts at the old balance and counts up over 4 s to the old balance
        // plus the pay.
        Assert.Equal("Ä" + balance, PayCheckScreen.instance.balanceText.text);
        game.Wait(4);
        Assert.Equal("Ä" + (balance + earnings + 100), PayCheckScreen.instance.balanceText.text);
        Assert.True(PayCheckScreen.instance.hiscore.enabled);
        // record stays off even though best nights rose from 0 to 1.
        Assert.False(PayCheckScreen.instance.record.enabled);
        Assert.Contains(("best_earnings", (long)(earnings + 100)), Social.reportedScores);
        Assert.Contains(("total_earnings", (long)(earnings + 100)), Social.reportedScores);
        Assert.Contains(("best_nights", 1L), Social.reportedScores);
        Play.Clean();
    }

    [Fact]
    public void AFullRackRollsACartThatKnocksTheFrontRowDown()
    {
        // Both starts share one prefs file, so the shirt count carries over.
        string prefs = Play.NewPrefs();
        Game game = Play.FirstNight(prefs);
        var row = game.FrontRow();
        row[0].colorIndex = row[1].colorIndex = 0;
        game.Tap(row[0]);
        game.Tap(row[1]);
        game.Wait(1.5f);
        Assert.Equal(2, FillRack.instance.shirtCount);
        // Two shirts fill 0.002 of the rack, that is 2 of 1000.
        Assert.Equal(0.002f, FillRack.instance.racks[0].shirtImage.fillAmount, 4);
        // Pressing the rack before it is full leaves the count at 2.
        game.Do("press rack");
        Assert.Equal(2, FillRack.instance.shirtCount);

        // Kept across starts; at 1000 the rack blinks and rolls.
        FillRack.instance.shirtCount = 1000;
        // A new start on the same file brings the rack up blinking at 1000.
        game = Play.FirstNight(prefs);
        Assert.Equal("BlinkState", FillRack.instance.racks[0].GetComponent<Animator>().currentState);
        row = game.FrontRow();
        game.Do("press rack");
        game.Wait(3);
        // The cart kills every front-row zombie. Those kills refill the emptied rack with one
        // shirt each, so the count equals the row size.
        Assert.Equal(row.Count, Stats.cartKills);
        Assert.Equal(row.Count, FillRack.instance.shirtCount);
        Assert.All(row, z => Assert.Equal(Zombie.State.dead, z.state));
        Play.Clean();
    }

    [Fact]
    public void StatsAreKeptAcrossStarts()
    {
        string prefs = Play.NewPrefs();
        Game game = Play.Start(prefs);
        Arm(1);
        game.Do("press skip", "press play", "press intro", "press close");
        var row = game.FrontRow();
        // Three of colour 2 are chained, then the pistol fires once. That gives 4 kills, 1 shot
        // and a best streak of 3.
        row[0].colorIndex = row[1].colorIndex = row[2].colorIndex = 2;
        game.Tap(row[0]);
        game.Tap(row[1]);
        game.Tap(row[2]);
        game.Wait(0.8f);
        game.Hold(row[3]);
        game.Wait(0.3f);
        // PlayerPrefs are saved before the second start, as on quit.
        PlayerPrefs.Save();
        game = Play.Start(prefs);
        Assert.Equal(4, Stats.kills);
        Assert.Equal(1, Stats.shot);
        Assert.Equal(3, Stats.bestStreak);
        Assert.Equal(3, Stats.colorCount[2]);
        Assert.Equal(1, WeaponsManager.instance.eqiuppedGun);
        Play.Clean();
    }

    [Fact]
    public void EffectsRunAndGoBackToThePool()
    {
        Game game = ArmedNight(1);
        // The right wagons stand around x 230 (70 + 4 * 40), between 15 below and 12 above it.
        Assert.All(Main.rightWagons, w => Assert.InRange(w.targetPos.x, 70 + 4 * 40 - 15, 70 + 4 * 40 + 12));
        // The carts wear a palette: their blank pixels took its colour.
        var palettes = Main.leftWagons[0].GetComponent<PaletteSwapper>().palettes.Where(c => c.cachedTexture != null).ToList();
        Assert.NotEmpty(palettes);
        Assert.All(palettes, c => Assert.Equal(c.toColors[0], c.cachedTexture.GetPixels()[0]));
        Zombie target = game.FrontRow()[0];
        game.Hold(target);
        game.Wait(0.3f);
        PoolManager pool = PoolManager.instance;
        // The pool's lists are indexed by each prefab's position in prefabNames.
        int droplet = pool.prefabNames.IndexOf("Droplet"), stain = pool.prefabNames.IndexOf("Stain");
        Assert.NotEmpty(pool.shownObjects[droplet].list);
        // One shot makes one puff.
        Assert.Equal(1, pool.addedCount[pool.prefabNames.IndexOf("Puff")]);
        game.Wait(8);
        // After 8 s every droplet and stain has gone back to the pool, and at least one stain was
        // made.
        Assert.Empty(pool.shownObjects[droplet].list);
        Assert.Empty(pool.shownObjects[stain].list);
        Assert.True(pool.addedCount[stain] > 0);
        // The pool hands out hidden copies again before it makes new ones.
        int made = pool.addedCount[droplet];
        game.Hold(game.FrontRow()[0]);
        game.Wait(0.3f);
        // The second shot reuses the hidden droplets, so addedCount does not grow.
        Assert.Equal(made, pool.addedCount[droplet]);
        Play.Clean();
    }
}
