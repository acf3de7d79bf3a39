/*
 * Awake subscribes dialog-closing handlers to the static AdMob video events, loads the saved
 * balance, gives each category's items their multipliers by position, then their indices and
 * prices, and Start raises OnRewardedVideoControllerLoad. In the lock flow, SetLockItem stores the
 * item, and for Simple locks it hooks the item's Unlock to a shown video. The Show and Yes dialog
 * methods then play a video or buy, and the Close handlers clear the stored item. Every balance
 * change goes through AddCurrency, which saves at once, while Update moves the displayed number
 * toward the real balance.
 */
using System;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.UI;

/// <summary>
/// Singleton that owns the coin balance, the reward and lock dialogs and the current lock item.
/// Dialog-closing handlers are attached to the rewarded video events in Awake and detached in
/// OnDestroy.
/// </summary>
public class RewardedVideoController : MonoBehaviour
{
	public delegate void CurrencyChangeEvent(int value);

	public delegate void RVLoadedEvent();

	public static RewardedVideoController Instance;

	[Header("Clear All Player Prefs")]
	public bool clearPrefsOnStart;

	public bool debug;

	[Header("LockItem Settings")]
	public bool noLockItems;

	public LockItem currentLockItem;

	[Header("Shop Settings")]
	public bool autogenerateShopPrices;

	public bool useCustomCurrency;

	/// <summary>
	/// The Inspector value is only a first-run grant for custom currency; Awake replaces it with
	/// the saved balance.
	/// </summary>
	public int currency;

	public bool dontUseMultipliers;

	public UILabel multiplierLabel;

	public UILabel currencyLabel;

	public UILabel[] currencyLabels;

	public UILabel currentLockItemPriceLabel;

	public UILabel buyPriceLabel;

	[Header("Simple Lock UI")]
	public GameObject simpleLockUI;

	public GameObject simpleLockDialogUI;

	[Header("Shop Lock UI")]
	public GameObject shopLockUI;

	public GameObject shopLockDialogUI;

	public GameObject noMoneyDialogUI;

	[Header("Reward Settings")]
	public GameObject rewardDialogUI;

	public UILabel rewardAmountLabel;

	public GameObject rewardDialogUIFree;

	public UILabel rewardAmountLabelFree;

	private TimeBasedItem currentTimeBasedItem;

	[Header("Audio Settings")]
	public AudioClip successSound;

	public AudioClip denySound;

	public AudioClip addRewardSound;

	[HideInInspector]
	public AudioSource aSource;

	/// <summary>
	/// Captured in Awake before any change; it is the base of the auto prices and the value
	/// CheckForVideoRewardIncrease restores.
	/// </summary>
	private int startVideoRewardAmount;

	private TypeOfReward currentRewardType;

	private int startCurrency;

	/// <summary>
	/// Displayed balance that lags behind currency while UpdateCurrencyUI animates it.
	/// </summary>
	private float showedCurrencyValue;

	/// <summary>
	/// Static scratch values written by SecondsToTime on every call.
	/// </summary>
	private static int secs;

	private static int mins;

	private static int hours;

	public List<ListOfList> lockItems = new List<ListOfList>();

	/// <summary>
	/// One multiplier per item position within a category; a category with more items than entries
	/// logs an error.
	/// </summary>
	public float[] itemsRewardMultiplier = new float[] { 1f, 1.25f, 1.25f, 2f, 3f, 4f, 5f };

	public int videoRewardAmount = 2000;

	public int freeRewardAmount = 500;

	public int nomoneyRewardAmount = 100;

	/// <summary>
	/// Units per second that the displayed balance moves; AddCurrency and UpdateCurrencyUI
	/// overwrite it.
	/// </summary>
	public float currencyUpdateSpeed = 100f;

	public static event CurrencyChangeEvent OnCurrencyChange;

	public static event RVLoadedEvent OnRewardedVideoControllerLoad;

	public void FreeReward()
	{
		AddCurrency(freeRewardAmount, true);
	}

	public void VideoReward()
	{
		AddCurrency(videoRewardAmount, true);
	}

	public void NoMoneyReward()
	{
		AddCurrency(nomoneyRewardAmount, true);
	}

	/// <summary>
	/// Removes each handler Awake added; the events are static, so they would otherwise keep
	/// referencing this destroyed instance.
	/// </summary>
	private void OnDestroy()
	{
		AdMob.OnRewardedVideoShown -= CloseRewardDialog;
		AdMob.OnRewardedVideoShown -= CloseSimpleLockDialog;
		AdMob.OnRewardedVideoShown -= CloseShopLockDialog;
		AdMob.OnRewardedVideoNotShown -= PlayDeny;
		AdMob.OnRewardedVideoNotShown -= CloseRewardDialog;
		AdMob.OnRewardedVideoNotShown -= CloseSimpleLockDialog;
		AdMob.OnRewardedVideoNotShown -= CloseShopLockDialog;
	}

