// The game's one scene, built as the engine would load it: every manager with the UI objects and
// inspector values it reads, under inactive roots that are activated last, the prefabs the scripts
// instantiate, and the picture presets as Resources. Buttons carry the wiring a scene would hold.
using System;
using System.Collections.Generic;
using Pet;
using UnityEngine;

/// <summary>
/// Builds the whole game scene in code: the managers first, then each screen's UI objects with the
/// manager fields that point at them, then prefabs and Resources presets, and finally the roots are
/// activated. Because root stays inactive until the last lines, every manager field is already set
/// before any of the scene's objects become active.
/// </summary>
public static class GameScene
{
	/// <summary>
	/// Segment colours are chosen by (picture number + segment index) modulo 8. For example,
	/// Picture1's first segment takes index 1 (the green), and Picture8's first segment takes index
	/// 0 (the red).
	/// </summary>
	static readonly Color[] Colors =
	{
		new Color(1f, 0f, 0f), new Color(0f, 0.8f, 0f), new Color(0f, 0f, 1f), new Color(1f, 1f, 0f),
		new Color(1f, 0.5f, 0f), new Color(0.6f, 0f, 0.8f), new Color(0f, 1f, 1f), new Color(0.5f, 0.3f, 0.1f)
	};

	/// <summary>
	/// Creates a named object under parent, where null puts it at the scene root. The active flag
	/// is set after parenting, so an object made inactive stays hidden even once its parent becomes
	/// active.
	/// </summary>
	static GameObject Obj(string name, Transform parent, bool active = true)
	{
		GameObject go = new GameObject(name);
		go.transform.SetParent(parent);
		go.SetActive(active);
		return go;
	}

	/// <summary>
	/// Shorthand for a new object that carries one component of type T; it returns the component
	/// rather than the object.
	/// </summary>
	static T Add<T>(string name, Transform parent, bool active = true) where T : Component
	{
		return Obj(name, parent, active).AddComponent<T>();
	}

	/// <summary>
	/// Puts a UILabel on its own object. A label created with empty text is left out of Host's
	/// plain show listing until some script gives it text.
	/// </summary>
	static UILabel Label(string name, Transform parent, string text = "", bool active = true)
	{
		UILabel label = Add<UILabel>(name, parent, active);
		label.text = text;
		return label;
	}

	/// <summary>
	/// The Collider lets Host.Clickable accept the button, and the UIButton holds the actions,
	/// which run in the order given. With no actions, the wiring is added later through its onClick
	/// list, as happens for AchievementsButton and WatchForHints.
	/// </summary>
	static GameObject Button(string name, Transform parent, params Action[] onClick)
	{
		GameObject go = Obj(name, parent);
		go.AddComponent<Collider>();
		go.AddComponent<UIButton>().onClick.AddRange(onClick);
		return go;
	}

	/// <summary>
	/// Puts a component of type T on an object that also has a Collider, so the click command can
	/// reach it; T does its own OnClick handling.
	/// </summary>
	static T Clickable<T>(string name, Transform parent, bool active = true) where T : Component
	{
		GameObject go = Obj(name, parent, active);
		go.AddComponent<Collider>();
		return go.AddComponent<T>();
	}

	/// <summary>
	/// Builds an OpenPopup with the object it shows and the object it hides. Either may be null:
	/// the Home popup only opens something, while the Leave and Stay popups only close.
	/// </summary>
	static OpenPopup Popup(string name, Transform parent, GameObject toOpen, GameObject toClose)
	{
		OpenPopup popup = Clickable<OpenPopup>(name, parent);
		popup.toOpen = toOpen;
		popup.toClose = toClose;
		return popup;
	}

	/// <summary>A hidden dialog with its Close button.</summary>
	static GameObject Dialog(string name, Transform parent, Action close)
	{
		// The dialog is made inactive before the Cover is added, so the Cover's OnEnable does not
		// put it in Cover.shown until the dialog is actually opened.
		GameObject dialog = Obj(name, parent, false);
		dialog.AddComponent<Cover>();
		// The Close button is a child of the dialog, so OnTop still accepts it while the dialog is
		// the topmost cover.
		Button("Close", dialog.transform, close);
		return dialog;
	}

	/// <summary>
	/// A sprite that carries only a name, which is enough for Host's show command to print which
	/// sprite an image holds.
	/// </summary>
	static Sprite Blank(string name)
	{
		return new Sprite { name = name };
	}

	static Sprite[] Blanks(string name, int count)
	{
		Sprite[] sprites = new Sprite[count];
		// Names are numbered from 1, so Blanks("Hair", 3) gives Hair1, Hair2 and Hair3.
		for (int i = 0; i < count; i++) sprites[i] = Blank(name + (i + 1));
		return sprites;
	}

	/// <summary>
	/// Sets up a TimeBasedItem or subclass on an existing object: a Collider so it can be clicked,
	/// its index, reward type and wait in seconds, and a child Timer label. It returns the same
	/// item typed as T, so subclass fields can be set on the result, as Spin does.
	/// </summary>
	static T Timer<T>(T item, int index, TypeOfReward type, float wait) where T : TimeBasedItem
	{
		item.gameObject.AddComponent<Collider>();
		item.itemIndex = index;
		item.rewardType = type;
		item.waitTime = wait;
		item.timerLabel = Label("Timer", item.transform);
		return item;
	}

