/*
 * Singleton, set in Awake, that opens the rating window on request.
 */
using UnityEngine;

public class StarsRateController : MonoBehaviour
{
    public static StarsRateController Instance;

    public GameObject rateWindow;

    void Awake()
    {
        Instance = this;
    }

    public void OpenRateWindow()
    {
        rateWindow.SetActive(true);
    }
}
