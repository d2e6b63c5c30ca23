/*
 * Survives scene loads and calls Messenger.Cleanup whenever Unity reports a newly loaded level.
 */
using UnityEngine;
using UnityEngine.SceneManagement;

public sealed class MessengerHelper : MonoBehaviour
{
    private void Awake()
    {
        DontDestroyOnLoad(gameObject);
    }

    public void OnLevelWasLoaded(int unused)
    {
        Messenger.Cleanup();
    }
}
