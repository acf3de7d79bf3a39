/*
 * Grid item for a whole-avatar picture. Selecting it copies its own sprite to the player avatar
 * and the UI, saves its index under Avatar, notifies ShopManager, and adds 1 to the daily avatars
 * achievement when the manager exists.
 */
using UnityEngine;

public class AvatarSelector : MonoBehaviour
{
    public int index;

    void OnClick()
    {
        SelectMe();
    }

    public void SelectMe()
    {

        GameController.Instance.playerAvatar = GetComponent<UI2DSprite>().sprite2D;
        UIManager.Instance.playerAvatar.sprite2D = GameController.Instance.playerAvatar;

        PlayerPrefs.SetInt("Avatar", index);
        ShopManager.Instance.SelectAvatar(transform);

        if (AchieveManager.Instance != null)
        {
            AchieveManager.Instance.AddLevel(AchieveManager.TypeAchive.DailyDraw_5Avatars, 1);
        }

    }

}
