/*
 * Tests the systems around rounds (achievements, daily tasks, the wheel, daily rewards, offline
 * cash, the rate prompt, loading and internet time) by driving the game through Session. Many
 * tests seed PlayerPrefs in Restart's action so the game loads in a chosen state, such as a past
 * claim date or a reached level, and then read the result from the UI or the prefs. ServeTime runs
 * a minimal HTTP server on loopback whose Date header the time code reads.
 */
using System;
using System.IO;
using System.Linq;
using System.Net;
using System.Net.Sockets;
using System.Text;
using System.Threading;
using System.Threading.Tasks;
using Pet;
using UnityEngine;
using Xunit;

public class MetaTests : Session
{
	/// <summary>
	/// Searches the regular list, then the daily one; First throws when the type is in neither,
	/// which fails the test.
	/// </summary>
	static Achieve Row(AchieveManager.TypeAchive type)
	{
		return AchieveManager.Instance.achieves.Concat(AchieveManager.Instance.achieves_Daily).First(a => a.type == type);
	}

	static DailyRewardItemMono Day(int day)
	{
		// Days are counted from 1 as on screen, and the list from 0.
		return DailyRewardsController.Instance.rewardItemsMono[day - 1];
	}

	static void WinRound()
	{
		StartRound();
		// Paints every segment of the current toy and submits it, waiting out the 2.6 s before the
		// next toy, until the round reports it has ended; the last wait reaches the results.
		while (!Game.gameEnded)
		{
			Paint(Game.currentToy.toySegments.Length);
			Run("click Done", "wait 2.6");
		}
		Run("wait 4");
	}

	[Fact]
	public void AchievementsGrowFromPlayAndTheirTiersAreClaimed()
	{
		GameObject badge = Find("AchievementsButton").GetComponent<AB_Indicator>().indicatorIcon;
		StartRound();
		Paint(Game.currentToy.toySegments.Length);
		Run("click Done", "wait 65");
		Assert.False(badge.activeSelf);
		Run("click Continue");
		Assert.True(Shown("AchievementsButton/Badge"));

		Run("click AchievementsButton");
		Achieve perfect = Row(AchieveManager.TypeAchive.DrawColor100Percent);
		Assert.Equal("Colour 100% in a row: 1/1", perfect.label.text);
		Assert.InRange(PlayerPrefs.GetFloat("achieve_level_DrawTimeInGame"), 55f, 61f);
		int crystals = Crystals;
		perfect.btnGet.SendMessage("OnClick");
		Assert.Equal(crystals + 1, Crystals);
		Assert.True(perfect.dots[0].activeSelf);
		Assert.False(perfect.btnGet.activeSelf);

		int coins = Coins;
		Achieve money = Row(AchieveManager.TypeAchive.DrawTotalMoney);
		money.btnGet.SendMessage("OnClick");
		Assert.Equal(coins + 100, Coins);

		// Two videos unlock Hair3, which counts as one avatar bought.
		Run("click Achievements/Close", "click ShopButton", "click Hair3", "click BuyHair", "click WatchToUnlock", "click Hair3", "click BuyHair", "click WatchToUnlock");
		Assert.Equal(1f, PlayerPrefs.GetFloat("achieve_level_DrawAvatarsBought"));
		Assert.Equal(new float[] { 1, 2, 3, 4, 5 }, Row(AchieveManager.TypeAchive.DrawAvatarsBought).levels);
		Assert.Equal(new float[] { 1, 1, 1, 1, 2 }, Row(AchieveManager.TypeAchive.DrawCategoriesOpened).levels);
	}

	[Fact]
	public void ClaimingTheLastTierCompletesTheAchievement()
	{
		Restart(() =>
		{
			// Level 60 is past every tier and reward 4 is the fifth, counting from zero, so one
			// claim finishes it; it pays 1000 and the label keeps 60 over the top tier's 25,
			// unclamped.
			PlayerPrefs.SetFloat("achieve_level_DrawTakeFirstPlace", 60);
			PlayerPrefs.SetInt("achieve_reward_DrawTakeFirstPlace", 4);
		});
		Run("wait 0.1");
		Achieve first = Row(AchieveManager.TypeAchive.DrawTakeFirstPlace);
		int coins = Coins;
		first.btnGet.SendMessage("OnClick");
		Assert.Equal(coins + 1000, Coins);
		Assert.False(first.isCanGet);
		Assert.False(first.btnGetParent.activeSelf);
		Assert.True(first.completeObject.activeSelf);
		Assert.Equal("Take first place: 60/25", first.label.text);
	}

