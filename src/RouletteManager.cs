using UnityEngine;

/// <summary>
/// Builds the wheel by placing one prize per item at evenly spaced angles.
/// </summary>
public class RouletteManager : MonoBehaviour
{
    public GameObject prefab;

    public Roulette roulette;
    public RouletteItem[] items;

    // editable in inspector, game-test purpose only

    public bool useHalfOffset = true; // wheter or not to offset every by half spacing value
    public bool useRandomValues = true;

    // Use this for initialization
    void Start()
    {
        int compt = 0; // a list counter

        foreach (RouletteItem item in items)
        {
            if (useRandomValues)
            {
                // Random mode gives every item an equal integer share: 3 items get 33 each, 99 in
                // total, so a draw of 99 falls back to prize 0.
                item.chance = 100 / items.Length;
                item.SetRandomQuantuty();
            }

            // With 4 items, offsets are 0, 90, 180 and 270 degrees; the half offset adds 45 so
            // each prize sits mid-segment.
            float val = 360.0f * (compt / (float)items.Length); // for each element in the list, we calculate an offset depending on the total spacing.

            if (useHalfOffset)
            {
                val += 360.0f * ((1f / items.Length) * 0.5f);
            }

            // The rotation is negative, so that spinning the wheel to +val brings this prize to
            // the reference point.
            GameObject instance = Instantiate(prefab, roulette.gameObject.transform.position, Quaternion.Euler(0, 0, -val), roulette.gameObject.transform);
            instance.name = "Prize" + (compt + 1);
            // Instantiate somewhere in the dish
            RoulettePrize roulettePrize = instance.GetComponent<RoulettePrize>();
            roulettePrize.ItemInit(item.type, item.chance, val, item.sprite, item.quantity, item.sound); // init roulette prize
            roulette.roulettePrizes.Add(roulettePrize); // add this prize in the roulette's list

            compt++;
        }
    }

    [System.Serializable]
    public class RouletteItem
    {
        public RewardManager.RewardType type;
        public Sprite sprite;
        public AudioClip sound;

        public int chance = 10; // 10 %

        [HideInInspector]
        public int quantity = 5;
        public int randomMultiplier = 10;
        public Vector2 randomValues = new Vector2(10, 200);


        public void SetRandomQuantuty()
        {
            // Float Range excludes the upper bound; truncating then multiplying gives multiples of
            // randomMultiplier, such as 10 to 1990 with the defaults.
            quantity = (int)Random.Range(randomValues.x,randomValues.y) * randomMultiplier;
        }
    }
}
