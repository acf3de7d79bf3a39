using System.Collections.Generic;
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

	/// <summary>
	/// Puts the rows of the table in order of place, tied rows in their order in
	/// GameController.records (the player's first), so that each row's sibling index is its place
	/// whatever order the rows are set in.
	/// </summary>
	public void SetBySibling(){
		RecordInfo[] records = GameController.Instance.records;
		List<RecordInfo> rows = new List<RecordInfo>();
		for (int i = 0; i < records.Length; i++) {
			int at = rows.Count;
			while (at > 0 && rows[at - 1].place > records[i].place) {
				at--;
			}
			rows.Insert(at, records[i]);
		}
		for (int i = 0; i < rows.Count; i++) {
			rows[i].transform.SetSiblingIndex(i);
		}
	}
}
