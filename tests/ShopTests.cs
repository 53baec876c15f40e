/*
 * Drives the shop, its popups and the settings' store buttons with typed commands. It checks
 * balances, gun levels, button labels and the lines the engine host logs for ads, store, analytics
 * and links. The helpers read the shop back: Shown strips the leading sign and thousands commas so
 * a counting balance can be compared as a number, Levels gives the level of guns 1 to 3, and
 * Details and Price read a gun button's texts. BillingStore.SetPaying decides whether a store
 * purchase credits anything.
 */
using System;
using System.Linq;
using System.Threading;
using Billing;
using UnityEngine;
using Xunit;

public class ShopTests
{
    static ShopScreen Shop => ShopScreen.instance;
    static WeaponsManager Guns => WeaponsManager.instance;
    /// <summary>
    /// For example, a label reading 1,500 after its sign parses to 1500.
    /// </summary>
    static int Shown() => int.Parse(Shop.totalScoreText.text.TrimStart('Ä').Replace(",", ""));
    /// <summary>
    /// The level of each gun type 1 to 3, which is 0 while the gun is not owned.
    /// </summary>
    static int[] Levels() => new[] { 1, 2, 3 }.Select(Guns.GetWeaponLevel).ToArray();
    /// <summary>
    /// buttons is zero-based, so gun type 1 uses buttons[0].
    /// </summary>
    static string Details(int type) => Guns.buttons[type - 1].details.text;
    static string Price(int type) => Guns.buttons[type - 1].priceText.text;

    /// <summary>A logged line with that start and end (the remove-ads product id stands between).</summary>
    static bool Logged(string start, string end) => EngineHost.log.Any(l => l.StartsWith(start) && l.EndsWith(end));

    [Fact]
    public void ShopCountsBuysUpgradesEquipsAndEscapeClosesPopupsThenTheShop()
    {
        Game game = Play.Start();
        // With nothing to spend, buy2 opens the coins popup, and escape closes only that popup.
        game.Do("press skip", "press shop", "press buy2");
        Assert.True(CoinsPopup.instance.isShowing);
        game.Run("key escape");
        Assert.False(CoinsPopup.instance.isShowing);
        // The video's 500 counts up on the label over about 2 s while a count sound plays.
        game.Do("press video", "wait 1");
        Assert.InRange(Shown(), 1, 499);
        Assert.Contains(Shop.countSources, s => s.isPlaying);
        game.Run("wait 1.1");
        Assert.Equal("Ä500", Shop.totalScoreText.text);

        // The shotgun costs 250, so the balance drops from 500 to 250. The gun reaches level 1 and
        // is equipped at once with 4 rounds; its next level shows in grey and costs 400.
        game.Do("press buy2", "wait 0.5");
        Assert.InRange(Shown(), 251, 499);
        Assert.Equal(250, StatsManager.instance.balance);
        Assert.Equal(new[] { 0, 1, 0 }, Levels());
        Assert.Equal((2, 4), (Guns.eqiuppedGun, MainScript.instance.ammo));
        Assert.Equal("SHOTGUN\nDAMAGE: MEDIUM\nROUNDS: 4 <color=grey>6</color>", Details(2));
        Assert.Equal(("upgrade", "Ä400"), (Guns.buttons[1].buttonText.text, Price(2)));
        Assert.False(GunPopup.instance.isShowing);
        // The gun popup appears between 0.5 s and 1.1 s after the buy.
        game.Run("wait 0.6");
        Assert.True(GunPopup.instance.isShowing);

        // With 250 left, the 500 minigun opens the coins popup instead of selling.
        game.Run("press buy3");
        Assert.True(CoinsPopup.instance.isShowing);
        game.Run("key escape");
        Assert.Equal((false, true, true), (CoinsPopup.instance.isShowing, GunPopup.instance.isShowing, Shop.isShowing));
        // Escape closes the top screen first: the coins popup, then the gun popup, and only then
        // the shop.
        game.Run("key escape");
        Assert.Equal((false, true), (GunPopup.instance.isShowing, Shop.isShowing));
        // The pistol costs 100 and is equipped on purchase with 5 rounds.
        game.Do("press buy1", "wait 1.1");
        Assert.Equal((1, 5), (Guns.eqiuppedGun, MainScript.instance.ammo));
        Assert.False(GunPopup.instance.isShowing);
        // equip2 switches to an owned gun without buying and sets ammo to the shotgun's 4.
        game.Run("press equip2");
        Assert.Equal((2, 4), (Guns.eqiuppedGun, MainScript.instance.ammo));
        game.Run("key escape");
        Assert.Equal((false, true), (Shop.isShowing, StartScreen.instance.isShowing));

        game.Do("press play", "press intro", "press close");
        game.Until(() => MainScript.instance.state == MainScript.State.running);
        game.Hold(game.FrontRow()[0]);
        // The clerk's animation name carries the equipped gun.
        Assert.Matches("^Clerk_(Aim|Shoot)_Shotgun$", Clerk.instance.GetComponent<Animator>().currentState);
        Play.Clean();
    }

