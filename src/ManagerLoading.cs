/*
 * Calls PluginScript's hidePub for slots 0 and 1 when a PluginScript instance exists, then starts
 * loading ScenePlay asynchronously as soon as this scene starts.
 */
using UnityEngine;
using UnityEngine.SceneManagement;

public class ManagerLoading : MonoBehaviour
{
    void Start()
    {
        if (PluginScript.Instance != null)
        {
            PluginScript.Instance.hidePub(0);
            PluginScript.Instance.hidePub(1);
        }
        SceneManager.LoadSceneAsync("ScenePlay");
    }
}
