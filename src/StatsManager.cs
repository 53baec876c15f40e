/*
 * Keeps the player's statistics and the current run's score. Each persistent stat has a property
 * whose setter writes PlayerPrefs and marks the data changed, and LateUpdate flushes it to disk at
 * most once per frame. balance is not stored: it is worked out from lifetime earnings, purchases,
 * rewards and spending. Kill events update the counters and per-color tallies and refresh the
 * score label. Streak and bonus methods spawn pooled bonus popups, spaced one second apart through
 * a shared delay counter.
 */
using UnityEngine;

public class StatsManager : MonoBehaviour {
    public static StatsManager instance;
    
    //serialized field
    public Transform bonusPrefab;
    public int[] streakBonus;
    
    /// <summary>
    /// The delay for the next bonus popup. Each ShowBonus adds bonusQueTime, and each matching
    /// BonusDone takes it off again.
    /// </summary>
    private float bonusQueTotal;
    private float bonusQueTime = 1f;
    private bool changed;
    //properties
    public bool removedAds
    {
        // Writes the flag to PlayerPrefs as 1 or 0. Init reads it back as true only when the
        // stored value is 1.
        set
        {
            _removedAds = value;
            PlayerPrefs.SetInt("removedAds", _removedAds?1:0);
            changed=true;
        }
        get
        {
            return _removedAds;
        }
    }
    /// <summary>
    /// Derived on every read. For example, earned 500, bought 200, rewarded 100 and spent 300 give
    /// 500.
    /// </summary>
    public int balance
    {
        get
        {
            return _lifeTimeEarnings + _lifeTimeBought + _rewarded - lifeTimeSpent;
        }
    }
    public int lifeTimeEarnings
    {
        set
        {
            _lifeTimeEarnings = value;
            PlayerPrefs.SetInt("lifeTimeEarnings", _lifeTimeEarnings);
            changed=true;
        }
        get
        {
            return _lifeTimeEarnings;
        }
    }
    public int lifeTimeSpent
    {
        set
        {
            _lifeTimeSpent = value;
            PlayerPrefs.SetInt("lifeTimeSpent", _lifeTimeSpent);
            changed=true;
        }
        get
        {
            return _lifeTimeSpent;
        }
    }
    public int lifeTimeBought
    {
        set
        {
            _lifeTimeBought = value;
            PlayerPrefs.SetInt("lifeTimeBought", _lifeTimeBought);
            changed=true;
        }
        get
        {
            return _lifeTimeBought;
        }
    }
    public int rewarded
    {
        set
        {
            _rewarded = value;
            PlayerPrefs.SetInt("rewarded", _rewarded);
            changed=true;
        }
        get
        {
            return _rewarded;
        }
    }
    public int bestEarnings
    {
        set
        {
            _bestEarnings = value;
            PlayerPrefs.SetInt("bestEarnings", _bestEarnings);
            changed=true;
        }
        get
        {
            return _bestEarnings;
        }
    }
    public int bestStreak
    {
        set
        {
            _bestStreak= value;
            PlayerPrefs.SetInt("bestStreak", _bestStreak);
            changed=true;
        }
        get
        {
            return _bestStreak;
        }
    }
    public int bestNights
    {
        set
        {
            _bestNights= value;
            PlayerPrefs.SetInt("bestNights", _bestNights);
            changed=true;
        }
        get
        {
            return _bestNights;
        }
    }
    public int kills
    {
        set
        {
            _kills= value;
            PlayerPrefs.SetInt("kills", _kills);
            changed=true;
        }
        get
        {
            return _kills;
        }
    }
    public int shot
    {
        set
        {
            _shot= value;
            PlayerPrefs.SetInt("shot", _shot);
            changed=true;
        }
        get
        {
            return _shot;
        }
    }
    public int cartKills
    {
        set
        {
            _cartKills= value;
            PlayerPrefs.SetInt("cartKills", _cartKills);
            changed=true;
        }
        get
        {
            return _cartKills;
        }
    }
    /// <summary>
    /// Each read loads the array again from PlayerPrefsX. An empty result becomes nine zeros. The
    /// setter does not set changed, so it does not trigger the LateUpdate save.
    /// </summary>
    public int[] colorCount
    {
        set
        {
            _colorCount = value;
            PlayerPrefsX.SetIntArray("colorCount",_colorCount);
        }
        get
        {
            _colorCount = PlayerPrefsX.GetIntArray("colorCount");
            if(_colorCount.Length == 0)
            {
                _colorCount = new int[9];
            }
            return _colorCount;
        }
    }
    //fields
    public bool _removedAds;
    /// <summary>
    /// The current run's earnings, not saved. StartGame resets it.
    /// </summary>
    public int earnings;
    public int _lifeTimeEarnings;
    public int _lifeTimeSpent;
    public int _lifeTimeBought;
    public int _rewarded;
    public int _bestEarnings;
    public int _bestStreak;
    /// <summary>
    /// The current run's night count, not saved. StartGame resets it and LevelDone raises it.
    /// </summary>
    public int nights;
    public int _bestNights;
    public int _kills;
    public int _shot;
    public int _cartKills;
    public int[] _colorCount;
    
