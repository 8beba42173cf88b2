/*
 * Holds the 10×10 board as a static Tile array that other scripts reach through static methods,
 * and fills it at Start with one tile object per cell at world position (x, y). After a placement,
 * CheckFull flags every full row and column, then Clear awards points and empties all flagged
 * cells in one pass. CheckFullGhost runs the same detection but counts preview (ghost) cells as
 * filled, and only restyles those lines with the given sprite. DrawGhost and ClearGhost put
 * previews on the board and take them off.
 */
using UnityEngine;

public class GridManager : MonoBehaviour
{
    public static int Width = 10;
    public static int Height = 10;

    /// <summary>
    /// Sized when the type is initialised, so later changes to Width or Height do not resize it.
    /// Indexed [x, y].
    /// </summary>
    public static Tile[,] Tiles = new Tile[Width, Height];

    /// <summary>
    /// Lines flagged in the current CheckFull pass; Clear resets it to 0.
    /// </summary>
    private int score;

    [SerializeField]
    private GameObject TileObj;

    [SerializeField]
    private Transform RootTile;

    // auto run 1 time
    private void Start()
    {
        Spawn();
    }

    public static Vector2 roundVec2(Vector2 v)
    {
        // Unity's Mathf.Round sends .5 to the even neighbour, so (2.5, 3.6) becomes (2, 4).
        return new Vector2(Mathf.Round(v.x), Mathf.Round(v.y));
    }

    public static bool insideBorder(Vector2 pos)
    {
        // The casts truncate toward zero, so x = -0.4 becomes 0 and counts as inside; x = 9.9
        // becomes 9 and is inside.
        return ((int)pos.x >= 0 && (int)pos.x < Width && (int)pos.y >= 0 && (int)pos.y < Height);
    }
    public static bool isDrawed = false;

    // espically for make tile
    private void Spawn()
    {
        for (int x = 0; x < Width; x++)
        {
            for (int y = 0; y < Height; y++)
            {
                // Tile world positions equal grid indices, so a rounded world position is directly
                // an index into Tiles.
                GameObject obj = TileObj.Spawn(new Vector2(x, y));
                obj.transform.SetParent(RootTile);

                Tiles[x, y] = obj.GetComponent<Tile>();
            }
        }
    }

    private bool isRowFull(int y)
    {
        for (int x = 0; x < Width; x++)
        {
            if (!Tiles[x, y].isHaveImage)
                return false;
        }
        return true;
    }

    private bool isCollumFull(int x)
    {
        for (int y = 0; y < Height; y++)
        {
            if (!Tiles[x, y].isHaveImage)
                return false;
        }
        return true;
    }

    private bool isRowFullWithGhost(int y)
    {
        for (int x = 0; x < Width; x++)
        {
            // A cell counts as filled if it has a placed image or a ghost.
            if (!Tiles[x, y].isHaveImage && !Tiles[x, y].isDrawGhost)
                return false;
        }
        return true;
    }

    private bool isCollumFullWithGhost(int x)
    {
        for (int y = 0; y < Height; y++)
        {
            if (!Tiles[x, y].isHaveImage && !Tiles[x, y].isDrawGhost)
                return false;
        }
        return true;
    }

    private void SetClearRow(int i)
    {
        // Only flags the cells; clearing waits for Clear, so a cell shared by a full row and a
        // full column is cleared once but counts toward both lines.
        for (int x = 0; x < Width; x++)
            Tiles[x, i].isAllowToClear = true;
        score++;
    }

    private void CheckFullRow(int i, Sprite spr)
    {
        for (int x = 0; x < Width; x++)
        {
            Tiles[x, i].SetCheckFullIMG(spr);
        }
    }

    private void CheckFullCollum(int i, Sprite spr)
    {
        for (int y = 0; y < Height; y++)
        {
            Tiles[i, y].SetCheckFullIMG(spr);
        }
    }

    public static void DrawGhost(int x, int y, Sprite img)
    {
        Tiles[x, y].SetImage(img, GameManager.Ins.GetNotAbleClr());
    }

    public static void ClearGhost()
    {
        for (int x = 0; x < Width; x++)
        {
            for (int y = 0; y < Height; y++)
            {
                if (Tiles[x, y].isDrawGhost)
                {
                    Tiles[x, y].clearGhost();
                }
            }
        }
    }

    private void SetClearCollum(int i)
    {
        for (int y = 0; y < Height; y++)
            Tiles[i, y].isAllowToClear = true;
        score++;
    }

    // check each side
    public void CheckFull()
    {
        // All rows and columns are flagged before anything is cleared, so a placement that
        // completes a crossing row and column scores two lines.
        for (int y = 0; y < Height; y++)
        {
            if (isRowFull(y))
            {
                SetClearRow(y);
            }
        }

        for (int x = 0; x < Width; x++)
        {
            if (isCollumFull(x))
            {
                SetClearCollum(x);
            }
        }

        Clear();
    }

    public void CheckFullGhost(Sprite Spr)
    {
        for (int y = 0; y < Height; y++)
        {
            if (isRowFullWithGhost(y))
            {
                CheckFullRow(y, Spr);
            }
        }

        for (int x = 0; x < Width; x++)
        {
            if (isCollumFullWithGhost(x))
            {
                CheckFullCollum(x, Spr);
            }
        }
    }

    public void ClearTile()
    {
        for (int x = 0; x < Width; x++)
        {
            for (int y = 0; y < Height; y++)
            {
                Tiles[x, y].Clear();
            }
        }
    }

    private void Clear()
    {
        // add score
        if (score != 0)
        {
            // The points grow with the square of the number of lines: one line gives 10, two give
            // 40, three give 90.
            GameManager.Ins.AddScore((score * score) * 10);
            AudioAssistant.Shot("set");
        }

        for (int x = 0; x < Width; x++)
        {
            for (int y = 0; y < Height; y++)
            {
                if (Tiles[x, y].isAllowToClear)
                {
                    Tiles[x, y].ClearWithScore();
                }
            }
        }
        score = 0;
    }
}
