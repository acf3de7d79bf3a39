/*
 * Routes a reward by type to the holder that handles it: money goes to RewardedVideoController,
 * crystals go to CustomCurrencyData, and milk only goes to the log.
 */
using UnityEngine;

public class RewardManager : MonoBehaviour
{
    /// <summary>
    /// customs has no case in AddCurrency, so rewards of that type add nothing.
    /// </summary>
    public enum RewardType { money = 1, crystals = 2, milk = 3, customs = 4 };

    public static RewardManager Instance;

    void Awake()
    {
        Instance = this;
    }

    public void AddCurrency(RewardType type, int val)
    {
        switch (type)
        {
            case RewardType.money:
                Debug.Log("AddMoney+" + val);
                // Money is skipped without a log entry when no RewardedVideoController exists,
                // whereas crystals log the absence of their holder.
                if (RewardedVideoController.Instance)
                {
                    RewardedVideoController.Instance.AddCurrency(val);
                }
                break;
            case RewardType.crystals:

                if (Pet.CustomCurrencyData.Instance)
                {
                    Pet.CustomCurrencyData.Instance.AddCustomCurrency(val);

                    Debug.Log("Crystals Added +" + val);
                }
                else
                {
                    Debug.Log("There is no CustomCurrencyData.Instance in scene!"); 
                }
                break;
            case RewardType.milk:
                Debug.Log("AddMilk+" + val);
                break;
        }
    }
}
