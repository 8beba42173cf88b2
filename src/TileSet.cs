using System.Linq;
using UnityEngine;

/// <summary>
/// A piece. Its children are its squares, at integer offsets, all in one colour.
/// </summary>
public class TileSet : MonoBehaviour
{
    private Sprite mySpr;

    // The slot it waits in; while its parent is anything else, it is being dragged.
    private Transform mySlot;

    private void Awake()
    {
        mySpr = GameManager.Ins.RandomColor();
        foreach (Transform child in transform)
            child.GetComponent<SpriteRenderer>().sprite = mySpr;
        GameManager.Ins.updateAblePos += UpdateAble;
    }

    private void Start()
    {
        mySlot = transform.parent;
    }

    private static bool isFree(Vector2 pos)
    {
        return GridManager.insideBorder(pos) && !GridManager.Tiles[(int)pos.x, (int)pos.y].isHaveImage;
    }

    /// <summary>
    /// True when no place on the board takes every square.
    /// </summary>
    public bool isNotAblePos()
    {
        for (int x = 0; x < GridManager.Width; x++)
        {
            for (int y = 0; y < GridManager.Height; y++)
            {
                if (transform.Cast<Transform>().All(child => isFree(new Vector3(x, y, 0) + child.localPosition)))
                    return false;
            }
        }
        return true;
    }

    // The board cells under its squares, their world positions rounded.
    private Vector2[] Cells()
    {
        return transform.Cast<Transform>().Select(child => GridManager.roundVec2(child.position)).ToArray();
    }

    private void UpdateAble()
    {
        Color clr = isNotAblePos() ? GameManager.Ins.GetNotAbleClr() : GameManager.Ins.GetAbleClr();
        foreach (Transform child in transform)
            child.GetComponent<SpriteRenderer>().color = clr;
        GameManager.Ins.CheckGameOver();
    }

    private void ClearPreview()
    {
        GridManager.ClearGhost();
        GameManager.Ins.ClearCheckFull();
    }

    private void Update()
    {
        if (transform.parent == mySlot)
            return;

        ClearPreview();
        Vector2[] cells = Cells();
        if (!cells.All(isFree))
            return;

        foreach (Vector2 pos in cells)
            GridManager.DrawGhost((int)pos.x, (int)pos.y, mySpr);
        GameManager.Ins.CheckFullWithGhost(mySpr);
    }

    /// <summary>
    /// On release: lands where it fits, else goes back to its slot.
    /// </summary>
    public void Set()
    {
        ClearPreview();
        Vector2[] cells = Cells();
        if (!cells.All(isFree))
        {
            transform.SetParent(mySlot, false);
            transform.localPosition = Vector3.zero;
            transform.localScale = new Vector2(0.5f, 0.5f);
            foreach (Transform child in transform)
                child.localScale = Vector2.one;
            return;
        }

        foreach (Vector2 pos in cells)
            GridManager.Tiles[(int)pos.x, (int)pos.y].SetTile(mySpr);
        ClearSeft();
        GameManager.Ins.SetTile();
        GameManager.Ins.SpawnNext();
        if (GameManager.Ins.updateAblePos != null)
            GameManager.Ins.updateAblePos();
    }

    public void ClearSeft()
    {
        GameManager.Ins.updateAblePos -= UpdateAble;
        Destroy(gameObject);
    }
}