	/// <summary>
	/// The order matters: startVideoRewardAmount must be set before InitLockItems prices items,
	/// InitListItems must fill multipliers before those prices read them, and startCurrency must be
	/// captured before the saved balance replaces currency.
	/// </summary>
	private void Awake()
	{
		Instance = this;
		AdMob.OnRewardedVideoShown += CloseRewardDialog;
		AdMob.OnRewardedVideoShown += CloseSimpleLockDialog;
		AdMob.OnRewardedVideoShown += CloseShopLockDialog;
		AdMob.OnRewardedVideoNotShown += PlayDeny;
		AdMob.OnRewardedVideoNotShown += CloseRewardDialog;
		AdMob.OnRewardedVideoNotShown += CloseSimpleLockDialog;
		AdMob.OnRewardedVideoNotShown += CloseShopLockDialog;
		startVideoRewardAmount = videoRewardAmount;
		UpdateRewardLabel();
		UpdateRewardLabelFree();
		CheckForVideoAds();
		InitAudioSource();
		InitListItems();
		InitLockItems();
		startCurrency = currency;
		currency = PlayerPrefs.GetInt("shopcurrency", 0);
		// A debug grant saves the key, so a first run with debug skips the startCurrency grant
		// below.
		if (debug && currency == 0)
		{
			AddCurrency(100000);
		}
		// Runs only on a first run with no saved key; AddCurrency saves, so later runs load the
		// stored value instead.
		if (useCustomCurrency && !PlayerPrefs.HasKey("shopcurrency"))
		{
			AddCurrency(startCurrency);
		}
		// Starts the displayed value equal to the balance, so the label does not animate on load.
		showedCurrencyValue = currency;
		currencyLabel.text = showedCurrencyValue.ToString();
		for (int i = 0; i < currencyLabels.Length; i++)
		{
			currencyLabels[i].text = showedCurrencyValue.ToString();
		}
		if (dontUseMultipliers && multiplierLabel)
		{
			multiplierLabel.transform.parent.gameObject.SetActive(false);
		}
	}

	private void Start()
	{
		if (OnRewardedVideoControllerLoad != null)
		{
			OnRewardedVideoControllerLoad();
		}
		CheckForVideoRewardIncrease();
	}

	private void Update()
	{
		UpdateCurrencyUI();
	}

	private void CheckForVideoAds()
	{
		// The GameObject is deactivated, which stops Update, but the rest of Awake still runs.
		if (AdMob.Instance != null && !AdMob.Instance.useRewardBasedVideo)
		{
			gameObject.SetActive(false);
		}
	}

	/// <summary>
	/// The break leaves only the inner loop, so later categories are still searched and the last
	/// matching category wins; "NoNameCategory" is returned when none match.
	/// </summary>
	public string GetLockItemCategoryName(LockItem lItem)
	{
		string result = "NoNameCategory";
		for (int i = 0; i < lockItems.Count; i++)
		{
			foreach (ListItem listItem in lockItems[i].listItems)
			{
				if (listItem.lockItem == lItem)
				{
					result = lockItems[i].name;
					break;
				}
			}
		}
		return result;
	}

	/// <summary>
	/// Multipliers follow position and restart in each category: with the defaults the third item
	/// gets 1.25. Items past the array's end keep their old multiplier.
	/// </summary>
	private void InitListItems()
	{
		for (int i = 0; i < lockItems.Count; i++)
		{
			int multiplierIndex = 0;
			foreach (ListItem listItem in lockItems[i].listItems)
			{
				listItem.useMultiplier = !dontUseMultipliers;
				if (multiplierIndex < itemsRewardMultiplier.Length)
				{
					listItem.multiplier = itemsRewardMultiplier[multiplierIndex];
					multiplierIndex++;
				}
				else
				{
					Debug.LogError("LockItems array length more than ItemsRewardMultiplier array length!! LockItems array #" + i);
				}
			}
		}
	}

