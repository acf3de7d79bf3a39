// Stand-in for the mobile ad service: a rewarded video and an interstitial that load at once and,
// when shown, count as watched. Nothing is displayed; showing logs a line. A test can make every
// load fail ("no fill").
using System;
using UnityEngine;

namespace GoogleMobileAds.Api
{
	public static class AdService
	{
		/// <summary>Set by a test: loads fail with "No fill".</summary>
		public static bool noFill;
	}

	public class AdRequest
	{
		public class Builder
		{
			public AdRequest Build() { return new AdRequest(); }
		}
	}

	public class Reward : EventArgs
	{
	}

	public abstract class Ad
	{
		bool loaded;

		public event EventHandler<AdFailedToLoadEventArgs> OnAdFailedToLoad;
		public event EventHandler<EventArgs> OnAdClosed;

		protected void Load()
		{
			loaded = !AdService.noFill;
			if (!loaded && OnAdFailedToLoad != null)
				OnAdFailedToLoad(this, new AdFailedToLoadEventArgs { Message = "No fill" });
		}

		public bool IsLoaded() { return loaded; }

		public void Show()
		{
			if (!loaded) return;
			loaded = false;
			Debug.Log("Ad: " + GetType().Name + " shown");
			Watched();
			if (OnAdClosed != null) OnAdClosed(this, EventArgs.Empty);
		}

		protected virtual void Watched()
		{
		}
	}

	public class RewardBasedVideoAd : Ad
	{
		static readonly RewardBasedVideoAd instance = new RewardBasedVideoAd();

		public static RewardBasedVideoAd Instance { get { return instance; } }

		public event EventHandler<Reward> OnAdRewarded;

		public void LoadAd(AdRequest request, string adUnitId) { Load(); }

		protected override void Watched()
		{
			if (OnAdRewarded != null) OnAdRewarded(this, new Reward());
		}
	}

	public class InterstitialAd : Ad
	{
		public InterstitialAd(string adUnitId) { }

		public void LoadAd(AdRequest request) { Load(); }
	}
}
