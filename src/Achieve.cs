/*
 * Tracks one tiered achievement whose progress and claimed-tier count are stored in PlayerPrefs
 * under keys built from the type's enum name. Load reads both values and picks the currency icon,
 * then AddLevel and SetLevel change progress, save it and redraw. GetReward pays the current tier
 * and moves to the next one. UpdateUI sets the label, fill, dots, claim button and tween from the
 * stored values, then asks IndicatorController for a deferred refresh. Money rewards go through
 * RewardedVideoController.AddCurrency, which itself adds to the DrawTotalMoney and CollectMoney
 * achievements.
 */
using System;
using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.UI;

public class Achieve : MonoBehaviour
{
	public AchieveManager.TypeAchive type;

	public AchieveManager.TypeRewardAchieve typeReward;

	public string achieveName;

	/// <summary>
	/// Threshold per tier in ascending tier order; rewards is read at the same index, so it needs
	/// at least as many entries as levels.
	/// </summary>
	public float[] levels;

	public int[] rewards;

	public GameObject btnGet;

	public GameObject btnGetParent;

	/// <summary>
	/// Set only by UpdateUI: true while tiers remain and the current threshold is reached.
	/// </summary>
	public bool isCanGet;

	/// <summary>
	/// Stored as a float so that time-based achievements can add fractional seconds.
	/// </summary>
	float level;

	/// <summary>
	/// Number of tiers already claimed, and also the index of the next tier; it equals
	/// levels.Length once every tier is claimed.
	/// </summary>
	int rewardNum;

	[Space(5)]
	public UI2DSprite icon;

	public UILabel label;

	public UILabel rewardAmount;

	public UI2DSprite statusFill;

	public GameObject[] dots;

	[Header("TypeRewardAchieve")]
	public UI2DSprite currencyIcon;

	public TweenScale currencyTweenScale;

	[Header("Complete Object")]
	public GameObject completeObject;
	
	bool isShow = true;

	public void Load()
	{
		// The keys use the enum member's name, so renaming a member starts that achievement again
		// from zero.
		level = PlayerPrefs.GetFloat("achieve_level_" + type.ToString(), 0);
		rewardNum = PlayerPrefs.GetInt("achieve_reward_" + type.ToString(), 0);

		if (currencyIcon != null)
		{
			if (typeReward == AchieveManager.TypeRewardAchieve.Money)
			{
				currencyIcon.sprite2D = AchieveManager.Instance.spriteMoney;
			}
			else
			{
				currencyIcon.sprite2D = AchieveManager.Instance.spriteCrystal;
			}
		}

		UpdateUI();
	}

	void OnEnable()
	{
		UpdateUI();
	}

	void Save()
	{
		PlayerPrefs.SetFloat("achieve_level_" + type.ToString(), level);
		PlayerPrefs.SetInt("achieve_reward_" + type.ToString(), rewardNum);
	}

	public void AddLevel(float val)
	{
		level = level + val;

		Save();

		UpdateUI();
	}

	public void AddLevel(int val)
	{
		level = level + val;

		Save();

		UpdateUI();
	}

	/// <summary>
	/// Overwrites progress instead of adding to it, so it can also lower the value.
	/// </summary>
	public void SetLevel(int val)
	{
		level = val;

		Save();

		UpdateUI();
	}

	/// <summary>
	/// Money goes to the coin balance with a sound. Any other type pays custom currency only when
	/// Pet.CustomCurrencyData.Instance exists, but the tier advances and is saved either way.
	/// </summary>
	public void GetReward()
	{
		if (typeReward == AchieveManager.TypeRewardAchieve.Money)
		{
			RewardedVideoController.Instance.AddCurrency(rewards[rewardNum], true);
			RewardedVideoController.Instance.aSource.PlayOneShot(RewardedVideoController.Instance.addRewardSound);
		}
		else if (Pet.CustomCurrencyData.Instance)
		{
			Pet.CustomCurrencyData.Instance.AddCustomCurrency(rewards[rewardNum], true);
		}
		isShow = true;
		rewardNum++;
		Save();
		UpdateUI();
	}
	
