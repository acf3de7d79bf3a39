/*
 * Buy panel for a locked avatar part, configured by AvatarPart.SelectMe. It opens the item's lock
 * dialog and applies the part once the item becomes available.
 */
using UnityEngine;

public class Birka : MonoBehaviour
{
    public Pet.CustomCurrencyLI lockItem;
    public AvatarPart myPart;
    public int type;
    public int index;

    public void TryToBuy()
    {
        OnClick();
    }

    void OnClick()
    {
        // Removing the handler before adding it keeps at most one subscription, however often the
        // panel is clicked.
        LockItem.OnLockItemUnlock -= OnUnlock;
        LockItem.OnLockItemUnlock += OnUnlock;
        lockItem.ShowLockDialog();
    }

    //метод вызывается при обнаружении события в Action
    void OnUnlock()
    {
        // Runs on every unlock event, not only this item's, so it checks its own lock. It
        // unsubscribes only on success and stays subscribed if the dialog closes without a
        // purchase.
        if (lockItem.available)
        {
            Debug.Log("UNLOCK");
            gameObject.SetActive(false);
            AvatarManager.Instance.SelectOrig(type, index);
            myPart.transform.SetAsFirstSibling();
            UIManager.Instance.ResetAvatarGrids();
            LockItem.OnLockItemUnlock -= OnUnlock;
        }
    }
}
