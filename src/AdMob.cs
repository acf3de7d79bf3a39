/*
 * Requests a rewarded video and an interstitial at Start and requests each again after it closes.
 * ShowVideoBanner plays the video if one is loaded; otherwise it raises OnRewardedVideoNotShown at
 * once and requests another. The reward callback sets isRewarded, and the close callback reads it
 * to raise either OnRewardedVideoShown or OnRewardedVideoNotShown. ShowInterstitialBanner shows
 * the interstitial, or requests a new one if none is loaded.
 */
using System;
using GoogleMobileAds.Api;
using UnityEngine;

/// <summary>
/// Keeps one rewarded video and one interstitial loaded and tells the game whether a rewarded
/// video was watched through to its reward.
/// </summary>
public class AdMob : MonoBehaviour
{
    public delegate void RewardedVideoEvent();

    public static event RewardedVideoEvent OnRewardedVideoShown;
    public static event RewardedVideoEvent OnRewardedVideoNotShown;

    public static AdMob Instance;

    public bool useRewardBasedVideo = true;

    [Header("Ad Unit Ids")]
    public string rewardedVideoId;
    public string interstitialId;

    RewardBasedVideoAd rewardBasedVideo;
    InterstitialAd interstitial;
    /// <summary>
    /// Cleared just before each video is shown and set only by the reward callback, so on close it
    /// tells a watched video from a skipped one.
    /// </summary>
    bool isRewarded;

    void Awake()
    {
        Instance = this;
    }

    void OnEnable()
    {
        // The video object is a shared singleton, so the handlers added here are removed in
        // OnDisable. In Unity, OnEnable runs before Start, so this field is set before the first
        // load.
        rewardBasedVideo = RewardBasedVideoAd.Instance;
        rewardBasedVideo.OnAdFailedToLoad += HandleAdFailedToLoad;
        rewardBasedVideo.OnAdRewarded += HandleRewarded;
        rewardBasedVideo.OnAdClosed += HandleRewardedVideoClosed;
    }

    void OnDisable()
    {
        rewardBasedVideo.OnAdFailedToLoad -= HandleAdFailedToLoad;
        rewardBasedVideo.OnAdRewarded -= HandleRewarded;
        rewardBasedVideo.OnAdClosed -= HandleRewardedVideoClosed;
    }

    void Start()
    {
        RequestRewardedVideo();
        RequestInterstitial();
    }

    void RequestRewardedVideo()
    {
        rewardBasedVideo.LoadAd(new AdRequest.Builder().Build(), rewardedVideoId);
    }

    void RequestInterstitial()
    {
        // A new InterstitialAd is made on every request: at Start, after each close and after each
        // show that finds nothing loaded.
        interstitial = new InterstitialAd(interstitialId);
        interstitial.OnAdFailedToLoad += HandleAdFailedToLoad;
        interstitial.OnAdClosed += HandleInterstitialClosed;
        interstitial.LoadAd(new AdRequest.Builder().Build());
    }

    public void ShowVideoBanner()
    {
        if (rewardBasedVideo.IsLoaded())
        {
            isRewarded = false;
            rewardBasedVideo.Show();
        }
        else
        {
            if (OnRewardedVideoNotShown != null)
            {
                OnRewardedVideoNotShown();
            }
            // When no video is ready, listeners hear NotShown right away, and a new load starts
            // for the next try.
            RequestRewardedVideo();
        }
    }

    public void ShowInterstitialBanner()
    {
        if (interstitial.IsLoaded())
        {
            interstitial.Show();
        }
        else
        {
            RequestInterstitial();
        }
    }

    void HandleAdFailedToLoad(object sender, AdFailedToLoadEventArgs args)
    {
        Debug.Log("Ad failed to load: " + args.Message);
    }

    void HandleRewarded(object sender, Reward args)
    {
        isRewarded = true;
    }

    void HandleRewardedVideoClosed(object sender, EventArgs args)
    {
        // The next video is requested before listeners are told, so a new load has already started
        // whatever they do.
        RequestRewardedVideo();
        if (isRewarded)
        {
            if (OnRewardedVideoShown != null)
            {
                OnRewardedVideoShown();
            }
        }
        else if (OnRewardedVideoNotShown != null)
        {
            OnRewardedVideoNotShown();
        }
    }

    void HandleInterstitialClosed(object sender, EventArgs args)
    {
        RequestInterstitial();
    }
}
