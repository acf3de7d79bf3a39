using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// The game's texts by key, read from the key=value lines of Resources/LanguageTexts.
/// </summary>
public class LanguageTexts : MonoBehaviour
{
    public static LanguageTexts Instance;

    Dictionary<string, string> texts = new Dictionary<string, string>();

    void Awake()
    {
        Instance = this;

        TextAsset file = Resources.Load<TextAsset>("LanguageTexts");
        foreach (string line in file.text.Split('\n'))
        {
            int separator = line.IndexOf('=');
            if (separator > 0)
            {
                texts[line.Substring(0, separator).Trim()] = line.Substring(separator + 1).Trim();
            }
        }
    }

    /// <summary>
    /// An unknown key returns the key itself.
    /// </summary>
    public string GetText(string key)
    {
        string text;
        if (texts.TryGetValue(key, out text))
        {
            return text;
        }
        return key;
    }
}
