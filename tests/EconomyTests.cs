/*
 * Tests the coin and crystal economy by driving the game through Session: Run sends text commands
 * such as "click X" or "wait n", and Coins, Crystals, Text and Shown read the state back. The
 * expected values imply a start of 1000 coins and 10 crystals, since buying Category2 for 1000
 * leaves 0 and a 100-crystal video ends on 110. Restart reloads the game to check what persists,
 * and its optional action sets prefs or ad fill for that reload.
 */
using System;
using System.IO;
using System.Linq;
using Pet;
using UnityEngine;
using Xunit;

public class EconomyTests : Session
{
	[Fact]
	public void CoinsComeFromAWaitAVideoAndTheNoMoneyVideo()
	{
		// Totals are relative to this start: 500 from the free wait and 2000 from the coin video
		// make +2500, and the no-money video's 100 makes +2600.
		int coins = Coins;
		Run("click FreeCoins");
		Assert.Equal("+500", Text("FreeDialog/Amount"));
		Run("click FreeDialog/Take");
		Assert.Equal(coins + 500, Coins);
		// 4m:59s means a five-minute wait that is already counting, and clicking during it opens
		// nothing.
		Assert.Equal("4m:59s", Text("FreeCoins/Timer"));
		Run("click FreeCoins");
		Assert.False(Shown("FreeDialog"));

		Run("click VideoCoins", "click RewardDialog/Watch", "wait 2");
		Assert.Equal(coins + 2500, Coins);
		Assert.Equal(Coins.ToString(), Text("Menu/Coins"));

		Run("click ShopButton", "click Hair2", "click BuyHair", "click NoMoneyVideo");
		Assert.Equal("+100", Text("RewardDialog/Amount"));
		Run("click RewardDialog/Watch");
		Assert.Equal(coins + 2600, Coins);
		Assert.False(Shown("NoMoneyDialog"));
	}

	[Fact]
	public void SecondsToTimeShowsHoursAboveAnHourElseMinutes()
	{
		// 3725 s is 1 h 2 m 5 s and drops the seconds; exactly 3600 stays in minutes, so hours
		// show only above an hour.
		Assert.Equal("1h:02m", RewardedVideoController.SecondsToTime(3725));
		Assert.Equal("60m:00s", RewardedVideoController.SecondsToTime(3600));
		Assert.Equal("2m:05s", RewardedVideoController.SecondsToTime(125));
	}

	[Fact]
	public void AShopLockIsBoughtAtItsPriceAndStaysUnlocked()
	{
		Run("click ShopButton", "click Hair2");
		Assert.Equal("4750", Text("Hair2/Lock/PriceTag/Price"));
		Run("click BuyHair");
		Assert.True(Shown("NoMoneyDialog"));
		Run("click NoMoneyDialog/Close");

		// Topping up to exactly the price means the buy must leave 0 coins.
		RewardedVideoController.Instance.AddCurrency(4750 - Coins);
		Run("click BuyHair");
		Assert.Equal("4750", Text("ShopLockDialog/Price"));
		Run("click ShopLockDialog/Buy");
		Assert.Equal(0, Coins);
		Assert.False(Shown("Hair2/Lock"));
		Assert.Equal("Hair2", AvatarManager.Instance.origHair.sprite2D.name);

		Restart();
		Run("click ShopButton");
		Assert.False(Shown("Hair2/Lock"));
		Assert.Equal("Hair2", AvatarManager.Instance.origHair.sprite2D.name);
	}

	[Fact]
	public void GeneratedPricesAndIndexesFollowEachCategorysOrder()
	{
		ListOfList hair = RewardedVideoController.Instance.lockItems[0];
		// Hair indexes start at 2 and the next category's at 102, and prices follow list order.
		Assert.Equal(new[] { 2, 3, 4 }, hair.listItems.Select(i => i.lockItem.itemIndex));
		Assert.Equal(new[] { 2500, 4750 }, hair.listItems.Take(2).Select(i => i.lockItem.price));
		Assert.Equal(new[] { 102, 103 }, RewardedVideoController.Instance.lockItems[1].listItems.Select(i => i.lockItem.itemIndex));
	}

	[Fact]
	public void ASimpleLockOpensAfterItsCountOfVideos()
	{
		// One video closes the dialog and counts down to 1; the second opens the lock and sets
		// lockitem_4, 4 being Hair3's index above.
		Run("click ShopButton", "click Hair3", "click BuyHair", "click WatchToUnlock");
		Assert.False(Shown("SimpleLockDialog"));
		Assert.Equal("1", Text("Hair3/Lock/AdsTag/Videos"));
		Run("click Hair3", "click BuyHair", "click WatchToUnlock");
		Assert.False(Shown("Hair3/Lock"));
		Assert.Equal(1, PlayerPrefs.GetInt("lockitem_4"));
		Assert.Equal("Hair3", AvatarManager.Instance.origHair.sprite2D.name);
	}