	/// <summary>
	/// Hours are not padded and not wrapped: 3725 gives h 1, m 2, s 5, so "1:02:05".
	/// </summary>
	public string TimeParser(float val)
	{
		int s = ((int)val) % 60;
		int m = (int)((val) / 60) % 60;
		int h = (int)(((val) / 60) / 60);

		return h + ":" + m.ToString("00") + ":" + s.ToString("00");
	}

	public void UpdateUI()
	{
		// Tiers remain: show the next tier's reward and compare progress with its threshold.
		if (rewardNum < levels.Length)
		{
			rewardAmount.text = rewards[rewardNum] + string.Empty;

			if (level < levels[rewardNum])
			{
				btnGet.SetActive(false);
				isCanGet = false;
			}
			else
			{
				if (isShow == true)
				{
					isShow = false;
				}

				btnGet.SetActive(true);
				isCanGet = true;
			}

			// Example: level 30 against threshold 60 gives 0.5. Progress past the threshold gives
			// a value above 1.
			statusFill.fillAmount = level / levels[rewardNum];

			label.text = achieveName + ": " + level.ToString("0") + "/" + levels[rewardNum].ToString("0");

			// These time-based types show h:mm:ss on both sides instead of whole numbers.
			if (type == AchieveManager.TypeAchive.Daily_GameHG_TimeInGame || type == AchieveManager.TypeAchive.Daily_Helix_TimeInGame || type == AchieveManager.TypeAchive.Daily_KH_TimeInGame || type == AchieveManager.TypeAchive.Daily_SlimeRoad_TimeInGame || type == AchieveManager.TypeAchive.Daily_TimeInGame || type == AchieveManager.TypeAchive.Helix_TimeInGame || type == AchieveManager.TypeAchive.DrawTimeInGame)
			{
				label.text = achieveName + ": " + TimeParser(level) + "/" + TimeParser(levels[rewardNum]);
			}

			for (int i = 0; i < dots.Length; i++)
			{
				// Lights the first rewardNum dots, so with rewardNum 2 dots 0 and 1 are on.
				dots[i].SetActive(rewardNum > i);
			}

			if (completeObject != null)
			{
				completeObject.SetActive(false);
			}
		}
		else
		{
			// All tiers are claimed: hide the button and the bar, and show the last threshold with
			// every dot lit.
			isCanGet = false;
			rewardAmount.text = string.Empty;
			btnGetParent.SetActive(false);
			statusFill.transform.parent.gameObject.SetActive(false);
			statusFill.fillAmount = 1;
			label.text = achieveName + ": " + level.ToString("0") + "/" + levels[rewardNum - 1].ToString("0");

			if (type == AchieveManager.TypeAchive.Daily_GameHG_TimeInGame || type == AchieveManager.TypeAchive.Daily_Helix_TimeInGame || type == AchieveManager.TypeAchive.Daily_KH_TimeInGame || type == AchieveManager.TypeAchive.Daily_SlimeRoad_TimeInGame || type == AchieveManager.TypeAchive.Daily_TimeInGame || type == AchieveManager.TypeAchive.Helix_TimeInGame || type == AchieveManager.TypeAchive.DrawTimeInGame)
			{
				label.text = achieveName + ": " + TimeParser(level) + "/" + TimeParser(levels[rewardNum - 1]);
			}

			for (int i = 0; i < dots.Length; i++)
			{
				dots[i].SetActive(true);
			}

			if (completeObject != null)
			{
				completeObject.SetActive(true);
			}
		}

		// The tween restarts every redraw and plays only while the claim button is visible in the
		// hierarchy.
		currencyTweenScale.ResetToBeginning();

		if (btnGet.activeInHierarchy == true)
		{
			currencyTweenScale.PlayForward();
		}
		else
		{
			currencyTweenScale.enabled = false;
		}
		
		// The indicator refresh is skipped once tiers are exhausted or when the current threshold
		// is zero.
		if (levels.Length > rewardNum)
		{
			if (levels[rewardNum] == 0)
			{
				return;
			}
		}
		else
		{
			return;
		}

		if(IndicatorController.Instance != null)
		{
			IndicatorController.Instance.UpdateIndicators();
		}
	}
}
