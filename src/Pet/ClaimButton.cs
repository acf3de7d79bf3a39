/*
 * Wraps a clickable widget whose click asks the shared DailyRewardsController to claim the current
 * reward. The controller calls DisableButton and EnableButton to block input while a claim or an
 * internet time check is pending.
 */
using UnityEngine;

namespace Pet {
	public class ClaimButton : MonoBehaviour
	{
		[Header("Base Settings")]
		public UI2DSprite buttonSprite;
		public Collider buttonCollider;
		public UILabel claimLabel;
		private DailyRewardsController drc;
		
		public bool isEnabled = true;

		private void Awake()
		{
			// Awake replaces any references set in the inspector with components found on this
			// object and its children.
			buttonSprite = GetComponent<UI2DSprite> ();
			buttonCollider = GetComponent<Collider> ();
			claimLabel = GetComponentInChildren<UILabel> ();
		}

		private void Start()
		{
			drc = DailyRewardsController.Instance;

			if (drc == null)
				Debug.LogError ("DailyRewardsController.Instance not found!");
		}

		private void OnClick()
		{
			if (drc != null)
				drc.ClaimReward ();
		}

		public void DisableButton() {

			isEnabled = false;

			buttonSprite.color = claimLabel.color = Color.gray;

			// The disabled collider is what stops further clicks; the grey tint only shows the
			// state.
			buttonCollider.enabled = false;
		}

		public void EnableButton() {

			isEnabled = true;

			buttonSprite.color = claimLabel.color = Color.white;

			buttonCollider.enabled = true;
		}
	}

}
