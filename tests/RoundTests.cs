/*
 * Tests the painting round through Session: the Finding screen, the 60 s timer, painting with
 * palette, eraser and undo, scoring by exact colour, hints, experience and levels, ranking against
 * three bots, the place bonus and the music. Some tests play through commands, while others call
 * GameController methods such as CountPercents, SetRecords, AddPlaceBonus and AddExp directly and
 * check the prefs they save.
 */
using System.Linq;
using UnityEngine;
using Xunit;

public class RoundTests : Session
{
	[Fact]
	public void ARoundIsPlayedScoredRankedAndPaid()
	{
		Run("click Play");
		Assert.True(Shown("Finding"));
		// The Finding screen lasts about 2.6 s before the 60 s timer starts.
		Run("wait 2.6");
		Assert.Equal("60", Text("Game/Timer"));
		Toy toy = Game.currentToy;
		Assert.Equal(toy.toySegments.Length, Game.colorItemsList.Count);
		Assert.Equal("1", toy.toySegments[0].numLabel.text);

		Paint(1);
		Run("click Done", "wait 2.6");
		// One of n segments scores 100/n in integer division, e.g. 14 for 7 segments, and Done
		// moves on to a new toy.
		Assert.Equal("+" + 100 / toy.toySegments.Length, Text("Bonus"));
		Assert.NotEqual(toy, Game.currentToy);

		int coins = Coins;
		Run("wait 65");
		Assert.True(Shown("Final"));
		Assert.Equal(4, Game.records.Select(r => r.nameLabel.text).Distinct().Count());
		Assert.Equal(new[] { "1", "2", "3", "4" }, Enumerable.Range(0, 4).Select(i => Find("Records").transform.GetChild(i).GetComponent<RecordInfo>().placeLabel.text));
		RecordInfo player = Game.records[0];
		int points = int.Parse(player.pointsLabel.text);
		// Bonuses are indexed by the record's position in the list, which is its rank.
		int bonus = Game.placeBonuses[player.transform.GetSiblingIndex()];
		Assert.Equal(coins + points + bonus, Coins);
		Assert.Equal((points + bonus).ToString(), Text("CoinsWon"));
	}

	[Fact]
	public void BotsAreNamedUniquelyAndScoreTheirOwnCopies()
	{
		StartRound();
		string[] names = Game.namesdictionary[0].names;
		PainterBot[] bots = Game.painterBots;
		Assert.Equal(3, bots.Select(b => b.myName).Distinct().Count());
		Assert.All(bots, b => Assert.Contains(b.myName, names));
		// Each bot paints its own copy, so after 20 s the bots have points while the player's toy
		// is still white.
		Assert.All(bots, b => Assert.NotEqual(Game.currentToy, b.myToy));

		Run("wait 20");
		Assert.All(bots, b => Assert.True(b.myCurrentPoints > 0));
		Assert.All(Game.currentToy.toySegments, s => Assert.Equal(Color.white, s.mySprite.color));
	}

	[Fact]
	public void PaintingChoosesErasesAndUndoes()
	{
		StartRound();
		ToySegment first = Game.currentToy.toySegments[0];
		Assert.Equal("Eraser", UIManager.Instance.colorSelection.parent.name);
		Run("click Palette/1", "click S1");
		Assert.Equal("1", UIManager.Instance.colorSelection.parent.name);
		Assert.Equal(first.trueColor, first.mySprite.color);

		Run("click Eraser", "click S1");
		Assert.Equal(Color.white, first.mySprite.color);
		Run("click Undo");
		Assert.Equal(first.trueColor, first.mySprite.color);
		// Undo steps back through the erase and the paint, and the spare third Undo must leave the
		// segment white.
		Run("click Undo", "click Undo");
		Assert.Equal(Color.white, first.mySprite.color);

		Run("click Palette/1", "click S1", "click Eraser", "click Done", "click S1", "click Undo");
		Assert.Equal(first.trueColor, first.mySprite.color);
	}

