/*
 * Runs each round of a block-placement puzzle. It fills every spawn button with a random piece and
 * moves the dragged piece with the pointer. When the pointer is released, the piece is asked to
 * place itself, and the grid then clears full lines and reports points through AddScore.
 * currentNumberBlock counts the pieces still waiting in buttons: SpawnNext refills only once it
 * reaches zero, and CheckGameOver looks at the board only after it has been called that many
 * times. The state goes from Begin to Play in StartGame, switches between Play and Pause through
 * SetPause, and goes from Play to GameOver and back to Begin through the game-over coroutine.
 */
using System.Collections;
using System.Collections.Generic;
using DG.Tweening;
using UnityEngine;

public class GameManager : MonoBehaviour
{
    /// <summary>
    /// Assigned in Awake, so if several instances exist the one that woke last is the one other
    /// scripts reach.
    /// </summary>
    public static GameManager Ins;

    private GameState myStt;

    [SerializeField]
    private Transform ParentMovingObj;

    private bool isDown;

    [SerializeField]
    private TileSet[] MyBlock;

    [SerializeField]
    private Sprite[] MyColor;

    private int currentNumberBlock;

    private GridManager Mygrid;

    public delegate void UpdateAble();

    /// <summary>
    /// Invoked after a fresh set of pieces is spawned and the frame has ended; StartGame sets it to
    /// null first, which drops every earlier subscriber.
    /// </summary>
    public UpdateAble updateAblePos;
    public UpdateAble ClearCheckFull;

    [SerializeField]
    private Color AbleClr;

    [SerializeField]
    private Color NAbleClr;

    [SerializeField]
    private ButtonSpawn[] BtnSpawn;

    [SerializeField]
    private GameObject BubbleScore;

    /// <summary>
    /// Counts CheckGameOver calls since the last board evaluation.
    /// </summary>
    int CountFinalTileSet;
    int playerScore;

    [SerializeField]
    private StartScreen myStartscr;

    [SerializeField]
    private Sprite[] numberSpr;

    bool isNewScore;

    [SerializeField]
    private RectTransform ScorePanel;

    bool isHigerThanBest;

    /// <summary>
    /// Static; while true, Update ignores the mouse release so the dragged piece stays held.
    /// StartGame clears it.
    /// </summary>
    public static bool IsLock;

    private void Awake()
    {
        Ins = this;
        myStt = GameState.Begin;
        Mygrid = GetComponent<GridManager>();
    }

    public void SetPause(bool isPause)
    {
        myStt = isPause ? GameState.Pause : GameState.Play;
    }

    public Sprite GetNumberspr(int index)
    {
        return numberSpr[index];
    }

    private void Start()
    {
        AudioAssistant.main.PlayMusic("Menu");
    }

    public void AddScore(int scr)
    {
        playerScore += scr;
        CheckScore();
    }

    public Sprite RandomColor()
    {
        return MyColor[UnityEngine.Random.Range(0, MyColor.Length)];
    }

    public GameState GetGameState()
    {
        return myStt;
    }

    private void CheckScore()
    {
        // The stored best is only rewritten at game over, so this compares against the previous
        // best; isHigerThanBest limits the pulse to once per round until StartGame resets it.
        if (playerScore > PlayerPrefs.GetInt("score") && !isHigerThanBest)
        {
            StartCoroutine(ScaleScore());
        }
    }

    IEnumerator ScaleScore()
    {
        isHigerThanBest = true;
        // The starting scale is captured so the second tween can return to it: the panel grows by
        // 0.2 on each axis over 0.5 s, holds until 1 s has passed, then shrinks back over 0.5 s.
        Vector3 scale = ScorePanel.localScale;
        ScorePanel.DOScale(scale + new Vector3(0.2f, 0.2f, 0.2f), 0.5f);
        yield return new WaitForSeconds(1);
        ScorePanel.DOScale(scale, 0.5f);
    }

    public GameObject GetBubble()
    {
        return BubbleScore;
    }