	[Fact]
	public void ThreeDailiesAreDrawnADayWithoutRepeats()
	{
		Run("wait 0.1");
		AchieveManager.TypeAchive[] today = AchieveManager.Instance.achieves_Daily.Select(a => a.type).ToArray();
		Assert.Equal(3, today.Distinct().Count());
		Assert.DoesNotContain("Achievement_", AchieveManager.Instance.achieves_Daily[0].label.text);
		string dailyName = today[0].ToString();

		// A restart on the same day must keep today's draw and its progress.
		Restart(() => PlayerPrefs.SetFloat("achieve_level_" + dailyName, 2));
		Run("wait 0.1");
		Assert.Equal(today, AchieveManager.Instance.achieves_Daily.Select(a => a.type));
		Assert.Equal(2f, PlayerPrefs.GetFloat("achieve_level_" + dailyName));

		for (int day = 1; day <= 3; day++)
		{
			Restart(() =>
			{
				// A stored date of yesterday forces a new draw: progress such as Play4Games_0 is
				// cleared and today's date is saved in ToBinary form.
				PlayerPrefs.SetString("Current Daily Achieve Date", DateTime.Now.AddDays(-1).ToBinary().ToString());
				PlayerPrefs.SetInt("Achieve_Daily_Play4Games_0", 1);
			});
			Run("wait 0.1");
			Assert.Equal(3, AchieveManager.Instance.achieves_Daily.Select(a => a.type).Distinct().Count());
			Assert.Equal(0, PlayerPrefs.GetInt("Achieve_Daily_Play4Games_0"));
			Assert.Equal(DateTime.Now.Date, DateTime.FromBinary(long.Parse(PlayerPrefs.GetString("Current Daily Achieve Date"))).Date);
		}
		Assert.All(AchieveManager.Instance.achieves_Daily, a => Assert.Equal(0f, PlayerPrefs.GetFloat("achieve_level_" + a.type)));

		// A first start with a pool of two wakes without drawing.
		PlayerPrefs.DeleteKey("Release1");
		// Built inactive so the shortened pool is in place before SetActive(true) wakes the
		// component.
		GameObject manager = new GameObject("SmallPool");
		manager.SetActive(false);
		manager.AddComponent<AchieveManager>().allDailyAchieveInfos = AchieveManager.Instance.allDailyAchieveInfos.Take(2).ToList();
		// Activation runs on a worker so that a draw which never ends fails after 5 s instead of
		// hanging the run; three distinct picks are wanted from a pool of two.
		Assert.True(Task.Run(() => manager.SetActive(true)).Wait(5000));
	}

	[Fact]
	public void TheWheelGivesAFreeSpinThenVideoSpinsThenCrystalSpins()
	{
		Run("click RouletteButton", "wait 0.1");
		Assert.True(Shown("Spin/FreeSpin"));
		int coins = Coins;
		// The free spin costs nothing, the prize lands only after the 3.5 s spin, and the 59m:59s
		// timer means the free spin returns after an hour.
		Run("click Spin");
		Assert.Equal(coins, Coins);
		Run("wait 3.5");
		Assert.True(Coins + Crystals > coins + 10);
		Assert.Equal("59m:59s", Text("Spin/Timer"));
		Run("click Spin", "wait 3.5");
		Restart();
		Run("click RouletteButton", "wait 0.1");
		for (int spin = 0; spin < 2; spin++)
		{
			Assert.True(Shown("Spin/VideoSpin"));
			Run("click Spin", "wait 3.5");
		}
		Assert.False(Shown("Spin/VideoSpin"));
		Assert.True(Shown("Spin/CrystalSpin"));

		// With every chance at 0 the wheel falls back to the first prize, 100 coins; with crystals
		// set to 10 a spin leaves 3, so a crystal spin costs 7, and a second spin with only 3 pays
		// nothing.
		Roulette.Instance.roulettePrizes.ForEach(p => p.chance = 0);
		CustomCurrencyData.Instance.AddCustomCurrency(10 - Crystals);
		coins = Coins;
		Run("click Spin", "wait 3.5");
		Assert.Equal(3, Crystals);
		Assert.Equal(coins + 100, Coins);
		Run("click Spin", "wait 3.5");
		Assert.Equal(3, Crystals);
		Assert.Equal(coins + 100, Coins);
	}

