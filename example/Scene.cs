/*
 * Builds the game's scene in code. Each root object is made inactive and recorded, components and
 * children are added while nothing is awake, and serialized fields are filled by reflection. The
 * roots are activated only at the end, so each Awake sees its fields already set. Prefabs such as
 * the tile, the bubble and each piece stay inactive and outside the roots, so their scripts wake
 * only in active copies. The static handles kept here let Program press slots and read the scene.
 */
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// What the game's scene holds, loaded in code: the objects, their components, their serialized
/// fields and the buttons' wiring. Art is blank: a sprite is a name. Prefabs are inactive objects.
/// </summary>
public static class Scene
{
    // Single, 2×2 and 3×3 squares, lines of 2 to 5 both ways, small and large corners; rows top down.
    public static readonly string[] Pieces = ("# ##/## ###/###/### ## ### #### ##### #/# #/#/# #/#/#/# #/#/#/#/# "
        + "##/#. ##/.# #./## .#/## ###/#../#.. ###/..#/..# #../#../### ..#/..#/###").Split(' ');
    /// <summary>
    /// Each name becomes a sprite that GameManager gets as MyColor, and Program's board print uses
    /// their first letters.
    /// </summary>
    public static readonly string[] Colours = "red green blue yellow purple orange".Split(' ');
    /// <summary>
    /// The same id goes to RateButton's PackageID and to Share's PackageName.
    /// </summary>
    public const string PackageId = "com.example.blockpuzzle";

    public static ButtonSpawn[] Slots;
    public static Transform Moving, ScorePanel, BestCounter, PausePanel;
    public static CanvasScaler Scaler;

    private static readonly List<GameObject> roots = new List<GameObject>();

    public static void Load(string[] pieces = null, string[] colours = null)
    {
        // Reset drops every object and routine from a previous load and sets timeScale back to 1,
        // so Load can be called again to start fresh.
        Engine.Reset();
        roots.Clear();

        GameObject cam = Make("Main Camera");
        // WorldToScreenPoint measures from this position, so where slots and board cells fall on
        // screen depends on it.
        cam.transform.position = new Vector3(4.5f, 0, -10);
        cam.AddComponent<Camera>();

        GameObject canvas = Make("Canvas");
        Scaler = canvas.AddComponent<CanvasScaler>();
        canvas.AddComponent<CanvasFollowDevice>();

        GameObject manager = Make("GameManager");
        GameManager gameManager = manager.AddComponent<GameManager>();
        // The tile prefab is inactive, so the Tile's Awake, which subscribes to GameManager.Ins,
        // runs only in active copies.
        GameObject tile = Prefab("Tile");
        tile.AddComponent<SpriteRenderer>();
        tile.AddComponent<Tile>();
        Set(manager.AddComponent<GridManager>(), "TileObj", tile, "RootTile", Make("Board", manager.transform).transform);
        Moving = Make("Moving", manager.transform).transform;
        Slots = new ButtonSpawn[3];
        for (int i = 0; i < Slots.Length; i++)
        {
            GameObject slot = Make("Slot " + i, manager.transform);
            // Slots stand at x 1.5, 4.5 and 7.5 on y -3, three units apart.
            slot.transform.position = new Vector3(1.5f + 3 * i, -3, 0);
            Slots[i] = slot.AddComponent<ButtonSpawn>();
        }
        GameObject bubble = Prefab("Bubble");
        bubble.AddComponent<SpriteRenderer>();

        GameObject ui = Make("UIServer");
        ui.AddComponent<UIServer>();
        GameObject start = Make("StartScreen", ui.transform);
        StartScreen startScreen = start.AddComponent<StartScreen>();
        Button("Play", start.transform).onClick.AddListener(startScreen.Play);
        BestCounter = Make("BestCounter", start.transform).transform;
        BestCounter.gameObject.AddComponent<ScoreBestCounter>();
        // Six digit images, which Program prints in order for the best score.
        for (int i = 0; i < 6; i++)
            Make("Digit " + i, BestCounter).AddComponent<Image>();
        Set(Button("Rate", start.transform).gameObject.AddComponent<RateButton>(), "PackageID", PackageId);
        Set(Button("Share", start.transform).gameObject.AddComponent<Share>(), "PackageName", PackageId);

        GameObject field = Make("Field", ui.transform);
        ScorePanel = Make("Score", field.transform).transform;
        PausePanel = Make("PausePanel", field.transform).transform;
        PauseMenu pauseMenu = Button("Pause", field.transform).gameObject.AddComponent<PauseMenu>();
        Set(pauseMenu, "ScoreBtn", ScorePanel, "BestScoreBtn", Make("Best", field.transform).transform, "Pause", PausePanel);
        Button restart = Button("Restart", PausePanel);
        restart.onClick.AddListener(pauseMenu.OnPauseGame);
        restart.onClick.AddListener(gameManager.Restart);
        // The pause panel starts hidden. Program's show reports it only while it is active in the
        // hierarchy.
        PausePanel.gameObject.SetActive(false);

        // Pieces become inactive TileSet prefabs, and colours and digits become sprites named
        // after them.
        Set(gameManager, "ParentMovingObj", Moving, "MyBlock", (pieces ?? Pieces).Select(Piece).ToArray(),
            "MyColor", (colours ?? Colours).Select(c => new Sprite { name = c }).ToArray(),
            "AbleClr", Color.white, "NAbleClr", new Color(0.5f, 0.5f, 0.5f, 0.5f), "BtnSpawn", Slots,
            "BubbleScore", bubble, "myStartscr", startScreen, "ScorePanel", ScorePanel,
            "numberSpr", Enumerable.Range(0, 10).Select(d => new Sprite { name = d.ToString() }).ToArray());

        Set(Make("AudioAssistant").AddComponent<AudioAssistant>(), "Clips", "Menu Field start set lose".Split(' ').Select(c => new AudioClip { name = c }).ToArray());
        Make("GoogleAds").AddComponent<GoogleAds>();

        // Roots wake in the order they were made: camera, canvas, GameManager, UIServer,
        // AudioAssistant, then GoogleAds. Each root wakes its own components before its active
        // children.
        foreach (GameObject root in roots)
            root.SetActive(true);
    }

