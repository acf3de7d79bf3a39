/*
 * Holds a list of name strings set in the inspector.
 */
using UnityEngine;

public class NickNames : MonoBehaviour {

	public string[] names;
}
