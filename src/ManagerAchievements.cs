using UnityEngine;

/// <summary>
/// Holds the achievement ids that other scripts unlock by index.
/// </summary>
public class ManagerAchievements : MonoBehaviour
{
    static ManagerAchievements instance;

    [achievment]
    public string[] achievements;

    public static ManagerAchievements Instance
    {
        get
        {
            return instance;
        }
    }

    void Awake()
    {
        instance = this;
    }

    public void unlockAchivements(int i)
    {
        PluginScript.Instance.submitAchievement(achievements[i]);
    }
}
