/*
 * Drives a roulette item that cycles between a free spin, a rewarded-video spin and a paid crystal
 * spin. UpdateEffect runs each time the roulette stops. It reads the coin count saved under the
 * item's index, picks one of the three states and shows the matching button. OnClick sends the
 * Free and Video states to the rewarded-video dialog and charges crystals in the Crystals state.
 * OnVideoShown applies the spin and saves the coin count that the next UpdateEffect reads.
 */
using UnityEngine;

public class CustomTimeBasedItem : TimeBasedItem {

	public Roulette rouletteScript;
	public GameObject freeButton;
	public GameObject videoButton;
	public GameObject crystalsButton;
	/// <summary>
	/// Coin count read back in UpdateEffect; it is maxCoins when nothing was saved yet.
	/// </summary>
	public int rouletteVideoShown;
	public enum RouletteState { Free,Video,Crystals }
	public RouletteState state;

	void OnEnable()
	{
		Roulette.OnRouletteStopped += UpdateEffect;
	}

	void OnDisable()
	{
		Roulette.OnRouletteStopped -= UpdateEffect;
	}

	void Awake ()
	{
	}

	public override void OnVideoShown()
	{
		if (state == RouletteState.Crystals)
		{
			rouletteScript.ApplyRotation();
		}
		else if (state == RouletteState.Video)
		{
			rouletteScript.ApplyRotation();
			PlayerPrefs.SetInt("timebaseditem_"+itemIndex+"_video_shown",rouletteScript.coins);
		}
		else if (state == RouletteState.Free)
		{
			rouletteScript.ApplyRotation();
			PlayerPrefs.SetInt("timebaseditem_"+itemIndex+"_video_shown",rouletteScript.coins);
			// A free spin marks the item unavailable and records the time, so the next
			// UpdateEffect takes the timer branch.
			available = false;
			UpdateLastTime();
		}
		// Detaches this handler so a later rewarded video does not spin this roulette again.
		AdMob.OnRewardedVideoShown -= OnVideoShown;
	}

	public override void UpdateEffect()
	{
		// A missing key yields maxCoins, which the check below treats as the Crystals case.
		rouletteVideoShown = PlayerPrefs.GetInt("timebaseditem_"+itemIndex+"_video_shown",rouletteScript.maxCoins);
		if (available)
		{
			state = RouletteState.Free;
			rewardType = TypeOfReward.Free;
			timerLabel.gameObject.SetActive(false);
			rouletteScript.coins = rouletteScript.maxCoins;
			freeButton.SetActive(true);
			videoButton.SetActive(false);
			crystalsButton.SetActive(false);
			rouletteScript.theButton.enabled = true;	
			PlayerPrefs.SetInt("timebaseditem_"+itemIndex+"_video_shown",rouletteScript.coins);
		}
		else if (!available)
		{
			timerLabel.gameObject.SetActive(true);
			freeButton.SetActive(false);
			// Example with maxCoins 5: a saved 3 gives the Video state with coins 3, while a saved
			// 0 or 5 gives the Crystals state.
			if (rouletteVideoShown > 0 && rouletteVideoShown < rouletteScript.maxCoins)
			{
				rewardType = TypeOfReward.Video;
				state = RouletteState.Video;
				rouletteScript.coins = rouletteVideoShown;
				videoButton.SetActive(true);
				crystalsButton.SetActive(false);
				rouletteScript.theButton.enabled = true;	
			}
			else
			{
				rewardType = TypeOfReward.Free;
				state = RouletteState.Crystals;
				videoButton.SetActive(false);
				crystalsButton.SetActive(true);
				rouletteScript.theButton.enabled = true;
			}
		}
	}
	
	public  override void CreateAnalitycsEvent()
	{
	}
	
	void OnClick()
	{
		if (state == RouletteState.Video || state == RouletteState.Free)
		{
			if ( RewardedVideoController.Instance)
			{
				// Registers this item with the controller before showing the dialog for the
				// current rewardType.
				RewardedVideoController.Instance.SetTimeBasedItem(this);
				RewardedVideoController.Instance.ShowRewardDialog(rewardType,true);
				RewardedVideoController.Instance.RewardDialogYes(false);
			}
		}
		else if (state == RouletteState.Crystals)
		{
			if (Pet.CustomCurrencyController.Instance)
			{
				// When the crystals are spent, OnVideoShown runs its Crystals branch, which only
				// spins and saves nothing; otherwise PlayDeny is called.
				if (Pet.CustomCurrencyController.Instance.SpinRoulette(rouletteScript.crystalPrice))
				{
					OnVideoShown();
				}
				else
				{
					if ( RewardedVideoController.Instance)
					{
						RewardedVideoController.Instance.PlayDeny();
					}
				}
			}
		}
	}
}