	[Fact]
	public void TheWheelPicksByWeightAndFallsBackToTheFirstPrize()
	{
		Run("click RouletteButton", "wait 0.1");
		int[] weights = { 0, 0, 100, 0 };
		for (int i = 0; i < 4; i++) Roulette.Instance.roulettePrizes[i].chance = weights[i];
		Run("click Spin", "wait 1");
		// Four full turns (1440) plus the prize's angle: 225 for index 2 and 45 for index 0 below,
		// 90 degrees per slot for four prizes; the 5 crystals arrive only when the spin ends.
		Assert.Equal(1440f + 225f, Find("Wheel").GetComponent<TweenRotation>().to.z);
		Assert.Equal(10, Crystals);
		Run("wait 2.5");
		Assert.Equal(15, Crystals);

		Roulette.Instance.roulettePrizes[2].chance = 0;
		int coins = Coins;
		Run("click Spin", "wait 3.5");
		Assert.Equal(1440f + 45f, Find("Wheel").GetComponent<TweenRotation>().to.z);
		Assert.Equal(coins + 100, Coins);
	}

	[Fact]
	public void DailyRewardsAreClaimedDayAfterDayAndAMissedDayStartsOver()
	{
		int coins = Coins;
		Run("click DailyButton", "wait 0.1", "click DailyRewards/Close", "click DailyButton", "wait 0.1");
		Assert.Equal(7, Find("Days").transform.childCount);
		Assert.True(Day(1).activeBg.activeInHierarchy);
		// Day 1 pays 100, and once it is claimed the Claim collider is switched off.
		Run("click Claim");
		Assert.Equal(coins + 100, Coins);
		Assert.True(Day(1).claimedBg.activeInHierarchy);
		Assert.False(Find("Claim").GetComponent<Collider>().enabled);

		// With the last claim an hour back, day 2 opens and pays 150; an hour ahead, nothing
		// opens; two days back, the week restarts at day 1.
		Restart(() => PlayerPrefs.SetString("DailyRewardLastClaimDate", Ago(3600)));
		Run("click DailyButton", "wait 0.1");
		Assert.True(Day(1).claimedBg.activeInHierarchy);
		Assert.True(Day(2).activeBg.activeInHierarchy);
		Run("click Claim");
		Assert.Equal(coins + 250, Coins);

		Restart(() => PlayerPrefs.SetString("DailyRewardLastClaimDate", Ago(-3600)));
		Run("click DailyButton", "wait 0.1");
		Assert.True(Day(2).claimedBg.activeInHierarchy);
		Assert.False(Day(3).activeBg.activeInHierarchy);
		Assert.False(Find("Claim").GetComponent<Collider>().enabled);

		Restart(() => PlayerPrefs.SetString("DailyRewardLastClaimDate", Ago(2 * 86400)));
		Run("click DailyButton", "wait 0.1");
		Assert.False(Day(1).claimedBg.activeInHierarchy || Day(2).claimedBg.activeInHierarchy);
		Assert.True(Day(1).activeBg.activeInHierarchy);
		Assert.True(Find("Claim").GetComponent<Collider>().enabled);
	}

	[Fact]
	public void AfterTheLastDayTheWeekStartsOver()
	{
		Restart(() =>
		{
			// Day index 6 is the seventh and last, and with every day claimed the next claim wraps
			// to day 1 with day 7 cleared.
			PlayerPrefs.SetInt("DailyRewardDay", 6);
			for (int day = 0; day < 7; day++) PlayerPrefs.SetInt("DailyRewardDay_" + day, 1);
			PlayerPrefs.SetString("DailyRewardLastClaimDate", Ago(60));
		});
		Run("click DailyButton", "wait 0.1");
		Assert.True(Day(1).activeBg.activeInHierarchy);
		Assert.False(Day(7).claimedBg.activeInHierarchy);
	}

