/*
 * Toggles pause from the Button on the same object. Each click switches between paused and
 * running: it tells GameManager and UIServer, and shows or hides the Pause object. isDoing drops
 * clicks during the one-frame gap inside the coroutine. Pausing also shows the full-screen ad.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

public class PauseMenu : MonoBehaviour
{
    [SerializeField]
    private RectTransform ScoreBtn;

    [SerializeField]
    private RectTransform BestScoreBtn;

    [SerializeField]
    private RectTransform Pause;

    private Vector3 scorePos;
    private Vector3 beseScorePos;
    private Vector3 PausePos;

    private Button myBtn;

    private bool isPause;
    private bool isDoing;

    private float range;

    private void Awake()
    {
        myBtn = GetComponent<Button>();
        myBtn.onClick.AddListener(OnPauseGame);

        range = ScoreBtn.position.x - BestScoreBtn.position.x;

        scorePos = ScoreBtn.anchoredPosition;
        beseScorePos = BestScoreBtn.anchoredPosition;
        PausePos = Pause.anchoredPosition;
    }

    // pause btn
    public void OnPauseGame()
    {
        StartCoroutine(IPause());
    }

    IEnumerator IPause()
    {
        // A click that arrives while the previous toggle is waiting out its frame is ignored.
        if (isDoing)
            yield break;

        // The order is reversed between the branches: pausing stops the game state first and
        // updates the UI a frame later, while resuming updates the UI first and restores the game
        // state a frame later.
        if (!isPause)
        {
            isPause = true;
            isDoing = true;
            GoogleAds.ins.ShowFull();
            GameManager.Ins.SetPause(isPause);
            yield return null;
            isDoing = false;
            UIServer.main.SetPause(isPause);
            Pause.gameObject.SetActive(true);
        }
        else
        {
            isPause = false;
            UIServer.main.SetPause(isPause);
            isDoing = true;
            Pause.gameObject.SetActive(false);
            yield return null;
            isDoing = false;
            GameManager.Ins.SetPause(isPause);
        }
    }
}
