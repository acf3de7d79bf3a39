/*
 * On click, plays the shared click sound, shows toOpen and toOpen2, hides toClose and toClose2
 * (skipping unset ones), then invokes myUnityEvent.
 */
using UnityEngine;
using UnityEngine.Events;

public class OpenPopup : MonoBehaviour {

	public GameObject toOpen;
	public GameObject toClose;
	public UnityEvent myUnityEvent;

	public GameObject toOpen2;
	public GameObject toClose2;


	void OnClick(){
		GameController.Instance.soundClick.Play ();
		if (toOpen) {
			toOpen.SetActive (true);
		}
		if (toClose) {
			toClose.SetActive (false);
		}
		if (toOpen2) {
			toOpen2.SetActive (true);
		}
		if (toClose2) {
			toClose2.SetActive (false);
		}
		if (myUnityEvent != null) {
			myUnityEvent.Invoke();
		}
	}

}