	[Fact]
	public void CrystalsComeFromAVideoOnAWaitAndBuyACrystalLock()
	{
		Run("click ShopButton", "click Frame2", "click BuyFrame");
		Assert.True(Shown("NoCrystalsDialog"));
		Assert.False(Shown("CrystalBuyDialog"));
		Run("click NoCrystalsDialog/Close", "click Shop/Close");

		Run("click FreeCrystals");
		Assert.Equal("100", Text("CrystalRewardDialog/Amount"));
		Run("click CrystalRewardDialog/Watch", "wait 1");
		Assert.Equal(110, Crystals);
		Assert.Equal("110", Text("Menu/Crystals"));
		Assert.False(Shown("CrystalRewardDialog"));
		// 9m:59s means a ten-minute wait for the next free crystals.
		Assert.Equal("9m:59s", Text("FreeCrystals/Timer"));

		Run("click ShopButton", "click Frame2", "click BuyFrame", "click CrystalBuyDialog/Buy");
		// From 110 to 90, so Frame2 costs 20 crystals.
		Assert.Equal(90, Crystals);
		Assert.False(Shown("Frame2/Lock"));
		Assert.Equal("Frame2", AvatarManager.Instance.origFrame.sprite2D.name);
	}

	[Fact]
	public void TheAvatarAndItsPartsAreChosenSavedAndRestored()
	{
		Run("click ShopButton", "click Avatar2");
		Assert.Equal("Avatar2", UIManager.Instance.playerAvatar.sprite2D.name);
		Assert.Equal("Avatar2", Find("AvatarSelected").transform.parent.name);

		Run("click Eyes2");
		// A locked part is only previewed on the shop avatar; the worn eyes change only for the
		// free Eyes1.
		Assert.Equal("Eyes2", AvatarManager.Instance.shopEyes.sprite2D.name);
		Assert.Equal("Empty", AvatarManager.Instance.origEyes.sprite2D.name);
		Assert.True(Shown("Eyes2/Lock/BuyEyes"));
		Run("click Eyes1");
		Assert.Equal("Eyes1", AvatarManager.Instance.origEyes.sprite2D.name);

		Restart();
		Assert.Equal("Avatar2", UIManager.Instance.playerAvatar.sprite2D.name);
		Assert.Equal("Eyes1", AvatarManager.Instance.origEyes.sprite2D.name);
	}

	[Fact]
	public void BotsGetRandomAvatarsEachRound()
	{
		StartRound();
		AvatarManager avatars = AvatarManager.Instance;
		Assert.All(avatars.botsHair, s => Assert.Contains(s.sprite2D, avatars.hairs.Append(avatars.empty)));
		Assert.All(avatars.botsFrame, s => Assert.Contains(s.sprite2D, avatars.frames.Append(avatars.empty)));
	}

	[Fact]
	public void CategoriesAreBoughtPacksUnlockedByVideoAndRoundsDrawFromTheOwned()
	{
		Run("click ShopButton", "click Category2");
		Assert.Equal("1000", Text("Toys/Price"));
		Run("click BuyCategory");
		// Category2 takes the whole 1000, so Category3 fails and Pack1 is owned through its video
		// instead.
		Assert.Equal(0, Coins);
		Assert.True(Shown("Category2/Owned"));
		Assert.False(Shown("BuyCategory"));
		Run("click Category3", "click BuyCategory");
		Assert.True(Shown("NoMoneyDialog"));
		Run("click NoMoneyDialog/Close", "click Pack1");
		Assert.True(Shown("Pack1/Owned"));

		Run("click Shop/Close");
		StartRound();
		GameObject[] owned = new[] { "ArtPreset1", "ArtPreset2", "ArtAds1" }
			.SelectMany(p => Resources.Load<GameObject>(p).GetComponent<ArtPreset>().toyPrefabs).ToArray();
		// Both sides are sorted by name, so only which toys were drawn is compared, not their
		// order.
		Assert.Equal(owned.OrderBy(t => t.name), Game.toyPrefabs.OrderBy(t => t.name));
	}

	[Fact]
	public void TheInterstitialIsShownAfterARound()
	{
		StartRound();
		Run("wait 65");
		// Printed returns the output of the click, where the interstitial's message must appear.
		Assert.Contains("Ad: InterstitialAd shown", Printed("click Continue"));
		Assert.True(Shown("Menu"));
	}

	[Fact]
	public void WithNoFillEveryVideoEndsInItsNotShownBranch()
	{
		Restart(() => GoogleMobileAds.Api.AdService.noFill = true);
		int coins = Coins;
		Run("click VideoCoins", "click RewardDialog/Watch");
		Assert.False(Shown("RewardDialog"));
		Run("click ShopButton", "click Hair3", "click BuyHair", "click WatchToUnlock");
		Assert.False(Shown("SimpleLockDialog"));
		// Without fill nothing is paid or unlocked: the counter stays at 2 and the coin video
		// shows without a timer.
		Assert.Equal("2", Text("Hair3/Lock/AdsTag/Videos"));
		Run("click Pack1");
		Assert.False(Shown("Pack1/Owned"));
		Assert.Equal(coins, Coins);
		Assert.True(Shown("VideoCoins") && !Shown("VideoCoins/Timer"));
	}
}