	[Fact]
	public void CountPercentsCountsOnlyExactMatches()
	{
		StartRound();
		ToySegment[] segments = Game.currentToy.toySegments;
		segments[0].mySprite.color = segments[0].trueColor;
		Color near = segments[1].trueColor;
		// Moving red by 0.01 toward the middle keeps it in range but makes it differ, so only
		// segment 0 counts.
		near.r = near.r > 0.5f ? near.r - 0.01f : near.r + 0.01f;
		segments[1].mySprite.color = near;
		Game.CountPercents();
		// Points use integer division and the label rounds: 6 segments give 16 points but show
		// "17%".
		Assert.Equal(100 / segments.Length, Game.myCurrentPoints);
		Assert.Equal((100f / segments.Length).ToString("0") + "%", Game.percents.text);
	}

	[Fact]
	public void AHintShowsTheNumbersAndAVideoGivesFiveMore()
	{
		StartRound();
		Run("click Hint");
		// A fresh game has 5 hints; a video adds 5, and the total is saved as Tips.
		Assert.Equal("4", Text("Hints"));
		for (int i = 0; i < Game.colorItemsList.Count; i++) Assert.Equal((i + 1).ToString(), Game.colorItemsList[i].tip.text);

		Run("click MoreHints");
		Assert.True(Shown("TipConfirmation"));
		Run("click WatchForHints");
		Assert.False(Shown("TipConfirmation"));
		Assert.Equal("9", Text("Hints"));
		Assert.Equal(9, PlayerPrefs.GetInt("Tips"));
	}

	[Fact]
	public void HintsAreBlockedAfterOneUseAndDuringAComparison()
	{
		StartRound();
		Run("click Hint", "click Hint");
		Assert.Equal("4", Text("Hints"));
		// A second hint on the same toy is ignored, and so is one during the comparison after
		// Done; the next toy accepts one.
		Run("click Done", "wait 2.6", "click Done", "click Hint");
		Assert.Equal("4", Text("Hints"));
		Run("wait 2.6", "click Hint");
		Assert.Equal("3", Text("Hints"));
	}

	[Fact]
	public void ANoVideoHintEndsClosedAndUnpaid()
	{
		Restart(() => GoogleMobileAds.Api.AdService.noFill = true);
		StartRound();
		Run("click MoreHints", "click WatchForHints");
		Assert.False(Shown("TipConfirmation"));
		Assert.Equal("5", Text("Hints"));
	}

	[Fact]
	public void ThePlayerNameIsSavedShownInTheResultsAndRestored()
	{
		Run("type NameField Ann");
		StartRound();
		Run("wait 65");
		Assert.Equal("Ann", Game.records[0].nameLabel.text);
		Restart();
		Assert.Equal("Ann", Find("NameField").GetComponent<UIInput>().value);
	}

	[Fact]
	public void LevellingUpOpensTheScreenAndPaysItsReward()
	{
		StartRound();
		for (int picture = 0; picture < 2; picture++)
		{
			Paint(Game.currentToy.toySegments.Length);
			Run("click Done", "wait 2.6");
		}
		int coins = Coins;
		Run("wait 65");
		Assert.True(Shown("LevelUp"));
		Assert.Equal("2", Game.textLevel.text);
		Assert.Equal("+100", Text("LevelUp/Reward"));
		// Two full toys reach level 2 here, and the total paid is the points plus the 100 level
		// reward plus the place bonus.
		Assert.Equal(coins + Game.myCurrentPoints + 100 + Game.placeBonuses[Game.records[0].transform.GetSiblingIndex()], Coins);
	}

	[Fact]
	public void AddExpGainsOneLevelPerCallAndCarriesTheRest()
	{
		// 500 exp with 200 needed for level 2 leaves 300 toward 220; a further call with 0 levels
		// up again and carries 80, one level per call.
		Game.AddExp(500);
		Assert.Equal(2, PlayerPrefs.GetInt("PlayerLevel"));
		Assert.Equal(300f, PlayerPrefs.GetFloat("PlayerExp"));
		Assert.Equal("300/220", UIManager.Instance.expLabel.text);
		Game.AddExp(0);
		Assert.Equal(3, PlayerPrefs.GetInt("PlayerLevel"));
		Assert.Equal(80f, PlayerPrefs.GetFloat("PlayerExp"), 3);
	}

