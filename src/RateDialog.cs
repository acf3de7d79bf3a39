/*
 * Decides when to ask the player to rate the app and opens StarsRateController's rate window when
 * a prompt is due. TimeCountType picks the clock: Both measures wall-clock time since a stored
 * date, and InGame sums play time. The first prompt waits firstShowTime seconds and later ones
 * wait secondShowTime. showOnce, or an earlier tap on Rate, can stop further prompts. The show
 * count, the last date or play seconds, and the rate tap are all kept in PlayerPrefs.
 */
using UnityEngine;
using System;

public class RateDialog : MonoBehaviour
{
    public static RateDialog Instance;

    public bool clearPrefs;
    public TimeCountType timeCountType;
    public GameObject dialogContainer;

    string rateUrl;

    int showCounts;
    float currentShowTime;

    DateTime currentDate;
    DateTime oldDate;
    TimeSpan difference;

    public bool dialogOpened;

    [Header("User Click Button Rate")]
    public bool isShowIfUserClickButtonRate;
    [HideInInspector]
    public bool isUserClickButtonRate
    {
        // Stored as 0 or 1, so a tap on Rate is remembered across launches.
        get { return PlayerPrefs.GetInt("IsUserClickButtonRate", 0) == 0 ? false : true; }
        set { PlayerPrefs.SetInt("IsUserClickButtonRate", value == false ? 0 : 1); }
    }
    public float ingameTimer;
    public bool disableInIOS = true;

    public bool showOnce = true;

    public float autoSaveTime = 30f; // seconds

    [Header("Default value 3600 seconds = 1 hour")]
    public float firstShowTime = 3600; // seconds

    [Header("Default value 604800 seconds = 7 days")]
    public float secondShowTime = 604800; // seconds

    public bool canShowInRuntime = true;

    string reminderLastDatePrefKey = "RateDialogReminderLastDate";
    string reminderShowCountPrefKey = "RateDialogReminderShowCount";

    void Awake()
    {
        Instance = this;
    }
    void Start()
    {
        rateUrl = "https://play.google.com/store/apps/details?id=" + Application.identifier;

        CreateAnalitycsEvent();
        // The order matters: the dialog starts hidden, then the show count and threshold are
        // loaded, and in Both mode the start date is written before CheckLastTimeOnStart reads it.
        CloseUserDialog();
        CheckShowCounts();
        CheckLastTimeOnStart();
    }

    void CreateAnalitycsEvent()
    {
        string eventName = "RateDialogYesButtonClick";
    }

    void CheckShowCounts()
    {
        showCounts = PlayerPrefs.GetInt(reminderShowCountPrefKey, 0);
        CheckCurrentShowTime();

        if (timeCountType == TimeCountType.Both)
        {
            // This runs only on a first run with no saved date, so later launches keep measuring
            // from that original date.
            if (showCounts == 0 && !PlayerPrefs.HasKey(reminderLastDatePrefKey))
            {
                PlayerPrefs.SetString(reminderLastDatePrefKey, DateTime.Now.ToBinary().ToString());
            }
        }
        else if (timeCountType == TimeCountType.InGame)
        {
            //do nothing
        }
        else if (timeCountType == TimeCountType.Offline)
        {
            //do nothing
        }
    }

    void CheckCurrentShowTime()
    {
        // Before any prompt the threshold is firstShowTime; once a prompt has been shown it
        // becomes secondShowTime, which with the defaults means 3600 and then 604800.
        currentShowTime = firstShowTime;
        
		if (showCounts > 0)
        {
            currentShowTime = secondShowTime;
        }
    }

