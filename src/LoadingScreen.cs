/*
 * Shows a loading panel while a scene loads, with an animated dots label and a progress bar.
 * Update shows the panel when loading starts from the scene at build index 0 and hides it once
 * loading ends. Loaders push progress through UpdateProgress.
 */
using UnityEngine;
using System.Collections;

public class LoadingScreen : MonoBehaviour
{
	public static LoadingScreen Instance;
	public bool dontDestroy;

	public GameObject loadingScreen;
	public UILabel loadingLabel;
	public bool isShown;
	int currentPoints;
    public string labelPerfix = "Loading";
    public float labelUpdateTime = 1f;
    int maxPoints = 3;

	[Header("Progress")]
	public UI2DSprite progressBarUI;
	public UILabel progressPercentLabelUI;
	float oldValue;

	void Awake()
	{
		if (dontDestroy) 
		{
			DontDestroyOnLoad (gameObject);

			// The first instance carried across loads stays; any later copy from a reloaded scene
			// destroys itself.
			if (Instance != null) 
			{
				Destroy (gameObject);
			} 
			else 
			{
				Instance = this;
			}
		} 
		else 
		{
			Instance = this;
		}

		loadingLabel.text = labelPerfix;
	}

	void Update()
	{
		if (Application.isLoadingLevel && !isShown) 
		{
			if (UnityEngine.SceneManagement.SceneManager.GetSceneByBuildIndex (0) == UnityEngine.SceneManagement.SceneManager.GetActiveScene ()) 
			{
				Show ();
			}
		} 
		else if (!Application.isLoadingLevel && isShown) 
		{
			Hide ();
		}
	}

	public void Show()
	{
		loadingScreen.SetActive (true);
		isShown = true;
        loadingLabel.text = labelPerfix;
    }
	public void Hide()
	{
		loadingScreen.SetActive (false);
		isShown = false;
        loadingLabel.text = labelPerfix;
        // Resetting the dot count and the last progress value lets the next load start again from
        // the plain prefix and from zero.
        currentPoints = 0;
        oldValue = 0;
        StopCoroutine("LabelUpdate");
    }

    public IEnumerator LabelUpdate()
    {
        // This wait uses real time, so the dots keep moving even when Time.timeScale is 0.
        yield return new WaitForSecondsRealtime(labelUpdateTime);

        currentPoints++;

        // With maxPoints 3 the label cycles through the prefix with zero, one, two and three dots,
        // then goes back to the plain prefix on the fourth count.
        if (currentPoints > maxPoints)
        {
            currentPoints = 0;
            loadingLabel.text = labelPerfix;
        }
        else
        {
            loadingLabel.text += ".";
        }

        // The coroutine restarts itself by name, which is the form that Hide's
        // StopCoroutine("LabelUpdate") can stop.
        StartCoroutine("LabelUpdate");
    }
	/// <summary>
	/// Progress only moves forward until Hide; values at or below the last shown value are
	/// ignored. For example, 0.42 shows "42%".
	/// </summary>
	public void UpdateProgress(float value)
	{
		if (value <= oldValue)
			return;

		if (progressBarUI != null) 
		{
			progressBarUI.fillAmount = value;
		}

		if (progressPercentLabelUI != null) 
		{
			progressPercentLabelUI.text = (int)(value * 100) + "%";
		}

		oldValue = value;
	}
}
