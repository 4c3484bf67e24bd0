using UnityEngine;

/// <summary>
/// An int kept in PlayerPrefs under key; val reads and writes it there at once.
/// </summary>
[System.Serializable]
public class PlayerPreference
{
    public string key;
    public int defaultValue;

    public PlayerPreference(string key, int defaultValue)
    {
        this.key = key;
        this.defaultValue = defaultValue;
    }

    public int val
    {
        get { return PlayerPrefs.GetInt(key, defaultValue); }
        set { PlayerPrefs.SetInt(key, value); }
    }
}

/// <summary>
/// A bool kept in PlayerPrefs as the int 0 or 1.
/// </summary>
[System.Serializable]
public class PlayerPreferenceBool
{
    public string key;
    public bool defaultValue;

    public PlayerPreferenceBool(string key, bool defaultValue)
    {
        this.key = key;
        this.defaultValue = defaultValue;
    }

    public bool val
    {
        get { return PlayerPrefs.GetInt(key, defaultValue ? 1 : 0) == 1; }
        set { PlayerPrefs.SetInt(key, value ? 1 : 0); }
    }
}

/// <summary>
/// The running total of every money transaction, kept beside the money itself.
/// </summary>
[System.Serializable]
public class PlayerPreferenceTransaction : PlayerPreference
{
    public PlayerPreferenceTransaction(string key, int defaultValue) : base(key, defaultValue)
    {
    }
}
