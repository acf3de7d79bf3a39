/*
 * Runs the crystal-currency dialogs: a rewarded-video reward dialog, a buy dialog and a
 * not-enough-crystals dialog. It holds at most one pending lock item and one pending time-based
 * item, and subscribes each one's handler to AdMob.OnRewardedVideoShown. Every setter is preceded
 * by a clear, so an earlier item's handler is removed before a new one is added. Prices are
 * checked against CustomCurrencyData.currentValue. A purchase subtracts by passing a negative
 * amount to AddCustomCurrency.
 */
using UnityEngine;
using Pet;

namespace Pet {
	public class CustomCurrencyController : MonoBehaviour
	{
		/// <summary>
		/// Each Awake assigns this, so the controller that woke last is the one other components
		/// reach.
		/// </summary>
		[System.NonSerialized]
		public static CustomCurrencyController Instance;
		
		[Header("Reward UI")]
		public GameObject rewardDialogUI;
		public UILabel rewardRewardLabel;
		
		[Header("No Crystals UI")]
		public GameObject noCrystalsDialogUI;

		[Header("Buy UI")]
		public GameObject buyDialogUI;
		public UILabel buyPriceLabel;

		[Header("Currency Icons")]
        public Sprite defaultCurrencyIconSprite;
        public Sprite customCurrencyIconSprite;

        [HideInInspector]
		public CustomCurrencyLI currentLI;
		
		[HideInInspector]
		public CustomCurrencyTBI currentTBI;

		private CustomCurrencyData ccd;

		private void OnEnable() {
			// Any finished rewarded video also hides the no-crystals dialog, but only while this
			// component is enabled.
			AdMob.OnRewardedVideoShown += CloseNoCrystalsDialog;
		}

		private void OnDisable() {
			AdMob.OnRewardedVideoShown -= CloseNoCrystalsDialog;
		}

		private void Awake()
		{
			Instance = this;

			Init_Awake ();
		}

		private void Init_Awake() {

		}


		private void Start()
		{
			Init_Start ();
		}

		private void Init_Start() {

			// Read in Start, after CustomCurrencyData's Awake has set its Instance. Until then ccd
			// is null and CanBuyForCrystals returns false.
			ccd = CustomCurrencyData.Instance;
		}

		private void ShowVideoBanner() {

			if (AdMob.Instance) {
				AdMob.Instance.ShowVideoBanner ();
			} else {
				
				// Without an AdMob instance this only logs.
				Debug.Log ("Video Show");
			}
		}

		private void SetTimeBasedItem(CustomCurrencyTBI item) {

			currentTBI = item;
			// The item's OnVideoShown then runs whenever a rewarded video is shown, until
			// ClearTimeBasedItem removes it.
			AdMob.OnRewardedVideoShown += currentTBI.OnVideoShown;
		}

		private void ClearTimeBasedItem() {

			if (currentTBI != null) {

				AdMob.OnRewardedVideoShown -= currentTBI.OnVideoShown;
				currentTBI = null;
			}
		}

		private void SetLockItem(CustomCurrencyLI LI) {

			currentLI = LI;
			// While set, a shown rewarded video also unlocks this item directly.
			AdMob.OnRewardedVideoShown += currentLI.Unlock;
		}

		private void ClearLockItem() {

			if (currentLI != null) {

				AdMob.OnRewardedVideoShown -= currentLI.Unlock;
				currentLI = null;
			}
		}

		private bool CanBuyForCrystals(int price) {

			// The comparison is inclusive: a price of 50 with a balance of 50 can be bought.
			if (ccd && price <= ccd.currentValue) {

				return true;
			} else {

				return false;
			}
		}

		#region RewardUI API

		public void ShowRewardDialog(CustomCurrencyTBI customTBI) {

			if (ccd) {

				rewardRewardLabel.text = ccd.videoRewardAmount.ToString();
			}

			// Clearing first unsubscribes any previous item, so only one reward handler is
			// attached.
			ClearTimeBasedItem ();
			SetTimeBasedItem (customTBI);

			rewardDialogUI.SetActive (true);
		}

		public void CloseRewardDialog() {

			ClearTimeBasedItem ();

			rewardDialogUI.SetActive (false);
		}

		public void RewardDialogYes() {

			ShowVideoBanner ();
		}

		#endregion

		#region BuyUI API

		public void ShowBuyDialog(CustomCurrencyLI LI) {

			// When the balance is short, the item is not stored and only the no-crystals dialog
			// opens.
			if (CanBuyForCrystals (LI.price)) {

				buyPriceLabel.text = LI.price.ToString ();

				ClearLockItem ();
				SetLockItem (LI);

				OpenBuyDialog ();
			} else {

				OpenNoCrystalsDialog ();
			}
		}

		public void OpenBuyDialog() {

			buyDialogUI.SetActive (true);
		}

		public void CloseBuyDialog() {

			ClearLockItem ();

			buyDialogUI.SetActive (false);
		}

		/// <summary>
		/// Requires currentLI to have been set by ShowBuyDialog; CloseBuyDialog then unsubscribes
		/// it and sets it back to null.
		/// </summary>
		public void BuyDialogYes() {

			if (ccd) {

				ccd.AddCustomCurrency (-currentLI.price);
			}

			currentLI.Unlock ();

			CloseBuyDialog ();
		}

		#endregion

		#region NoCrystalsUI API

		public void OpenNoCrystalsDialog() {

			noCrystalsDialogUI.SetActive (true);
		}

		public void CloseNoCrystalsDialog() {

			noCrystalsDialogUI.SetActive (false);
		}

		#endregion

		#region SpinRoulette API

		/// <summary>
		/// Deducts and returns true only when affordable. For example, a price of 30 on a balance
		/// of 100 leaves 70. A price of 30 on a balance of 20 leaves the balance unchanged and
		/// returns false.
		/// </summary>
		public bool SpinRoulette(int spinPrice) {

			if (ccd && CanBuyForCrystals (spinPrice)) {

				ccd.AddCustomCurrency (-spinPrice);

				return true;
			} else {

				return false;
			}
		}

		#endregion
	}
}
