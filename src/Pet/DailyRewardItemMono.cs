/*
 * Shows one day's cell in the daily rewards calendar: icon, amount, day number, and claimed and
 * active backgrounds. DailyRewardsController calls InitItem again on every refresh.
 */
using System.Collections.Generic;
using UnityEngine;

namespace Pet {
	public class DailyRewardItemMono : MonoBehaviour
	{
		public UI2DSprite rewardIcon;
		public UILabel rewardValueLabel;
		public UILabel dayLabel;
		public GameObject claimedBg;
		public GameObject activeBg;

		public void InitItem(int dayIndex, List<Sprite> icon, bool isClaimed, bool isActive, string rewardValue = "-1")
        {
            // The string "-1" is the marker for "no amount" and hides the label.
            if (rewardValue == "-1") {

                rewardValueLabel.gameObject.SetActive (false);
            } else {

                rewardValueLabel.text = rewardValue;
            }

            
            // The first sprite is used for the active day and the second for every other day. A
            // list with a single sprite leaves inactive days with their current sprite.
            if (icon.Count > 0 && isActive) {

                if (icon[0] != null)
                    rewardIcon.sprite2D = icon [0];
            } else if (icon.Count > 1 && icon[1] != null) {

                rewardIcon.sprite2D = icon [1];
            }

			dayLabel.text = "Day " + dayIndex;

			claimedBg.SetActive (isClaimed);
			activeBg.SetActive (isActive);
		}

		public void ClaimItem(bool value) {
			
			claimedBg.SetActive (value);
		}

		public void ActiveItem(bool value) {

			activeBg.SetActive (value);
		}
	}

}
