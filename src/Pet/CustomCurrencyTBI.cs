/*
 * A time-based item that pays crystals for a rewarded video. ShowUserDialog opens the controller's
 * reward dialog, which subscribes OnVideoShown. When the video is shown, the reward is granted,
 * the time is recorded, the item is marked unavailable and the dialog is closed, which also
 * unsubscribes the handler.
 */
using UnityEngine;

namespace Pet {
	public class CustomCurrencyTBI : TimeBasedItem
	{
		private CustomCurrencyController ccc;

		private void Start()
		{
			base.Start();

			ccc = CustomCurrencyController.Instance;

			CheckLastTimeOnStart ();

            CreateAnalitycsEvent();
		}
		
		public override void OnVideoShown()
		{
			if (available) {

				if (rewardType == TypeOfReward.Video || rewardType == TypeOfReward.Nomoney) {

					if (CustomCurrencyData.Instance != null) {

						CustomCurrencyData.Instance.GetVideoReward ();
					}
				}

				UpdateLastTime ();

				available = false;

				UpdateEffect ();

				ccc.CloseRewardDialog ();
			}
		}

		public override void ShowUserDialog()
		{
			if (available) {

				ccc.ShowRewardDialog (this);
			} else {

				vc.PlaySound (vc.denySound);
			}
		}
	}
}