    void Awake()
    {
        instance = this;
        Init();
    }
    
    /// <summary>
    /// PlayerPrefs.GetInt returns 0 for a missing key, so a first launch starts with every stat at
    /// zero and removedAds false.
    /// </summary>
    public void Init()
    {
        _lifeTimeEarnings = PlayerPrefs.GetInt("lifeTimeEarnings");
        _lifeTimeSpent = PlayerPrefs.GetInt("lifeTimeSpent");
        _lifeTimeBought = PlayerPrefs.GetInt("lifeTimeBought");
        _bestEarnings = PlayerPrefs.GetInt("bestEarnings");
        _bestStreak = PlayerPrefs.GetInt("bestStreak");
        _bestNights = PlayerPrefs.GetInt("bestNights");
        _kills = PlayerPrefs.GetInt("kills");
        _shot = PlayerPrefs.GetInt("shot");
        _cartKills = PlayerPrefs.GetInt("cartKills");
        _removedAds = PlayerPrefs.GetInt("removedAds")==1;
        _rewarded = PlayerPrefs.GetInt("rewarded");
    }
    /// <summary>
    /// Counts the shot as a kill first, then raises the shot counter. Each step writes PlayerPrefs.
    /// </summary>
    public void Shoot(Zombie zombie)
    {
        Kill(zombie);
        shot++;
    }
    public void Fall(Zombie zombie)
    {
        Kill(zombie);
        cartKills++;
    }
    /// <summary>
    /// The tally is read, changed and written back as a whole array, because the colorCount getter
    /// returns a freshly loaded array. The zombie's colorIndex must be inside its length, which is
    /// 9 when the array is new.
    /// </summary>
    public void Kill(Zombie zombie)
    {
        kills++;
        int[] counts = colorCount;
        counts[zombie.colorIndex]++;
        colorCount = counts;
        
        earnings++;
        ScoreLabel.instance.Refresh();
    }
    
    public void StartGame()
    {
        nights = 0;
        earnings = 0;
        ScoreLabel.instance.Refresh();
    }
    
    public void StartLevel()
    {
        ScoreLabel.instance.Refresh();
    }
    
    public void Resume()
    {
        ScoreLabel.instance.Refresh();
    }
    
    public void LevelDone()
    {
		nights++;
    }
    
    public void ShowPicked(int colorIndex, int count)
    {
        //show
        StreakScript.instance.Show(colorIndex,count);
    }
    public void ShowStreakBonus(int colorIndex, int count)
    { 
        //save top streak
        bestStreak = Mathf.Max(count, bestStreak);
        //bonus for streak
        int bonus = streakBonus[Mathf.Min(count,streakBonus.Length -1)];
        // count is clamped to the last table index. With 5 entries, a streak of 8 uses
        // streakBonus[4].
        ShowBonus(colorIndex,bonus, 0);
        //hide streak
        StreakScript.instance.Hide();
    }
    public void ShowBonus(int colorIndex, int bonus, int type)
    {
        Transform newBonusTRN = PoolManager.instance.Show(bonusPrefab);
        newBonusTRN.SetParent(transform);
        newBonusTRN.localScale = Vector3.one;
        BonusScript newBonusScript = newBonusTRN.GetComponent<BonusScript>();
        newBonusScript.Init(colorIndex,bonus,type, bonusQueTotal);
        // Bonuses shown together are staggered. Three in one frame get delays 0, 1 and 2, and the
        // counter returns to 0 as their BonusDone calls fire at 1, 2 and 3 seconds.
        bonusQueTotal += bonusQueTime;
        // The bonus goes into the run's earnings right away, even though its popup may show later.
        earnings += bonus;
        ScoreLabel.instance.Refresh();
        Invoke("BonusDone", bonusQueTotal);
    }
    void BonusDone()
    {
        bonusQueTotal -= bonusQueTime;
    }
    
    /// <summary>
    /// Many setters can run in one frame, but they lead to only one PlayerPrefs.Save.
    /// </summary>
    void LateUpdate()
    {
        if(changed)
        {
            //save playerpref
            changed = false;
            PlayerPrefs.Save();
        }
    }
}
