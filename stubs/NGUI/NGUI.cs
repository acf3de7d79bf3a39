// Stand-in for the NGUI user-interface library: widgets that hold what they show (labels, sprites,
// inputs, buttons), layout containers, tweens that animate over the frames, and NGUITools.AddChild.
// Nothing is drawn; the host prints what the widgets hold.
using System;
using System.Collections.Generic;
using UnityEngine;

public class UIWidget : MonoBehaviour
{
	public enum Pivot { TopLeft, Top, TopRight, Left, Center, Right, BottomLeft, Bottom, BottomRight }

	public Color color = Color.white;
}

public class UILabel : UIWidget
{
	public string text = "";
}

public class UI2DSprite : UIWidget
{
	public Sprite sprite2D;
	[SerializeField] float fill = 1f;

	public float fillAmount
	{
		get { return fill; }
		set { fill = Mathf.Clamp01(value); }
	}
}

public class UIInput : MonoBehaviour
{
	public static UIInput current;

	public string value = "";
	public List<Action> onSubmit = new List<Action>();

	/// <summary>What the library does when the player presses Enter in the field.</summary>
	public void Submit()
	{
		current = this;
		foreach (Action handler in onSubmit.ToArray()) handler();
		current = null;
	}
}

public class UIButton : MonoBehaviour
{
	public List<Action> onClick = new List<Action>();

	public bool isEnabled
	{
		get { Collider c = GetComponent<Collider>(); return enabled && (c == null || c.enabled); }
		set
		{
			Collider c = GetComponent<Collider>();
			if (c != null) c.enabled = value;
		}
	}

	void OnClick()
	{
		if (!isEnabled) return;
		foreach (Action handler in onClick.ToArray()) handler();
	}
}

public class UIGrid : MonoBehaviour
{
	public float cellHeight = 200f;

	/// <summary>
	/// Stacks every child in one column, cellHeight apart. NGUI's grid instead lays children out by
	/// its arrangement setting, horizontally as well.
	/// </summary>
	public void Reposition()
	{
		for (int i = 0; i < transform.childCount; i++)
			transform.GetChild(i).localPosition = new Vector3(0f, -i * cellHeight, 0f);
	}
}

public class UITable : MonoBehaviour
{
	public int columns;
	public Vector2 padding = new Vector2(10f, 10f);

	public void Reposition()
	{
		int cols = columns > 0 ? columns : 1;
		for (int i = 0; i < transform.childCount; i++)
			transform.GetChild(i).localPosition = new Vector3(i % cols * padding.x, -(i / cols) * padding.y, 0f);
	}
}

public class UIScrollView : MonoBehaviour
{
	public UIWidget.Pivot contentPivot = UIWidget.Pivot.TopLeft;

	public void ResetPosition()
	{
		transform.localPosition = Vector3.zero;
	}
}

public class UICenterOnChild : MonoBehaviour
{
	/// <summary>Centring only scrolls the view, and nothing is drawn.</summary>
	public void CenterOn(Transform target)
	{
	}
}

public abstract class UITweener : MonoBehaviour
{
	public float duration = 1f;
	float factor;

	public void ResetToBeginning()
	{
		factor = 0f;
		Sample(0f);
	}

	public void PlayForward()
	{
		enabled = true;
	}

	void Update()
	{
		factor = duration > 0f ? Mathf.Clamp01(factor + Time.deltaTime / duration) : 1f;
		Sample(factor);
		if (factor >= 1f) enabled = false;
	}

	protected abstract void Sample(float t);
}

public class TweenScale : UITweener
{
	public Vector3 from = Vector3.one;
	public Vector3 to = Vector3.one;

	protected override void Sample(float t) { transform.localScale = Vector3.Lerp(from, to, t); }
}

public class TweenRotation : UITweener
{
	public Vector3 from;
	public Vector3 to;

	/// <summary>
	/// Only the z angle is interpolated. NGUI's TweenRotation interpolates all three axes.
	/// </summary>
	protected override void Sample(float t) { transform.rotation = Quaternion.Euler(0f, 0f, Mathf.Lerp(from.z, to.z, t)); }
}

public static class NGUITools
{
	public static GameObject AddChild(GameObject parent, GameObject prefab)
	{
		return UnityEngine.Object.Instantiate(prefab, parent.transform);
	}
}

public static class RealTime
{
	/// <summary>
	/// Gives the scaled Time.deltaTime, unlike NGUI's RealTime, which gives unscaled time. So it is
	/// 0 here while Time.timeScale is 0.
	/// </summary>
	public static float deltaTime { get { return Time.deltaTime; } }
}
