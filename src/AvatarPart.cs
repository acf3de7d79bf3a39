/*
 * Grid item for one avatar part, identified by type and index. A click on an unlocked item
 * previews and applies it and hides the buy panel. A click on a locked item only previews it and
 * points the shared buy panel at this item.
 */
using UnityEngine;

public class AvatarPart : MonoBehaviour
{
    public int type;
    public int index;
    public Pet.CustomCurrencyLI lockItem;
    public Birka birka;
    public UI2DSprite icon;

    void OnClick()
    {
        SelectMe();
    }

    public void SelectMe()
    {
        if (lockItem.available)
        {
            AvatarManager.Instance.SelectShop(type, index);
            AvatarManager.Instance.SelectOrig(type, index);
            birka.gameObject.SetActive(false);
        }
        else
        {
            AvatarManager.Instance.SelectShop(type, index);
            birka.gameObject.SetActive(true);
            birka.myPart = this;
            birka.type = type;
            birka.index = index;
            birka.lockItem = lockItem;
        }
    }
}