	private void InitLockItems()
	{
		if (noLockItems)
		{
			return;
		}
		if (lockItems.Count == 0)
		{
			Debug.LogError("Lock items array is empty!");
		}
		else
		{
			for (int i = 0; i < lockItems.Count; i++)
			{
				// priceStep and position, which gives itemIndex, both start at 2 when a category has
				// fewer items than there are multipliers. Example: third item of a short list in
				// category 1 gets itemIndex 100 + 4 = 104.
				int priceStep = 1;
				int position = 1;
				if (lockItems[i].listItems.Count < itemsRewardMultiplier.Length)
				{
					priceStep++;
					position++;
				}
				foreach (ListItem listItem in lockItems[i].listItems)
				{
					LockItem lockItem = listItem.lockItem;
					// Category 0 gets indices from 1 or 2 upward and category 1 from 101 or 102.
					lockItem.itemIndex = i * 100 + position;
					lockItem.InitLockItem();
					if (lockItem.typeLock == TypeOfLock.Shop)
					{
						if (autogenerateShopPrices)
						{
							float multiplier = 1f;
							if (listItem.useMultiplier)
							{
								multiplier = listItem.multiplier;
							}
							// Price = freeRewardAmount*(priceStep-1) +
							// (startVideoRewardAmount/2)*priceStep*multiplier, with integer
							// halving first. Defaults at priceStep 3, multiplier 1.25:
							// 500*2 + 1000*3.75 = 4750. priceStep advances only on Shop items.
							listItem.price = (lockItem.price = freeRewardAmount * (priceStep - 1) + (int)((startVideoRewardAmount / 2) * (priceStep * multiplier)));
						}
						priceStep++;
					}
					// Position advances for every item, Shop or not.
					position++;
				}
			}
		}
		CheckForVideoRewardIncrease();
	}

	private void InitAudioSource()
	{
		// Added at runtime and set fully 2D, so sounds ignore the listener's position.
		aSource = gameObject.AddComponent<AudioSource>();
		aSource.spatialBlend = 0f;
	}

	/// <summary>
	/// When the stored item uses a global lock, the call only clears it and returns without storing
	/// the new item. The multiplier label appears only for itemIndex 2 to 7, all in category 0:
	/// index 3 shows itemsRewardMultiplier[2], which is 1.25.
	/// </summary>
	public void SetLockItem(LockItem item)
	{
		if (currentLockItem && currentLockItem.useGlobalLock)
		{
			ClearLockItem();
			return;
		}
		currentLockItem = item;
		if (currentLockItem.typeLock == TypeOfLock.Simple)
		{
			AdMob.OnRewardedVideoShown += currentLockItem.Unlock;
		}
		else if (currentLockItem.typeLock == TypeOfLock.Shop)
		{
			currentLockItemPriceLabel.text = currentLockItem.price.ToString();
			buyPriceLabel.text = "-" + currentLockItem.price;
		}
		if (!dontUseMultipliers && item.itemIndex != 1 && multiplierLabel && item.itemIndex - 1 > 0 && item.itemIndex - 1 < itemsRewardMultiplier.Length)
		{
			multiplierLabel.text = itemsRewardMultiplier[item.itemIndex - 1].ToString();
			multiplierLabel.transform.parent.gameObject.SetActive(true);
		}
	}

	/// <summary>
	/// Removing Unlock is harmless for Shop items that never subscribed it.
	/// </summary>
	public void ClearLockItem()
	{
		if (currentLockItem)
		{
			AdMob.OnRewardedVideoShown -= currentLockItem.Unlock;
			currentLockItem = null;
		}
	}

	/// <summary>
	/// The subscription lasts until ClearTimeBasedItem, which SimpleLockDialogYes and
	/// CloseRewardDialog call.
	/// </summary>
	public void SetTimeBasedItem(TimeBasedItem item)
	{
		currentTimeBasedItem = item;
		AdMob.OnRewardedVideoShown += currentTimeBasedItem.OnVideoShown;
	}

	private void ClearTimeBasedItem()
	{
		if (currentTimeBasedItem)
		{
			AdMob.OnRewardedVideoShown -= currentTimeBasedItem.OnVideoShown;
			currentTimeBasedItem = null;
		}
	}

	public void ShowVideoBanner()
	{
		if (AdMob.Instance)
		{
			AdMob.Instance.ShowVideoBanner();
		}
		else
		{
			Debug.Log("Video Show");
		}
	}

	/// <summary>
	/// Restores videoRewardAmount to its start value and refreshes both reward labels.
	/// </summary>
	private void CheckForVideoRewardIncrease()
	{
		videoRewardAmount = startVideoRewardAmount;
		UpdateRewardLabel();
		UpdateRewardLabelFree();
	}

