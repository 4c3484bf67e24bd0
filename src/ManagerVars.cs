/*
 * Holds shared game state in one persistent object: session values such as the current pack,
 * level, mode and shop flag, plus PlayerPreference values for settings, coins, progress, bonus
 * counts and purchases. Awake keeps the first instance alive across scene loads and destroys later
 * copies. Progress per mode is encoded as pack * 1000 + level and only moves forward, and the
 * getMaxPack and getMaxLevel methods decode it for the menu. Coins are changed in both money and
 * trans, and a cloud sync copies trans back into money. Bonus prices grow with the owned count.
 */
using UnityEngine;

public class ManagerVars : MonoBehaviour
{
#pragma warning disable 0649

    // Keep this class in RAM, no destroy at each level loading
    static ManagerVars instance = null;

    public bool FromGenerator = false;
    public string toLoadGenerator;

    // PACK_ID
    public int currentPack;

    // LEVEL_ID
    public int currentLevel;

    public bool goToShop;

    public EnumGameMode gameMode;

    //---------------
    //     GAME
    //---------------

    public int LEVEL_PER_PACK = 20;
    /// <summary>
    /// Last valid pack index is PACKS_COUNT - 1, used as the cap in levelNext and the knockdown
    /// getters.
    /// </summary>
    public int PACKS_COUNT;

    public PlayerPreferenceBool showAsk4Rate;
    public PlayerPreference askInGame;
    public PlayerPreference askHome;
    /// <summary>
    /// Not a stored preference, so it resets only when this object is recreated; ManagerMenu.Start
    /// sets it after its rating check.
    /// </summary>
    public bool alreadyAsked = false;
    //---------------
    //     SOUND
    //---------------

    public PlayerPreferenceBool
        sound,
        music;

    //---------------
    //    SCORES
    //---------------

    public PlayerPreference
        finishedLevel,
        bonus_used,
        candies_eaten;

    public PlayerPreferenceBool firstLoginPref;

    //---------------
    //    MONEY
    //---------------

    public PlayerPreferenceBool gaveBonus;

    public PlayerPreference money;
    /// <summary>
    /// Receives every add and remove that money gets; SetMoney copies it into money.
    /// </summary>
    public PlayerPreferenceTransaction trans;

    //---------------
    //    PROGRESS
    //---------------

    public PlayerPreference
        progress_classic,
        progress_knockdown;
    //---------------
    //    BONUS
    //---------------

    public PlayerPreference
        candies,
        discos,
        gums,
        bombs;

    //---------------
    //    INAPP
    //---------------

    public PlayerPreferenceBool
            all_buyed,
            infinite_bomb,
            infinite_gum,
            infinite_candy,
            infinite_disco;

    //---------------
    //     GLOBALS
    //---------------

    public PlayerPreference
        squares_killed,
        squares_danced;

    public static ManagerVars Instance
    {
        get
        {
            return instance;
        }
    }

    /// <summary>
    /// A second ManagerVars destroys itself and its GameObject, so the first instance's state is
    /// kept. DontDestroyOnLoad works only on root objects, hence the parent check; a child instance
    /// stays tied to its scene.
    /// </summary>
    void Awake()
    {
        if (instance != null && instance != this)
        {
            Destroy(this);
            Destroy(this.gameObject);
            return;
        }
        instance = this;
        if (transform.parent == null)
        {
            DontDestroyOnLoad(this);
        }

    }

    void Start()
    {
        goToShop = false;
        // After each cloud synchronisation, money is overwritten with trans.
        Cloud.I.OnSynchronized += SetMoney;
    }

    public void setMode(EnumGameMode _mode)
    {
        gameMode = _mode;
    }

    public void addMoney(int _money)
    {
        money.val += _money;
        trans.val += _money;
    }

    public int getMoney()
    {
        return money.val;
    }

    public void removeMoney(int _money)
    {
        money.val -= _money;
        trans.val -= _money;
    }

    public void SetMoney()
    {
        money.val = trans.val;
    }

    /// <summary>
    /// Stores the encoded pack * 1000 + level only if it is larger, so replaying an older level
    /// never lowers progress. Example: pack 2, level 5 gives 2005, which beats 1019 (pack 1, level
    /// 19). The encoding holds while levels stay below 1000.
    /// </summary>
    public void setProgressClassic(int _pack, int _level)
    {
        if (_pack * 1000 + _level > progress_classic.val)
        {
            progress_classic.val = _pack * 1000 + _level;
        }
    }
    public void setProgressKnockdown(int _pack, int _level)
    {
        if (_pack * 1000 + _level > progress_knockdown.val)
        {
            progress_knockdown.val = _pack * 1000 + _level;
        }
    }

    /// <summary>
    /// Rolls into level 0 of the next pack once currentLevel reaches LEVEL_PER_PACK, then records
    /// progress for the current mode. On the last pack, the pack stays at PACKS_COUNT - 1 and the
    /// level returns to 0. Example: with 20 per pack, pack 1 level 19 becomes pack 2 level 0,
    /// stored as 2000.
    /// </summary>
    public void levelNext()
    {
        Instance.currentLevel++;
        if (Instance.currentLevel >= LEVEL_PER_PACK)
        {
            Instance.currentPack = Mathf.Min(Instance.currentPack + 1, PACKS_COUNT - 1);
            Instance.currentLevel = 0;
        }

        if (gameMode == EnumGameMode.CLASSIC)
        {
            setProgressClassic(Instance.currentPack, Instance.currentLevel);
        }
        else if (gameMode == EnumGameMode.KNOCKDOWN)
        {
            setProgressKnockdown(Instance.currentPack, Instance.currentLevel);
        }
    }

