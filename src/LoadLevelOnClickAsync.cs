using UnityEngine;
using UnityEngine.SceneManagement;
using System.Collections;

/// <summary>
/// Example script showing how to transition to another level on click event.
/// </summary>

[AddComponentMenu("NGUI/Examples/Load Level On Click Async")]
public class LoadLevelOnClickAsync : MonoBehaviour
{
	public string levelName;

    /// <summary>
    /// Raw OnClick event.
    /// </summary>

    void OnClick()
	{
		if (!string.IsNullOrEmpty(levelName))
		{
			StartCoroutine (LoadNewLevel ());
		}
	}
	/// <summary>
	/// Loading starts right away; the label animation runs only if a LoadingScreen instance exists.
	/// </summary>
	IEnumerator LoadNewLevel()
	{
		AsyncOperation async = Application.LoadLevelAsync (levelName);

		if (LoadingScreen.Instance) 
		{
			StartCoroutine (LoadingScreen.Instance.LabelUpdate ());
			while (!async.isDone)
			{
				LoadingScreen.Instance.UpdateProgress (async.progress);
				yield return null;
			}
		}
	}
}
