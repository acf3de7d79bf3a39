/*
 * Holds the toy prefabs and the shop preset for one art set, assigned in the Inspector.
 */
using UnityEngine;

public class ArtPreset : MonoBehaviour
{
    public GameObject[] toyPrefabs;
    public ShopPreset shopPreset;
}
