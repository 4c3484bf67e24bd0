using UnityEngine;
using UnityEngine.SceneManagement;

/// <summary>
/// One level button of the menu grid.
/// </summary>
public class Level : MonoBehaviour
{
    public UILabel label;
    public GameObject locked;
    public GameObject current;

    int index;
    bool unlocked;

    /// <summary>
    /// Shows the level 1-based, the lock when locked and the marker when current.
    /// </summary>
    public void setLevel(int _index, bool _unlocked, bool _current)
    {
        index = _index;
        unlocked = _unlocked;
        label.text = string.Empty + (index + 1);
        locked.SetActive(!_unlocked);
        current.SetActive(_current);
    }

    void OnClick()
    {
        if (unlocked)
        {
            ManagerVars.Instance.currentLevel = index;
            SceneManager.LoadScene("SceneLoading");
        }
        else
        {
            SoundManager.Instance.playSound(SoundType.LEVEL_LOCKED);
        }
    }
}
