/*
 * Start gives each category and ad item its index, builds the list of bought categories and
 * selects the avatar saved under "Avatar" in PlayerPrefs. ShowToys stores the chosen category and
 * its price, and BuyToys relies on both, so ShowToys must run first. ShowAds subscribes to AdMob's
 * static events before starting the video, and each handler unsubscribes both.
 */
using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// Picture categories bought for coins, picture packs unlocked by a rewarded video, and the
/// player's avatar choice.
/// </summary>
public class ShopManager : MonoBehaviour
{
    public static ShopManager Instance;

    public CategoryItem[] categoryItems;
    public AdsItem[] adsItems;
    public AvatarSelector[] avatarSelectors;

    public List<CategoryItem> categoriesBoughtList;
    /// <summary>
    /// Equals categoriesBoughtList.Count. UpdateCategoriesBought refreshes it at Start and after
    /// each purchase.
    /// </summary>
    public int categoriesBought;

    [Header("Toys Panel")]
    public GameObject toysPanel;
    public UILabel toysPriceLabel;
    public GameObject buyButton;

    public Transform avatarSelection;

    int currentCategory;
    int currentPrice;
    int currentAds;

    void Awake()
    {
        Instance = this;
    }

    void Start()
    {
        for (int i = 0; i < categoryItems.Length; i++)
        {
            categoryItems[i].Init(i);
        }
        for (int i = 0; i < adsItems.Length; i++)
        {
            adsItems[i].Init(i);
        }
        UpdateCategoriesBought();

        int avatar = PlayerPrefs.GetInt("Avatar", 0);
        // If the saved index is past the last selector, no avatar is selected.
        if (avatar < avatarSelectors.Length)
        {
            avatarSelectors[avatar].SelectMe();
        }
    }

    void UpdateCategoriesBought()
    {
        categoriesBoughtList.Clear();
        for (int i = 0; i < categoryItems.Length; i++)
        {
            if (categoryItems[i].isBought)
            {
                categoriesBoughtList.Add(categoryItems[i]);
            }
        }
        categoriesBought = categoriesBoughtList.Count;
    }

    public void ShowToys(int index)
    {
        currentCategory = index;
        // Preset names count from 1, so index 0 loads "ArtPreset1".
        GameObject presetInstance = Resources.Load("ArtPreset" + (index + 1)) as GameObject;
        currentPrice = presetInstance.GetComponent<ArtPreset>().shopPreset.price;

        toysPanel.SetActive(true);
        toysPriceLabel.text = currentPrice.ToString();
        buyButton.SetActive(!categoryItems[index].isBought);
    }

    public void BuyToys()
    {
        RewardedVideoController vc = RewardedVideoController.Instance;
        // If the price cannot be paid, the no-money dialog opens and nothing is unlocked.
        if (vc.CanBuy(currentPrice))
        {
            vc.AddCurrency(-currentPrice);
            categoryItems[currentCategory].Unlock();
            UpdateCategoriesBought();
            buyButton.SetActive(false);
        }
        else
        {
            vc.noMoneyDialogUI.SetActive(true);
        }
    }

    public void ShowAds(int index)
    {
        currentAds = index;
        // The index is stored before the video starts because the handlers read currentAds to find
        // the item to unlock.
        AdMob.OnRewardedVideoShown += AfterAds;
        AdMob.OnRewardedVideoNotShown += AbortedAds;

        RewardedVideoController.Instance.ShowVideoBanner();
    }

    void AfterAds()
    {
        adsItems[currentAds].Unlock();

        // Both handlers remove both subscriptions, so a later video cannot unlock this item again
        // through a static event that still holds the handler.
        AdMob.OnRewardedVideoShown -= AfterAds;
        AdMob.OnRewardedVideoNotShown -= AbortedAds;
    }

    void AbortedAds()
    {
        AdMob.OnRewardedVideoShown -= AfterAds;
        AdMob.OnRewardedVideoNotShown -= AbortedAds;
    }

    public void SelectAvatar(Transform avatar)
    {
        // The one selection marker is moved under the chosen avatar and centred on it.
        avatarSelection.SetParent(avatar);
        avatarSelection.localPosition = Vector3.zero;
    }
}
