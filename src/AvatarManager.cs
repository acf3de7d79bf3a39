/*
 * Manages the player's avatar, built from four layered parts numbered 0 hair, 1 eyes, 2 mouth and
 * 3 frame. Each part has a shop preview sprite and an applied sprite. SelectShop changes only the
 * preview and places that part's buy button, while SelectOrig applies the part, saves its index to
 * PlayerPrefs and moves the part's selector marker onto the chosen grid item. Start restores the
 * saved parts and fills the grid icons, CheckAvailablility moves unlocked items to the front of
 * their grids, and RandomizeForBots dresses three bot avatars from the same sprite sets.
 */
using UnityEngine;

public class AvatarManager : MonoBehaviour
{
    public static AvatarManager Instance;
    /// <summary>
    /// Set by SelectOrig on every applied change and never cleared in this class.
    /// </summary>
    public bool isAvatarChanged = false;
    public GameObject selectorHair;
    public GameObject selectorEyes;
    public GameObject selectorMouth;
    public GameObject selectorFrame;
    /// <summary>
    /// Shown for a part when nothing is chosen, and for bot parts that roll as blank.
    /// </summary>
    public Sprite empty;
    /// <summary>
    /// Indexed by part index: hairs[i], shopIconHairs[i] and partsHair[i] must describe the same
    /// item, and the same holds for the other three parts.
    /// </summary>
    public Sprite[] hairs;
    public Sprite[] eyes;
    public Sprite[] mouth;
    public Sprite[] frames;
    public Sprite[] shopIconHairs;
    public Sprite[] shopIconEyes;
    public Sprite[] shopIconMouth;
    public Sprite[] shopIconFrame;
    public AvatarPart[] partsHair;
    public AvatarPart[] partsEyes;
    public AvatarPart[] partsMouth;
    public AvatarPart[] partsFrame;
    /// <summary>
    /// Applied avatar shown to the player; the shop fields below hold the preview.
    /// </summary>
    public UI2DSprite origHair;
    public UI2DSprite origEyes;
    public UI2DSprite origMouth;
    public UI2DSprite origFrame;
    public UI2DSprite shopHair;
    public UI2DSprite shopEyes;
    public UI2DSprite shopMouth;
    public UI2DSprite shopFrame;

    /// <summary>
    /// Three bot avatars; RandomizeForBots writes indices 0 to 2 of each array, so each array needs
    /// at least three entries.
    /// </summary>
    public UI2DSprite[] botsHair;
    public UI2DSprite[] botsEyes;
    public UI2DSprite[] botsMouth;
    public UI2DSprite[] botsFrame;
    /// <summary>
    /// Index of the applied part, or -1 for none; loaded in Start and updated by SelectOrig.
    /// </summary>
    public int curHair = -1;
    public int curEyes = -1;
    public int curMouth = -1;
    public int curFrame = -1;

    /// <summary>
    /// Buy buttons, which SelectShop reparents onto the lock UI of the previewed item.
    /// </summary>
    public Transform btnBuyHair;
    public Transform btnBuyEyes;
    public Transform btnBuyMouth;
    public Transform btnBuyFrame;

