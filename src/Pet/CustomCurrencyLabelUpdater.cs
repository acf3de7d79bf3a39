/*
 * Keeps a label showing the crystal balance by listening to the static OnCustomCurrencyChange
 * event, subscribed only while enabled. Start writes the current balance once, because no event
 * fires until the balance changes.
 */
using UnityEngine;

namespace Pet {
	public class CustomCurrencyLabelUpdater : MonoBehaviour
	{
		public UILabel currencyLabel;
		public TweenScale scaleTween;

		private CustomCurrencyData ccd;

		private void OnEnable() {

			CustomCurrencyData.OnCustomCurrencyChange += UpdateCurrencyLabel;
			CustomCurrencyData.OnCustomCurrencyChange += PlayEffect;
		}

		private void OnDisable() {

			CustomCurrencyData.OnCustomCurrencyChange -= UpdateCurrencyLabel;
			CustomCurrencyData.OnCustomCurrencyChange -= PlayEffect;
		}

		private void Start()
		{
			ccd = CustomCurrencyData.Instance;

			if (currencyLabel == null) {

				currencyLabel = GetComponentInChildren<UILabel> ();
			}

			if (scaleTween == null) {

				scaleTween = GetComponentInChildren<TweenScale> ();
				// A tween found automatically is disabled so it does not play on load; a tween
				// assigned in the inspector is left as it is.
				scaleTween.enabled = false;
			}

			if (ccd && currencyLabel) {

				UpdateCurrencyLabel (ccd.currentValue);
			}
		}

		private void UpdateCurrencyLabel(int value, bool isAddAchievement = true) {

			if (currencyLabel) {

				currencyLabel.text = value.ToString ();
			}
		}

		private void PlayEffect(int value, bool isAddAchievement = true) {

			// Changes passed with isAddAchievement false update the text without the pop effect.
			if (isAddAchievement && scaleTween) {

				scaleTween.ResetToBeginning ();
				scaleTween.PlayForward ();
			}
		}
	}

}
