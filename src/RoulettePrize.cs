/*
 * Shows one wheel segment's amount and picture, and carries its reward type, weight and stop angle
 * for Roulette. ItemInit replaces the values set in the inspector.
 */
using UnityEngine;

public class RoulettePrize : MonoBehaviour
{
    public RewardManager.RewardType type;
    public float angle;

    public AudioClip sound;
    public Sprite sprite;

    public UI2DSprite portrait;

    
    public int num;

    public UILabel text;
    public int chance = 10;

    void Awake()
    {
        // The format "0" prints the integer without group separators, so 1500 appears as 1500.
        text.text = num.ToString("0");
        portrait.sprite2D = sprite;
    }
    public void ItemInit(RewardManager.RewardType _type,int _chance, float _angle, Sprite _sprite, int _num, AudioClip _sound)
    {
        // fill values
        text.text = _num.ToString("0");
        portrait.sprite2D = _sprite;
        type = _type;
        chance = _chance;

        angle = _angle;
        sprite = _sprite;
        num = _num;
        sound = _sound;
    }
}
