using UnityEngine;

/// <summary>
/// Shop data of a picture category.
/// </summary>
public class ShopPreset : MonoBehaviour
{
    public int price;
}
