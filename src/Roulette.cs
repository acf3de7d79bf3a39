/*
 * Spins a prize wheel by tweening its z rotation. The prize is picked by weighted chance before
 * the spin and paid out once the tween stops. Each spin uses a coin and disables the button until
 * AddCoin brings coins back above zero. RouletteManager fills roulettePrizes with their angles and
 * chances.
 */
using System.Collections.Generic;
using UnityEngine;

// Disclaimer: this script has been written for a very concrete purpose.
// It can work for basic cases, but you ll need to examine it deeply before attempting to use it for anything else.
public class Roulette : MonoBehaviour
{
    public static Roulette Instance;
    
    public bool isToGive;
    float rotationForce;

    public Collider theButton;
    public UIButton btnClose;

    public AudioClip rollSound;
    public AudioClip getRewardSound;

    int destination;

    public int crystalPrice = 7;
    [Space(5)]
    public UILabel crystalsPriceLabel;

    public GameObject prizePopup;
    public UILabel prizeTxt;
    public UI2DSprite prizePic; 

    TweenRotation tr;
    public int maxCoins = 4;

    public int coins = 4;

    [HideInInspector]
    public List<RoulettePrize> roulettePrizes;

    AudioSource currentSound;

    public delegate void RouletteStoppedEvent();
    public static event RouletteStoppedEvent OnRouletteStopped;

    void Awake()
    {
        Instance = this;
    }

    // Init vars
    void Start()
    {
        tr = GetComponent<TweenRotation>();

        tr.from.z = 0;
        tr.to.z = 1440;

        crystalsPriceLabel.text = crystalPrice.ToString();
    }

    public void AddCoin(int val)
    {
        coins += val;

        if (coins > 0)
        {
            theButton.enabled = true;
        }
    }

    public void ApplyRotation()
    {
        currentSound = SoundPlayer.Instance.PlaySound(rollSound);

        // get a random angle for the roulette
        int i = Random.Range(0, 100);
        // The integer Range returns 0 to 99. With cumulative chances 10, 30 and 60, a roll of 25
        // selects the second prize; a roll beyond the total leaves prize 0.
        int chance = 0;
        destination = 0;

        for (int c = 0; c < roulettePrizes.Count; c++)
        {
            chance += roulettePrizes[c].chance;

            if (i < chance)
            {
                destination = c;
                break;
            }
        }

        // Starting from the previous end angle minus four turns keeps the wheel where it stopped:
        // after ending at 1530, the next spin starts at 90, then turns four times to reach its new
        // prize angle.
        tr.from.z = GetComponent<TweenRotation>().to.z - 1440;
        tr.to.z = 1440 + roulettePrizes[destination].angle;

        tr.ResetToBeginning();
        tr.PlayForward();
        isToGive = true;

        // Disabling the button collider prevents another spin until AddCoin re-enables it.
        coins--;

        theButton.enabled = false;

    }

    void GivePrize()
    {
        if(currentSound != null)
        {
            currentSound.Stop();
        }

        if (roulettePrizes[destination].sound != null)
        {
            SoundPlayer.Instance.PlaySound(roulettePrizes[destination].sound);
        }
        else
        {
            SoundPlayer.Instance.PlaySound(getRewardSound);
        }

        RewardManager.Instance.AddCurrency(roulettePrizes[destination].type, roulettePrizes[destination].num);
    }

    void Update()
    {
        // this waits for the roulette to stop 
        if (!GetComponent<TweenRotation>().enabled && isToGive)
        {
            // Clearing isToGive here makes the payout happen only once per spin, in the first
            // frame after the tween is no longer enabled.
            isToGive = false;
            GivePrize();

            if (OnRouletteStopped != null)
            {
                OnRouletteStopped();
            }

            if (AchieveManager.Instance != null)
            {
                AchieveManager.Instance.AddLevel(AchieveManager.TypeAchive.Daily_SpinWheel, 1);
                AchieveManager.Instance.AddLevel(AchieveManager.TypeAchive.DrawTotalRoulette, 1);
            }
        }
    }
    
}
