/*
 * Accumulates play time for the current game type. Each time the total reaches saveTime seconds,
 * it adds that time to the game's time achievements and to the shared daily time achievement.
 * ChangeType switches the game and discards time not yet credited.
 */
using UnityEngine;

public class TimeCounter : MonoBehaviour
{
    public static TimeCounter Instance;
    public TimeCounterType type;
    public float saveTime;

    private float curTimer;

    public void ChangeType(TimeCounterType _newType)
    {
        type = _newType;
        curTimer = 0;
    }

    private void Awake()
    {
        Instance = this;
    }

    private void Update()
    {
        if (type == TimeCounterType.None)
        {
            return;
        }


        UpdateTimer();
    }

    void UpdateTimer()
    {
        // While the manager is missing, the return leaves curTimer unreset, so time keeps adding
        // up and is credited in full once the manager exists. For example, with saveTime 5, a
        // frame that brings the total to 5.02 credits 5.02 seconds to each listed achievement.
        curTimer = curTimer + Time.deltaTime;
        if (curTimer >= saveTime)
        {
            if (AchieveManager.Instance == null)
            {
                return;
            }


            // Only the Helix and SlimeRoad cases also credit a non-daily time achievement, and
            // every case credits Daily_TimeInGame.
            switch (type)
            {
                case TimeCounterType.None:
                    break;
                case TimeCounterType.InHelixGame:
                    AchieveManager.Instance.AddLevel(AchieveManager.TypeAchive.Helix_TimeInGame, curTimer);
                    AchieveManager.Instance.AddLevel(AchieveManager.TypeAchive.Daily_Helix_TimeInGame, curTimer);
                    AchieveManager.Instance.AddLevel(AchieveManager.TypeAchive.Daily_TimeInGame, curTimer);
                    break;
                case TimeCounterType.InSlimeRoadGame:
                    AchieveManager.Instance.AddLevel(AchieveManager.TypeAchive.DrawTimeInGame, curTimer);
                    AchieveManager.Instance.AddLevel(AchieveManager.TypeAchive.Daily_SlimeRoad_TimeInGame, curTimer);
                    AchieveManager.Instance.AddLevel(AchieveManager.TypeAchive.Daily_TimeInGame, curTimer);
                    break;
                case TimeCounterType.InGameHG:
                    AchieveManager.Instance.AddLevel(AchieveManager.TypeAchive.Daily_GameHG_TimeInGame, curTimer);
                    AchieveManager.Instance.AddLevel(AchieveManager.TypeAchive.Daily_TimeInGame, curTimer);
                    break;
                case TimeCounterType.InTowerHit:
                    AchieveManager.Instance.AddLevel(AchieveManager.TypeAchive.Daily_KH_TimeInGame, curTimer);
                    AchieveManager.Instance.AddLevel(AchieveManager.TypeAchive.Daily_TimeInGame, curTimer);
                    break;
            }
            curTimer = 0;
        }
    }
}
