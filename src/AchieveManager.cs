/*
 * Builds the achievements window at startup and tracks progress for two kinds of achievements: a
 * permanent list configured in achieveInfos and three daily ones drawn at random from
 * allDailyAchieveInfos. The daily draw is stored in PlayerPrefs as pool indices and is redrawn
 * when the local calendar date differs from the saved one. Init runs one frame after Start and
 * creates one Achieve per info under achievesGrid; the window opens only after that. Other scripts
 * report progress through Instance with AddLevel or SetLevel, which find the matching Achieve by
 * type and forward the value. Item unlock events recount the changeable achievements from
 * PlayerPrefs flags.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class AchieveManager : MonoBehaviour
{
    #region "Prefabs"
    [Header("Prefabs")]
    public GameObject achievePrefab;
    public GameObject dailyAchievePrefab;
    #endregion

    #region "Achievements"
    [Header("Achievements")]
    public List<AchieveInfo> achieveInfos;
    /// <summary>
    /// Runtime Achieve components, one per achieveInfos entry and in the same order; built by Init
    /// and searched first by GetAchieveWithType.
    /// </summary>
    public Achieve[] achieves;
    #endregion


    #region "UI"
    [Header("UI")]
    public GameObject achievementsWindow;
    public UIGrid achievesGrid;

    #endregion

    #region EnumTypeAchievements
    /// <summary>
    /// Kind of currency an achievement pays out; each AchieveInfo selects one as typeReward.
    /// </summary>
    public enum TypeRewardAchieve
    {
        Money,
        Cristal
    }


    [Header("TypeRewardAchieve")]
    public Sprite spriteMoney;
    public Sprite spriteCrystal;
    #endregion

    #region Achieve
    [System.Serializable]
    public class AchieveInfo
    {
        public TypeAchive typeAchive;
        public Sprite icon;
        public float[] levels;
        public int[] rewards;
        public TypeRewardAchieve typeReward;
    }

    /// <summary>
    /// The integer value of each member forms the localization key "Achievement_" plus that number,
    /// while PlayerPrefs keys use the member name. Reordering members therefore changes text
    /// lookups, and renaming them leaves saved progress under the old key. The reserved_ members
    /// occupy their numeric slots, so the members after them keep their values.
    /// </summary>
    public enum TypeAchive
    {
        CollectMoney,
        CollectCrystal,
        AllGames_LevelReached,
        Helix_LevelReached,
        Helix_BuyBalls,
        Helix_TimeInGame,
        GameHG_LevelReached,
        GameHG_BuyGlass,
        GameHG_BuyColorDrop,
        DrawCategoriesOpened,
        DrawAvatarsBought,
        DrawTimeInGame,
        KH_Apple,
        DrawColor0Percent,
        KH_BuyKnife,
        DrawTakeFirstPlace,
        DrawColor100Percent,
        DrawTotalRoulette,
        DrawChestsOpened,
        DrawTotalMoney,
        DrawTotalColored,
        DailyDraw_25PassedLevels,
        DailyDraw_GetLevelUp,
        reserved_23,
        reserved_24,
        DailyDraw_5Times3Pictures,
        DailyDraw_5Avatars,
        reserved_27,
        reserved_28,
        reserved_29,
        Daily_TimeInGame,
        DailyDraw_OpenChest,
        Daily_SpinWheel,
        Daily_Play4Games,
        Daily_Helix_TimeInGame,
        Daily_SlimeRoad_TimeInGame,
        Daily_GameHG_TimeInGame,
        Daily_KH_TimeInGame,
        DailyDraw_3WinsARow,
        Daily_CollectCrystal
    }
    #endregion

    #region Daily Achievements

    [Header("Daily Achievements")]
    static int countDailyAchieves = 3;

    // Get from player prefs
    public List<AchieveInfo> curDailyAchieveInfos;

    /// <summary>
    /// One Achieve per entry of curDailyAchieveInfos, created by Init_DailyAchievements and
    /// searched after the permanent list.
    /// </summary>
    public Achieve[] achieves_Daily;

    #endregion

    #region "All Daily Achievements"
    [Header("All Daily Achievements")]
    public List<AchieveInfo> allDailyAchieveInfos;
    #endregion
    #region "debug"
    [Header("Debug")]
    public bool isDebug;
    #endregion
    /// <summary>
    /// Set at the end of Init; until then OpenAchievementsWindow does nothing.
    /// </summary>
    private bool isInit;

    public static AchieveManager Instance;

    /// <summary>
    /// PlayerPrefs key for the date of the last daily draw, stored as the string form of
    /// DateTime.ToBinary.
    /// </summary>
    private string prefTimeKey = "Current Daily Achieve Date";
    private System.DateTime currentDate;


    /// <summary>
    /// Scratch values shared by several methods; they carry nothing from one call to the next.
    /// </summary>
    private int tempInt;
    private bool tempBool;

    /// <summary>
    /// Marks pool indices already taken during a draw or a load; reallocated at the size of
    /// allDailyAchieveInfos each time.
    /// </summary>
    private bool[] usingDailyAchieves;

    private Achieve tempAchieve;

    #region Functions

    public void OpenAchievementsWindow()
    {
        if (!isInit)
        {
            return;
        }
        achievementsWindow.SetActive(true);
    }

    /// <summary>
    /// Clears the four flags that CheckAchieve_Daily_Play4Games counts; called only when a new
    /// day's draw is made.
    /// </summary>
    public void NewDay()
    {
        for (int i = 0; i < 4; i++)
        {
            PlayerPrefs.SetInt("Achieve_Daily_Play4Games_" + i, 0);
        }
    }

    /// <summary>
    /// Progress is the number of the four flags that equal 1. For example, flags 1, 0, 1, 1 give 3,
    /// which is passed to SetLevel and then displayed through Load.
    /// </summary>
    public void CheckAchieve_Daily_Play4Games()
    {
        Achieve achieve = GetAchieveWithType(TypeAchive.Daily_Play4Games);
        if (achieve == null)
        {
            Debug.LogError("Achieve Not Found");
            return;
        }

        tempInt = 0;
        for (int i = 0; i < 4; i++)
        {
            if (PlayerPrefs.GetInt("Achieve_Daily_Play4Games_" + i, 0) == 1)
            {
                tempInt = tempInt + 1;
            }
        }

        achieve.SetLevel(tempInt);
        achieve.Load();
    }

    public void CheckAchieve_AllGames_LevelReached()
    {

        Achieve achieve = GetAchieveWithType(TypeAchive.AllGames_LevelReached);
        if (achieve == null)
        {
            // Returns silently, unlike the daily check, when neither list holds this achievement.
            return;
        }
        // Progress is the lowest current level among four games, and a game with no saved level
        // counts as 1. For example, levels 5, 3, 8 and 2 give 2.
        int[] arr = new int[]{
        PlayerPrefs.GetInt("HelixGame_CurrentLevel", 1),
        PlayerPrefs.GetInt("SlimeRoad_CurrentLevel", 1),
        PlayerPrefs.GetInt("HG_Controller_CurrentLevel", 1),
        PlayerPrefs.GetInt("TH_CurrentPlayerLevel", 1) };
        int val = Mathf.Min(arr);
        achieve.SetLevel(val);
        achieve.Load();
    }

    public void CloseAchievementsWindow()
    {
        achievementsWindow.SetActive(false);
    }

    /// <summary>
    /// Runs once per install, when the pool is large enough. The "Release1" flag stops it from
    /// redrawing the daily set on later launches.
    /// </summary>
    void ResetDailyAfterPatch()
    {
        if (PlayerPrefs.GetInt("Release1", 0) == 0 && allDailyAchieveInfos.Count >= countDailyAchieves)
        {
            // Only the three saved indices are removed; the saved levels and rewards of the new
            // picks are zeroed by the redraw.
            PlayerPrefs.DeleteKey("CurrentDailyAchieveInfosNum_" + 0);
            PlayerPrefs.DeleteKey("CurrentDailyAchieveInfosNum_" + 1);
            PlayerPrefs.DeleteKey("CurrentDailyAchieveInfosNum_" + 2);

            // The saved date is left unchanged, so on the same day TryInitDailyAchievements loads
            // this new draw instead of drawing again.
            ResetDailyAchievement();
            PlayerPrefs.SetInt("Release1", 1);
        }
    }

    private void Awake()
    {
        // Set in Awake so other scripts can reach the manager from their Start. The one-time daily
        // reset also runs here, before InitCor loads the draw.
        Instance = this;

        ResetDailyAfterPatch();

    }

    private void Start()
    {
        StartCoroutine(InitCor());
    }

    private IEnumerator InitCor()
    {
        // Waits until the end of the first frame, after the Start methods of the scene's objects
        // have run, before building entries.
        yield return new WaitForEndOfFrame();
        Init();

        // Changeable achievements are recounted once here after creation, and again on every
        // unlock event.
        CheckChangeableAchievements();
    }


    private void OnEnable()
    {
        // While the manager is enabled, any item unlock recounts the changeable achievements;
        // OnDisable removes the handler, so a disabled or destroyed manager receives no events.
        LockItem.OnLockItemUnlock += CheckChangeableAchievements;
    }

    private void OnDisable()
    {
        LockItem.OnLockItemUnlock -= CheckChangeableAchievements;
    }

    /// <summary>
    /// Draws countDailyAchieves distinct pool indices and saves each one under
    /// CurrentDailyAchieveInfosNum_ plus its slot number. It also zeroes the saved level and reward
    /// of each chosen achievement so that it starts fresh. LoadCurrentDailyAchieveInfos must run
    /// afterwards to turn the saved indices into curDailyAchieveInfos.
    /// </summary>
    void ResetDailyAchievement()
    {
        // Init            
        usingDailyAchieves = new bool[allDailyAchieveInfos.Count];
        for (int i = 0; i < countDailyAchieves; i++)
        {
            // Rerolls until it finds an unused index. This ends only because both callers have
            // checked that the pool is large enough.
            do
            {
                tempInt = Random.Range(0, allDailyAchieveInfos.Count);
            }
            while (usingDailyAchieves[tempInt]);

            // Save Post in Prefs
            PlayerPrefs.SetInt("CurrentDailyAchieveInfosNum_" + i, tempInt);
            PlayerPrefs.SetFloat("achieve_level_" + allDailyAchieveInfos[tempInt].typeAchive.ToString(), 0);
            PlayerPrefs.SetInt("achieve_reward_" + allDailyAchieveInfos[tempInt].typeAchive.ToString(), 0);
            usingDailyAchieves[tempInt] = true;
        }
    }

    /// <summary>
    /// Rebuilds curDailyAchieveInfos from the three saved indices, and a missing key reads as 0. An
    /// index repeated in a later slot is logged and skipped, so the list can hold fewer than three
    /// entries. For example, saved indices 4, 4, 1 give pool entries 4 and 1.
    /// </summary>
    void LoadCurrentDailyAchieveInfos()
    {
        curDailyAchieveInfos = new List<AchieveInfo>();
        usingDailyAchieves = new bool[allDailyAchieveInfos.Count];
        for (int i = 0; i < countDailyAchieves; i++)
        {

            tempInt = PlayerPrefs.GetInt("CurrentDailyAchieveInfosNum_" + i, 0);
            if (usingDailyAchieves[tempInt])
            {
                Debug.LogError("Daily Achievements is same");
                continue;
            }
            usingDailyAchieves[tempInt] = true;
            curDailyAchieveInfos.Add(allDailyAchieveInfos[tempInt]);
        }
    }


    /// <summary>
    /// Chooses between reusing today's draw and making a new one, then creates the daily entries. A
    /// pool smaller than countDailyAchieves stops here, before any daily entry is made.
    /// </summary>
    void TryInitDailyAchievements()
    {
        if (allDailyAchieveInfos.Count < countDailyAchieves)
        {
            Debug.LogError("allDailyAchieveInfos.Count < countDailyAchieves");
            return;
        }


        currentDate = System.DateTime.Now;

        // With no saved value the default is DateTime.MinValue, whose date never matches today, so
        // the first run always makes a draw.
        string savedDate = PlayerPrefs.GetString(prefTimeKey, System.DateTime.MinValue.ToBinary().ToString());
        long tempLong = System.Convert.ToInt64(savedDate);
        System.DateTime oldDate = System.DateTime.FromBinary(tempLong);

        DebugLog(oldDate.ToShortDateString());

        // Compares local calendar dates as formatted strings. A new draw therefore happens at the
        // first launch after local midnight, not 24 hours after the last draw.
        if (currentDate.ToShortDateString() == oldDate.ToShortDateString())
        {
            DebugLog("Dates match");

            LoadCurrentDailyAchieveInfos();
        }
        else
        {
            DebugLog("Dates Not match");

            // The draw must come before the load, because the load reads the indices the draw has
            // just saved.
            ResetDailyAchievement();
            LoadCurrentDailyAchieveInfos();

            NewDay();

            // Saved after the new draw so that a relaunch on the same day loads this draw instead
            // of making another.
            PlayerPrefs.SetString(prefTimeKey, currentDate.ToBinary().ToString());

        }
        Init_DailyAchievements();
    }


    /// <summary>
    /// The body is empty, so every DebugLog call in this class has no effect.
    /// </summary>
    void DebugLog(string log)
    {
    }

    /// <summary>
    /// Creates one daily Achieve per loaded info and copies as many levels and rewards as the info
    /// holds, so the daily prefab's arrays must be at least that long. The display name comes from
    /// the localization key built from the enum's integer value.
    /// </summary>
    void Init_DailyAchievements()
    {
        achieves_Daily = new Achieve[curDailyAchieveInfos.Count];
        for (int i = 0; i < achieves_Daily.Length; i++)
        {
            achieves_Daily[i] = Instantiate(dailyAchievePrefab, achievesGrid.transform).GetComponent<Achieve>();
            achieves_Daily[i].type = curDailyAchieveInfos[i].typeAchive;
            achieves_Daily[i].achieveName = LanguageTexts.Instance.GetText("Achievement_" + ((int)curDailyAchieveInfos[i].typeAchive).ToString());

            achieves_Daily[i].icon.sprite2D = curDailyAchieveInfos[i].icon;
            for (int j = 0; j < curDailyAchieveInfos[i].levels.Length; j++)
            {
                achieves_Daily[i].levels[j] = curDailyAchieveInfos[i].levels[j];
            }
            for (int j = 0; j < curDailyAchieveInfos[i].rewards.Length; j++)
            {
                achieves_Daily[i].rewards[j] = curDailyAchieveInfos[i].rewards[j];
            }
            achieves_Daily[i].typeReward = curDailyAchieveInfos[i].typeReward;
            achieves_Daily[i].Load();
        }
    }


    /// <summary>
    /// Daily entries are instantiated first, so they are added to achievesGrid before the permanent
    /// ones.
    /// </summary>
    void Init()
    {
        TryInitDailyAchievements();

        achieves = new Achieve[achieveInfos.Count];
        for (int i = 0; i < achieves.Length; i++)
        {
            achieves[i] = Instantiate(achievePrefab, achievesGrid.transform).GetComponent<Achieve>();
            achieves[i].type = achieveInfos[i].typeAchive;
            achieves[i].achieveName = LanguageTexts.Instance.GetText("Achievement_" + ((int)achieveInfos[i].typeAchive).ToString());

            achieves[i].icon.sprite2D = achieveInfos[i].icon;
            // Copies exactly five thresholds and five rewards, so every achieveInfos entry and the
            // prefab's Achieve arrays need at least five of each.
            for (int j = 0; j < 5; j++)
            {
                achieves[i].levels[j] = achieveInfos[i].levels[j];
            }
            for (int j = 0; j < 5; j++)
            {
                achieves[i].rewards[j] = achieveInfos[i].rewards[j];
            }
            achieves[i].typeReward = achieveInfos[i].typeReward;
            achieves[i].Load();
        }

        isInit = true;
    }

    #endregion

    #region "Changeable achieves"
    [Header("Changeable Achievements Settings")]
    public ChangeableAchieveSettings[] cas;

    #endregion

    #region "Public methods"
    /// <summary>
    /// Adds to the progress of the first Achieve of that type. A type missing from both the
    /// permanent list and today's draw is ignored, so callers can report daily progress at any
    /// time.
    /// </summary>
    public void AddLevel(TypeAchive type, float val)
    {
        tempAchieve = GetAchieveWithType(type);
        if (tempAchieve != null)
        {
            tempAchieve.AddLevel(val);
        }
    }

    /// <summary>
    /// Integer counterpart of the float overload, with the same lookup and the same silent skip.
    /// </summary>
    public void AddLevel(TypeAchive type, int val)
    {
        tempAchieve = GetAchieveWithType(type);
        if (tempAchieve != null)
        {
            tempAchieve.AddLevel(val);
        }
    }

    /// <summary>
    /// Forwards an absolute value rather than an increment.
    /// </summary>
    public void SetLevel(TypeAchive type, int val)
    {
        tempAchieve = GetAchieveWithType(type);
        if (tempAchieve != null)
        {
            tempAchieve.SetLevel(val);
        }
    }
    #endregion

    #region "Private methods"

    /// <summary>
    /// Searches the permanent list first, then the daily list, and returns the first match, so a
    /// type present in both resolves to the permanent Achieve. Returns null when neither list holds
    /// the type.
    /// </summary>
    Achieve GetAchieveWithType(TypeAchive _type)
    {
        for (int i = 0; i < achieves.Length; i++)
        {
            if (achieves[i].type == _type)
            {
                return achieves[i];
            }
        }

        for (int i = 0; i < achieves_Daily.Length; i++)
        {
            if (achieves_Daily[i].type == _type)
            {
                return achieves_Daily[i];
            }
        }

        return null;
    }

    /// <summary>
    /// For each settings entry, counts the item keys set to 1. It then rebuilds the five thresholds
    /// as 20, 40, 60, 80 and 100 percent of the key count, truncated and raised to at least 1, and
    /// sets progress to the count. With 10 keys the thresholds are 2, 4, 6, 8 and 10; with no keys
    /// they are all 1.
    /// </summary>
    void CheckChangeableAchievements()
    {
        Achieve achieve;
        int countItems = 0;
        int countUnlockedItems = 0;

        for (int i = 0; i < cas.Length; i++)
        {
            achieve = GetAchieveWithType(cas[i]._typeAchieve);
            if (achieve == null)
            {
                Debug.LogError("Achieve Not Found " + i);
            }
            else
            {
                countItems = cas[i].playerPrefsKeys.Length;
                countUnlockedItems = 0;
                for (int j = 0; j < cas[i].playerPrefsKeys.Length; j++)
                {
                    if (PlayerPrefs.GetInt(cas[i].playerPrefsKeys[j], 0) == 1)
                    {
                        countUnlockedItems = countUnlockedItems + 1;
                    }
                }
                for (int j = 0; j < 5; j++)
                {
                    achieve.levels[j] = (int)(countItems * 0.2f * (j + 1));
                    if (achieve.levels[j] < 1)
                    {
                        achieve.levels[j] = 1;
                    }

                }
                achieve.SetLevel(countUnlockedItems);
                achieve.Load();
            }
        }
    }
    #endregion

    #region Methods
    /// <summary>
    /// True when any permanent or daily achievement reports isCanGet; the daily list is checked
    /// only when no permanent one qualifies.
    /// </summary>
    public bool IsHaveAchieveCanTake()
    {
        tempBool = false;

        for (int i = 0; i < achieves.Length; i++)
        {
            if (achieves[i].isCanGet)
            {
                tempBool = true;
                break;
            }
        }

        if (!tempBool)
        {
            for (int i = 0; i < achieves_Daily.Length; i++)
            {
                if (achieves_Daily[i].isCanGet)
                {
                    tempBool = true;
                    break;
                }
            }
        }

        return tempBool;
    }
    #endregion
}

/// <summary>
/// Inspector data for one changeable achievement: the type it updates and the PlayerPrefs keys
/// whose value 1 marks an unlocked item.
/// </summary>
[System.Serializable]
public class ChangeableAchieveSettings
{
    public AchieveManager.TypeAchive _typeAchieve;
    public string[] playerPrefsKeys;
}