	[Fact]
	public void OfflineCashBuildsUpHourlyToItsCapAndIsCollectedAndUpgraded()
	{
		Restart(() => PlayerPrefs.SetString("OfflineTimeValue", Ago(1800)));
		Run("click PiggyButton");
		// Half an hour at 1000 per hour is 500, and resuming must not add it twice; five hours
		// stop at the 1000 cap.
		Assert.Equal("500 / 1000", Text("Piggy/Money"));
		Run("resume");
		Assert.Equal("500 / 1000", Text("Piggy/Money"));

		Restart(() => PlayerPrefs.SetString("OfflineTimeValue", Ago(5 * 3600)));
		Run("click PiggyButton");
		Assert.Equal("1000 / 1000", Text("Piggy/Money"));
		int coins = Coins;
		Run("click Collect");
		Assert.Equal(coins + 1000, Coins);
		Assert.Equal("0 / 1000", Text("Piggy/Money"));
		Assert.False(Find("Collect").GetComponent<UIButton>().isEnabled);

		// The upgrade costs the 1000 just collected and raises the hours and cap to 2h and 2000;
		// with 999 it is refused.
		Run("click Upgrade");
		Assert.Equal(coins, Coins);
		Assert.Equal("2h", Text("Piggy/Hours"));
		Assert.Equal("0 / 2000", Text("Piggy/Money"));
		RewardedVideoController.Instance.AddCurrency(999 - Coins);
		Run("click Upgrade");
		Assert.Equal("2h", Text("Piggy/Hours"));
		Assert.Equal(999, Coins);

		Run("pause");
		// Three hours back at the 2h level fills the 2000 cap on resume.
		PlayerPrefs.SetString("OfflineTimeValue", Ago(3 * 3600));
		Run("resume");
		Assert.Equal("2000 / 2000", Text("Piggy/Money"));
	}

	[Fact]
	public void AWinAfterThePlayTimeOpensTheRatePromptOnce()
	{
		// A stored 200 makes the first win open the prompt; once the store link is opened,
		// IsUserClickButtonRate keeps it shut.
		Restart(() => PlayerPrefs.SetFloat("RateDialogReminderLastDate", 200f));
		WinRound();
		Assert.True(Shown("RateWindow"));
		Run("click Great");
		Assert.Contains("OpenURL: https://play.google.com/store/apps/details?id=" + Application.identifier, Printed("click Rate"));
		Assert.False(Shown("RateWindow"));
		Assert.Equal(1, PlayerPrefs.GetInt("IsUserClickButtonRate"));

		Run("click Continue");
		WinRound();
		Assert.False(Shown("RateWindow"));
	}

	[Fact]
	public void TheRatePromptWaitsTheFirstTimeThenTheSecond()
	{
		// A fresh start is below the threshold and 130 is above it; after one showing, with
		// showOnce off, it waits until ingameTimer reaches 604800, seven days in seconds.
		Assert.False(RateDialog.Instance.IsNeedShowRateDialog_InGame());
		Restart(() => PlayerPrefs.SetFloat("RateDialogReminderLastDate", 130f));
		Assert.True(RateDialog.Instance.IsNeedShowRateDialog_InGame());
		Restart(() => PlayerPrefs.SetInt("RateDialogReminderShowCount", 1));
		RateDialog.Instance.showOnce = false;
		Assert.False(RateDialog.Instance.IsNeedShowRateDialog_InGame());
		RateDialog.Instance.ingameTimer = 604800f;
		Assert.True(RateDialog.Instance.IsNeedShowRateDialog_InGame());
	}

	[Fact]
	public void LoadingALevelShowsTheLoadingScreenUntilItIsDone()
	{
		GameController before = Game;
		LoadingScreen loading = LoadingScreen.Instance;
		Func<int> percent = () => int.Parse(Text("LoadingScreen/Panel/Percent").TrimEnd('%'));
		Run("click Restart", "wait 0.1");
		Assert.Equal("Loading", Text("LoadingScreen/Panel/Text"));
		int first = percent();
		Run("wait 1.1");
		// A dot is added to the text about each second while the percent rises; the same
		// LoadingScreen survives while a new GameController replaces the old one.
		Assert.Equal("Loading.", Text("LoadingScreen/Panel/Text"));
		Assert.True(percent() > first);
		Run("wait 1");
		Assert.False(Shown("LoadingScreen/Panel"));
		Assert.Equal(loading, LoadingScreen.Instance);
		Assert.NotEqual(before, Game);
		Assert.True(Shown("Menu/Play"));
	}

