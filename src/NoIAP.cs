/*
 * Deactivates every GameObject in toHideA once, when the component awakes.
 */
using UnityEngine;

public class NoIAP : MonoBehaviour {

	public GameObject[] toHide;
	public GameObject[] toHideA;
	public GameObject toMove;
	float xA = -90f;
	float xI = 130f;
	void Awake()
	{

		for (int i = 0; i < toHideA.Length; i++)
		{
			toHideA[i].SetActive(false);
		}
	}
}
