/*
 * Start finds the RewardedVideoController and works out from the saved moment whether the reward
 * can be taken. While it is waiting, Update shows the time left and makes the reward available
 * once that time reaches zero. A click opens the reward dialog when the reward is available and
 * plays the deny sound otherwise. OnVideoShown grants the reward for rewardType and starts a new
 * wait.
 */
using System;
using UnityEngine;

/// <summary>
/// A reward that comes back after a wait. The moment it was last taken is saved under
/// "timebaseditem_" plus itemIndex as DateTime.ToBinary text; nothing saved means available.
/// </summary>
public class TimeBasedItem : MonoBehaviour {

	public int itemIndex;
	public bool available;
	public TypeOfReward rewardType;
	public UILabel timerLabel;
	[Tooltip("Seconds until the reward comes back")]
	public float waitTime = 600f;

	[HideInInspector]
	public RewardedVideoController vc;

	DateTime lastTime;

	protected void Start(){
		vc = RewardedVideoController.Instance;
		CheckLastTimeOnStart();
	}

	protected void CheckLastTimeOnStart(){
		string saved = PlayerPrefs.GetString("timebaseditem_" + itemIndex, "");
		if (saved == "") {
			available = true;
		} else {
			lastTime = DateTime.FromBinary(Convert.ToInt64(saved));
			// Example: with waitTime 600, a reward taken 250 seconds ago has 350 seconds left and
			// stays unavailable.
			available = SecondsLeft() <= 0;
		}
		UpdateEffect();
	}

	public void UpdateLastTime(){
		lastTime = DateTime.Now;
		PlayerPrefs.SetString("timebaseditem_" + itemIndex, lastTime.ToBinary().ToString());
	}

	float SecondsLeft(){
		return waitTime - (float)DateTime.Now.Subtract(lastTime).TotalSeconds;
	}

	void Update(){
		if (available) {
			return;
		}
		float left = SecondsLeft();
		if (left > 0) {
			// The label is rewritten every frame until the wait ends.
			timerLabel.text = RewardedVideoController.SecondsToTime(left);
		} else {
			available = true;
			UpdateEffect();
		}
	}

	public virtual void OnVideoShown(){
		if (rewardType == TypeOfReward.Free) {
			vc.FreeReward();
		} else if (rewardType == TypeOfReward.Video) {
			vc.VideoReward();
		} else if (rewardType == TypeOfReward.Nomoney) {
			vc.NoMoneyReward();
		}
		// The reward is granted first, then the item is marked taken, the current moment is saved
		// and the label is shown.
		available = false;
		UpdateLastTime();
		UpdateEffect();
	}

	public virtual void UpdateEffect(){
		timerLabel.gameObject.SetActive(!available);
	}

	public virtual void CreateAnalitycsEvent(){
	}

	public virtual void ShowUserDialog(){
		if (available) {
			vc.SetTimeBasedItem(this);
			vc.ShowRewardDialog(rewardType);
		} else {
			vc.PlaySound(vc.denySound);
		}
	}

	void OnClick(){
		ShowUserDialog();
	}
}
