using UnityEngine;

/// <summary>
/// A picture to colour; toySegments are in numbering order, the same order as the palette.
/// </summary>
public class Toy : MonoBehaviour {

	public ToySegment[] toySegments;
	public TweenScale tweenScale;

	public void SetNums(){
		for (int i = 0; i < toySegments.Length; i++) {
			toySegments[i].numLabel.gameObject.SetActive(true);
			toySegments[i].numLabel.text = (i + 1).ToString();
		}
	}

	public void ShowOriginal(){
		for (int i = 0; i < toySegments.Length; i++) {
			toySegments[i].mySprite.color = toySegments[i].trueColor;
			toySegments[i].numLabel.gameObject.SetActive(false);
		}
	}

	/// <summary>
	/// The painted copy moves to the left at half scale, opposite the original that
	/// GameController.InstantiateOriginal puts on the right.
	/// </summary>
	public void TweenMe(){
		transform.localPosition = new Vector3(-128, 0, 0);
		tweenScale.from = transform.localScale;
		tweenScale.to = new Vector3(0.5f, 0.5f, 1);
		tweenScale.ResetToBeginning();
		tweenScale.PlayForward();
	}

	public void TweenOriginal(){
		tweenScale.from = new Vector3(0, 0, 1);
		tweenScale.to = transform.localScale;
		tweenScale.ResetToBeginning();
		tweenScale.PlayForward();
	}
}
