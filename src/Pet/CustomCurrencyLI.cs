/*
 * A lock item that routes an unlock request by currency. Coins go through the base class's RVC
 * simple or shop lock dialog. Crystals go through CustomCurrencyController's buy dialog, which
 * checks the balance first.
 */
using UnityEngine;

namespace Pet {
	public class CustomCurrencyLI : LockItem
	{
		public CurrencyType currencyType;
		public UI2DSprite currencyIcon;

		private CustomCurrencyController ccc;

		public bool useCurrecnyIcon = true;

		private void Start()
		{
			InitLockItem ();
		}

		public override void InitLockItem() {
			base.InitLockItem();

			ccc = CustomCurrencyController.Instance;

			// CurrencyIcon
			if (currencyIcon == null) {

				// Fallback lookup along a fixed child path; if the path is missing, Find returns
				// null and the GetComponent call throws.
				currencyIcon = transform.Find("cc_LockUI/cc_CurrencyContainer/cc_CurrencyIcon").GetComponent<UI2DSprite>();
			}

			if (currencyIcon) {

				// useCurrecnyIcon only toggles the icon's visibility; the icon is still located
				// either way.
				if (useCurrecnyIcon) {

					currencyIcon.gameObject.SetActive(true);
				} else {

					currencyIcon.gameObject.SetActive(false);
				}
			}
		}

		public override void ShowLockDialog()
		{
            if (currencyType == CurrencyType.Coins) {

                if (RVC) {
                    RVC.SetLockItem(this);

                    if (typeLock == TypeOfLock.Simple)
                        RVC.ShowSimpleLockDialog();
                    else if (typeLock == TypeOfLock.Shop)
                        RVC.ShowShopLockDialog();
                }
            } else if (currencyType == CurrencyType.Crystals) {

                if (ccc) {

                    ccc.ShowBuyDialog(this);
                }
            }
		}
	}
}
