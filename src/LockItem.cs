/*
 * Keeps an item locked or unlocked and saves that state in PlayerPrefs under "lockitem_" plus
 * itemIndex. Lock UI is shown either through the shared RewardedVideoController or through a local
 * object. A Simple lock needs a number of unlock calls, counted down in a second key, while a Shop
 * lock is bought for price. InitLockItem runs on every enable and, with the global lock, after
 * each rewarded video. Its first call only sets isInitialized, and later calls apply Lock or
 * Unlock. The static OnLockItemUnlock event is raised only when the item becomes fully available.
 */
using UnityEngine;

public class LockItem : MonoBehaviour {
    public GameObject localLockUI;
    public RewardedVideoController RVC;
    public int itemIndex;                          // Index as identifier so unique across the game !
    public bool available;
    public bool lockOnStart;
    public TypeOfLock typeLock;

    /// <summary>
    /// Set by the first InitLockItem call; only later calls register with RVC and apply Lock or
    /// Unlock.
    /// </summary>
    [HideInInspector]
    public bool isInitialized;

    public UILabel priceLabel;

    public delegate void LockItemUnlock();
    public static event LockItemUnlock OnLockItemUnlock;

    #region Settings of type UI
    [Header("UI")]
    public UI2DSprite iconTypeLock;

    public Sprite iconType_Simple;
    public Sprite iconType_Lock;
    #endregion

    #region Settings of base
    [Header("Name")]
    public string categoryName;                    // Name of object for which lockscreen is a child
    #endregion
    #region Settings of type TypeOfLock.Simple
    [Header("TypeLock Simple Settings")]
    public int currentCountAds;
    public UILabel currentCountAdsLabelUI;
    #endregion

    #region Settings Type Global
    /// <summary>
    /// Chooses between RVC's shared lock UI and localLockUI, and whether InitLockItem re-runs after
    /// each rewarded video.
    /// </summary>
    public bool useGlobalLock = true;
    public int price = 100;         
    /// <summary>
    /// Ad count a Simple lock starts with when none is saved; a value below 1 hides the counter
    /// label.
    /// </summary>
    public int startCountAds = 1;

    #endregion



    void OnEnable()
    {
        InitLockItem();
        if (useGlobalLock)
            AdMob.OnRewardedVideoShown += InitLockItem;
    }
    void OnDisable()
    {
        // RVC was assigned by the InitLockItem call in OnEnable.
        RVC.CloseLockUI(typeLock);
        RVC.ClearLockItem();
        if (useGlobalLock)
            AdMob.OnRewardedVideoShown -= InitLockItem;

    }
    // Reimplement when subclassing
    public virtual void InitLockItem()
    {
        RVC = RewardedVideoController.Instance;

        // A stored 1 means unlocked; a missing key reads 0, so a new item starts unavailable.
        available = PlayerPrefs.GetInt("lockitem_" + itemIndex, 0) == 1 ? true : false;  
        CreateAnalitycsEvent();

        if(isInitialized)
        {
            if(useGlobalLock)
            {
                RVC.SetLockItem(this);
            }

            // With lockOnStart false, Unlock runs even for an unavailable item, and for a Simple
            // lock that also spends one ad count.
            if(lockOnStart && !available)
            {
                Lock();
            }
            else
            {
                Unlock();
            }
        }
        else
        {
            isInitialized = true;
        }

        // Simple locks hide the price and show the remaining ad count; every other type shows the
        // price.
        if (typeLock == TypeOfLock.Simple)
        {
            priceLabel.transform.parent.gameObject.SetActive(false);
            UpdateCountAdsLabel();
            
        }
        else
		{
			priceLabel.transform.parent.gameObject.SetActive(true);
            priceLabel.text = price + string.Empty;
        }

        if(iconTypeLock != null)
        {
            iconTypeLock.sprite2D = typeLock == TypeOfLock.Simple ? iconType_Simple : iconType_Lock;
        }

    }
    private void UpdateCountAdsLabel()
    {
        if (currentCountAdsLabelUI != null)
        {
            
			currentCountAds = PlayerPrefs.GetInt("lockitem_" + itemIndex + "_CountAds", startCountAds);
            if (startCountAds >= 1)
            {
				currentCountAdsLabelUI.transform.parent.gameObject.SetActive(true);
                currentCountAdsLabelUI.text = currentCountAds + string.Empty;
            }
            else
            {
                currentCountAdsLabelUI.transform.parent.gameObject.SetActive(false);
            }
        }
    }
    void CreateAnalitycsEvent()
    {
    }
    void UpdateLockUI(bool flag)
    {
        if(useGlobalLock)
        {
            if (RVC != null)
            {
                RVC.UpdateLockUI(typeLock, flag);
            }
        }
        else
        {
            if (localLockUI != null)
            {
                // The local lock UI stays active while the item is locked: flag true means
                // available, which hides it.
                localLockUI.SetActive(!flag);
            }
            else
            {
                Debug.LogWarning("Item's local LockUI not found!");
            }
        }
        
    }
    public virtual void ShowLockDialog()
    {
        if (RVC != null)
        {
            RVC.SetLockItem(this);

            // Types other than Simple and Shop only register with RVC and open no dialog.
            if (typeLock == TypeOfLock.Simple)
            {
                RVC.ShowSimpleLockDialog();
            }
            else if (typeLock == TypeOfLock.Shop)
            {
                RVC.ShowShopLockDialog();
            }
        }
    }
    public void Unlock()
    {
        if(typeLock == TypeOfLock.Simple)
        {
            // Example with startCountAds 3: the first call saves 2 and returns still locked, and
            // the third saves 0 and falls through to unlock. UpdateCountAdsLabel re-reads the
            // value just saved.
            currentCountAds --;
			PlayerPrefs.SetInt("lockitem_"+itemIndex+"_CountAds",currentCountAds);
            if (currentCountAds >= 1)
            {
                UpdateCountAdsLabel();
                return;
            }
        }

        available = true;
        PlayerPrefs.SetInt("lockitem_" + itemIndex, 1);
        UpdateLockUI(available);

		// Detaches Unlock from the rewarded-video event so later videos no longer call it.
		AdMob.OnRewardedVideoShown -= Unlock;

        if(OnLockItemUnlock != null)
        {
            OnLockItemUnlock();
        }
    }
    public void Lock()
    {
        available = false;
        PlayerPrefs.SetInt("lockitem_" + itemIndex, 0);
        UpdateLockUI(available);
    }

    public virtual void Buy()
    {
        // The price is deducted as a negative AddCurrency amount only when CanBuy passes; for a
        // Simple lock, Unlock then counts down one ad.
        if(RVC.CanBuy(price))
        {
            RVC.AddCurrency(-price, true);
            Unlock();
        }
    }
}
