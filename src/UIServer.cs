using UnityEngine;

/// <summary>
/// Holds the pages, its children, and shows one at a time.
/// </summary>
public class UIServer : MonoBehaviour
{
    public static UIServer main;

    private void Awake()
    {
        main = this;
        ShowPage("StartScreen");
    }

    public void ShowPage(string name)
    {
        foreach (Transform page in transform)
        {
            page.gameObject.SetActive(page.gameObject.name == name);
        }
    }

    /// <summary>
    /// Game time stops while paused, and with it timed coroutines and tweens.
    /// </summary>
    public void SetPause(bool isPause)
    {
        Time.timeScale = isPause ? 0 : 1;
    }
}
