using UnityEngine;

/// <summary>
/// The start page. Its Play button calls Play.
/// </summary>
public class StartScreen : MonoBehaviour
{
    public void Play()
    {
        UIServer.main.ShowPage("Field");
        GameManager.Ins.StartGame();
    }

    public bool Get1stTime()
    {
        return PlayerPrefs.GetInt("1stTime") == 0;
    }

    public void Set1stTime()
    {
        PlayerPrefs.SetInt("1stTime", 1);
    }
}