    void Awake()
    {
        Instance = this;
    }
    void Start()
    {
        // A saved index of -1, the default, means no part: both sprites show empty and the
        // selector is hidden. Any other saved index must be valid in the sprite and part arrays.
        curHair = PlayerPrefs.GetInt("CurrentHair", -1);
        curEyes = PlayerPrefs.GetInt("CurrentEyes", -1);
        curMouth = PlayerPrefs.GetInt("CurrentMouth", -1);
        curFrame = PlayerPrefs.GetInt("CurrentFrame", -1);

        if (curHair >= 0)
        {
            shopHair.sprite2D = hairs[curHair];
            origHair.sprite2D = hairs[curHair];
            // Parenting the selector to the item and zeroing its local position places it on that
            // item.
            selectorHair.transform.SetParent(partsHair[curHair].transform);
            selectorHair.transform.localPosition = Vector3.zero;
        }
        else
        {
            shopHair.sprite2D = empty;
            origHair.sprite2D = empty;
            selectorHair.SetActive(false);
        }
        if (curEyes >= 0)
        {
            shopEyes.sprite2D = eyes[curEyes];
            origEyes.sprite2D = eyes[curEyes];
            selectorEyes.transform.SetParent(partsEyes[curEyes].transform);
            selectorEyes.transform.localPosition = Vector3.zero;
        }
        else
        {
            shopEyes.sprite2D = empty;
            origEyes.sprite2D = empty;
            selectorEyes.SetActive(false);
        }
        if (curMouth >= 0)
        {
            shopMouth.sprite2D = mouth[curMouth];
            origMouth.sprite2D = mouth[curMouth];
            selectorMouth.transform.SetParent(partsMouth[curMouth].transform);
            selectorMouth.transform.localPosition = Vector3.zero;
        }
        else
        {
            shopMouth.sprite2D = empty;
            origMouth.sprite2D = empty;
            selectorMouth.SetActive(false);
        }
        if (curFrame >= 0)
        {
            shopFrame.sprite2D = frames[curFrame];
            origFrame.sprite2D = frames[curFrame];
            selectorFrame.transform.SetParent(partsFrame[curFrame].transform);
            selectorFrame.transform.localPosition = Vector3.zero;
        }
        else
        {
            shopFrame.sprite2D = empty;
            origFrame.sprite2D = empty;
            selectorFrame.SetActive(false);
        }

        // Fills each grid item's icon from the shop icon array at the same index, so each shop
        // icon array needs at least as many entries as its parts array.
        for (int i = 0; i < partsHair.Length; i++)
        {
            partsHair[i].icon.sprite2D = shopIconHairs[i];
        }
        for (int i = 0; i < partsEyes.Length; i++)
        {
            partsEyes[i].icon.sprite2D = shopIconEyes[i];
        }
        for (int i = 0; i < partsMouth.Length; i++)
        {
            partsMouth[i].icon.sprite2D = shopIconMouth[i];
        }
        for (int i = 0; i < partsFrame.Length; i++)
        {
            partsFrame[i].icon.sprite2D = shopIconFrame[i];
            // Frame icons are drawn at three quarters of their size.
            partsFrame[i].icon.transform.localScale = new Vector3(0.75f, 0.75f, 1);
        }
    }

    /// <summary>
    /// Moves every unlocked item to the front of its grid, then asks UIManager to re-layout the
    /// grids. Items are visited in index order and each one moves to first place, so unlocked items
    /// end up in reverse index order. For example, unlocked items 1 and 4 give 4, then 1, then the
    /// locked items in their previous order.
    /// </summary>
    public void CheckAvailablility()
    {
        for (int i = 0; i < partsHair.Length; i++)
        {
            if (partsHair[i].lockItem.available)
            {
                partsHair[i].transform.SetAsFirstSibling();
            }
        }
        for (int i = 0; i < partsEyes.Length; i++)
        {
            if (partsEyes[i].lockItem.available)
            {
                partsEyes[i].transform.SetAsFirstSibling();
            }
        }
        for (int i = 0; i < partsMouth.Length; i++)
        {
            if (partsMouth[i].lockItem.available)
            {
                partsMouth[i].transform.SetAsFirstSibling();
            }
        }
        for (int i = 0; i < partsFrame.Length; i++)
        {
            if (partsFrame[i].lockItem.available)
            {
                partsFrame[i].transform.SetAsFirstSibling();
            }
        }

        UIManager.Instance.ResetAvatarGrids();
    }

