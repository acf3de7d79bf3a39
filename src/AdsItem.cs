/*
 * Tracks one shop entry whose bought state persists in PlayerPrefs under "Ads" plus its index.
 * Init restores that state, Unlock switches to the bought look and saves it, and clicks go to
 * ShopManager.
 */
using UnityEngine;

public class AdsItem : MonoBehaviour
{
    public int index;
    public bool isBought;

    public GameObject blocker;

    public GameObject bought;
    public GameObject buy;

    void OnClick()
    {
        ShopManager.Instance.ShowAds(index);
    }

    public void Init(int i)
    {
        index = i;
        isBought = PlayerPrefs.GetInt("Ads" + index, 0) > 0;

        if (isBought)
        {
            Unlock();
        }
    }

    public void Unlock()
    {
        isBought = true;
        bought.SetActive(true);
        blocker.SetActive(false);
        buy.SetActive(false);

        PlayerPrefs.SetInt("Ads" + index, 1);
    }
}