    public Vector3 RecToTransform(Transform rec)
    {
        Camera cam = Camera.main;

        float height = cam.orthographicSize;
        // Pixels per world unit, taken from the screen y of the top of the orthographic view. For
        // example, with size 5, the camera centred on the origin and a 1000 px screen, scale is
        // 100, and an object 200 px right of the origin's screen point gives x = 2.
        float scale = cam.WorldToScreenPoint(new Vector3(0, height, 0)).y / (2 * height);

        Vector2 originCenter = cam.WorldToScreenPoint(Vector2.zero);
        Vector2 objCenter = cam.WorldToScreenPoint(rec.transform.position);

        Vector2 result = objCenter - originCenter;

        return result / scale;
    }


    public Color GetAbleClr()
    {
        return AbleClr;
    }

    public Color GetNotAbleClr()
    {
        return NAbleClr;
    }

    public void StartMovingBlock(Transform Block)
    {
        // The piece is held 3 world units above the pointer, and z is forced to 0 so it stays on
        // the game plane instead of taking the camera's depth.
        Vector3 pos = Camera.main.ScreenToWorldPoint(Input.mousePosition) + new Vector3(0, 3f, 0);
        pos.z = 0;
        ParentMovingObj.position = pos;
        isDown = true;
        // Passing false makes the piece take the holder's position. Scale goes from the 0.5 it was
        // spawned at to 1, and each cell is set to 0.9.
        Block.SetParent(ParentMovingObj, false);
        Block.localScale = Vector2.one;
        foreach (Transform childItem in Block)
            childItem.localScale = new Vector2(0.9f, 0.9f);
    }

    public bool GetNewScore()
    {
        return isNewScore;
    }

    public TileSet BlockSpwn()
    {
        return MyBlock[Random.Range(0, MyBlock.Length)];
    }

    private void FixedUpdate()
    {
        // Only follows the pointer here; the release is detected in Update.
        if (isDown)
        {
            Vector3 pos = Camera.main.ScreenToWorldPoint(Input.mousePosition) + new Vector3(0, 3f, 0);
            pos.z = 0;
            ParentMovingObj.position = pos;
        }
    }

    private bool isGameOver()
    {
        // Returns false as soon as any button holds a piece whose isNotAblePos is false. Empty
        // buttons are skipped, so if every button is empty the result is true.
        for (int i = 0; i < BtnSpawn.Length; i++)
        {
            if (BtnSpawn[i].transform.childCount != 0
                && !BtnSpawn[i].transform.GetChild(0).GetComponent<TileSet>().isNotAblePos())
            {
                return false;
            }
        }
        return true;
    }

    public int GetScore()
    {
        return playerScore;
    }

    public void CheckGameOver()
    {
        // For example, with currentNumberBlock at 3, calls one and two return at the comparison,
        // and call three resets the counter and checks the board.
        CountFinalTileSet++;

        if (CountFinalTileSet < currentNumberBlock)
            return;

        CountFinalTileSet = 0;

        if (!isGameOver())
            return;

        // Checked after the board test, so a paused or already-ended game never reaches the
        // game-over path.
        if (myStt != GameState.Play)
            return;

        // Saved before the state changes; GetNewScore later reports what this decided.
        UpdateBestScore();

        myStt = GameState.GameOver;

        OpenGameOverScreen();

        // Set1stTime is called only while Get1stTime reports true.
        if (myStartscr.Get1stTime())
        {
            myStartscr.Set1stTime();
        }

        AudioAssistant.Shot("lose");
    }

    public void SetTile()
    {
        // The placed piece leaves the pending count, then the grid marks, scores and clears full
        // lines.
        DecreaseBlock();
        CheckFull();
    }

    public void CheckFull()
    {
        Mygrid.CheckFull();
    }

    public void CheckFullWithGhost(Sprite spr)
    {
        Mygrid.CheckFullGhost(spr);
    }

    private void Update()
    {
        if (IsLock)
            return;

        if (isDown)
            if (Input.GetMouseButtonUp(0))
            {
                isDown = false;
                // Child 0 is the piece that StartMovingBlock parented to the holder.
                ParentMovingObj.GetChild(0).GetComponent<TileSet>().Set();
            }
    }