	/// <summary>
	/// -1 is the sentinel for showing the current field instead of an explicit amount.
	/// </summary>
	private void UpdateRewardLabel(int value = -1)
	{
		if (value == -1)
		{
			rewardAmountLabel.text = "+" + videoRewardAmount;
		}
		else
		{
			rewardAmountLabel.text = "+" + value;
		}
	}

	private void UpdateRewardLabelFree(int value = -1)
	{
		if (value == -1)
		{
			rewardAmountLabelFree.text = "+" + freeRewardAmount;
		}
		else
		{
			rewardAmountLabelFree.text = "+" + value;
		}
	}

	/// <summary>
	/// A true flag means unlocked, so the matching lock UI is hidden.
	/// </summary>
	public void UpdateLockUI(TypeOfLock typeLock, bool flag)
	{
		if (typeLock == TypeOfLock.Simple)
		{
			simpleLockUI.SetActive(!flag);
		}
		else if (typeLock == TypeOfLock.Shop)
		{
			shopLockUI.SetActive(!flag);
		}
	}

	public void CloseLockUI(TypeOfLock typeLock)
	{
		if (typeLock == TypeOfLock.Simple)
		{
			simpleLockUI.SetActive(false);
		}
		else if (typeLock == TypeOfLock.Shop)
		{
			shopLockUI.SetActive(false);
		}
		if (multiplierLabel)
		{
			multiplierLabel.transform.parent.gameObject.SetActive(false);
		}
	}

	public void ShowSimpleLockDialog()
	{
		simpleLockDialogUI.SetActive(true);
	}

	/// <summary>
	/// Runs on both video outcomes; an item with a global lock stays stored.
	/// </summary>
	public void CloseSimpleLockDialog()
	{
		simpleLockDialogUI.SetActive(false);
		if (currentLockItem && !currentLockItem.useGlobalLock)
		{
			ClearLockItem();
		}
	}

	public void SimpleLockDialogYes()
	{
		ClearTimeBasedItem();
		ShowVideoBanner();
	}

	/// <summary>
	/// Needs a current lock item; a short balance opens the no-money dialog instead.
	/// </summary>
	public void ShowShopLockDialog()
	{
		if (!CanBuy(currentLockItem.price))
		{
			noMoneyDialogUI.SetActive(true);
		}
		else
		{
			shopLockDialogUI.SetActive(true);
		}
	}

	public void CloseShopLockDialog()
	{
		shopLockDialogUI.SetActive(false);
		noMoneyDialogUI.SetActive(false);
	}

	/// <summary>
	/// The balance is checked again at confirmation; a purchase closes the dialogs, resets the
	/// video reward and plays the success sound.
	/// </summary>
	public void ShopLockDialogYes()
	{
		if (CanBuy(currentLockItem.price))
		{
			CloseShopLockDialog();
			currentLockItem.Buy();
			CheckForVideoRewardIncrease();
			PlaySound(successSound);
		}
		else
		{
			PlaySound(denySound);
		}
	}

	/// <summary>
	/// With changeRewardTypeOnly true, only the type for a later RewardDialogYes is recorded and no
	/// dialog opens. Nomoney reuses the video dialog with its own amount.
	/// </summary>
	public void ShowRewardDialog(TypeOfReward rewardType, bool changeRewardTypeOnly = false)
	{
		currentRewardType = rewardType;
		if (!changeRewardTypeOnly)
		{
			if (rewardType == TypeOfReward.Free)
			{
				UpdateRewardLabelFree(freeRewardAmount);
				rewardDialogUIFree.SetActive(true);
			}
			else if (rewardType == TypeOfReward.Video)
			{
				UpdateRewardLabel(videoRewardAmount);
				rewardDialogUI.SetActive(true);
			}
			else if (rewardType == TypeOfReward.Nomoney)
			{
				UpdateRewardLabel(nomoneyRewardAmount);
				rewardDialogUI.SetActive(true);
			}
			else if (rewardType == TypeOfReward.Hint)
			{
				UIManager.Instance.tipConfirmation.SetActive(true);
			}
		}
	}

	public void CloseRewardDialog()
	{
		ClearTimeBasedItem();
		rewardDialogUI.SetActive(false);
		rewardDialogUIFree.SetActive(false);
		UIManager.Instance.tipConfirmation.SetActive(false);
	}

	public void RewardDialogYesInspector()
	{
		RewardDialogYes();
	}