	public static void Build()
	{
		// Root starts inactive and is switched on only at the end, so no manager becomes active
		// while its references are still unset.
		GameObject root = Obj("Scene", null, false);
		Transform managers = Obj("Managers", root.transform).transform;
		AdMob adMob = Add<AdMob>("AdMob", managers);
		adMob.rewardedVideoId = "rewarded-video";
		adMob.interstitialId = "interstitial";
		Add<LanguageTexts>("LanguageTexts", managers);
		SoundPlayer soundPlayer = Add<SoundPlayer>("SoundPlayer", managers);
		// SoundPlayer's AudioSource sits on its own object.
		soundPlayer.audioSource = soundPlayer.gameObject.AddComponent<AudioSource>();
		Add<RewardManager>("RewardManager", managers);
		Add<TimeCounter>("TimeCounter", managers).saveTime = 5f;
		Add<IndicatorController>("IndicatorController", managers);
		CustomCurrencyData crystals = Add<CustomCurrencyData>("CustomCurrencyData", managers);
		crystals.useStartValue = true;
		crystals.startValue = 10;
		RewardedVideoController rvc = Add<RewardedVideoController>("RewardedVideoController", managers);
		CustomCurrencyController ccc = Add<CustomCurrencyController>("CustomCurrencyController", managers);
		UIManager ui = Add<UIManager>("UIManager", managers);
		GameController gc = Add<GameController>("GameController", managers);
		Painter painter = Add<Painter>("Painter", managers);
		ShopManager shop = Add<ShopManager>("ShopManager", managers);
		AvatarManager avatars = Add<AvatarManager>("AvatarManager", managers);
		DailyRewardsController daily = Add<DailyRewardsController>("DailyRewardsController", managers);
		OfflineCashController offline = Add<OfflineCashController>("OfflineCashController", managers);
		RateDialog rate = Add<RateDialog>("RateDialog", managers);
		StarsRateController stars = Add<StarsRateController>("StarsRateController", managers);
		Transform uiRoot = Obj("UI", root.transform).transform;
		// The prefab holder is a separate root that is never activated, so the templates below it
		// stay inactive and only serve as sources to copy.
		Transform prefabs = Obj("Prefabs", null, false).transform;

		// Pictures, presets and the prefabs the scripts instantiate
		int pictureCount = 0;
		// Builds one art preset: a ShopPreset with its price, then the given number of pictures,
		// numbered across all presets through pictureCount. The five calls below make 3+2+2+2+2 =
		// 11 pictures, named Picture1 to Picture11.
		Action<string, int, int> preset = (name, pictures, price) =>
		{
			ArtPreset art = Add<ArtPreset>(name, prefabs);
			art.shopPreset = art.gameObject.AddComponent<ShopPreset>();
			art.shopPreset.price = price;
			art.toyPrefabs = new GameObject[pictures];
			for (int p = 0; p < pictures; p++)
			{
				pictureCount++;
				Toy toy = Add<Toy>("Picture" + pictureCount, prefabs);
				toy.tweenScale = toy.gameObject.AddComponent<TweenScale>();
				// The scale tween is added disabled, with a duration of half a second, and is left
				// for a script to enable.
				toy.tweenScale.enabled = false;
				toy.tweenScale.duration = 0.5f;
				// The segment count cycles 4, 5, 3: Picture1 gets 3 + 1 = 4 segments, Picture2
				// gets 5 and Picture3 gets 3.
				toy.toySegments = new ToySegment[3 + pictureCount % 3];
				for (int s = 0; s < toy.toySegments.Length; s++)
				{
					// Each segment is clickable and has its own sprite, number label and trueColor
					// from the palette above.
					ToySegment segment = Clickable<ToySegment>("S" + (s + 1), toy.transform);
					segment.trueColor = Colors[(pictureCount + s) % Colors.Length];
					segment.mySprite = segment.gameObject.AddComponent<UI2DSprite>();
					segment.mySprite.sprite2D = Blank("Segment");
					segment.numLabel = Label("Num", segment.transform);
					toy.toySegments[s] = segment;
				}
				art.toyPrefabs[p] = toy.gameObject;
			}
			// The preset is registered under its name, so it can be loaded through Resources by
			// that name.
			Resources.Register(name, art.gameObject);
		};
		// Prices are 0, 1000 and 3000 for the three plain presets; the two ArtAds presets are
		// given price 0.
		preset("ArtPreset1", 3, 0);
		preset("ArtPreset2", 2, 1000);
		preset("ArtPreset3", 2, 3000);
		preset("ArtAds1", 2, 0);
		preset("ArtAds2", 2, 0);

		// The palette swatch template, handed to GameController as colorItemPrefab below; its tip
		// label starts hidden.
		ColorItem swatch = Clickable<ColorItem>("Swatch", prefabs);
		swatch.gameObject.AddComponent<UI2DSprite>();
		swatch.tip = Label("Tip", swatch.transform, "", false);

		// One achievement row template serves both lists. Its five-entry arrays and five dots
		// match the five levels that every AchieveInfo below has.
		Achieve row = Add<Achieve>("AchieveRow", prefabs);
		row.levels = new float[5];
		row.rewards = new int[5];
		row.icon = Add<UI2DSprite>("Icon", row.transform);
		row.label = Label("Text", row.transform);
		row.rewardAmount = Label("Reward", row.transform);
		row.statusFill = Add<UI2DSprite>("Fill", Obj("Bar", row.transform).transform);
		Transform dots = Obj("Dots", row.transform).transform;
		row.dots = new GameObject[5];
		for (int i = 0; i < 5; i++) row.dots[i] = Obj("Dot" + (i + 1), dots, false);
		row.btnGetParent = Obj("GetParent", row.transform);
		row.btnGet = Button("Get", row.btnGetParent.transform, row.GetReward);
		row.currencyIcon = Add<UI2DSprite>("Currency", row.transform);
		row.currencyTweenScale = row.currencyIcon.gameObject.AddComponent<TweenScale>();
		row.currencyTweenScale.enabled = false;
		// The Complete! label starts hidden, while the Get button and the bar start shown.
		row.completeObject = Label("Complete", row.transform, "Complete!", false).gameObject;

		// Template for one prize wheel slot, handed to RouletteManager as wheel.prefab further
		// down.
		RoulettePrize prize = Add<RoulettePrize>("Prize", prefabs);
		prize.portrait = Add<UI2DSprite>("Icon", prize.transform);
		prize.text = Label("Amount", prize.transform);

		// Menu
		GameObject menu = Obj("Menu", uiRoot);
		// The coin counter label sits on the menu but belongs to RewardedVideoController.
		rvc.currencyLabel = Label("Coins", menu.transform);
		// The crystal counter keeps its label and its scale tween on the same object; the tween
		// starts disabled.
		CustomCurrencyLabelUpdater crystalsLabel = Add<CustomCurrencyLabelUpdater>("Crystals", menu.transform);
		crystalsLabel.currencyLabel = crystalsLabel.gameObject.AddComponent<UILabel>();
		crystalsLabel.scaleTween = crystalsLabel.gameObject.AddComponent<TweenScale>();
		crystalsLabel.scaleTween.enabled = false;
		gc.textLevel = Label("Level", menu.transform);
		ui.expBar = Add<UI2DSprite>("ExpBar", menu.transform);
		ui.expLabel = Label("Exp", menu.transform);
		ui.playerAvatar = Add<UI2DSprite>("Avatar", menu.transform);
		// The four avatar layers are children of the player avatar image, so they sit inside it in
		// the hierarchy.
		avatars.origHair = Add<UI2DSprite>("Hair", ui.playerAvatar.transform);
		avatars.origEyes = Add<UI2DSprite>("Eyes", ui.playerAvatar.transform);
		avatars.origMouth = Add<UI2DSprite>("Mouth", ui.playerAvatar.transform);
		avatars.origFrame = Add<UI2DSprite>("Frame", ui.playerAvatar.transform);
		gc.nameField = Add<UIInput>("NameField", menu.transform);
		// Submitting the name field calls SavePlayerName; Host's type command sets the value and
		// calls Submit to trigger it.
		gc.nameField.onSubmit.Add(gc.SavePlayerName);
		Button("Play", menu.transform, gc.BtnPlay);
		// Three timed items on the menu: index 1 is free every 300 s, index 2 is by video every 60
		// s, and index 3 is a CustomCurrencyTBI by video every 600 s. The indexes used in this
		// scene are 1, 2, 3, 4 and 10, each on one item.
		Timer(Add<TimeBasedItem>("FreeCoins", menu.transform), 1, TypeOfReward.Free, 300f);
		Timer(Add<TimeBasedItem>("VideoCoins", menu.transform), 2, TypeOfReward.Video, 60f);
		Timer(Add<CustomCurrencyTBI>("FreeCrystals", menu.transform), 3, TypeOfReward.Video, 600f);
		// Created with no action; its onClick gets OpenAchievementsWindow once the AchieveManager
		// is made further down.
		GameObject achievementsButton = Button("AchievementsButton", menu.transform);
		AB_Indicator badge = achievementsButton.AddComponent<AB_Indicator>();
		// The badge label "!" starts hidden.
		badge.indicatorIcon = Label("Badge", achievementsButton.transform, "!", false).gameObject;
		Button("DailyButton", menu.transform, daily.OpenRewardsWindow);
		// Restart loads the scene named Game, which Host.Start registers with Build, so the whole
		// scene is built again from here.
		Clickable<LoadLevelOnClickAsync>("Restart", menu.transform).levelName = "Game";
		GameObject vipPacks = Button("VipPacks", menu.transform);
		GameObject removeAds = Button("RemoveAds", menu.transform);
		NoIAP noIAP = Add<NoIAP>("NoIAP", menu.transform);
		// The VipPacks and RemoveAds buttons are handed to NoIAP through toHideA.
		noIAP.toHideA = new[] { vipPacks, removeAds };

		// Finding opponents
		ui.findingScreen = Obj("Finding", uiRoot, false);
		Label("Searching", ui.findingScreen.transform, "Finding opponents...");
		// The LoadingThing's sprite is on the same object as the LoadingThing itself.
		gc.loadingThing = Add<LoadingThing>("Radial", ui.findingScreen.transform);
		gc.loadingThing.mySprite = gc.loadingThing.gameObject.AddComponent<UI2DSprite>();

		// Game
		GameObject game = Obj("Game", uiRoot, false);
		gc.timerTxt = Label("Timer", game.transform);
		gc.totalPoints = Label("Points", game.transform);
		// The cool and percents labels start hidden, while the timer and points labels show from
		// the start.
		gc.cool = Label("Cool", game.transform, "", false);
		gc.percents = Label("Percents", game.transform, "", false);
		ui.bonusPointsLabel = Label("Bonus", game.transform);
		ui.hintsLabel = Label("Hints", game.transform);
		gc.toyParent = Obj("Picture", game.transform).transform;
		// The palette grid sits inside the colour category object, and the swatches and the eraser
		// share the grid's transform as their parent.
		gc.categoryColors = Obj("Colors", game.transform);
		ui.colorGrid = Add<UIGrid>("Palette", gc.categoryColors.transform);
		gc.colorParent = ui.colorGrid.transform;
		gc.colorItemPrefab = swatch.gameObject;
		// The eraser is a ColorItem flagged isEraser with white as its colour, and the selection
		// marker starts as its child.
		gc.eraser = Clickable<ColorItem>("Eraser", gc.colorParent);
		gc.eraser.isEraser = true;
		gc.eraser.col = Color.white;
		gc.eraser.gameObject.AddComponent<UI2DSprite>();
		ui.colorSelection = Obj("Selected", gc.eraser.transform).transform;
		Button("Hint", game.transform, gc.ShowTips);
		// The lambda supplies the Hint reward type, because button actions take no arguments.
		Button("MoreHints", game.transform, () => rvc.ShowRewardDialog(TypeOfReward.Hint));
		Button("Undo", game.transform, painter.Undo);
		// Compare is called through a lambda so it fits the Action list.
		Button("Done", game.transform, () => gc.Compare());
		gc.blockHome = Obj("BlockHome", game.transform, false);
		ui.homeConfirmation = Obj("HomeConfirmation", game.transform, false);
		// Home opens the confirmation; Leave and Stay both close it, and Leave also calls AltF4
		// through the popup's UnityEvent.
		Popup("Home", game.transform, ui.homeConfirmation, null);
		Popup("Leave", ui.homeConfirmation.transform, null, ui.homeConfirmation).myUnityEvent.AddListener(gc.AltF4);
		Popup("Stay", ui.homeConfirmation.transform, null, ui.homeConfirmation);
		ui.tipConfirmation = Obj("TipConfirmation", game.transform, false);
		GameObject watchForHints = Button("WatchForHints", ui.tipConfirmation.transform);
		// WatchForHints is made with no actions; an AdsHint is added to the same object, and its
		// BtnYes becomes the click action.
		watchForHints.GetComponent<UIButton>().onClick.Add(watchForHints.AddComponent<AdsHint>().BtnYes);
		Popup("NoHints", ui.tipConfirmation.transform, null, ui.tipConfirmation);
		Transform bots = Obj("Bots", managers).transform;
		// Three bots sit under Managers, each with a hidden Copy object as its toyParent.
		gc.painterBots = new PainterBot[3];
		for (int i = 0; i < 3; i++)
		{
			gc.painterBots[i] = Add<PainterBot>("Bot" + (i + 1), bots);
			gc.painterBots[i].toyParent = Obj("Copy", gc.painterBots[i].transform, false).transform;
		}

		// Round results
		ui.loadingScreen = Label("Counting", uiRoot, "Counting points...", false).gameObject;
		ui.finalScreen = Obj("Final", uiRoot, false);
		ui.recordsGrid = Add<UIGrid>("Records", ui.finalScreen.transform);
		// There are four records: index 0 is the player and 1 to 3 are the opponents.
		gc.records = new RecordInfo[4];
		avatars.botsHair = new UI2DSprite[3];
		avatars.botsEyes = new UI2DSprite[3];
		avatars.botsMouth = new UI2DSprite[3];
		avatars.botsFrame = new UI2DSprite[3];
		for (int i = 0; i < 4; i++)
		{
			RecordInfo record = Add<RecordInfo>(i == 0 ? "You" : "Opponent" + i, ui.recordsGrid.transform);
			record.placeLabel = Label("Place", record.transform);
			record.nameLabel = Label("Name", record.transform);
			record.pointsLabel = Label("Points", record.transform);
			// Only opponents get avatar layers, stored one index lower, so Opponent1's layers go
			// to index 0 of the bots arrays.
			if (i > 0)
			{
				avatars.botsHair[i - 1] = Add<UI2DSprite>("Hair", record.transform);
				avatars.botsEyes[i - 1] = Add<UI2DSprite>("Eyes", record.transform);
				avatars.botsMouth[i - 1] = Add<UI2DSprite>("Mouth", record.transform);
				avatars.botsFrame[i - 1] = Add<UI2DSprite>("Frame", record.transform);
			}
			gc.records[i] = record;
		}
		Transform places = Obj("Places", ui.finalScreen.transform).transform;
		gc.placeTransforms = new Transform[4];
		for (int i = 0; i < 4; i++)
		{
			gc.placeTransforms[i] = Obj("Place" + (i + 1), places).transform;
			// Places are stacked 200 units apart going down: Place1 is at y 0 and Place4 at y
			// -600.
			gc.placeTransforms[i].localPosition = new Vector3(0f, -i * 200f, 0f);
		}
		gc.playerPlace = Obj("PlayerMark", places);
		gc.bonusText = Label("CoinsWon", ui.finalScreen.transform);
		gc.bonusText2 = Label("CoinsWonX2", ui.finalScreen.transform);
		// Continue runs OpenMenu, MenuMusic and ShowIntBanner, in that order.
		Button("Continue", ui.finalScreen.transform, ui.OpenMenu, gc.MenuMusic, gc.ShowIntBanner);
		ui.levelupScreen = Obj("LevelUp", uiRoot, false);
		Label("Title", ui.levelupScreen.transform, "Level up!");
		gc.lvlUpText = Label("Reward", ui.levelupScreen.transform);
		// Great only hides the level-up screen.
		Popup("Great", ui.levelupScreen.transform, null, ui.levelupScreen);

		// Coin dialogs
		rvc.rewardDialogUI = Dialog("RewardDialog", uiRoot, rvc.CloseRewardDialog);
		rvc.rewardAmountLabel = Label("Amount", rvc.rewardDialogUI.transform);
		Button("Watch", rvc.rewardDialogUI.transform, rvc.RewardDialogYesInspector);
		rvc.rewardDialogUIFree = Dialog("FreeDialog", uiRoot, rvc.CloseRewardDialog);
		rvc.rewardAmountLabelFree = Label("Amount", rvc.rewardDialogUIFree.transform);
		Button("Take", rvc.rewardDialogUIFree.transform, rvc.RewardDialogYesInspector);
		// The two lock overlays are plain inactive objects, not dialogs, so they carry no Cover
		// and never block clicks.
		rvc.simpleLockUI = Obj("SimpleLockUI", uiRoot, false);
		rvc.shopLockUI = Obj("ShopLockUI", uiRoot, false);
		rvc.simpleLockDialogUI = Dialog("SimpleLockDialog", uiRoot, rvc.CloseSimpleLockDialog);
		Button("WatchToUnlock", rvc.simpleLockDialogUI.transform, rvc.SimpleLockDialogYes);
		rvc.shopLockDialogUI = Dialog("ShopLockDialog", uiRoot, rvc.CloseShopLockDialog);
		rvc.currentLockItemPriceLabel = Label("Price", rvc.shopLockDialogUI.transform);
		rvc.buyPriceLabel = Label("Cost", rvc.shopLockDialogUI.transform);
		Button("Buy", rvc.shopLockDialogUI.transform, rvc.ShopLockDialogYes);
		// The no-money dialog closes through CloseShopLockDialog and offers a video through timed
		// item 4, which has a wait of zero.
		rvc.noMoneyDialogUI = Dialog("NoMoneyDialog", uiRoot, rvc.CloseShopLockDialog);
		Label("Text", rvc.noMoneyDialogUI.transform, "Not enough coins");
		Timer(Add<TimeBasedItem>("NoMoneyVideo", rvc.noMoneyDialogUI.transform), 4, TypeOfReward.Nomoney, 0f);
		rvc.currency = 1000;
		rvc.useCustomCurrency = true;
		rvc.autogenerateShopPrices = true;

		// Crystal dialogs
		ccc.rewardDialogUI = Dialog("CrystalRewardDialog", uiRoot, ccc.CloseRewardDialog);
		ccc.rewardRewardLabel = Label("Amount", ccc.rewardDialogUI.transform);
		Button("Watch", ccc.rewardDialogUI.transform, ccc.RewardDialogYes);
		ccc.buyDialogUI = Dialog("CrystalBuyDialog", uiRoot, ccc.CloseBuyDialog);
		ccc.buyPriceLabel = Label("Price", ccc.buyDialogUI.transform);
		Button("Buy", ccc.buyDialogUI.transform, ccc.BuyDialogYes);
		ccc.noCrystalsDialogUI = Dialog("NoCrystalsDialog", uiRoot, ccc.CloseNoCrystalsDialog);
		Label("Text", ccc.noCrystalsDialogUI.transform, "Not enough crystals");

		// Shop: picture categories, packs, avatars and avatar parts
		GameObject shopWindow = Obj("Shop", uiRoot, false);
		// The shop opens from a popup on the menu, and its Close popup only hides it.
		Popup("ShopButton", menu.transform, shopWindow, null);
		Popup("Close", shopWindow.transform, null, shopWindow);
		shop.categoryItems = new CategoryItem[3];
		for (int i = 0; i < 3; i++)
		{
			CategoryItem category = Clickable<CategoryItem>("Category" + (i + 1), shopWindow.transform);
			// Categories start with Locked shown and Owned hidden; the packs below do the same,
			// with an extra Watch a video label that is shown.
			category.blocker = Label("Locked", category.transform, "Locked").gameObject;
			category.bought = Label("Owned", category.transform, "Owned", false).gameObject;
			shop.categoryItems[i] = category;
		}
		shop.toysPanel = Obj("Toys", shopWindow.transform, false);
		shop.toysPriceLabel = Label("Price", shop.toysPanel.transform);
		shop.buyButton = Button("BuyCategory", shop.toysPanel.transform, shop.BuyToys);
		shop.adsItems = new AdsItem[2];
		for (int i = 0; i < 2; i++)
		{
			AdsItem pack = Clickable<AdsItem>("Pack" + (i + 1), shopWindow.transform);
			pack.blocker = Label("Locked", pack.transform, "Locked").gameObject;
			pack.buy = Label("WatchVideo", pack.transform, "Watch a video").gameObject;
			pack.bought = Label("Owned", pack.transform, "Owned", false).gameObject;
			shop.adsItems[i] = pack;
		}
		shop.avatarSelectors = new AvatarSelector[3];
		for (int i = 0; i < 3; i++)
		{
			AvatarSelector selector = Clickable<AvatarSelector>("Avatar" + (i + 1), shopWindow.transform);
			// The selector index is 0-based and matches the order of shop.avatarSelectors.
			selector.index = i;
			selector.gameObject.AddComponent<UI2DSprite>().sprite2D = Blank("Avatar" + (i + 1));
			shop.avatarSelectors[i] = selector;
		}
		shop.avatarSelection = Obj("AvatarSelected", shopWindow.transform).transform;

		Transform preview = Obj("Preview", shopWindow.transform).transform;
		avatars.shopHair = Add<UI2DSprite>("Hair", preview);
		avatars.shopEyes = Add<UI2DSprite>("Eyes", preview);
		avatars.shopMouth = Add<UI2DSprite>("Mouth", preview);
		avatars.shopFrame = Add<UI2DSprite>("Frame", preview);
		avatars.empty = Blank("Empty");
		// The order of kinds is the type number each AvatarPart gets, and it is also the index
		// into parts, partLists, partSelectors and birkas.
		string[] kinds = { "Hair", "Eyes", "Mouth", "Frame" };
		// Per part: typeLock, lockOnStart, ads to watch, currency; the first of each kind is owned from the start.
		object[][] parts =
		{
			new object[] { TypeOfLock.Shop, false, 0, CurrencyType.Coins, TypeOfLock.Shop, true, 0, CurrencyType.Coins, TypeOfLock.Simple, true, 2, CurrencyType.Coins },
			new object[] { TypeOfLock.Shop, false, 0, CurrencyType.Coins, TypeOfLock.Shop, true, 0, CurrencyType.Coins },
			new object[] { TypeOfLock.Shop, false, 0, CurrencyType.Coins, TypeOfLock.Shop, true, 0, CurrencyType.Coins },
			new object[] { TypeOfLock.Shop, false, 0, CurrencyType.Coins, TypeOfLock.Shop, true, 0, CurrencyType.Crystals }
		};
		ui.avatarGrids = new UIGrid[4];
		AvatarPart[][] partLists = new AvatarPart[4][];
		GameObject[] partSelectors = new GameObject[4];
		Birka[] birkas = new Birka[4];
		// Each kind gets a grid, a selection marker, one hidden Birka buy button shared by all its
		// parts, and the parts themselves.
		for (int k = 0; k < 4; k++)
		{
			ui.avatarGrids[k] = Add<UIGrid>(kinds[k] + "Grid", shopWindow.transform);
			partSelectors[k] = Obj(kinds[k] + "Selected", shopWindow.transform);
			birkas[k] = Clickable<Birka>("Buy" + kinds[k], shopWindow.transform, false);
			// Each part takes four entries of its row, so hair has 12 / 4 = 3 parts and every
			// other kind has 8 / 4 = 2.
			partLists[k] = new AvatarPart[parts[k].Length / 4];
			ListOfList list = new ListOfList { name = kinds[k] };
			for (int i = 0; i < partLists[k].Length; i++)
			{
				AvatarPart part = Clickable<AvatarPart>(kinds[k] + (i + 1), ui.avatarGrids[k].transform);
				part.type = k;
				part.index = i;
				part.birka = birkas[k];
				part.icon = Add<UI2DSprite>("Icon", part.transform);
				CustomCurrencyLI lockItem = part.gameObject.AddComponent<CustomCurrencyLI>();
				// The entries are unboxed with their exact types, so each row must keep the order
				// lock, bool, int, currency; a value of any other type would throw
				// InvalidCastException here.
				lockItem.typeLock = (TypeOfLock)parts[k][i * 4];
				lockItem.lockOnStart = (bool)parts[k][i * 4 + 1];
				lockItem.startCountAds = (int)parts[k][i * 4 + 2];
				lockItem.currencyType = (CurrencyType)parts[k][i * 4 + 3];
				// Each part uses its own Lock object rather than a global one, and that object
				// holds the price tag and the currency icon.
				lockItem.useGlobalLock = false;
				lockItem.localLockUI = Obj("Lock", part.transform);
				lockItem.priceLabel = Label("Price", Obj("PriceTag", lockItem.localLockUI.transform).transform);
				lockItem.currencyIcon = Add<UI2DSprite>("CurrencyIcon", lockItem.localLockUI.transform);
				// Only the third hair part is Simple, so it alone gets a Videos label, with 2
				// videos to watch.
				if (lockItem.typeLock == TypeOfLock.Simple)
					lockItem.currentCountAdsLabelUI = Label("Videos", Obj("AdsTag", lockItem.localLockUI.transform).transform);
				// The second frame is the only crystal-priced part: it gets itemIndex 900 + 1 =
				// 901 and price 20, and it stays out of the controller's lock lists. Every coin
				// part goes into the list for its kind.
				if (lockItem.currencyType == CurrencyType.Crystals)
				{
					lockItem.itemIndex = 900 + i;
					lockItem.price = 20;
				}
				else list.listItems.Add(new ListItem { lockItem = lockItem });
				part.lockItem = lockItem;
				partLists[k][i] = part;
			}
			// Empty lists are skipped. With this table every kind has a coin part, so four lists
			// are added, and the frame list has one item.
			if (list.listItems.Count > 0) rvc.lockItems.Add(list);
		}
		avatars.partsHair = partLists[0];
		avatars.partsEyes = partLists[1];
		avatars.partsMouth = partLists[2];
		avatars.partsFrame = partLists[3];
		avatars.selectorHair = partSelectors[0];
		avatars.selectorEyes = partSelectors[1];
		avatars.selectorMouth = partSelectors[2];
		avatars.selectorFrame = partSelectors[3];
		avatars.btnBuyHair = birkas[0].transform;
		avatars.btnBuyEyes = birkas[1].transform;
		avatars.btnBuyMouth = birkas[2].transform;
		avatars.btnBuyFrame = birkas[3].transform;
		// The sprite counts match the part counts per kind: 3 hair parts and 2 of each other kind.
		avatars.hairs = Blanks("Hair", 3);
		avatars.eyes = Blanks("Eyes", 2);
		avatars.mouth = Blanks("Mouth", 2);
		avatars.frames = Blanks("Frame", 2);
		avatars.shopIconHairs = Blanks("HairIcon", 3);
		avatars.shopIconEyes = Blanks("EyesIcon", 2);
		avatars.shopIconMouth = Blanks("MouthIcon", 2);
		avatars.shopIconFrame = Blanks("FrameIcon", 2);

		// Achievements
		AchieveManager achievements = Add<AchieveManager>("AchieveManager", managers);
		// This is wired here because the button was made before the AchieveManager existed.
		achievementsButton.GetComponent<UIButton>().onClick.Add(achievements.OpenAchievementsWindow);
		achievements.achievementsWindow = Obj("Achievements", uiRoot, false);
		achievements.achievesGrid = Add<UIGrid>("Grid", achievements.achievementsWindow.transform);
		Button("Close", achievements.achievementsWindow.transform, achievements.CloseAchievementsWindow);
		achievements.achievePrefab = row.gameObject;
		// Daily and regular achievements share the one row template.
		achievements.dailyAchievePrefab = row.gameObject;
		achievements.spriteMoney = Blank("Coin");
		achievements.spriteCrystal = Blank("Crystal");
		// Builds an AchieveInfo whose icon is a blank sprite named after its type.
		Func<AchieveManager.TypeAchive, float[], int[], AchieveManager.TypeRewardAchieve, AchieveManager.AchieveInfo> info =
			(type, levels, rewards, reward) => new AchieveManager.AchieveInfo { typeAchive = type, icon = Blank(type.ToString()), levels = levels, rewards = rewards, typeReward = reward };
		// Every achievement has five levels with five rewards, matching the row's five dots. For
		// DrawTakeFirstPlace, the third level (5) sits beside the third reward (300 coins).
		float[] counts = { 1, 3, 5, 10, 25 };
		int[] coins = { 100, 200, 300, 500, 1000 };
		int[] gems = { 1, 2, 3, 5, 10 };
		AchieveManager.TypeRewardAchieve money = AchieveManager.TypeRewardAchieve.Money;
		AchieveManager.TypeRewardAchieve crystal = AchieveManager.TypeRewardAchieve.Cristal;
		achievements.achieveInfos = new List<AchieveManager.AchieveInfo>
		{
			info(AchieveManager.TypeAchive.DrawTakeFirstPlace, counts, coins, money),
			info(AchieveManager.TypeAchive.DrawColor100Percent, counts, gems, crystal),
			info(AchieveManager.TypeAchive.DrawColor0Percent, counts, coins, money),
			info(AchieveManager.TypeAchive.DrawTotalMoney, new float[] { 1000, 5000, 10000, 50000, 100000 }, coins, money),
			info(AchieveManager.TypeAchive.DrawTimeInGame, new float[] { 60, 300, 600, 1800, 3600 }, coins, money),
			info(AchieveManager.TypeAchive.DrawTotalRoulette, counts, gems, crystal),
			info(AchieveManager.TypeAchive.DrawAvatarsBought, counts, coins, money),
			info(AchieveManager.TypeAchive.DrawCategoriesOpened, counts, gems, crystal)
		};
		// The daily pool, where Daily_TimeInGame uses shorter thresholds than DrawTimeInGame.
		achievements.allDailyAchieveInfos = new List<AchieveManager.AchieveInfo>
		{
			info(AchieveManager.TypeAchive.DailyDraw_25PassedLevels, counts, coins, money),
			info(AchieveManager.TypeAchive.DailyDraw_GetLevelUp, counts, gems, crystal),
			info(AchieveManager.TypeAchive.DailyDraw_5Times3Pictures, counts, coins, money),
			info(AchieveManager.TypeAchive.DailyDraw_5Avatars, counts, coins, money),
			info(AchieveManager.TypeAchive.DailyDraw_3WinsARow, counts, gems, crystal),
			info(AchieveManager.TypeAchive.Daily_SpinWheel, counts, coins, money),
			info(AchieveManager.TypeAchive.Daily_TimeInGame, new float[] { 60, 120, 300, 600, 900 }, coins, money)
		};
		// Links two achievement types to lists of PlayerPrefs keys.
		achievements.cas = new[]
		{
			new ChangeableAchieveSettings { _typeAchieve = AchieveManager.TypeAchive.DrawAvatarsBought, playerPrefsKeys = new[] { "lockitem_3", "lockitem_4", "lockitem_103", "lockitem_203", "lockitem_901" } },
			new ChangeableAchieveSettings { _typeAchieve = AchieveManager.TypeAchive.DrawCategoriesOpened, playerPrefsKeys = new[] { "Category1", "Category2" } }
		};

		// Prize wheel
		GameObject wheelWindow = Obj("RouletteWindow", uiRoot, false);
		Popup("RouletteButton", menu.transform, wheelWindow, null);
		Roulette roulette = Add<Roulette>("Wheel", wheelWindow.transform);
		// The rotation tween starts disabled and lasts 3 s, the same length as the roll sound's
		// clip.
		roulette.gameObject.AddComponent<TweenRotation>().enabled = false;
		roulette.GetComponent<TweenRotation>().duration = 3f;
		roulette.crystalsPriceLabel = Label("CrystalPrice", wheelWindow.transform);
		roulette.rollSound = new AudioClip("Roll", 3f);
		// The Close popup also gets a UIButton, which the Roulette holds as btnClose.
		roulette.btnClose = Popup("Close", wheelWindow.transform, null, wheelWindow).gameObject.AddComponent<UIButton>();
		RouletteManager wheel = roulette.gameObject.AddComponent<RouletteManager>();
		wheel.prefab = prize.gameObject;
		wheel.roulette = roulette;
		// With random values off, the wheel is given four fixed slots, whose chances sum to 40 +
		// 30 + 20 + 10 = 100.
		wheel.useRandomValues = false;
		Func<RewardManager.RewardType, int, int, RouletteManager.RouletteItem> slot = (type, chance, quantity) =>
			new RouletteManager.RouletteItem { type = type, chance = chance, quantity = quantity, sprite = Blank(type.ToString()) };
		wheel.items = new[]
		{
			slot(RewardManager.RewardType.money, 40, 100), slot(RewardManager.RewardType.money, 30, 300),
			slot(RewardManager.RewardType.crystals, 20, 5), slot(RewardManager.RewardType.money, 10, 1000)
		};
		// Spin is timed item 10, free every 3600 s, and the Collider that Timer gives it becomes
		// the wheel's theButton.
		CustomTimeBasedItem spin = Timer(Add<CustomTimeBasedItem>("Spin", wheelWindow.transform), 10, TypeOfReward.Free, 3600f);
		spin.rouletteScript = roulette;
		roulette.theButton = spin.GetComponent<Collider>();
		// There are three labels for the spin choices, and all of them are shown when created.
		spin.freeButton = Label("FreeSpin", spin.transform, "Free spin").gameObject;
		spin.videoButton = Label("VideoSpin", spin.transform, "Spin for a video").gameObject;
		spin.crystalsButton = Label("CrystalSpin", spin.transform, "Spin for crystals").gameObject;

		// Daily rewards
		daily.dailyRewardContainer = Obj("DailyRewards", uiRoot, false);
		// The offline dialog closes through CloseRewardsWindow, the same method as the daily
		// window's own Close button.
		daily.offlineDialog = Dialog("OfflineDialog", uiRoot, daily.CloseRewardsWindow);
		Label("Text", daily.offlineDialog.transform, "No connection");
		// Looks up the DailyButton made on the menu above; Transform.Find searches the direct
		// children by name.
		daily.openButton = menu.transform.Find("DailyButton").gameObject;
		daily.useOpenButton = true;
		daily.closeDailyRewardContainerOnStart = true;
		daily.rewardsPeriod = DailyRewardsPeriod.Week;
		daily.generateDailyRewards = true;
		daily.useUIGenerator = true;
		daily.useTable = true;
		// The UITable holds the day cells, and its object serves both as rewardItemsContainer and
		// as the host of the UICenterOnChild.
		daily.uiTableScript = Add<UITable>("Days", daily.dailyRewardContainer.transform);
		daily.rewardItemsContainer = daily.uiTableScript.gameObject;
		// The day cell template sits under the prefab root, with its Claimed and Today labels
		// hidden at the start.
		DailyRewardItemMono cell = Add<DailyRewardItemMono>("Day", prefabs);
		cell.rewardIcon = Add<UI2DSprite>("Icon", cell.transform);
		cell.rewardValueLabel = Label("Value", cell.transform);
		cell.dayLabel = Label("Day", cell.transform);
		cell.claimedBg = Label("Claimed", cell.transform, "Claimed", false).gameObject;
		cell.activeBg = Label("Active", cell.transform, "Today", false).gameObject;
		daily.rewardItemPrefab = cell.gameObject;
		daily.cocScript = daily.uiTableScript.gameObject.AddComponent<UICenterOnChild>();
		daily.debugCoundownLabel = Label("Countdown", daily.dailyRewardContainer.transform);
		daily.claimButton = Clickable<ClaimButton>("Claim", daily.dailyRewardContainer.transform);
		daily.claimButton.buttonSprite = daily.claimButton.gameObject.AddComponent<UI2DSprite>();
		daily.claimButton.buttonCollider = daily.claimButton.GetComponent<Collider>();
		daily.claimButton.claimLabel = Label("Text", daily.claimButton.transform, "Claim");
		Button("Close", daily.dailyRewardContainer.transform, daily.CloseRewardsWindow);
		// Each reward type gets two sprites, for example MoneyToday followed by Money.
		foreach (DailyRewardType type in new[] { DailyRewardType.Money, DailyRewardType.Crystals })
			daily.rewardItemSprites.Add(new DailyRewardSprite { type = type, activeIcons = new List<Sprite> { Blank(type + "Today"), Blank(type.ToString()) } });

		// Offline cash
		GameObject piggy = Obj("Piggy", uiRoot, false);
		Popup("PiggyButton", menu.transform, piggy, null);
		offline.moneyLabel = Label("Money", piggy.transform);
		// Button returns the object, so the UIButton is fetched from it for takeButton.
		offline.takeButton = Button("Collect", piggy.transform, offline.CollectMoney).GetComponent<UIButton>();
		offline.moneySlider = Add<UI2DSprite>("Fill", piggy.transform);
		offline.upgradeButton = Button("Upgrade", piggy.transform, offline.UpgradeOfflineContainer);
		offline.upgradePriceLabel = Label("UpgradePrice", piggy.transform);
		offline.hoursLabel = Label("Hours", piggy.transform);
		offline.pig2DSprite = Add<UI2DSprite>("Pig", piggy.transform);
		offline.pigActiveSprite = Blank("PigFull");
		offline.pigInactiveSprite = Blank("PigEmpty");
		Popup("Close", piggy.transform, null, piggy);

		// Rate prompt
		rate.timeCountType = TimeCountType.InGame;
		rate.firstShowTime = 120f;
		rate.canShowInRuntime = false;
		rate.dialogContainer = Obj("RateWindow", uiRoot, false);
		// StarsRateController shares the rate dialog object with RateDialog.
		stars.rateWindow = rate.dialogContainer;
		Label("Text", rate.dialogContainer.transform, "Enjoying the game? Rate it!");
		Button("Rate", rate.dialogContainer.transform, rate.Rate);
		Button("Later", rate.dialogContainer.transform, rate.CloseUserDialog);

		// The round
		ui.menuScreen = menu;
		ui.gameScreen = game;
		gc.painter = painter;
		// gc.namesdictionary holds one NickNames component with ten names.
		gc.namesdictionary = new[] { Add<NickNames>("Names", managers) };
		gc.namesdictionary[0].names = new[] { "Alex", "Bella", "Chen", "Dana", "Emil", "Farah", "Goro", "Hana", "Ivan", "Jade" };
		// Place bonuses in array order are 100, 50, 25 and 0; the ten level-up rewards start with
		// two zeros.
		gc.placeBonuses = new[] { 100, 50, 25, 0 };
		gc.levelupRewards = new[] { 0, 0, 100, 150, 200, 250, 300, 350, 375, 400 };
		gc.coolTexts = new[] { "Cool!", "Great!", "Nice!" };
		gc.songs = new[] { new AudioClip("GameSong1", 60f), new AudioClip("GameSong2", 45f) };
		Transform music = Obj("Music", managers).transform;
		// The menu music loops, while the game music starts on the first of the two songs and has
		// a GameSoundMixer pointed at it.
		gc.songMenu = Add<AudioSource>("MenuMusic", music);
		gc.songMenu.clip = new AudioClip("MenuSong", 90f);
		gc.songMenu.loop = true;
		gc.songGame = Add<AudioSource>("GameMusic", music);
		gc.songGame.clip = gc.songs[0];
		gc.songGame.gameObject.AddComponent<GameSoundMixer>().audioSource = gc.songGame;
		Transform sounds = Obj("Sounds", managers).transform;
		// Each effect gets its own AudioSource under Sounds, with a half-second clip of the same
		// name.
		Func<string, AudioSource> sound = name =>
		{
			AudioSource source = Add<AudioSource>(name, sounds);
			source.clip = new AudioClip(name, 0.5f);
			return source;
		};
		gc.soundClick = sound("Click");
		gc.soundLose = sound("Lose");
		gc.soundWin = sound("Win");
		gc.soundReady = sound("Ready");
		gc.soundTick = sound("Tick");
		gc.soundTimeOff = sound("TimeOff");
		gc.soundLevelUp = sound("LevelUp");

		// Loading screen, kept across scene loads
		GameObject loadingRoot = Obj("LoadingScreen", null, false);
		LoadingScreen loading = loadingRoot.AddComponent<LoadingScreen>();
		loading.dontDestroy = true;
		loading.loadingScreen = Obj("Panel", loadingRoot.transform, false);
		loading.loadingLabel = Label("Text", loading.loadingScreen.transform);
		loading.progressBarUI = Add<UI2DSprite>("Bar", loading.loadingScreen.transform);
		loading.progressPercentLabelUI = Label("Percent", loading.loadingScreen.transform);

		// What covers the screen when shown takes every click; the dialogs are marked where they are made.
		foreach (GameObject panel in new[] { ui.findingScreen, ui.loadingScreen, gc.blockHome, ui.finalScreen, ui.levelupScreen, ui.homeConfirmation,
			ui.tipConfirmation, shopWindow, achievements.achievementsWindow, wheelWindow, daily.dailyRewardContainer, piggy, rate.dialogContainer })
			panel.AddComponent<Cover>();

		// Root is activated first, bringing up the managers and UI, and the loading root follows.
		root.SetActive(true);
		loadingRoot.SetActive(true);
	}
}