    /// <summary>
    /// Builds one piece prefab from a shape string: rows are split on '/', '#' is a square and '.'
    /// is a gap, top row first. For "##/#." the rows are "##" and "#.", so squares land at (0,1),
    /// (1,1) and (0,0).
    /// </summary>
    private static TileSet Piece(string shape)
    {
        GameObject piece = Prefab(shape);
        string[] rows = shape.Split('/');
        for (int r = 0; r < rows.Length; r++)
        {
            for (int x = 0; x < rows[r].Length; x++)
            {
                if (rows[r][x] == '#')
                {
                    GameObject square = Make("Square", piece.transform);
                    // Row r is flipped so that y counts up from the bottom row.
                    square.transform.localPosition = new Vector3(x, rows.Length - 1 - r, 0);
                    square.AddComponent<SpriteRenderer>();
                }
            }
        }
        // TileSet goes on last, on an inactive object, so its Awake, which colours the children,
        // waits for a spawned copy that already has its squares.
        return piece.AddComponent<TileSet>();
    }

    private static GameObject Prefab(string name)
    {
        var obj = new GameObject(name);
        obj.SetActive(false);
        return obj;
    }

    // A root stays inactive until the whole scene is built, as while the scene loads.
    private static GameObject Make(string name, Transform parent = null)
    {
        // Without a parent the object is a root and starts inactive. A child is made active but
        // stays inactive in the hierarchy under its inactive root, so its scripts also wait.
        GameObject obj = parent == null ? Prefab(name) : new GameObject(name);
        if (parent == null)
            roots.Add(obj);
        // Passing false keeps the new child's local position at zero under its parent.
        obj.transform.SetParent(parent, false);
        return obj;
    }

    private static Button Button(string name, Transform parent)
    {
        return Make(name, parent).AddComponent<Button>();
    }

    // Serialized fields, as the inspector sets them: name, value, name, value...
    private static void Set(object target, params object[] fields)
    {
        // Fields come in name-value pairs. Each name must be an instance field declared on the
        // target's own class, since GetType().GetField does not return private fields of base
        // classes.
        for (int i = 0; i < fields.Length; i += 2)
            target.GetType().GetField((string)fields[i], BindingFlags.Instance | BindingFlags.NonPublic | BindingFlags.Public).SetValue(target, fields[i + 1]);
    }
}
