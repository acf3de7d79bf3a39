/*
 * Fills mySprite over maxLoadTime seconds. loadTime restarts at zero on each enable and grows
 * every frame.
 */
using UnityEngine;
using UnityEngine.UI;

public class LoadingThing : MonoBehaviour
{
	public float loadTime = 0;
	public UI2DSprite mySprite;
	public float maxLoadTime = 1;

	void OnEnable()
	{
		loadTime = 0;
	}
	// Update is called once per frame
	void Update () 
	{
		loadTime += Time.deltaTime;
		mySprite.fillAmount = loadTime / maxLoadTime;
		
	}
}
