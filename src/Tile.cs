using UnityEngine;

/// <summary>
/// One board cell, at the world position of its grid index.
/// </summary>
public class Tile : MonoBehaviour
{
    public bool isHaveImage;
    public bool isDrawGhost;
    public bool isAllowToClear;

    private SpriteRenderer myRenderer;

    // The sprite that fills the cell, shown again when a line preview goes.
    private Sprite mySpr;

    private void Awake()
    {
        myRenderer = GetComponent<SpriteRenderer>();
        GameManager.Ins.ClearCheckFull += ClearCheckFullIMG;
    }

    public void SetImage(Sprite spr, Color clr)
    {
        isDrawGhost = true;
        myRenderer.sprite = spr;
        myRenderer.color = clr;
    }

    public void clearGhost()
    {
        isDrawGhost = false;
        myRenderer.sprite = mySpr;
        myRenderer.color = Color.white;
    }

    public void SetTile(Sprite spr)
    {
        isHaveImage = true;
        mySpr = spr;
        myRenderer.sprite = spr;
    }

    public void SetCheckFullIMG(Sprite spr)
    {
        myRenderer.sprite = spr;
    }

    private void ClearCheckFullIMG()
    {
        myRenderer.sprite = mySpr;
    }

    public void Clear()
    {
        isHaveImage = false;
        isDrawGhost = false;
        isAllowToClear = false;
        mySpr = null;
        myRenderer.sprite = null;
    }

    public void ClearWithScore()
    {
        // The bubble pops at the cell and is gone after a moment.
        Destroy(GameManager.Ins.GetBubble().Spawn(transform.position), 1f);
        Clear();
    }
}
