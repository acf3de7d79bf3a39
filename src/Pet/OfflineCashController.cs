/*
 * Accrues money while the app is away, at moneyPerHour, up to a cap worth currentUpgradeLvl hours,
 * and lets the player collect it or raise the cap. The last-seen time and the banked amount live
 * in PlayerPrefs. Start and every resume recompute the amount from the time gap, while pause and
 * quit save the time and the amount. Collected money goes to RewardedVideoController, and upgrades
 * are paid through it.
 */
using UnityEngine;
using System;

namespace Pet
{
    public class OfflineCashController : MonoBehaviour
    {
        public int maxMoney = 1000;
        public int moneyPerHour = 1000;
        [Header("Money Settings")]
        public int currentMoney;
        public UILabel moneyLabel;
        public UIButton takeButton;
        public UI2DSprite moneySlider;
        public GameObject upgradeButton;
        public UILabel upgradePriceLabel;
        public UILabel hoursLabel;
        [Header("Upgrade Settings")]
        public int maxUpgradeLvl = 10;
        public int currentUpgradeLvl = 1;
        public int upgradePrice = 1000;

        string offlineCashUpgradePrefKey = "OfflineCashUpgradeValue";
        string offlineCashPrefKey = "OfflineCashValue";
        string offlineTimerPrefKey = "OfflineTimeValue";

        [Header("Other Settings")]
        public AudioClip getRewardSound;
        public UI2DSprite pig2DSprite;
        public Sprite pigActiveSprite;
        public Sprite pigInactiveSprite;

        DateTime currentDate;
        DateTime oldDate;
        TimeSpan difference;

        RewardedVideoController rvc;

        void Start()
        {
            rvc = RewardedVideoController.Instance;
            Initialization();
        }

        void Initialization()
        {
            // UpdateUpgrade runs first so that maxMoney matches the saved level before the new
            // amount is clamped against it.
            UpdateUpgrade();

            currentMoney = PlayerPrefs.GetInt(offlineCashPrefKey, 0);

            // With no saved time, the default is this same moment, so the gap comes out at or near
            // zero and nothing accrues until a time has been saved.
            difference = GetDifference();

            if (difference.TotalSeconds > 0)
            {
                // Example: 90 minutes away at 1000 per hour gives 5400 * 1000 / 3600 = 1500, which
                // a level-1 cap of 1000 clamps to 1000.
                float amount = (float)difference.TotalSeconds * moneyPerHour / 3600;
                currentMoney += (int)amount;
                currentMoney = Mathf.Clamp(currentMoney, 0, maxMoney);

                // The time is saved with the money, so a second run without a pause between
                // credits nothing twice.
                SetOfflineTime();
            }

            if (currentMoney == 0)
            {
                takeButton.isEnabled = false;
            }
            else
            {
                takeButton.isEnabled = true;
            }

            UpdateMoneyLabel();
            UpdatePigSprite();
        }

        TimeSpan GetDifference()
        {
            currentDate = DateTime.Now;
            // The time is stored as the string form of DateTime.ToBinary, which keeps the time's
            // kind when read back through FromBinary.
            long temp = Convert.ToInt64(PlayerPrefs.GetString(offlineTimerPrefKey, currentDate.ToBinary().ToString()));
            oldDate = DateTime.FromBinary(temp);
            return currentDate.Subtract(oldDate);
        }

        void SetOfflineTime()
        {
            PlayerPrefs.SetString(offlineTimerPrefKey, DateTime.Now.ToBinary().ToString());
            PlayerPrefs.SetInt(offlineCashPrefKey, currentMoney);
        }

        void UpdateUpgrade()
        {
            currentUpgradeLvl = PlayerPrefs.GetInt(offlineCashUpgradePrefKey, 1);

            upgradePriceLabel.text = upgradePrice.ToString();
            hoursLabel.text = currentUpgradeLvl.ToString() + "h";

            if (currentUpgradeLvl >= maxUpgradeLvl)
            {
                upgradePriceLabel.gameObject.SetActive(false);
                upgradeButton.SetActive(false);
            }

            // The level counts hours of storage: level 3 at 1000 per hour caps at 3000, which
            // hoursLabel shows as 3h.
            maxMoney = currentUpgradeLvl * moneyPerHour;
            UpdateMoneyLabel();
        }

        void UpdatePigSprite()
        {
            if (currentMoney <= 0)
            {
                pig2DSprite.sprite2D = pigInactiveSprite;
            }
            else
            {
                pig2DSprite.sprite2D = pigActiveSprite;
            }
        }

        void UpdateMoneyLabel()
        {
            if (moneyLabel)
            {
                moneyLabel.text = currentMoney + " / " + maxMoney;
            }

            UpdateMoneySlider();
        }

        void UpdateMoneySlider()
        {
            if (moneySlider)
            {
                // The bar shows the filled share of the cap, so 250 of 1000 fills a quarter.
                moneySlider.fillAmount = (float)currentMoney / maxMoney;
            }
        }

        public void CollectMoney()
        {
            // The whole stored amount is handed over, then zeroed and saved, so a restart does not
            // bring it back.
            RewardedVideoController.Instance.AddCurrency(currentMoney);

            currentMoney = 0;
            PlayerPrefs.SetInt(offlineCashPrefKey, currentMoney);

            takeButton.isEnabled = false;

            UpdatePigSprite();
            UpdateMoneyLabel();

            SoundPlayer.Instance.PlaySound(getRewardSound);
        }

        public void UpgradeOfflineContainer()
        {
            // At the top level nothing happens. Below it, CanBuy must approve the price before the
            // level rises and is saved.
            if (currentUpgradeLvl < maxUpgradeLvl)
            {
                if (rvc.CanBuy(upgradePrice))
                {
                    rvc.AddCurrency(-upgradePrice, true);

                    currentUpgradeLvl++;
                    PlayerPrefs.SetInt(offlineCashUpgradePrefKey, currentUpgradeLvl);
                    // Refreshes the labels and the cap; at the top level the upgrade button and
                    // the price are hidden.
                    UpdateUpgrade();

                    rvc.PlaySuccess();
                }
                else
                {
                    rvc.PlayDeny();
                }
            }
        }

        void OnApplicationPause(bool pauseStatus)
        {
            // On resume, the saved amount and time are reloaded and the gap since the pause is
            // credited. On pause, both are saved, so the away time starts counting from that
            // moment.
            if (pauseStatus == false)
            {
                Initialization();
            }
            else
            {
                SetOfflineTime();
            }
        }

        void OnApplicationQuit()
        {
            SetOfflineTime();
        }
    }
}
