/*
 * A palette swatch. On Start it tints its UI2DSprite with col. A click sets the painter's eraser
 * flag and color, and tells UIManager which swatch is chosen.
 */
using UnityEngine;

public class ColorItem : MonoBehaviour {

	public Color col;
	public bool isEraser;

	Painter painter;
	UI2DSprite ui2d;

	public UILabel tip;


	// Use this for initialization
	void Start () {
		painter = GameController.Instance.painter;
		ui2d = GetComponent<UI2DSprite> ();
		if (ui2d) {
			ui2d.color = col;
		}

	}
	void OnClick(){
		painter.SetEraser(isEraser);
		painter.SetColor(this,col);
		UIManager.Instance.ChooseColor (transform);
	}

	public void ChooseMe(){
		// Start is run again when painter is still unset, so a swatch can be picked before Unity
		// has started it.
		if (painter == null) {
			UnityEngine.Debug.Log ("No Painter!");
			Start ();
		}
		OnClick ();

	}

	public void ShowTip(int num)
	{
		tip.gameObject.SetActive(true);
		tip.text = num.ToString();
	}
}
