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
		Run("wait 2.6");
		Assert.True(Shown("Game"));
		Toy toy = GameController.Instance.currentToy;
		Assert.Equal(toy.toySegments.Length, GameController.Instance.colorItemsList.Count);

		ColorItem right = GameController.Instance.colorItemsList[0];
		Run("click Palette/" + right.name, "click S1", "click Done");
		Run("wait 2.6");
		Assert.Equal("+" + 100 / toy.toySegments.Length, Text("Bonus"));

		int coins = Coins;
		Run("wait 62");
		Assert.True(Shown("Final"));
		string[] names = GameController.Instance.records.Select(r => r.nameLabel.text).ToArray();
		Assert.Equal(4, names.Distinct().Count());
		RecordInfo player = GameController.Instance.records[0];
		int points = int.Parse(player.pointsLabel.text);
		int bonus = GameController.Instance.placeBonuses[player.transform.GetSiblingIndex()];
		Assert.Equal(coins + points + bonus, Coins);
	}
}