    private void UpdateBestScore()
    {
        // With no stored key, any score becomes the best, including 0, and isNewScore is true. A
        // score equal to the stored best does not count as new.
        if (!PlayerPrefs.HasKey("score"))
        {
            PlayerPrefs.SetInt("score", playerScore);
            isNewScore = true;
        }
        else
        {
            if (playerScore > PlayerPrefs.GetInt("score"))
            {
                PlayerPrefs.SetInt("score", playerScore);
                isNewScore = true;
            }
            else
            {
                isNewScore = false;
            }
        }
        PlayerPrefs.Save();
    }

    public void StartGame()
    {
        // Everything is reset before SpawnNext, because IspawnNext spawns only while the state is
        // Play and the pending count is 0.
        IsLock = false;
        playerScore = 0;

        isHigerThanBest = false;

        updateAblePos = null;

        myStt = GameState.Play;
        currentNumberBlock = 0;

        SpawnNext();
        AudioAssistant.Shot("start");
        AudioAssistant.main.PlayMusic("Field");

        ScorePanel.localScale = Vector3.one;
    }

    private void OpenGameOverScreen()
    {
        StartCoroutine(IOpenGameOver());
    }

    IEnumerator IOpenGameOver()
    {
        // Waits 1.5 s, shows the full-screen ad, waits 0.2 s, then removes leftover pieces and
        // board tiles and returns to the start page with the state at Begin.
        yield return new WaitForSeconds(1.5f);
        GoogleAds.ins.ShowFull();
        yield return new WaitForSeconds(0.2f);
        ClearTileSet();
        myStt = GameState.Begin;
        UIServer.main.ShowPage("StartScreen");
        Mygrid.ClearTile();
        AudioAssistant.main.PlayMusic("Menu");
    }

    public void Restart()
    {
        StartCoroutine(IRestart());
    }

    IEnumerator IRestart()
    {
        // Setting Begin first makes CheckGameOver and spawning ignore the 0.1 s gap before
        // StartGame.
        myStt = GameState.Begin;
        Mygrid.ClearTile();
        ClearTileSet();
        yield return new WaitForSeconds(0.1f);
        StartGame();
    }

    void ClearTileSet()
    {
        for (int i = 0; i < BtnSpawn.Length; i++)
        {
            if (BtnSpawn[i].transform.childCount != 0)
            {
                BtnSpawn[i].transform.GetChild(0).GetComponent<TileSet>().ClearSeft();
            }
        }
    }

    /// <summary>
    /// The scan has no break, so with duplicate sprites it returns the last matching index; it
    /// returns -1 when the sprite is not in MyColor.
    /// </summary>
    public int GetColorID(Sprite spr)
    {
        int index = -1;
        for (int i = 0; i < MyColor.Length; i++)
        {
            if (MyColor[i] == spr)
            {
                index = i;
            }
        }
        return index;
    }

    public void DecreaseBlock()
    {
        currentNumberBlock--;
    }

    public void SpawnNext()
    {
        StartCoroutine(IspawnNext());
    }

    IEnumerator IspawnNext()
    {
        // Waits one frame before checking, so DecreaseBlock calls made in the same frame are
        // already counted; a refill happens only when every piece has been used.
        yield return 0;
        if (currentNumberBlock != 0)
            yield break;

        if (myStt != GameState.Play)
            yield break;

        for (int i = 0; i < BtnSpawn.Length; i++)
        {
            // One random piece per button at half scale, so currentNumberBlock ends equal to
            // BtnSpawn.Length.
            GameObject tmp = BlockSpwn().gameObject.Spawn();
            tmp.transform.SetParent(BtnSpawn[i].transform, false);
            tmp.transform.localScale = new Vector2(0.5f, 0.5f);
            currentNumberBlock++;
        }
        // Subscribers are notified only after the frame ends, so the new pieces are already in
        // place.
        yield return new WaitForEndOfFrame();
        if (updateAblePos != null)
            updateAblePos();
    }
}
