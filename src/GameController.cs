/*
 * Runs the timed painting match and keeps the player's saved progress. Play shows a finding screen
 * for a random delay. StartNewGame then builds and shuffles the toy pool, spawns a toy with one
 * swatch per segment, resets the bots and starts the countdown that Update runs down. Each Compare
 * scores the painted toy against a spawned original, and WaitForNextToy either loads the next toy
 * or, once the game has ended, ranks the player against the bots and opens the final screen with
 * currency, experience and level-up rewards. Level, experience, hints, name, wins and game count
 * persist in PlayerPrefs.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class GameController : MonoBehaviour {

	/// <summary>
	/// Set in Awake; ColorItem and OpenPopup reach the controller through it.
	/// </summary>
	public static GameController Instance;

	public Painter painter;
	public PainterBot[] painterBots;
	public List<string> botNames;

	/// <summary>
	/// Seconds left in the round, counted down in Update while gameEnded is false.
	/// </summary>
	private float timer;
	/// <summary>
	/// Starts true, so Update shows "Time!" and runs no countdown until StartNewGame clears it.
	/// </summary>
	public bool gameEnded = true;
	public float maxTimer = 60f;

	public ColorItem eraser;

	public RecordInfo[] records;

	public int[] placeBonuses;

	public int totalGames;
	/// <summary>
	/// Raised on a win and lowered on a loss in SetRecords, so it can go negative; it is passed to
	/// each bot's NewBot.
	/// </summary>
	int totalWins;

	int failsInRow;

	public NickNames[] namesdictionary;

	/// <summary>
	/// Hint count, saved under "Tips"; Awake defaults it to 5 and AddTip adds five at a time.
	/// </summary>
	private int tips;

	[Header("PlayerInfo")]
	public UIInput nameField;
	private string playerName;

	public Sprite playerAvatar;

	public UILabel textLevel;
	private float totalExp;
	private int playerLevel = 1;
	/// <summary>
	/// Experience needed for the next level, derived by CountExpToLevel from playerLevel.
	/// </summary>
	private float expToLevel;

	public int[] levelupRewards;
	public int levelupReward =50;


	public int myCurrentPoints;

	[Header("Music")]
	public AudioClip[] songs;
	public AudioSource songMenu;
	public AudioSource songGame;


	[Header("Sounds")]
	public AudioSource soundBuy;
	public AudioSource soundClick;
	public AudioSource soundLose;
	public AudioSource soundWin;
	public AudioSource soundReady;
	public AudioSource soundTick;
	public AudioSource soundTimeOff;
	public AudioSource soundLevelUp;
	public AudioSource soundStarClick;
	public AudioSource soundWindowRate;
	public AudioSource soundShopMove;
	public AudioSource soundShopLast;
	public AudioSource soundShopDemo;

	[Header("ForGUI")]
	public UILabel timerTxt;
	public UILabel cool;
	public GameObject categoryColors;
	public string[] coolTexts;
	public UILabel percents;
	public UILabel totalPoints;

	public GameObject blockHome;

	public Transform[] placeTransforms;

	public GameObject playerPlace;

	public UILabel bonusText;
	public UILabel bonusText2;
	public UILabel lvlUpText;


	[Header("Color")]
	public Transform colorParent;
	public GameObject colorItemPrefab;
	GameObject colorInstance;
	ColorItem currentColor;
	public List<ColorItem> colorItemsList;

	[Header("Toy")]
	ArtPreset artPreset;
	public Transform toyParent;
	public List<GameObject> toyPrefabs;

	GameObject toyInstance;
	public Toy currentToy;
	private Toy originalToy;

	/// <summary>
	/// Play order into toyPrefabs: the preset loaders fill it as 0..n-1, StartNewGame shuffles it,
	/// and randomIndex walks it.
	/// </summary>
	public List<int> randomIndexes;
	int toyIndex;

	int randomIndex;

	int toyType;

	/// <summary>
	/// Blocks a second hint on the same toy; cleared in InstantiateToy.
	/// </summary>
	bool tipShowed;

	/// <summary>
	/// Set by LevelUp so that OpenFinal shows the level-up screen after AddExp.
	/// </summary>
	bool isLevelUp;

	GameObject presetInstance;

	/// <summary>
	/// Makes the five-second tick countdown start only once per game.
	/// </summary>
	bool isTicked;

	/// <summary>
	/// Reads UIInput.current, so it only works when called from an NGUI input event.
	/// </summary>
	public void SavePlayerName(){
		playerName = UIInput.current.value;
		PlayerPrefs.SetString("PlayerName",playerName);
	}
	/// <summary>
	/// Replaces the swatches with one per segment of currentToy, colored with that segment's
	/// trueColor and named by its 1-based number. Each new swatch goes to a random sibling index
	/// from 1 to i+1, because the int Random.Range excludes i+2. This shuffles the on-screen order
	/// and leaves slot 0 untouched, while colorItemsList keeps segment order for ShowTips.
	/// </summary>
	public void InstantiateColors(){

		if (currentToy) {

			foreach(ColorItem c in colorItemsList)
			{
				Destroy(c.gameObject);
			}
			colorItemsList.Clear();
			for (int i = 0; i < currentToy.toySegments.Length; i++) {
				colorInstance = Instantiate (colorItemPrefab, colorParent);
				colorInstance.name = (i+1).ToString();
				colorInstance.transform.SetSiblingIndex (UnityEngine.Random.Range (1, i + 2));
				currentColor = colorInstance.GetComponent<ColorItem> ();
				currentColor.col = currentToy.toySegments [i].trueColor;

				colorItemsList.Add(currentColor);


			}
			// Selecting the eraser first means no segment color is active when a toy appears;
			// colorsLeft and history are then reset for the new toy.
			eraser.ChooseMe();
			painter.colorsLeft = colorItemsList.Count;
			painter.history.Clear();
			UIManager.Instance.ResetColorGrid();

		}
	}


	public void AddTip()
	{
		tips+=5;
		UIManager.Instance.UpdateHints(tips);
		PlayerPrefs.SetInt("Tips",tips);
	}

	/// <summary>
	/// Spends one hint to label every swatch with its 1-based position in colorItemsList. It is
	/// refused while a comparison runs, when a hint was already shown for this toy, or when no
	/// hints are left.
	/// </summary>
	public void ShowTips()
	{
		if(tips>0 && !isComparing && !tipShowed)
		{
			tips--;
			UIManager.Instance.UpdateHints(tips);
			PlayerPrefs.SetInt("Tips", tips);
			for(int i =0; i < colorItemsList.Count; i++)
			{
				colorItemsList[i].ShowTip(i+1);
			}
			tipShowed = true;
		}
	}
	void CountExpToLevel(){
		
		// The threshold grows 10% per level: level 1 needs 200, level 2 needs 220 and level 3
		// needs 242.
		expToLevel = 200 * Mathf.Pow(1.1f,playerLevel-1);
	}

	/// <summary>
	/// Only one level-up happens per call. Example at level 1 with 150 exp: adding 100 gives 250,
	/// LevelUp moves to level 2, 200 is subtracted leaving 50, and the new threshold becomes 220.
	/// </summary>
	public void AddExp(int amount){
		totalExp += amount;
		if (totalExp >= expToLevel) {
			LevelUp ();
			// The old threshold must be subtracted before CountExpToLevel replaces it with the
			// next level's.
			totalExp -= expToLevel;
			CountExpToLevel();


		}
		PlayerPrefs.SetFloat ("PlayerExp",totalExp);

		UIManager.Instance.SetLevel(playerLevel, totalExp, expToLevel);
	}
	public void LevelUp(){
		isLevelUp = true;
		playerLevel++;
		PlayerPrefs.SetInt ("PlayerLevel", playerLevel);

		textLevel.text = playerLevel.ToString ();
		if (AchieveManager.Instance != null) {
			AchieveManager.Instance.AddLevel (AchieveManager.TypeAchive.DailyDraw_GetLevelUp, 1);

		}
	}

	void SetLevel(){
		totalExp = PlayerPrefs.GetFloat ("PlayerExp", 0);
		playerLevel = PlayerPrefs.GetInt("PlayerLevel",1);
		textLevel.text = playerLevel.ToString ();
		CountExpToLevel();

	}
	/// <summary>
	/// Restores saved progress before any Start runs. On first launch the name is "player" plus a
	/// number from 1000 to 9999, since the int Range upper bound is exclusive.
	/// </summary>
	void Awake(){
		Instance = this;
		SetLevel();
		playerName = PlayerPrefs.GetString("PlayerName","player" + UnityEngine.Random.Range(1000,10000));
		nameField.value = playerName;

		totalWins = PlayerPrefs.GetInt("TotalWins", 0);
		totalGames = PlayerPrefs.GetInt("TotalGames", 0);

		tips = PlayerPrefs.GetInt("Tips", 5);

	}

	/// <summary>
	/// Builds toyPrefabs from preset index, then from each bought category after the first in
	/// categoriesBoughtList. It then adds any ArtVip1/2 and ArtAds1/2 sets whose Vip0/1 or Ads0/1
	/// flag is above zero. randomIndexes ends as the identity list 0..n-1 over the combined
	/// prefabs.
	/// </summary>
	void LoadPreset(int index)
	{
		toyPrefabs.Clear();
		presetInstance = Resources.Load("ArtPreset" + (index + 1)) as GameObject;
		artPreset = presetInstance.GetComponent<ArtPreset> ();
		toyPrefabs = new List<GameObject>(artPreset.toyPrefabs);
		randomIndexes.Clear();
		randomIndexes = new List<int>();
		int lastIndex = 0;
		for (int j = 0; j < artPreset.toyPrefabs.Length; j++) {
			randomIndexes.Add(0);
			randomIndexes[j] = j;
		}
		lastIndex = artPreset.toyPrefabs.Length;

		for (int i = 1; i < ShopManager.Instance.categoriesBought; i++) {
			presetInstance = Resources.Load("ArtPreset" + (ShopManager.Instance.categoriesBoughtList[i].index +1) ) as GameObject;
			if (presetInstance != null) {
				artPreset = presetInstance.GetComponent<ArtPreset> ();
				for (int j = 0; j < artPreset.toyPrefabs.Length; j++) {
					toyPrefabs.Add (artPreset.toyPrefabs [j]);
					randomIndexes.Add(0);
					randomIndexes[lastIndex] = lastIndex;
					lastIndex++;
				}
			}
		}
		for (int i = 0; i < 2; i++) {

			if (PlayerPrefs.GetInt ("Vip" + i, 0) > 0) {
				presetInstance = Resources.Load ("ArtVip" + (i+1)) as GameObject;
				if (presetInstance != null) {
					Debug.Log ("Vip" + i + "Ok");
					artPreset = presetInstance.GetComponent<ArtPreset> ();
					for (int j = 0; j < artPreset.toyPrefabs.Length; j++) {
						toyPrefabs.Add (artPreset.toyPrefabs [j]);
						randomIndexes.Add(0);
						randomIndexes[lastIndex] = lastIndex;
						lastIndex++;
					}
				}
			}
		}
		for (int i = 0; i < 2; i++) {
			if (PlayerPrefs.GetInt ("Ads" + i, 0) > 0) {
				presetInstance = Resources.Load ("ArtAds" + (i+1)) as GameObject;
				if (presetInstance != null) {
					Debug.Log ("Ads" + i + "Ok");
					artPreset = presetInstance.GetComponent<ArtPreset> ();
					for (int j = 0; j < artPreset.toyPrefabs.Length; j++) {
						toyPrefabs.Add (artPreset.toyPrefabs [j]);
						randomIndexes.Add(0);
						randomIndexes[lastIndex] = lastIndex;
						lastIndex++;
					}
				}
			}

		}

	}

	/// <summary>
	/// Builds the pool that StartNewGame uses. It shuffles the bought categories in place and takes
	/// at most three, then adds the unlocked Vip and Ads sets as LoadPreset does. Because
	/// categoriesBoughtList itself is reordered, each game can draw a different set of categories.
	/// </summary>
	void LoadPresetAlt()
	{

		toyPrefabs.Clear();
		toyPrefabs = new List<GameObject>();
		randomIndexes.Clear();
		randomIndexes = new List<int>();
		int lastIndex = 0;

		ShopManager.Instance.categoriesBoughtList.Shuffle();
		for (int i = 0; i < ShopManager.Instance.categoriesBought && i < 3; i++) {
			presetInstance = Resources.Load("ArtPreset" + (ShopManager.Instance.categoriesBoughtList[i].index +1) ) as GameObject;
			if (presetInstance != null) {
				Debug.Log("Art" + (ShopManager.Instance.categoriesBoughtList[i].index +1) + "Ok");
				artPreset = presetInstance.GetComponent<ArtPreset> ();
				for (int j = 0; j < artPreset.toyPrefabs.Length; j++) {
					toyPrefabs.Add (artPreset.toyPrefabs [j]);
					randomIndexes.Add(0);
					randomIndexes[lastIndex] = lastIndex;
					lastIndex++;
				}
			}
		}
		for (int i = 0; i < 2; i++) {
			if (PlayerPrefs.GetInt ("Vip" + i, 0) > 0) {
				presetInstance = Resources.Load ("ArtVip" + (i+1)) as GameObject;
				if (presetInstance != null) {
					Debug.Log ("Vip" + (i+1) + "Ok");
					artPreset = presetInstance.GetComponent<ArtPreset> ();
					for (int j = 0; j < artPreset.toyPrefabs.Length; j++) {
						toyPrefabs.Add (artPreset.toyPrefabs [j]);
						randomIndexes.Add(0);
						randomIndexes[lastIndex] = lastIndex;
						lastIndex++;
					}
				}
			}
		}
		for (int i = 0; i < 2; i++) {
			if (PlayerPrefs.GetInt ("Ads" + i, 0) > 0) {
				presetInstance = Resources.Load ("ArtAds" + (i+1)) as GameObject;
				if (presetInstance != null) {
					Debug.Log ("Ads" + (i+1) + "Ok");
					artPreset = presetInstance.GetComponent<ArtPreset> ();
					for (int j = 0; j < artPreset.toyPrefabs.Length; j++) {
						toyPrefabs.Add (artPreset.toyPrefabs [j]);
						randomIndexes.Add(0);
						randomIndexes[lastIndex] = lastIndex;
						lastIndex++;
					}
				}
			}

		}
	}

	// Use this for initialization
	void Start () {
		Screen.sleepTimeout = SleepTimeout.NeverSleep;
		UIManager.Instance.UpdateHints(tips);

		PlayMusic (false);
	}

	public void ChangeMusic()
	{
		songGame.clip = songs[UnityEngine.Random.Range(0,songs.Length)];
		songGame.Play();
	}
	public void PlayMusic(bool isGame){
		if (isGame) {
			songGame.clip = songs[UnityEngine.Random.Range(0,songs.Length)];
			songGame.Play();
			songGame.volume = 0.9f;
			songMenu.Stop ();
		} else {
			songMenu.Play ();
			songGame.Stop ();
		}
	}

	/// <summary>
	/// Advances to the next toy and reactivates the painter, which Compare had stopped.
	/// </summary>
	public void DebugNextToy(){
		NextRandomToy ();

		painter.isActive = true;
	}

	/// <summary>
	/// Spawns the toy at the current randomIndex; StartNewGame calls it after setting randomIndex
	/// to 0.
	/// </summary>
	public void RandomToy()
	{
		if (currentToy) {
			currentToy.gameObject.SetActive(false);
		}
		InstantiateToy (randomIndexes[randomIndex]);

	}
	public void NextRandomToy()
	{
		randomIndex++;
		// Wraps to the start once every toy in the pool has been shown, so toys repeat in the same
		// shuffled order.
		if (randomIndex >= randomIndexes.Count) {
			randomIndex = 0;

		}
		InstantiateToy (randomIndexes[randomIndex]);

	}

	/// <summary>
	/// Destroys both the painted toy and the comparison original before spawning the new one.
	/// toyIndex is kept so InstantiateOriginal can spawn a matching copy, and SetNums runs before
	/// InstantiateColors builds swatches from the segments.
	/// </summary>
	public void InstantiateToy(int index){
		toyIndex = index;
		toyType = index + 1;
		if (currentToy) {
			Destroy(currentToy.gameObject);
		}
		if (originalToy) {
			Destroy(originalToy.gameObject);	
		}
		 
		toyInstance = Instantiate (toyPrefabs [index], toyParent);
		currentToy = toyInstance.GetComponent<Toy> ();
		currentToy.SetNums ();
		InstantiateColors ();

		tipShowed = false;
	}
	void InstantiateOriginal(){
		
		if (originalToy) {
			Destroy(originalToy.gameObject);	
		}

		// A second copy of the current prefab at half scale, shifted 128 units right, shows the
		// intended colors beside the painted one.
		toyInstance = Instantiate (toyPrefabs [toyIndex], toyParent);
		toyInstance.transform.localScale = new UnityEngine.Vector3(0.5f,0.5f,1);
		toyInstance.transform.localPosition = new UnityEngine.Vector3(128,0,0);

		originalToy = toyInstance.GetComponent<Toy> ();

	}

	/// <summary>
	/// Five ticks one second apart, spanning the four seconds after the timer crosses 5.
	/// </summary>
	IEnumerator Tick()
	{
		soundTick.Play ();
		yield return new WaitForSeconds (1f);
		soundTick.Play ();
		yield return new WaitForSeconds (1f);
		soundTick.Play ();
		yield return new WaitForSeconds (1f);
		soundTick.Play ();
		yield return new WaitForSeconds (1f);
		soundTick.Play ();
	}

	// Update is called once per frame
	void Update () {

		if (!gameEnded) {
			timer -= Time.deltaTime;
			// Format "0" rounds, so 4.6 seconds shows as 5.
			timerTxt.text = timer.ToString ("0");
		} else {
			timerTxt.text = "Time!";
		}
		if (!gameEnded && !isTicked && timer <= 5f) {
			StartCoroutine (Tick ());
			isTicked = true;

		}
		// EndGame sets gameEnded, so this fires only once per round.
		if(!gameEnded && timer <= 0f)
		{
			EndGame ();
		}

	}
	IEnumerator DelayPlay()
	{
		float sec = UnityEngine.Random.Range (0.5f, 2.5f);
		// The loading bar's maxLoadTime matches the wait, so the bar fills as the delay runs out.
		loadingThing.maxLoadTime = sec;
		yield return new WaitForSeconds (sec);
		UIManager.Instance.findingScreen.SetActive (false);
		UIManager.Instance.OpenGame();
		StartNewGame();
	}
	public LoadingThing loadingThing;

	public void BtnPlay()
	{
		UIManager.Instance.findingScreen.SetActive(true);
		StartCoroutine (DelayPlay ());

	}


	/// <summary>
	/// The pool must be loaded before randomIndexes is shuffled and the first toy spawned.
	/// isComparing is cleared here too, because AltF4 can stop WaitForNextToy before it resets the
	/// flag.
	/// </summary>
	public void StartNewGame(){
		TimeCounter.Instance.ChangeType(TimeCounterType.InSlimeRoadGame);
		PlayMusic (true);
		LoadPresetAlt ();
		gameEnded = false;
		isComparing = false;
		isTicked = false;

		randomIndexes.Shuffle();
		randomIndex = 0;
		RandomToy();

		botNames.Clear();

		for (int i = 0; i < painterBots.Length; i++) {

			painterBots [i].NewBot (totalWins);
			painterBots [i].InstantiateToy ();
			painterBots [i].ResetBot ();
			painterBots [i].isActive = true;
		}
		AvatarManager.Instance.RandomizeForBots();

		myCurrentPoints = 0;
		totalPoints.text = myCurrentPoints.ToString ();

		painter.isActive = true;
		cool.gameObject.SetActive (false);
		percents.gameObject.SetActive (false);
		categoryColors.SetActive(true);
		timer = maxTimer;
		blockHome.SetActive(false);

		colorToysInARow = 0;
	}


	/// <summary>
	/// Fills the four result rows, the player first and then three bots, and ranks them.
	/// </summary>
	public void SetRecords(){

		records [0].SetRecord (myCurrentPoints, playerName);
		records [1].SetRecord (painterBots [0].myCurrentPoints, painterBots [0].myName);
		records [2].SetRecord (painterBots [1].myCurrentPoints, painterBots [1].myName);
		records [3].SetRecord (painterBots [2].myCurrentPoints, painterBots [2].myName);
		List<int> list = new List<int> ();
		list.Add(0);
		list.Add(0);
		list.Add(0);
		list.Add(0);
		list[0] = (myCurrentPoints);
		list[1] = (painterBots [0].myCurrentPoints);
		list[2] = (painterBots [1].myCurrentPoints);
		list[3] = (painterBots [2].myCurrentPoints);
		int[] sortedPlaces = new int[4];
		
		// sortedPlaces[j] counts the other scores not above list[j], so place 3 - count puts the
		// best at 0 and ties share a place. Example: scores 50, 70, 70, 20 give counts 1, 3, 3, 0
		// and places 2, 0, 0, 3.
		for (int j = 0; j < 4; j++) 
		{
			for (int i = 0; i < 4; i++) {
				if (j != i && list [j] >= list [i]) {
					sortedPlaces [j]++;
				}
			}

		}
		records[3].SetPlace(3 - sortedPlaces[3]);
		records[2].SetPlace(3 - sortedPlaces[2]);
		records[1].SetPlace(3 - sortedPlaces[1]);
		records[0].SetPlace(3 - sortedPlaces[0]);

		records[3].SetPlace(3 - sortedPlaces[3]);
		records[2].SetPlace(3 - sortedPlaces[2]);
		records[1].SetPlace(3 - sortedPlaces[1]);
		records[0].SetPlace(3 - sortedPlaces[0]);

		records [0].SetBySibling ();
		records [1].SetBySibling ();
		records [2].SetBySibling ();
		records [3].SetBySibling ();
		UIManager.Instance.ResetRecords();
		// After SetBySibling the player's row sits at its rank, and the place marker follows that
		// row's sibling index.
		playerPlace.transform.localPosition = placeTransforms[records[0].gameObject.transform.GetSiblingIndex()].localPosition;

		// A tie for the top score counts as a win.
		isWin = (list[0] >= list[1] && list[0] >= list[2] && list[0] >= list[3]);
		if (isWin) {
			totalWins++;

		} else {
			totalWins--;
		}

		if (isWin) {
			failsInRow = 0;

		} else {
			failsInRow++;
		}

		if (isWin) {
			winsInARow++;
			if (AchieveManager.Instance != null) {
				AchieveManager.Instance.AddLevel (AchieveManager.TypeAchive.DrawTakeFirstPlace, 1);
				AchieveManager.Instance.SetLevel(AchieveManager.TypeAchive.DailyDraw_3WinsARow,winsInARow);

			}
		} else {
			winsInARow=0;
		}
		PlayerPrefs.SetInt("TotalWins", totalWins);


		totalGames++;
		PlayerPrefs.SetInt("TotalGames", totalGames);

	}
	bool isWin;
	int winsInARow;

	public void MenuMusic(){
		PlayMusic (false);
		Resources.UnloadUnusedAssets ();
	}


	IEnumerator OpenRateUs()
	{
		yield return new WaitForSeconds (0.2f);
		if (RateDialog.Instance != null) {
			RateDialog.Instance.TryShowDialog ();
		}

	}

	/// <summary>
	/// The reward uses the new level. Below levelupRewards.Length it reads the table; otherwise it
	/// gives 400 plus 50 per level past the table length. For example, a 10-entry table at level 12
	/// gives 500.
	/// </summary>
	IEnumerator OpenLevelUp(){
		yield return new WaitForSeconds (0.4f);
		UIManager.Instance.levelupScreen.SetActive (true);
		soundLevelUp.Play ();
		int reward = levelupReward;
		if (playerLevel >= levelupRewards.Length) {
			reward = 400 + 50 * (playerLevel - levelupRewards.Length);
		} else {
			reward = levelupRewards [playerLevel];
		}
		RewardedVideoController.Instance.AddCurrency (reward, true);

		lvlUpText.text = ("+" + reward);
	}

	/// <summary>
	/// The bonus is chosen by the player's row position after SetRecords. The labels show (points +
	/// bonus) × x2, but only the bonus is added as currency here; OpenFinal adds the points
	/// separately.
	/// </summary>
	public void AddPlaceBonus(int x2 = 1){
		int plusMoney = placeBonuses [records [0].gameObject.transform.GetSiblingIndex ()];
		bonusText.text = ((myCurrentPoints + plusMoney)* x2).ToString();
		bonusText2.text = ((myCurrentPoints + plusMoney)* x2).ToString();
		RewardedVideoController.Instance.AddCurrency (plusMoney, true);


	}

	IEnumerator OpenFinal(){
		yield return new WaitForSeconds (1f);
		UIManager.Instance.loadingScreen.SetActive(false);
		UIManager.Instance.OpenFinal (false);
		if (isWin) {
			soundWin.Play ();

		} else {
			soundLose.Play ();
		}
		RewardedVideoController.Instance.AddCurrency(myCurrentPoints,true);
		// AddExp runs before the isLevelUp check, so a level gained from this game's points opens
		// the level-up screen in the same pass.
		AddExp(myCurrentPoints);
		AddPlaceBonus();
		UIManager.Instance.ResetRecords();

		if (isWin) {
			StartCoroutine (OpenRateUs ());
		}
		if (isLevelUp) {
			StartCoroutine (OpenLevelUp ());
			isLevelUp = false;
		}
	}



	/// <summary>
	/// isEnd or gameEnded picks the branch after the waits. EndGame sets gameEnded right after
	/// calling Compare, so a comparison already running when time runs out also ends the game
	/// instead of loading another toy.
	/// </summary>
	IEnumerator WaitForNextToy(bool isEnd = false){
		categoryColors.SetActive(false);
		yield return new WaitForSeconds (0.5f);

		soundReady.Play ();
		cool.text = coolTexts [UnityEngine.Random.Range (0, coolTexts.Length)];
		cool.gameObject.SetActive (true);
		yield return new WaitForSeconds (1f);
		percents.gameObject.SetActive (true);
		UIManager.Instance.ShowBonusPoints (bonusPoints);
		totalPoints.text = myCurrentPoints.ToString();
		yield return new WaitForSeconds (1f);
		cool.gameObject.SetActive (false);
		percents.gameObject.SetActive (false);
		categoryColors.SetActive(true);
		if (isEnd || gameEnded) {
			SetRecords ();
			UIManager.Instance.loadingScreen.SetActive(true);
			TimeCounter.Instance.ChangeType(TimeCounterType.None);
			StartCoroutine(OpenFinal());

		} else {
			DebugNextToy ();
		}
		// Cleared only after the pause, so Compare calls during it skip scoring.
		isComparing = false;

	}

	bool isComparing;

	/// <summary>
	/// Every call stops the painter, but the scoring and next-toy sequence runs only when no
	/// comparison is in progress.
	/// </summary>
	public void Compare(bool isEnd = false){
		painter.isActive = false;
		if (!isComparing) {
			InstantiateOriginal ();
			originalToy.ShowOriginal ();
			originalToy.TweenOriginal ();
			currentToy.TweenMe ();
			CountPercents ();
			StartCoroutine (WaitForNextToy (isEnd));	
		}
		isComparing = true;
	}

	int color100inarow;
	int colorToysInARow;
	public void EndGame(){
		// Bots stop and count their points here, ahead of the SetRecords call that WaitForNextToy
		// makes after its delays.
		for (int i = 0; i < painterBots.Length; i++) {
			painterBots [i].isActive = false;
			painterBots [i].CountPoints ();

		}
		Compare (true);

		soundTimeOff.Play ();
		gameEnded = true;
		blockHome.SetActive(true);
		UIManager.Instance.homeConfirmation.SetActive(false);
		if (AchieveManager.Instance != null) {
			AchieveManager.Instance.AddLevel (AchieveManager.TypeAchive.DailyDraw_25PassedLevels, 1);

			if ( AvatarManager.Instance.isAvatarChanged) {
				AchieveManager.Instance.AddLevel (AchieveManager.TypeAchive.DailyDraw_5Avatars, 1);

			}
		}
	}

	/// <summary>
	/// Abandons a match. StopAllCoroutines cancels any pending tick, next-toy and final-screen
	/// coroutines, and the painter and every bot are stopped before the menu returns.
	/// </summary>
	public void AltF4()
	{
		StopAllCoroutines ();
		painter.isActive = false;

		for (int i = 0; i < painterBots.Length; i++) {
			painterBots [i].isActive = false;
		}
		gameEnded=true;
		UIManager.Instance.OpenMenu();
		TimeCounter.Instance.ChangeType(TimeCounterType.None);
		MenuMusic();

	}
	/// <summary>
	/// The score is the percentage of segments whose sprite color exactly equals trueColor.
	/// Example: 7 of 8 correct gives 87.5; 87 is added to the points and to bonusPoints, while the
	/// label rounds to "88%".
	/// </summary>
	public void CountPercents(){
		float cnt = 0;
		for (int i = 0; i < currentToy.toySegments.Length; i++) {
			if (currentToy.toySegments [i].trueColor == currentToy.toySegments [i].mySprite.color) {
				cnt++;
			}
		}
		float perc = cnt * 100f / currentToy.toySegments.Length;
		bonusPoints = (int)perc;
		percents.text = perc.ToString("0") + "%";
		myCurrentPoints += (int)perc;
		// color100inarow counts consecutive toys at 99% or more and is not reset in StartNewGame,
		// so the streak carries across games.
		if (perc >= 99f) {
			color100inarow++;
			if (AchieveManager.Instance != null) {
				AchieveManager.Instance.SetLevel (AchieveManager.TypeAchive.DrawColor100Percent, color100inarow);
			}
		} else {
			color100inarow = 0;
		}
		if (perc <= 1f) {
			if (AchieveManager.Instance != null) {
				AchieveManager.Instance.AddLevel (AchieveManager.TypeAchive.DrawColor0Percent, 1);
			}

		}
		// colorToysInARow is reset in StartNewGame, so the three-pictures achievement fires on the
		// third toy scored in a game.
		colorToysInARow++;
		if (colorToysInARow == 3 && AchieveManager.Instance != null) {
			AchieveManager.Instance.AddLevel (AchieveManager.TypeAchive.DailyDraw_5Times3Pictures, 1);
		}
	}

	int bonusPoints;


	public void ShowIntBanner()
	{
		Debug.Log("TryShowInt");
		if (AdMob.Instance) {
			AdMob.Instance.ShowInterstitialBanner ();
		}
	}
}