	[Fact]
	public void LevelsPastTheRewardTablePayFourHundredPlusFiftyPerExtraLevel()
	{
		Restart(() =>
		{
			// From level 11 with 518 exp, one painted segment is expected to reach level 12,
			// paying 500.
			PlayerPrefs.SetInt("PlayerLevel", 11);
			PlayerPrefs.SetFloat("PlayerExp", 518f);
		});
		StartRound();
		Paint(1);
		Run("click Done", "wait 65");
		Assert.Equal("12", Game.textLevel.text);
		Assert.Equal("+500", Text("LevelUp/Reward"));
	}

	[Fact]
	public void SetRecordsRanksTiesTogetherAndPaysThePlaceBonus()
	{
		StartRound();
		int[] points = { 50, 50, 30, 10 };
		Game.myCurrentPoints = points[0];
		for (int i = 0; i < 3; i++) Game.painterBots[i].myCurrentPoints = points[i + 1];
		Game.SetRecords();
		// Tied scores share place 1 and the next place is 3; sibling order follows the ranking,
		// and a first place counts one win.
		Assert.Equal(new[] { "1", "1", "3", "4" }, Game.records.Select(r => r.placeLabel.text));
		Assert.Equal(new[] { 0, 1, 2, 3 }, Game.records.Select(r => r.transform.GetSiblingIndex()));
		Assert.Equal(1, PlayerPrefs.GetInt("TotalWins"));

		int coins = Coins;
		Game.AddPlaceBonus();
		Assert.Equal(coins + 100, Coins);

		Game.myCurrentPoints = 20;
		Game.SetRecords();
		// Dropping the player to 20 moves its record to position 2 and takes the win back off
		// TotalWins.
		Assert.Equal(new[] { "3", "1", "2", "4" }, Game.records.Select(r => r.placeLabel.text));
		Assert.Equal(2, Game.records[0].transform.GetSiblingIndex());
		Assert.Equal(0, PlayerPrefs.GetInt("TotalWins"));

		Game.myCurrentPoints = 50;
		Game.SetRecords();
		coins = Coins;
		Game.AddPlaceBonus();
		Assert.Equal(coins + 100, Coins);
	}

	[Fact]
	public void LeavingARoundGoesBackToTheMenuAndPaysNothing()
	{
		StartRound();
		Paint(2);
		int coins = Coins;
		// Leaving ends the round unscored: no results, no coins and no game counted.
		Run("click Home", "click Leave");
		Assert.True(Shown("Menu"));
		Assert.False(Shown("Game"));
		Run("wait 65");
		Assert.False(Shown("Final"));
		Assert.Equal(coins, Coins);
		Assert.Equal(0, PlayerPrefs.GetInt("TotalGames"));
	}

	[Fact]
	public void AfterTimeTheRoundIsNeitherLeftNorScoredAgainAndPaysOnce()
	{
		StartRound();
		Run("wait 60");
		Assert.Equal("Time!", Text("Game/Timer"));
		int coins = Coins;
		foreach (string name in new[] { "Home", "Leave", "Done" })
			Assert.Equal("Nothing to click named " + name, Host.Run("click " + name));
		Run("wait 5");
		Assert.True(Shown("Final"));
		Assert.Equal(1, PlayerPrefs.GetInt("TotalGames"));
		Assert.Equal(coins + Game.placeBonuses[Game.records[0].transform.GetSiblingIndex()], Coins);
	}

	[Fact]
	public void GameMusicFadesAndChangesTrackNearTheEnd()
	{
		Assert.True(Game.songMenu.isPlaying);
		StartRound();
		AudioSource music = Game.songGame;
		Assert.True(music.isPlaying);
		Assert.False(Game.songMenu.isPlaying);
		// Waiting until 3 s before the clip ends starts the fade; 2.5 s later the music is playing
		// again from near the start of a track.
		Host.Wait(music.clip.length - music.time - 3f);
		Assert.True(music.volume < 0.8f);
		Run("wait 2.5");
		Assert.True(music.isPlaying);
		Assert.True(music.time < 2f);
	}
}