    [Fact]
    public void VideoPaysFiveHundredWhileTheUnpaidStoreCreditsNothingAndTheShirtLinkOpens()
    {
        Game game = Play.Start();
        // buy1 with a balance of 0 opens the coins popup; the video then pays 500 and closes it.
        game.Do("press skip", "press shop", "press buy1", "press video");
        Assert.True(Play.Logged("[ads] video rewardedVideoZone watched"));
        Assert.False(CoinsPopup.instance.isShowing);
        game.Run("wait 2.1");
        Assert.Equal((500, 500, "Ä500"), (StatsManager.instance.rewarded, StatsManager.instance.balance, Shop.totalScoreText.text));

        // An unpaid store logs each purchase but credits nothing, so the balance, lifeTimeBought
        // and removedAds stay unchanged.
        game.Do("press coins", "press removeads", "press tshirts", "wait 2.1");
        Assert.True(Play.Logged("[store] purchase coins1000: unpaid"));
        Assert.True(Logged("[store] purchase ", ".removeads: unpaid"));
        Assert.True(Logged("[analytics] Purchased Remove Ads at ShopScreen product_id=", ".removeads"));
        Assert.True(Play.Logged("[analytics] Opened T-short Shop from ShopScreen"));
        Assert.True(Play.Logged("[url] http://www.tshirt-shop.example/shop/"));
        Assert.Equal((500, 0, false), (StatsManager.instance.balance, StatsManager.instance.lifeTimeBought, StatsManager.instance.removedAds));
        Assert.Equal("Ä500", Shop.totalScoreText.text);

        // Settings logs its own source name for remove-ads and the shirt shop.
        game.Do("press back", "press settings", "press removeads", "press tshirts");
        Assert.True(Logged("[analytics] Purchased Remove Ads in Settings product_id=", ".removeads"));
        Assert.True(Play.Logged("[analytics] Opened T-short Shop from Settings"));
        Play.Clean();
    }

    [Fact]
    public void PricesAndDetailsFollowTheLevelUpToTheTopWhereBuyHidesAndGunCollectorUnlocks()
    {
        Game game = Play.Start();
        StatsManager.instance.lifeTimeEarnings = 4550; // 700 + 1350 + 2500: every gun to level 3
        game.Do("press skip", "press shop", "press equip3");
        Assert.Equal(0, Guns.eqiuppedGun); // not owned
        string[] pistol = { "PISTOL\nDAMAGE: LOW\nROUNDS: 5 ", "PISTOL\nDAMAGE: LOW\nROUNDS: 5 <color=grey>8</color>",
            "REVOLVER\nDAMAGE: LOW\nROUNDS: 8 <color=grey>12</color>", "MAGNUM\nDAMAGE: LOW\nROUNDS: 12 " };
        string[] prices = { "Ä100", "Ä200", "Ä400" };
        // Each level's details show the current rounds and, in grey, the next level's; the top
        // level drops the grey part. Prices double with each level: 100, 200, 400.
        for (int level = 0; level < 3; level++)
        {
            Assert.Equal((pistol[level], prices[level]), (Details(1), Price(1)));
            game.Run("press buy1");
        }
        Assert.Equal(pistol[3], Details(1));
        // At level 3 the buy button hides, and a further BuyWeapon keeps level 3 and 12 rounds.
        Assert.False(Guns.buttons[0].buyObject.activeSelf);
        Guns.BuyWeapon(1);
        Assert.Equal((3, 12), (Guns.gunLevel, MainScript.instance.ammo));

        Assert.Equal(("Ä250", "Ä500"), (Price(2), Price(3)));
        game.Do("press buy2", "press buy2", "press buy2", "press buy3", "press buy3");
        // Prices of 1000 and over get a thousands comma.
        Assert.Equal("Ä1,200", Price(3));
        Assert.False(Play.Logged("[achievement] gun_collector 100"));
        // The gun collector achievement unlocks only after the last gun reaches level 3 and the
        // wait has run.
        game.Do("press buy3", "wait 1.1");
        Assert.True(Play.Logged("[achievement] gun_collector 100"));
        Assert.Equal(new[] { 3, 3, 3 }, Levels());
        Assert.Equal("COMBAT SHOTGUN\nDAMAGE: MEDIUM\nROUNDS: 9 ", Details(2));
        Assert.Equal("MINIGUN\nDAMAGE: HIGH\nROUNDS: 8 ", Details(3));
        // Total spending equals the earnings given, 4550, so the balance ends at 0.
        Assert.Equal((0, 4550, "Ä0"), (StatsManager.instance.balance, StatsManager.instance.lifeTimeSpent, Shop.totalScoreText.text));
        Play.Clean();
    }

    [Fact]
    public void APayingStoreCreditsCoinsInTheShopAndRemoveAdsStopsTheWaveOverInterstitial()
    {
        string prefs = Play.NewPrefs();
        Game game = Play.Start(prefs);
        StatsManager.instance.lifeTimeEarnings = 100;
        // From here on the store pays, so coins1000 credits 1000 and removeads sets removedAds.
        BillingStore.SetPaying(true);
        game.Do("press skip", "press shop", "press video", "press coins", "press removeads", "press buy1", "wait 2.1");
        Assert.True(Play.Logged("[store] purchase coins1000: paid"));
        Assert.Equal((1000, true), (StatsManager.instance.lifeTimeBought, StatsManager.instance.removedAds));
        Assert.Equal("Ä1,500", Shop.totalScoreText.text); // 100 earned + 500 video + 1000 bought - 100 spent

        // The balance and removedAds survive a restart on the same prefs file.
        game = Play.Start(prefs);
        game.Run("wait 0.1");
        Assert.Equal((1500, true), (StatsManager.instance.balance, StatsManager.instance.removedAds));
        Thread.Sleep(10100); // the first interstitial may show 10 s after AdsManager's Start
        // With removedAds set, the wave-over screen shows no interstitial. Once it is cleared, the
        // next Show logs one.
        WaveOverScreen.instance.Show();
        Assert.False(Play.Logged("[ad] interstitial shown"));
        StatsManager.instance.removedAds = false;
        WaveOverScreen.instance.Show();
        Assert.True(Play.Logged("[ad] interstitial shown"));
        // The sound goes off for the ad and the game's mix comes back after it.
        Assert.True(Play.Logged("[mixer] noSound"));
        Assert.Equal("game", UnityEngine.Audio.AudioMixerSnapshot.current.name);
        Play.Clean();
    }
}