    /// <summary>
    /// Previews the part of the given type without applying or saving it, and attaches that type's
    /// buy button to the item's lock UI at a fixed offset. A type outside 0 to 3 changes nothing.
    /// </summary>
    public void SelectShop(int type, int index)
    {
        if (type == 0)
        {
            shopHair.sprite2D = hairs[index];
            btnBuyHair.SetParent(partsHair[index].lockItem.localLockUI.transform);
            btnBuyHair.localPosition = new Vector3(3f, -5f, 0f);
            btnBuyHair.gameObject.SetActive(true);
        }
        if (type == 1)
        {
            shopEyes.sprite2D = eyes[index];
            btnBuyEyes.SetParent(partsEyes[index].lockItem.localLockUI.transform);
            btnBuyEyes.localPosition = new Vector3(3f, -5f, 0f);
            btnBuyEyes.gameObject.SetActive(true);
        }
        if (type == 2)
        {
            shopMouth.sprite2D = mouth[index];
            btnBuyMouth.SetParent(partsMouth[index].lockItem.localLockUI.transform);
            btnBuyMouth.localPosition = new Vector3(3f, -5f, 0f);
            btnBuyMouth.gameObject.SetActive(true);
        }
        if (type == 3)
        {
            shopFrame.sprite2D = frames[index];
            btnBuyFrame.SetParent(partsFrame[index].lockItem.localLockUI.transform);
            btnBuyFrame.localPosition = new Vector3(3f, -5f, 0f);
            btnBuyFrame.gameObject.SetActive(true);
        }
    }
    /// <summary>
    /// Applies and saves the part, then shows the selector on its item. The index is used directly
    /// as an array index, so it must be a valid item, never -1.
    /// </summary>
    public void SelectOrig(int type, int index)
    {
        isAvatarChanged = true;
        if (type == 0)
        {
            origHair.sprite2D = hairs[index];
            curHair = index;
            PlayerPrefs.SetInt("CurrentHair", index);

            selectorHair.transform.SetParent(partsHair[curHair].transform);
            selectorHair.transform.localPosition = Vector3.zero;
            selectorHair.SetActive(true);
        }
        if (type == 1)
        {
            origEyes.sprite2D = eyes[index];
            curEyes = index;
            PlayerPrefs.SetInt("CurrentEyes", index);

            selectorEyes.transform.SetParent(partsEyes[curEyes].transform);
            selectorEyes.transform.localPosition = Vector3.zero;
            selectorEyes.SetActive(true);
        }
        if (type == 2)
        {
            origMouth.sprite2D = mouth[index];
            curMouth = index;
            PlayerPrefs.SetInt("CurrentMouth", index);

            selectorMouth.transform.SetParent(partsMouth[curMouth].transform);
            selectorMouth.transform.localPosition = Vector3.zero;
            selectorMouth.SetActive(true);
        }
        if (type == 3)
        {
            origFrame.sprite2D = frames[index];
            curFrame = index;
            PlayerPrefs.SetInt("CurrentFrame", index);

            selectorFrame.transform.SetParent(partsFrame[curFrame].transform);
            selectorFrame.transform.localPosition = Vector3.zero;
            selectorFrame.SetActive(true);
        }
    }

    /// <summary>
    /// Each bot gets a random sprite for every part, then a separate roll may blank it: hair with a
    /// chance of 1 in 4, eyes 1 in 6, mouth 1 in 5 and frame 1 in 3. The integer Random.Range
    /// excludes its upper bound, so Range(0, 4) == 0 matches one value out of four.
    /// </summary>
    public void RandomizeForBots()
    {
        botsHair[0].sprite2D = hairs[Random.Range(0, hairs.Length)];
        botsHair[1].sprite2D = hairs[Random.Range(0, hairs.Length)];
        botsHair[2].sprite2D = hairs[Random.Range(0, hairs.Length)];
        if (Random.Range(0, 4) == 0) { botsHair[0].sprite2D = empty; }
        if (Random.Range(0, 4) == 0) { botsHair[1].sprite2D = empty; }
        if (Random.Range(0, 4) == 0) { botsHair[2].sprite2D = empty; }

        botsEyes[0].sprite2D = eyes[Random.Range(0, eyes.Length)];
        botsEyes[1].sprite2D = eyes[Random.Range(0, eyes.Length)];
        botsEyes[2].sprite2D = eyes[Random.Range(0, eyes.Length)];
        if (Random.Range(0, 6) == 0) { botsEyes[0].sprite2D = empty; }
        if (Random.Range(0, 6) == 0) { botsEyes[1].sprite2D = empty; }
        if (Random.Range(0, 6) == 0) { botsEyes[2].sprite2D = empty; }

        botsMouth[0].sprite2D = mouth[Random.Range(0, mouth.Length)];
        botsMouth[1].sprite2D = mouth[Random.Range(0, mouth.Length)];
        botsMouth[2].sprite2D = mouth[Random.Range(0, mouth.Length)];
        if (Random.Range(0, 5) == 0) { botsMouth[0].sprite2D = empty; }
        if (Random.Range(0, 5) == 0) { botsMouth[1].sprite2D = empty; }
        if (Random.Range(0, 5) == 0) { botsMouth[2].sprite2D = empty; }

        botsFrame[0].sprite2D = frames[Random.Range(0, frames.Length)];
        botsFrame[1].sprite2D = frames[Random.Range(0, frames.Length)];
        botsFrame[2].sprite2D = frames[Random.Range(0, frames.Length)];
        if (Random.Range(0, 3) == 0) { botsFrame[0].sprite2D = empty; }
        if (Random.Range(0, 3) == 0) { botsFrame[1].sprite2D = empty; }
        if (Random.Range(0, 3) == 0) { botsFrame[2].sprite2D = empty; }
    }
}
