using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// The English texts by key, read once from Resources/Texts/en, one key=value a line.
/// </summary>
public static class TextManager
{
    public static Dictionary<string, string> translate = load();

    static Dictionary<string, string> load()
    {
        Dictionary<string, string> texts = new Dictionary<string, string>();
        TextAsset asset = Resources.Load("Texts/en") as TextAsset;
        foreach (string line in asset.text.Split('\n'))
        {
            int i = line.IndexOf('=');
            if (i > 0)
            {
                texts[line.Substring(0, i)] = line.Substring(i + 1).TrimEnd('\r');
            }
        }
        return texts;
    }
}
