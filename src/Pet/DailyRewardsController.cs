/*
 * Runs a daily reward calendar that is rewardsPeriod days long. Opening the window fetches
 * internet time; any result equal to DateTime.Now counts as offline. Init then loads the saved
 * day, builds the reward list and its cells, and checks how long it has been since the saved
 * next-claim date, which advances or resets the streak. Claiming fetches time again, pays the
 * reward, and saves the day index, that day's claimed flag and the next claim date. Update moves a
 * local clock forward by frame time and re-checks once that date passes. Progress is kept in
 * PlayerPrefs under prefKey, prefKey_index and prefTimeKey.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

namespace Pet {
    public class DailyRewardsController : MonoBehaviour
    {
        /// <summary>
        /// Assigned in Awake; ClaimButton reads it in its Start.
        /// </summary>
        public static DailyRewardsController Instance;

        #region Base Settings

        [Header("Base Settings")]
        public DailyRewardsPeriod rewardsPeriod;

        #endregion

        #region Reward Generator Settings

        [Header("Reward Generator Settings")]
        public bool generateDailyRewards = false;

        public DailyRewardType mainGeneratedRewardType;

        #endregion

        #region Common UI Settings

        [Header("Common UI Settings")]
        public GameObject dailyRewardContainer;
        public GameObject offlineDialog;

        public ClaimButton claimButton;

        public bool useOpenButton = false;
        public GameObject openButton;

        public bool closeDailyRewardContainerOnStart;

        #endregion

        #region UI Generator Settings

        [Header("UI Generator Settings")]
        public bool useUIGenerator = false;

        public GameObject rewardItemPrefab;
        public GameObject rewardItemsContainer;

        #endregion

        #region UITable Settings

        [Header("UITable Settings")]
        public bool useTable = false;
        public UITable uiTableScript;
        public TableGridType tableGridType = TableGridType.Vertical;

        #endregion

        #region ScrollView Settings

        [Header("ScrollView Settings")]
        public UIScrollView itemsScrollView;
        public GameObject dragScrollView;
        public UICenterOnChild cocScript;

        #endregion

        #region Debug variables

        [Header("Debug variables")]
        public int currentRewardDay = 0;
        public bool debug;
        public UILabel debugCoundownLabel;

        /// <summary>
        /// The window, in seconds after the next claim date, in which the streak continues rather
        /// than resetting. It is also the countdown length in debug mode.
        /// </summary>
        [Tooltip("Defaul value 86401")]
        public int updateDayTime = 86401;

        /// <summary>
        /// Set once the next-day check has run, so Update requests internet time only once per
        /// elapsed claim date.
        /// </summary>
        private bool isUpdated = false;
        private bool needCountDown = false;
        private bool needToBeCentered = false;

        /// <summary>
        /// Internet time moved forward locally by frame deltas; it is never read from the device
        /// clock.
        /// </summary>
        private DateTime currentDate;
        private DateTime currentInternetDate;
        private DateTime nextClaimDate;
        private TimeSpan difference;

        #endregion

        public List<DailyRewardSprite> rewardItemSprites = new List<DailyRewardSprite>();

		#region UI Generator Lists
		public int generatedRewardStartValue = 100;
		public int generatedRewardStepValue = 50;
		public int generatedRewardBonusStep = 7;
		public DailyRewardType bonusGeneratedRewardType = DailyRewardType.Crystals;
		#endregion

		#region UI Generator Lists
		[Header("Daily Rewards List")]
        public List<DailyRewardItem> dailyRewards = new List<DailyRewardItem>();
		#endregion

		#region Hide When Claim Items
		public bool hideOpenButtonIfRewardClaimed = true;
        #endregion

        #region UI Generator Lists
        public List<DailyRewardItemMono> rewardItemsMono = new List<DailyRewardItemMono>();
        #endregion
        #region UITable Fields
        public int customTableGridCols = 4;
        #endregion
        #region ScrollView Fields
        public bool needDragScrollView = true;
        #endregion

        /// <summary>
        /// Lets LateUpdate reposition the table and scroll view only the first time; later passes
        /// only center.
        /// </summary>
        private bool updateOnce = true;

        /// <summary>
        /// prefKey holds the current day index, and prefKey + "_" + i marks day i as claimed;
        /// prefTimeKey holds the next claim date.
        /// </summary>
        private string prefKey = "DailyRewardDay";
        private string prefTimeKey = "DailyRewardLastClaimDate";

        #region Unity API

        private void Awake()
        {
            Instance = this;

            if (closeDailyRewardContainerOnStart)
                CloseRewardsWindow();

            if (!debug)
                debugCoundownLabel.gameObject.SetActive(false);
        }
        private void Update()
        {
            UpdateAvalabilityRuntime();
        }
		#endregion

		#region Base Settings API

		private void InitRewards() {

			// Claiming stays blocked and the offline dialog shows until internet time arrives.
			claimButton.DisableButton ();

            dailyRewardContainer.SetActive(false);
            offlineDialog.SetActive(true);
			InternetTime.GetInternetTimeSafe (this, (DateTime realDate) => {
				if (realDate != DateTime.Now) {

					currentDate = realDate;
				
					Init ();

	                dailyRewardContainer.SetActive(true);
	                offlineDialog.SetActive(false);
				}
				else
				{
	                Debug.Log("FalseInit!");

	                dailyRewardContainer.SetActive(false);
	                offlineDialog.SetActive(true);
				}
			});
		}

		private void Init()
        {
			// Loaded first, because UpdateDailyRewards inside GenerateDailyRewards marks the
			// active day from currentRewardDay.
			currentRewardDay = LoadRewardData();

            GenerateDailyRewards();

            CreateDailyRewardItemsUI();

			// Runs once the rewards and cells exist, since a reset updates both.
			CheckLastTime ();
			UpdateDailyRewards ();
			UpdateDailyRewardItemsUI ();

            if (!needDragScrollView && dragScrollView != null)
                dragScrollView.SetActive(false);

			// The open button is hidden when it is unused, or when today's reward is claimed and
			// hiding is enabled outside debug mode.
			if (!useOpenButton ||
			    (hideOpenButtonIfRewardClaimed &&
			     ClaimToday() && !debug
			    )) {

				if (openButton != null)
					openButton.SetActive(false);
			}
		}

        public void ClaimReward()
        {
            ClaimCurrentDailyReward();
        }

		private void ClaimCurrentDailyReward() {

			// Disabled before the asynchronous time request so a second click cannot claim twice.
			claimButton.DisableButton ();

			InternetTime.GetInternetTimeSafe (this, (DateTime realDate) => {

				if (realDate != DateTime.Now) {

					//Set current time
					currentDate = realDate;

					// Cleared so that Update runs one new check after the next claim date passes.
					isUpdated = false;

					// Claim daily Reward
					dailyRewards [currentRewardDay].ClaimReward ();

					// Daily Reward Sound
					AudioClip clip = GetRewardSoundByType (dailyRewards [currentRewardDay].rewardType);

					if (clip != null)
						SoundPlayer.Instance.PlaySound (clip);

					// Hide Buttons
					if (!useOpenButton ||
					    (hideOpenButtonIfRewardClaimed &&
					     ClaimToday() && !debug
					    )) {

						if (openButton != null)
							openButton.SetActive(false);
					}

					// Save Current Reward Data
					SaveRewardData ();
					// Update States
					UpdateDailyRewards ();
					// Update UI
					UpdateDailyRewardItemsUI ();
				} else {

					dailyRewardContainer.SetActive (false);
					offlineDialog.SetActive (true);
				}
			});
		}

		public bool ClaimToday()
		{
			// Assumes currentRewardDay is a valid index into dailyRewards.
			if (dailyRewards [currentRewardDay].rewardClaimed) {

				return true;
			} else {

				return false;
			}
		}

		private void SaveRewardData()
		{
			DebugLog ("Save Reward Data!");

			//Update Next Claim Date
			UpdateLastTime();

            PlayerPrefs.SetInt(prefKey, currentRewardDay);
            PlayerPrefs.SetInt(prefKey + "_" + currentRewardDay, 1);
            PlayerPrefs.Save();
        }

		public void UpdateLastTime()
		{
			// Time left until the next midnight of currentDate. For 14:30:20 this gives 9h 29m
			// 40s, so the next claim date is 00:00:00 of the next day. A seconds value of 0 gives
			// 60 seconds, which TimeSpan carries into the minutes.
			TimeSpan timeSpan = new TimeSpan(0, 24 - currentDate.Hour - 1, 60 - currentDate.Minute - 1, 60 - currentDate.Second);

			if (debug) {
				// In debug mode the next claim date is simply updateDayTime seconds after the
				// current time.
				timeSpan = new TimeSpan(0, 0, updateDayTime);
			}

			nextClaimDate = currentDate.Add(timeSpan);

			// PlayerPrefs has no 64-bit integer, so the DateTime.ToBinary value is stored as a
			// string.
			PlayerPrefs.SetString(prefTimeKey, nextClaimDate.ToBinary().ToString());

			needCountDown = PlayerPrefs.HasKey (prefTimeKey);
		}

		private int LoadRewardData()
		{
			return PlayerPrefs.GetInt(prefKey, 0);
		}

		private void CheckLastTime()
        {
			needCountDown = PlayerPrefs.HasKey (prefTimeKey);

			if (needCountDown) {
				
				long lastTime = Convert.ToInt64 (PlayerPrefs.GetString (prefTimeKey, currentDate.ToBinary ().ToString ()));
				nextClaimDate = DateTime.FromBinary (lastTime);
				// A positive difference means the next claim date has already passed.
				difference = currentDate.Subtract (nextClaimDate);

				DebugLog ("Current difference: " + difference.TotalSeconds);

				// A difference from 0 up to updateDayTime advances the streak. A negative
				// difference means the wait is not over, so claiming is disabled. A difference
				// above updateDayTime means a day was missed and the streak resets. Example: with
				// the next claim date at midnight and the time now 10:00 that morning, the
				// difference is 36000 seconds and the streak advances.
				if (difference.TotalSeconds >= 0 && difference.TotalSeconds < updateDayTime) {

					// (int)rewardsPeriod is the number of days, so after the last index the
					// calendar starts over through ResetDailyRewards.
					if (currentRewardDay < (int)rewardsPeriod - 1) {

						currentRewardDay++;
						claimButton.EnableButton();
					} else {

						ResetDailyRewards ();
					}

					isUpdated = true;
				} else if (difference.TotalSeconds < 0) {

					isUpdated = false;
					claimButton.DisableButton ();
				} else if (difference.TotalSeconds > updateDayTime) {

					ResetDailyRewards ();
					isUpdated = true;
				}
			}
        }
		private void UpdateAvalabilityRuntime() {

			if (needCountDown) {

				UpdateCurrentDate ();

				difference = currentDate.Subtract (nextClaimDate);

				debugCoundownLabel.text = ((int)difference.TotalSeconds).ToString ();

				// After today's claim, the first frame past the claim date fetches internet time
				// and re-runs CheckLastTime. If today is unclaimed and a full updateDayTime has
				// passed since that date, the streak resets.
				if (ClaimToday ()) {

					if (difference.TotalSeconds >= 0 && !isUpdated) {

						isUpdated = true;

						DebugLog ("Turn on next Reward!");

						InternetTime.GetInternetTimeSafe(this, (DateTime realDate) => {

							if (realDate != DateTime.Now) {

								//Set current time
								currentDate = realDate;

								// Check Last Time
								CheckLastTime ();
								// Update States
								UpdateDailyRewards ();
								// Update UI
								UpdateDailyRewardItemsUI ();
							} else {

								dailyRewardContainer.SetActive (false);
								offlineDialog.SetActive (true);
							}
						});
					}
				} else if (difference.TotalSeconds >= updateDayTime) {

					ResetDailyRewards ();
				}
			}
		}
        private void UpdateCurrentDate()
        {
            // Time.deltaTime is scaled by Time.timeScale, so this clock follows the game's time
            // scale between internet fetches.
            currentDate = currentDate.AddSeconds(Time.deltaTime);
        }
        #endregion

        #region Reward Generator

        private void GenerateDailyRewards()
        {
            if (generateDailyRewards)
            {
                dailyRewards.Clear();

				int rewardValue = generatedRewardStartValue;
				int bonusRewardValue = generatedRewardStartValue;

				int rewardCounter = 0;
				int bonusCounter = 0;

				for (int i = 0; i < (int)rewardsPeriod; i++)
                {
                    DailyRewardItem rewardItem = new DailyRewardItem();

					// The amounts grow cumulatively. With the defaults (start 100, step 50, bonus
					// step 7), days 1 to 6 give 100, 150, 250, 400, 600 and 850 of the main type,
					// and day 7 gives 100 of the bonus type; day 8 continues at 850 + 300 = 1150.
					if ((i + 1) % generatedRewardBonusStep != 0) {

						rewardValue += generatedRewardStepValue * rewardCounter;

						rewardItem.name = mainGeneratedRewardType + "_" + rewardValue;
						rewardItem.rewardType = mainGeneratedRewardType;
						rewardItem.rewardValue = rewardValue.ToString();
						rewardCounter++;
					} else {

						bonusRewardValue += generatedRewardStepValue * bonusCounter;

						rewardItem.name = bonusGeneratedRewardType + "_" + bonusRewardValue;
						rewardItem.rewardType = bonusGeneratedRewardType;
						rewardItem.rewardValue = bonusRewardValue.ToString();
						bonusCounter++;
					}

                    rewardItem.rewardIcon = GetRewardIconByType(rewardItem.rewardType);

                    dailyRewards.Add(rewardItem);
                }   
            }

			// Runs even without generation, so a hand-filled list still gets its icons and claimed
			// or active states.
			UpdateDailyRewards ();
        }

		private void UpdateDailyRewards()
        {
            if (dailyRewards.Count > 0) {

                for (int i = 0; i < dailyRewards.Count; i++)
                {
                    dailyRewards[i].rewardIcon = GetRewardIconByType(dailyRewards[i].rewardType);
					dailyRewards[i].rewardClaimed = PlayerPrefs.GetInt(prefKey + "_" + i, 0) == 1 ? true : false;

					// Only the current day, and only while unclaimed, is active; it re-enables the
					// claim button.
					if (i == currentRewardDay && !dailyRewards[i].rewardClaimed) {

						dailyRewards[i].rewardActive = true;

						claimButton.EnableButton();
					} else {

						dailyRewards[i].rewardActive = false;
					}
                }
            } else {

                Debug.LogError("Daily Rewards List is Empty!!!");
            }
		}

        private List<Sprite> GetRewardIconByType(DailyRewardType type)
        {
            foreach (DailyRewardSprite r in rewardItemSprites)
            {
                if (r.type == type)
                    return r.activeIcons;
            }

            return null;
        }

        private AudioClip GetRewardSoundByType (DailyRewardType type) {
            foreach (DailyRewardSprite r in rewardItemSprites)
            {
				// Returns the first entry of the given type that has a sound, skipping entries of
				// that type without one.
				if (r.type == type && r.getRewardSound != null) {
					return r.getRewardSound;
				}
            }

            return null;
        }
        #endregion

        #region UI Generator

        private void CreateDailyRewardItemsUI()
        {
            // ScrollView Init
            if (itemsScrollView != null)
                itemsScrollView.contentPivot = tableGridType == TableGridType.Custom ? UIWidget.Pivot.Center : UIWidget.Pivot.Left;

            // UITable Init
            if (useTable)
                uiTableScript.columns = tableGridType == TableGridType.Custom ? customTableGridCols : 0;

            if (useUIGenerator)
            {
                // Cells from a previous opening are destroyed so that reopening the window does
                // not duplicate them.
                foreach (DailyRewardItemMono item in rewardItemsMono)
                    Destroy(item.gameObject);
                rewardItemsMono.Clear();

                for (int i = 0; i < (int)rewardsPeriod; i++)
                {
                    int currentDay = i + 1;

                    DailyRewardItem reward = dailyRewards[i];

                    GameObject rewardItemObj = NGUITools.AddChild(rewardItemsContainer, rewardItemPrefab);
                    DailyRewardItemMono rewardItemMono = rewardItemObj.GetComponent<DailyRewardItemMono>();
                    rewardItemMono.InitItem(currentDay, reward.rewardIcon, reward.rewardClaimed, reward.rewardActive, reward.rewardValue);

                    rewardItemsMono.Add(rewardItemMono);
                }

                // Repositioning and centering are deferred to LateUpdate.
                needToBeCentered = true;
            }
            else
            {
                // Manual mode needs one prebuilt cell per reward; otherwise the method returns and
                // leaves the cells as they are.
                if (rewardItemsMono.Count != dailyRewards.Count)
                {
                    Debug.LogError("rewardItemsMono items count != dailyRewards items count!!");
                    return;
                }

                for (int i = 0; i < (int)rewardsPeriod; i++)
                {
                    int currentDay = i + 1;

                    DailyRewardItem reward = dailyRewards[i];

                    DailyRewardItemMono rewardItemMono = rewardItemsMono[i];
                    rewardItemMono.InitItem(currentDay, reward.rewardIcon, reward.rewardClaimed, reward.rewardActive, reward.rewardValue);
                }
            }
        }
        
        private void LateUpdate()
        {
            if (needToBeCentered) {

                needToBeCentered = false;

                if (updateOnce) {
                    
                    updateOnce = false;
                    
                    if (useTable)   
                        uiTableScript.Reposition();
                    
                    if (itemsScrollView != null)
                        itemsScrollView.ResetPosition();
                }
                
                // Only the vertical layout centers the view on the current day's cell.
                if (tableGridType == TableGridType.Vertical)
                    cocScript.CenterOn(rewardItemsMono[currentRewardDay].transform);
            }
        }

        private void UpdateDailyRewardItemsUI()
        {
			// Iterates rewardsPeriod times, so both lists need at least that many entries.
			for (int i = 0; i < (int)rewardsPeriod; i++)
            {
                rewardItemsMono[i].InitItem(i + 1, dailyRewards[i].rewardIcon, dailyRewards[i].rewardClaimed, dailyRewards[i].rewardActive, dailyRewards[i].rewardValue);
            }

            needToBeCentered = true;
        }

		public void ResetDailyRewards()
        {
			needCountDown = false;

            DebugLog("Reset Daily Rewards!");

			// With every key deleted, LoadRewardData returns 0 and CheckLastTime finds no date and
			// does nothing, so day 0 becomes the active day.
			PlayerPrefs.DeleteKey (prefKey);
			PlayerPrefs.DeleteKey (prefTimeKey);

            for (int i = 0; i < (int)rewardsPeriod; i++)
            {
                if (PlayerPrefs.HasKey (prefKey + "_" + i)) {

                    PlayerPrefs.DeleteKey (prefKey + "_" + i);
                }
            }

			// Load Current Day
			currentRewardDay = LoadRewardData();
            // Check Last Time And Update Current Day
            CheckLastTime ();
            // Update States
            UpdateDailyRewards ();
			// Update UI
			UpdateDailyRewardItemsUI ();

			claimButton.EnableButton ();
        }

		#endregion

		#region API

		// Open Button
		public void OpenRewardsWindow() {

			InitRewards ();
        }

        // Close Button
        public void CloseRewardsWindow() {

			// Each object is deactivated only if it is currently active.
			if (dailyRewardContainer.activeSelf)
            	dailyRewardContainer.SetActive(false);

            if (offlineDialog.activeSelf)
                offlineDialog.SetActive(false);
        }

        #endregion

        #region Utils

        private void DebugLog(object message) {
        }

        #endregion

        #region FBWorkaround

        void OnApplicationPause(bool pauseStatus) {
			// On resume only currentDate is refreshed from internet time, because the local clock
			// did not advance while the app was paused.
			if (!pauseStatus) {

				InternetTime.GetInternetTimeSafe(this, (DateTime realDate) => {

					if (realDate != DateTime.Now) {
						currentDate = realDate;
					} else {
						dailyRewardContainer.SetActive (false);
						offlineDialog.SetActive (true);
					}
				});
			}
		}

		#endregion
	}

}
