using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// An opponent that paints its own copy of the current picture, one segment at a time, and scores
/// each finished copy like the player's.
/// </summary>
public class PainterBot : MonoBehaviour {

	public string myName;
	public int myCurrentPoints;
	public bool isActive;

	public Transform toyParent;
	public Toy myToy;

	[Header("Strength")]
	public float accuracy = 0.7f;
	public float secondsPerSegment = 1f;

	int progress;
	float timer;

	/// <summary>
	/// A new opponent for a round: a name not yet taken this round, and a strength that grows with
	/// the player's win balance.
	/// </summary>
	public void NewBot(int winBalance){
		List<string> names = new List<string>();
		foreach (NickNames nickNames in GameController.Instance.namesdictionary) {
			foreach (string n in nickNames.names) {
				if (!GameController.Instance.botNames.Contains(n)) {
					names.Add(n);
				}
			}
		}
		myName = names[Random.Range(0, names.Count)];
		GameController.Instance.botNames.Add(myName);

		accuracy = Mathf.Clamp(0.7f + 0.05f * winBalance, 0.3f, 0.95f);
		secondsPerSegment = Mathf.Clamp(1f - 0.05f * winBalance, 0.5f, 2f);
	}

	public void InstantiateToy(){
		if (myToy) {
			Destroy(myToy.gameObject);
		}
		myToy = Instantiate(GameController.Instance.currentToy, toyParent);
		for (int i = 0; i < myToy.toySegments.Length; i++) {
			myToy.toySegments[i].mySprite.color = Color.white;
		}
		progress = 0;
		timer = 0;
	}

	public void ResetBot(){
		myCurrentPoints = 0;
		progress = 0;
		timer = 0;
	}

	void Update(){
		if (!isActive) {
			return;
		}
		timer += Time.deltaTime;
		if (timer < secondsPerSegment) {
			return;
		}
		timer -= secondsPerSegment;

		ToySegment[] segments = myToy.toySegments;
		Color col = segments[progress].trueColor;
		if (Random.Range(0f, 1f) >= accuracy && segments.Length > 1) {
			int other = (progress + Random.Range(1, segments.Length)) % segments.Length;
			col = segments[other].trueColor;
		}
		segments[progress].mySprite.color = col;
		progress++;

		if (progress >= segments.Length) {
			myCurrentPoints += CountPercents();
			InstantiateToy();
		}
	}

	/// <summary>
	/// Scores the partly painted copy at the end of the round.
	/// </summary>
	public void CountPoints(){
		myCurrentPoints += CountPercents();
	}

	int CountPercents(){
		float cnt = 0;
		for (int i = 0; i < myToy.toySegments.Length; i++) {
			if (myToy.toySegments[i].trueColor == myToy.toySegments[i].mySprite.color) {
				cnt++;
			}
		}
		return (int)(cnt * 100f / myToy.toySegments.Length);
	}
}