	/// <summary>A time server on loopback that answers every request with one Date header.</summary>
	static string ServeTime(string date, int requests)
	{
		// Port 0 lets the system pick a free port, which is read back for the returned address.
		TcpListener listener = new TcpListener(IPAddress.Loopback, 0);
		listener.Start();
		new Thread(() =>
		{
			// Serves exactly the given number of connections, then stops listening; as a
			// background thread it can't keep the process alive.
			for (int i = 0; i < requests; i++)
			{
				using (TcpClient client = listener.AcceptTcpClient())
				{
					NetworkStream stream = client.GetStream();
					// The request is read once and ignored; Content-Length 0 and Connection: close
					// end each answer.
					stream.Read(new byte[4096], 0, 4096);
					byte[] answer = Encoding.ASCII.GetBytes("HTTP/1.1 200 OK\r\nDate: " + date + "\r\nContent-Length: 0\r\nConnection: close\r\n\r\n");
					stream.Write(answer, 0, answer.Length);
				}
			}
			listener.Stop();
		}) { IsBackground = true }.Start();
		return "http://127.0.0.1:" + ((IPEndPoint)listener.LocalEndpoint).Port + "/";
	}

	[Fact]
	public void InternetTimeComesFromTheAddressOrFallsBackToLocalTime()
	{
		DateTime served = new DateTime(2015, 1, 5, 10, 0, 0, DateTimeKind.Utc);
		// Five requests, one for each call below that reaches the server.
		InternetTime.url = ServeTime("Mon, 05 Jan 2015 10:00:00 GMT", 5);
		DateTime got = DateTime.MinValue;
		InternetTime.GetInternetTimeSafe(Game, t => got = t);
		Run("wait 0.1");
		Assert.Equal(served, got.ToUniversalTime());
		got = DateTime.MinValue;
		InternetTime.GetInternetTimeFast(t => got = t);
		Assert.Equal(served, got.ToUniversalTime());
		Assert.Equal(served, InternetTime.GetInternetTimeFast().ToUniversalTime());
		Assert.True(InternetTime.CheckInternetConnection());
		bool called = false;
		Assert.True(InternetTime.CheckInternetConnectionCallback(() => called = true));
		Assert.True(called);

		InternetTime.url = NoServer;
		InternetTime.GetInternetTimeSafe(Game, t => got = t);
		Run("wait 0.1");
		// With no server every call falls back to the local clock, checked within the last minute.
		Assert.InRange(got, DateTime.Now.AddMinutes(-1), DateTime.Now);
		Assert.False(InternetTime.CheckInternetConnection());
		Assert.InRange(InternetTime.GetInternetTimeFast(), DateTime.Now.AddMinutes(-1), DateTime.Now);
		DateTime today = DateTime.Today;
		Assert.Equal(today.Ticks / TimeSpan.TicksPerSecond, InternetTime.DateTimeToSeconds(today));
	}

	[Fact]
	public void DailyRewardsGoByTheServedTime()
	{
		Run("click DailyButton", "wait 0.1", "click Claim");
		// Tomorrow at noon local time, in the HTTP date format; noon keeps it inside tomorrow
		// after conversion to UTC.
		string tomorrowNoon = DateTime.Today.AddDays(1).AddHours(12).ToUniversalTime().ToString("ddd, dd MMM yyyy HH:mm:ss 'GMT'", System.Globalization.CultureInfo.InvariantCulture);
		Restart(null, ServeTime(tomorrowNoon, 1));
		Run("click DailyButton", "wait 0.1");
		Assert.True(Day(2).activeBg.activeInHierarchy);
	}

	[Fact]
	public void PopupsClickOpenAndCloseAndIapObjectsAreHidden()
	{
		Assert.False(Shown("VipPacks") || Shown("RemoveAds"));
		Run("click ShopButton");
		Assert.True(Game.soundClick.isPlaying);
		Assert.True(Shown("Shop"));
		Run("click Shop/Close");
		Assert.False(Shown("Shop"));
	}
}