	/// <summary>
	/// The lock item is cleared first, which removes its Unlock subscription. Video-type rewards
	/// play a video; Free rewards call the time-based item directly, which needs SetTimeBasedItem
	/// first, and it runs before CloseRewardDialog clears it. Free then puts the lock item back
	/// without re-subscribing Unlock.
	/// </summary>
	public void RewardDialogYes(bool useSoundOnVideoShown = true)
	{
		LockItem lockItem = currentLockItem;
		ClearLockItem();
		if (currentRewardType == TypeOfReward.Video || currentRewardType == TypeOfReward.Nomoney || currentRewardType == TypeOfReward.Hint)
		{
			if (useSoundOnVideoShown)
			{
				// PlayAddRewardSound unsubscribes itself, so it plays only once.
				AdMob.OnRewardedVideoShown += PlayAddRewardSound;
			}
			ShowVideoBanner();
		}
		else if (currentRewardType == TypeOfReward.Free)
		{
			currentTimeBasedItem.OnVideoShown();
			CloseRewardDialog();
			if (useSoundOnVideoShown)
			{
				PlayAddRewardSound();
			}
			currentLockItem = lockItem;
		}
	}

	public void PlaySound(AudioClip clip)
	{
		aSource.PlayOneShot(clip);
	}

	public void PlayDeny()
	{
		PlaySound(denySound);
	}

	public void PlaySuccess()
	{
		PlaySound(successSound);
		// Unsubscribes itself, so it plays only once when it is used as a video handler.
		AdMob.OnRewardedVideoShown -= PlaySuccess;
	}

	public void PlayAddRewardSound()
	{
		PlaySound(addRewardSound);
		AdMob.OnRewardedVideoShown -= PlayAddRewardSound;
	}

	/// <summary>
	/// Above one hour it shows hours and minutes: 5400 gives "1h:30m", while exactly 3600 gives
	/// "60m:00s".
	/// </summary>
	public static string SecondsToTime(float seconds)
	{
		if (seconds > 3600f)
		{
			hours = (int)seconds / 3600;
			mins = (int)seconds / 60 - hours * 60;
			return string.Format("{0:0}h:{1:00}m", hours, mins);
		}
		secs = (int)seconds % 60;
		mins = (int)seconds / 60;
		return string.Format("{0:0}m:{1:00}s", mins, secs);
	}

	/// <summary>
	/// OnCurrencyChange gets the delta before the balance changes. The speed becomes at least 100,
	/// or |value|, so +2000 animates at 2000 per second and finishes in about one second. Negative
	/// values spend; achievements count only positive amounts with the flag set. Returns the value
	/// it was given.
	/// </summary>
	public int AddCurrency(int value, bool isAddAchievement = true)
	{
		if (OnCurrencyChange != null)
		{
			OnCurrencyChange(value);
		}
		currencyUpdateSpeed = Mathf.Max(100, Mathf.Abs(value));
		currency += value;
		SaveCurrency();
		if (isAddAchievement && value > 0 && AchieveManager.Instance != null)
		{
			AchieveManager.Instance.AddLevel(AchieveManager.TypeAchive.DrawTotalMoney, value);
			AchieveManager.Instance.AddLevel(AchieveManager.TypeAchive.CollectMoney, value);
		}
		return value;
	}

	/// <summary>
	/// The cast truncates, so 1.25 becomes 1.
	/// </summary>
	public int GetItemRewardMultiplierByIndex(int itemIndex)
	{
		return (int)itemsRewardMultiplier[itemIndex];
	}

	/// <summary>
	/// Inclusive: a balance equal to the price can buy.
	/// </summary>
	public bool CanBuy(int price)
	{
		if (currency >= price)
		{
			return true;
		}
		return false;
	}

	/// <summary>
	/// A gap of 1000 or more sets the speed to 10000, and that speed stays until the next
	/// AddCurrency. Example: showing 0 with currency 500 at speed 500 reaches 500 in one second.
	/// </summary>
	private void UpdateCurrencyUI()
	{
		if (showedCurrencyValue != currency)
		{
			if (Math.Abs(showedCurrencyValue - currency) >= 1000f)
			{
				currencyUpdateSpeed = 10000f;
			}
			showedCurrencyValue = Mathf.MoveTowards(showedCurrencyValue, currency, RealTime.deltaTime * currencyUpdateSpeed);
			currencyLabel.text = "" + (int)showedCurrencyValue;
			for (int i = 0; i < currencyLabels.Length; i++)
			{
				currencyLabels[i].text = "" + (int)showedCurrencyValue;
			}
		}
	}

	/// <summary>
	/// Written under the same key that Awake reads.
	/// </summary>
	public void SaveCurrency()
	{
		PlayerPrefs.SetInt("shopcurrency", currency);
	}
}
