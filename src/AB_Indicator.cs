/*
 * Shows or hides indicatorIcon from the flag IndicatorController broadcasts. OnEnable subscribes
 * to OnUpdateIndicator and asks for a refresh, which arrives after the controller's next
 * LateUpdate, and OnDisable unsubscribes. Start runs the enable step again, so the subscription is
 * still made when the controller's Instance was set after this object's OnEnable ran.
 */
using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.UI;

public class AB_Indicator : MonoBehaviour
{
	[Header("Indicator Icon")]
	public GameObject indicatorIcon;
	
	void Start()
	{
		OnEnable();
	}
	
	void OnEnable()
	{
		if (IndicatorController.Instance != null)
		{
			// Removed first, so the second call from Start does not subscribe twice.
			IndicatorController.Instance.OnUpdateIndicator -= UpdateIndicator;
			IndicatorController.Instance.OnUpdateIndicator += UpdateIndicator;
			IndicatorController.Instance.UpdateIndicators();
		}
	}

	void OnDisable()
	{
		if (IndicatorController.Instance != null)
		{
			IndicatorController.Instance.OnUpdateIndicator -= UpdateIndicator;
		}
	}

	/// <summary>
	/// A missing icon is ignored, so the handler can stay subscribed without an icon assigned.
	/// </summary>
	public void UpdateIndicator(bool _isActive)
	{
		if(indicatorIcon != null)
			indicatorIcon.SetActive(_isActive);
	}
}
