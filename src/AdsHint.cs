/*
 * Offers a rewarded video in exchange for a tip. BtnYes hooks both AdMob outcome events and then
 * shows the video. Whichever outcome fires grants the tip or not, unhooks both handlers so
 * repeated presses don't stack them, and hides the confirmation.
 */
using UnityEngine;


public class AdsHint : MonoBehaviour
{
    void AbortedAds()
    {
        AdMob.OnRewardedVideoShown -= AfterAds;
        AdMob.OnRewardedVideoNotShown -= AbortedAds;

        UIManager.Instance.tipConfirmation.SetActive(false);
    }

    void AfterAds()
    {
        GameController.Instance.AddTip();

        AdMob.OnRewardedVideoShown -= AfterAds;
        AdMob.OnRewardedVideoNotShown -= AbortedAds;

        UIManager.Instance.tipConfirmation.SetActive(false);
    }

    public void BtnYes()
    {
        AdMob.OnRewardedVideoShown += AfterAds;
        AdMob.OnRewardedVideoNotShown += AbortedAds;

        RewardedVideoController.Instance.ShowVideoBanner();
    }


}
