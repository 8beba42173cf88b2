/*
 * Shows the stored best score as digit sprites, one per child Image, refreshing at Start and at
 * every later enable. OnEnable does nothing until Start has run once, so the first display comes
 * from Start.
 */
using UnityEngine;
using UnityEngine.UI;

public class ScoreBestCounter : MonoBehaviour
{
    bool isInit;

    private void OnEnable()
    {
        if (isInit)
        {
            ShowNumber();
        }
    }

    void Start()
    {
        isInit = true;
        ShowNumber();
    }

    private void ShowNumber()
    {
        // check active and deactive
        string score;
        if (!PlayerPrefs.HasKey("score"))
            score = "0";
        else
            score = PlayerPrefs.GetInt("score").ToString();

        // Children show the digits from left to right, and unused children turn transparent. For
        // example, a best of 305 with 5 children shows 3, 0 and 5, and clears the last two. With
        // more digits than children, only the leading digits appear: 123456 shows 12345.
        if (score.Length <= transform.childCount)
        {
            for (int i = 0; i < score.Length; i++)
            {
                transform.GetChild(i).GetComponent<Image>().color = Color.white;
                // Each digit character is parsed and used as an index, so numberSpr index i must
                // hold the sprite for digit i.
                transform.GetChild(i).GetComponent<Image>().sprite = GameManager.Ins.GetNumberspr(int.Parse(score[i].ToString()));
            }

            for (int i = score.Length; i < transform.childCount; i++)
            {
                transform.GetChild(i).GetComponent<Image>().color = Color.clear;
            }
        }
        else
        {
            for (int i = 0; i < transform.childCount; i++)
            {
                transform.GetChild(i).GetComponent<Image>().color = Color.white;
                transform.GetChild(i).GetComponent<Image>().sprite = GameManager.Ins.GetNumberspr(int.Parse(score[i].ToString()));
            }
        }
    }
}
