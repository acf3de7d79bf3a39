/*
 * Describes one daily reward slot. When claimed, it marks itself claimed and hands its value to
 * the DailyRewardClaimController method for its type.
 */
using UnityEngine;
using System;
using System.Collections.Generic;

namespace Pet
{
    [Serializable]
    public class DailyRewardItem
    {
        public string name;
		public bool rewardClaimed;
		public bool rewardActive;

        public DailyRewardType rewardType;
        public string rewardValue;
        public List<Sprite> rewardIcon = new List<Sprite>();

		public void ClaimReward()
		{
			rewardActive = false;
			rewardClaimed = true;

			// Money and Crystals parse rewardValue as an integer, so "250" gives 250 and
			// non-numeric text throws. GameItem and Custom pass the text unchanged.
			switch (rewardType)
			{
				case DailyRewardType.Money:
					DailyRewardClaimController.ClaimMoney(Convert.ToInt32(rewardValue)); 
					break;
				case DailyRewardType.Crystals:
					DailyRewardClaimController.ClaimCrystals(Convert.ToInt32(rewardValue)); 
					break;
                case DailyRewardType.GameItem:
					DailyRewardClaimController.ClaimGameItem(rewardValue); 
					break;
                case DailyRewardType.Custom:
                    DailyRewardClaimController.ClaimCustom(rewardValue);
                    break;
			}
		}
    }
}