    /// <summary>
    /// Unlike getMaxPackKnockdown, this value is not capped at PACKS_COUNT - 1.
    /// </summary>
    public int getMaxPackClassic()
    {
        return progress_classic.val / 1000;
    }

    public int getMaxLevelClassic()
    {
        // Packs before the furthest one are fully open, so LEVEL_PER_PACK is returned and every
        // level index passes the unlock test.
        if (currentPack < getMaxPackClassic())
        {
            return LEVEL_PER_PACK;
        }
        // Within the furthest pack, returns the level part of the encoded value: 2005 % 1000 is 5.
        return progress_classic.val % 1000;
    }

    public int getMaxPackKnockdown()
    {
        return Mathf.Min(progress_knockdown.val / 1000, PACKS_COUNT - 1);
    }

    public int getMaxLevelKnockdown()
    {
        // Clamps the stored value, and writes it back to the preference, at the last pack with
        // level LEVEL_PER_PACK. Example: 10 packs of 20 cap it at 9020.
        if (progress_knockdown.val >= (PACKS_COUNT - 1) * 1000 + LEVEL_PER_PACK)
        {
            progress_knockdown.val = (PACKS_COUNT - 1) * 1000 + LEVEL_PER_PACK;
        }

        if (currentPack < getMaxPackKnockdown())
        {
            return LEVEL_PER_PACK;
        }
        return progress_knockdown.val % 1000;
    }

    public int getNbCandy()
    {
        return candies.val;
    }

    public int getNbDisco()
    {
        return discos.val;
    }

    public int getNbChewingGum()
    {
        return gums.val;
    }

    public int getNbBomb()
    {
        return bombs.val;
    }

    /// <summary>
    /// The count is not lowered while infinite_bomb is set and never drops below 0, but bonus_used
    /// grows on every call; the other three remove methods work the same way.
    /// </summary>
    public void removeBomb()
    {
        if (!infinite_bomb.val)
        {
            bombs.val = Mathf.Max(bombs.val - 1, 0);
        }
        bonus_used.val++;
    }

    public void removeCandy()
    {
        if (!infinite_candy.val)
        {
            candies.val = Mathf.Max(candies.val - 1, 0);
        }
        bonus_used.val++;
    }

    public void removeDisco()
    {
        if (!infinite_disco.val)
        {
            discos.val = Mathf.Max(discos.val - 1, 0);
        }
        bonus_used.val++;
    }

    public void removeChewingGum()
    {
        if (!infinite_gum.val)
        {
            gums.val = Mathf.Max(gums.val - 1, 0);
        }
        bonus_used.val++;
    }

    public void addBomb()
    {
        bombs.val++;
    }

    public void addCandy()
    {
        candies.val++;
    }

    public void addDisco()
    {
        discos.val++;
    }

    public void addChewingGum()
    {
        gums.val++;
    }

    public void addBomb(int i)
    {
        bombs.val += i;
    }

    public void addCandy(int i)
    {
        candies.val += i;
    }

    public void addDisco(int i)
    {
        discos.val += i;
    }

    public void addChewingGum(int i)
    {
        gums.val += i;
    }

    /// <summary>
    /// IDs must match exactly. An unknown ID changes nothing, and this method only ever sets flags
    /// to true.
    /// </summary>
    public void setInAppBuyed(string id)
    {
        if (id == "bbk_shop_all_buyed")
        {
            all_buyed.val = true;
        }
        if (id == "bbk_shop_bomb_buyed")
        {
            infinite_bomb.val = true;
        }
        if (id == "bbk_shop_chewing_buyes")
        {
            infinite_gum.val = true;
        }
        if (id == "bbk_shop_disco_buyed")
        {
            infinite_disco.val = true;
        }
        if (id == "bbk_shop_candy_buyed")
        {
            infinite_candy.val = true;
        }
    }

    public bool hasInfinitBomb()
    {
        return infinite_bomb.val || all_buyed.val;
    }

    public bool hasInfinitChewing()
    {
        return infinite_gum.val || all_buyed.val;
    }

    public bool hasInfinitCandy()
    {
        return infinite_candy.val || all_buyed.val;
    }

    public bool hasInfinitDisco()
    {
        return infinite_disco.val || all_buyed.val;
    }

    /// <summary>
    /// Achievements fire only when the counter equals exactly 100 or 1000, so each fires once as
    /// the counter passes that value.
    /// </summary>
    public void killSquare()
    {
        squares_killed.val++;
        if (squares_killed.val == 100)
        {
            ManagerAchievements.Instance.unlockAchivements(1);
        }
        else if (squares_killed.val == 1000)
        {
            ManagerAchievements.Instance.unlockAchivements(2);
        }
    }

    /// <summary>
    /// Truncated 20 + 2 * count^1.7, where count is the number of gums owned. Example: 0 owned
    /// costs 20; 10 owned gives 20 + 2 * 50.1, so 120.
    /// </summary>
    public int GumPrice()
    {
        return (int)(20 + 2 * Mathf.Pow(gums.val, 1.7f));
    }

    public int DiscoPrice()
    {
        return (int)(30 + 2 * Mathf.Pow(discos.val, 1.85f));
    }

    public int CandyPrice()
    {
        return (int)(40 + 2 * Mathf.Pow(candies.val, 1.975f));
    }

    /// <summary>
    /// Same form as the other prices, with base 50 and exponent 2.06. Example: 10 bombs owned give
    /// 50 + 2 * 114.8, so 279.
    /// </summary>
    public int BombPrice()
    {
        return (int)(50 + 2 * Mathf.Pow(bombs.val, 2.06f));
    }
}
