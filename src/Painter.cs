using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// The player's brush: paints the chosen colour, or blank white with the eraser, on a clicked
/// segment while active, and keeps each change for Undo, which also works only while active.
/// </summary>
public class Painter : MonoBehaviour {

	public bool isActive;
	public int colorsLeft;
	public List<KeyValuePair<ToySegment, Color>> history = new List<KeyValuePair<ToySegment, Color>>();

	bool isEraser;
	Color currentColor = Color.white;

	public void SetEraser(bool eraser){
		isEraser = eraser;
	}

	public void SetColor(ColorItem item, Color col){
		currentColor = col;
	}

	public void Paint(ToySegment segment){
		if (!isActive) {
			return;
		}
		history.Add(new KeyValuePair<ToySegment, Color>(segment, segment.mySprite.color));
		segment.mySprite.color = isEraser ? Color.white : currentColor;
	}

	public void Undo(){
		if (!isActive || history.Count == 0) {
			return;
		}
		KeyValuePair<ToySegment, Color> last = history[history.Count - 1];
		history.RemoveAt(history.Count - 1);
		if (last.Key) {
			last.Key.mySprite.color = last.Value;
		}
	}
}
