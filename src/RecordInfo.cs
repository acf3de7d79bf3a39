using UnityEngine;

/// <summary>
/// One row of the results table.
/// </summary>
public class RecordInfo : MonoBehaviour {

	public UILabel nameLabel;
	public UILabel pointsLabel;
	public UILabel placeLabel;
	public int place;

	public void SetRecord(int points, string playerName){
		pointsLabel.text = points.ToString();
		nameLabel.text = playerName;
	}

	/// <summary>
	/// 0 is first.
	/// </summary>
	public void SetPlace(int newPlace){
		place = newPlace;
		placeLabel.text = (place + 1).ToString();
	}

	public void SetBySibling(){
		transform.SetSiblingIndex(place);
	}
}
