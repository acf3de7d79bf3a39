/*
 * Decides whether any achievement can be claimed (from AchieveManager) or any bonus exists, and
 * sends the OR of the two to OnUpdateIndicator subscribers. IsHaveBonuses returns false, so the
 * achievement state alone sets the flag.
 */
using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.UI;

public class IndicatorController : MonoBehaviour
{
	public delegate void UpdateIndicatorEvent(bool _isActive);
	public event UpdateIndicatorEvent OnUpdateIndicator;
	
	public static IndicatorController Instance;

	public bool isNeedUpdateIndicators;

	[Header("Info")]
	public bool isHaveAchieve = false;
	public bool isHaveBonuses = false;

	private void Awake()
	{
		Instance = this;
	}

	void Start ()
	{

	}

	private void LateUpdate()
	{
		if (isNeedUpdateIndicators)
		{
			UpdateIndicators(true);
			isNeedUpdateIndicators = false;
		}
	}

	/// <summary>
	/// Without an argument this only sets a flag, so many requests in one frame collapse into one
	/// evaluation in LateUpdate.
	/// </summary>
	public void UpdateIndicators(bool isRightNow = false)
	{
		if (isRightNow)
		{
			if (AchieveManager.Instance != null)
			{
				isHaveAchieve = AchieveManager.Instance.IsHaveAchieveCanTake();
			}
			else
			{
				isHaveAchieve = false;
			}

			isHaveBonuses = IsHaveBonuses();

			if (OnUpdateIndicator != null)
			{
				OnUpdateIndicator(isHaveAchieve || isHaveBonuses);
			}
		}
		else
		{
			isNeedUpdateIndicators = true;
		}
	}

	public bool IsHaveBonuses()
	{
		return false;
	}
}
