using UnityEngine;

/// <summary>
/// One numbered area of a picture; mySprite shows the colour painted on it, blank white at first.
/// </summary>
public class ToySegment : MonoBehaviour {

	public Color trueColor;
	public UI2DSprite mySprite;
	public UILabel numLabel;

	void OnClick(){
		GameController.Instance.painter.Paint(this);
	}
}
