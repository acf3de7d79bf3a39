/*
 * Pairs a daily reward type with a sound clip and a list of active icons.
 */
using UnityEngine;
using System;
using System.Collections.Generic;

namespace Pet
{
    [Serializable]
    public class DailyRewardSprite
    {
        public DailyRewardType type;
        public AudioClip getRewardSound;
        public List<Sprite> activeIcons = new List<Sprite>();
    }
}