    void CheckLastTimeOnStart()
    {
        if (timeCountType == TimeCountType.Both)
        {
            currentDate = DateTime.Now;

            long temp = Convert.ToInt64(PlayerPrefs.GetString(reminderLastDatePrefKey, currentDate.ToBinary().ToString()));
            oldDate = DateTime.FromBinary(temp);

            // With no saved date the two times match and no gap is checked. Otherwise, a launch
            // 7200 seconds after the saved date passes a 3600-second threshold and prompts.
            if (oldDate != currentDate)
            {
                difference = currentDate.Subtract(oldDate);

                if (difference.TotalSeconds >= currentShowTime)
                {
                    ShowDialog();
                }
            }
        }
        else if (timeCountType == TimeCountType.InGame)
        {
            // In InGame mode the same key holds accumulated play seconds as a float rather than a
            // date.
            ingameTimer = PlayerPrefs.GetFloat(reminderLastDatePrefKey);
        }
        else if (timeCountType == TimeCountType.Offline)
        {
        }
    }

    void Update()
    {
        CheckRuntime();
    }

    void CheckRuntime()
    {
        if (timeCountType == TimeCountType.Both)
        {
            if (!dialogOpened && canShowInRuntime)
            {
                currentDate = DateTime.Now;

                // oldDate comes from CheckLastTimeOnStart and is moved to the current time by each
                // ShowDialog, so the wait restarts after every prompt.
                difference = currentDate.Subtract(oldDate);

                if (difference.TotalSeconds >= currentShowTime)
                {
                    ShowDialog();
                }
            }
        }
        else if (timeCountType == TimeCountType.InGame)
        {
            UpdateInGameTimer();
        }
        else if (timeCountType == TimeCountType.Offline)
        {
        }
    }

    public void TryShowDialog()
    {
        // Checks only the in-game counter, whichever mode is set.
        if (!dialogOpened && ingameTimer >= currentShowTime)
        {
            ShowDialog();
        }
    }

    void ShowDialog()
    {
        // Because showCounts is saved, showOnce allows only one prompt ever. A past tap on Rate
        // blocks prompts unless isShowIfUserClickButtonRate is set.
        if (showOnce && showCounts != 0) return;

        if (!isShowIfUserClickButtonRate)
        {
            if (isUserClickButtonRate) return;
        }

        Debug.Log("ShowDialog");

        dialogOpened = true;

        // Counting the prompt first moves the next threshold to secondShowTime before the count is
        // saved along with the date.
        showCounts++;
        CheckCurrentShowTime();

        oldDate = currentDate;
        PlayerPrefs.SetString(reminderLastDatePrefKey, currentDate.ToBinary().ToString());
        PlayerPrefs.SetInt(reminderShowCountPrefKey, showCounts);

        // In InGame mode the play-time count restarts from zero, both in memory and in
        // PlayerPrefs.
        if (timeCountType == TimeCountType.InGame)
        {
            ingameTimer = 0f;
            PlayerPrefs.SetFloat(reminderLastDatePrefKey, 0);
        }

        if (StarsRateController.Instance != null)
        {
			StarsRateController.Instance.OpenRateWindow();
        }
    }

    public void Rate()
    {
        isUserClickButtonRate = true;

        Application.OpenURL(rateUrl);

        CloseUserDialog();
    }

    /// <summary>
    /// Clearing dialogOpened lets the runtime checks prompt again once the next threshold passes.
    /// </summary>
    public void CloseUserDialog()
    {
        dialogOpened = false;

        dialogContainer.SetActive(false);
    }

    void UpdateInGameTimer()
    {
        if (showOnce && showCounts != 0) return;

        // Example: with autoSaveTime 30 and a 0.02 s frame, a timer of 30.01 leaves a remainder of
        // 0.01, which is below 0.02, so the timer is saved.
        ingameTimer += Time.deltaTime;

        // Saves in the frame that passes a multiple of autoSaveTime.
        if ((ingameTimer % autoSaveTime) < Time.deltaTime)
        {
            PlayerPrefs.SetFloat(reminderLastDatePrefKey, ingameTimer);
        }

        if (!dialogOpened && canShowInRuntime)
        {
            if (ingameTimer >= currentShowTime)
            {
                ShowDialog();
            }
        }
    }

    public bool IsNeedShowRateDialog_InGame()
    {
        // Gives the same answer as the InGame runtime check, without opening anything or changing
        // state.
        if (showOnce && showCounts != 0) return false;

        if (ingameTimer >= currentShowTime)
        {
            return true;
        }

        return false;
    }
}
