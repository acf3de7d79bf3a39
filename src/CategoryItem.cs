using UnityEngine;

public class CategoryItem : MonoBehaviour
{
    public int index;
    public bool isBought = false;
    public GameObject blocker;
    public GameObject bought;

    void Start()
    {

    }

    void OnClick()
    {
        ShopManager.Instance.ShowToys(index);
    }

    /// <summary>
    /// инициализация класса
    /// </summary>
    /// <param name="i">Номер класса</param>
    public void Init(int i)
    {
        // The unlock state persists under "Category<index>", where any value above 0 counts as
        // bought.
        index = i;
        isBought = PlayerPrefs.GetInt("Category" + index, 0) > 0;
        //Первый класс всегда доступен
        if (index == 0) { isBought = true; }
        if (isBought) { Unlock(); }
    }

    /// <summary>
    /// Делает класс доступным для игрока
    /// </summary>
    public void Unlock()
    {
        isBought = true;
        bought.SetActive(true);
        blocker.SetActive(false);
        PlayerPrefs.SetInt("Category" + index, 1);
    }
}
