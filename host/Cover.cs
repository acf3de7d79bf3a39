// Marks an object that covers the screen while it is shown: the UI library then gives it every click.
using System.Collections.Generic;
using UnityEngine;

public class Cover : MonoBehaviour
{
	/// <summary>The covers now shown, in the order they were enabled.</summary>
	public static readonly List<Cover> shown = new List<Cover>();

	void OnEnable()
	{
		shown.Add(this);
	}

	void OnDisable()
	{
		shown.Remove(this);
	}
}
