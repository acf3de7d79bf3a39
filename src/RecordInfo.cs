using System.Collections.Generic;
using System.Linq;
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
	/// Puts the rows of the table in order of place, tied rows keeping their order, so that each
	/// row's sibling index is its place whatever order the rows are set in.
	/// </summary>
	public void SetBySibling(){
		Transform table = transform.parent;
		List<RecordInfo> rows = new List<RecordInfo>();
		for (int i = 0; i < table.childCount; i++) {
			rows.Add(table.GetChild(i).GetComponent<RecordInfo>());
		}
		rows = rows.OrderBy(r => r.place).ToList();
		for (int i = 0; i < rows.Count; i++) {
			rows[i].transform.SetSiblingIndex(i);
		}
	}
}
