/*
 * Drives the game from standard input. The arguments set the screen size and, optionally, the
 * random seed, and the scene is built once. Each line read then goes to Run until input ends, and
 * PlayerPrefs are written after that. Run turns a command into an action that runs inside the
 * first frame it advances, then steps more frames until the command's time has passed. Show reads
 * the live scene through the handles that Scene keeps and prints the game state, the board, the
 * slots and the dragged piece.
 */
using System;
using System.Linq;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;

/// <summary>
/// The host's part, that the Unity player plays: loads the scene, runs the frames and takes typed
/// lines as the touch screen. Arguments: the screen's width and height, and a random seed.
/// </summary>
public static class Program
{
    public static void Main(string[] args)
    {
        // Width and height are read only when both are given, so with a single argument the
        // defaults stay.
        Screen.width = args.Length > 1 ? int.Parse(args[0]) : 1080;
        Screen.height = args.Length > 1 ? int.Parse(args[1]) : 1920;
        if (args.Length > 2)
            UnityEngine.Random.InitState(int.Parse(args[2]));
        Scene.Load();
        string line;
        while ((line = Console.ReadLine()) != null)
            Run(line);
        // The player saves PlayerPrefs as it quits.
        PlayerPrefs.Save();
    }

    // A command's input goes in its first frame; it runs a tenth of a second of frames, or S seconds.
    public static void Run(string line)
    {
        // The appended empty word keeps word[1] in range for one-word commands. An empty line
        // gives word[0] as "" and so reaches the help text.
        string[] word = line.Split(' ', StringSplitOptions.RemoveEmptyEntries).Append("").ToArray();
        Action input = null;
        float seconds = 0.1f;
        switch (word[0])
        {
            case "tap":
                // Only buttons on active objects are found, so a button on a hidden page is
                // reported missing and the click does nothing.
                Button button = UnityEngine.Object.FindObjectsOfType<Button>().FirstOrDefault(b => b.gameObject.name == word[1]);
                if (button == null)
                    Console.WriteLine("no button " + word[1] + " on the screen");
                input = () => button?.onClick.Invoke();
                break;
            case "down":
                // The pointer moves to the slot's screen point before the press, so a drag starts
                // under the finger. With the default screen, slot 0 at (1.5, -3) and the camera at
                // x 4.5 with size 5 give 192 pixels per unit and the point (-36, 384).
                Transform slot = Scene.Slots[int.Parse(word[1])].transform;
                Input.mousePosition = Camera.main.WorldToScreenPoint(slot.position);
                input = () => slot.GetComponent<IPointerDownHandler>().OnPointerDown(new PointerEventData());
                break;
            case "move":
                Input.mousePosition = Camera.main.WorldToScreenPoint(new Vector2(float.Parse(word[1]), float.Parse(word[2])));
                break;
            case "up":
                // Engine.Frame clears this at the end of the frame, so the lift is seen for one
                // frame only.
                Input.mouseUp = true;
                break;
            case "wait":
                seconds = float.Parse(word[1]);
                break;
            case "show":
                break;
            default:
                Console.WriteLine("commands: tap NAME, down N, move X Y, up, wait S, show");
                break;
        }
        Engine.Frame(input);
        // The first frame already counts as one FrameTime. For 0.1 s this loop runs four more
        // frames, five in all, and the 0.001 margin keeps float drift from adding a sixth.
        for (float t = Engine.FrameTime; t < seconds - 0.001f; t += Engine.FrameTime)
            Engine.Frame();
        if (word[0] == "show")
            Show();
    }

    private static void Show()
    {
        GameManager game = GameManager.Ins;
        // The page is the first active child of the UIServer object.
        string page = UIServer.main.transform.Cast<Transform>().First(p => p.gameObject.activeSelf).gameObject.name;
        if (Scene.PausePanel.gameObject.activeInHierarchy)
            page += " with PausePanel";
        // Each digit prints its sprite name, or '-' while its image is fully transparent.
        string best = string.Concat(Scene.BestCounter.Cast<Transform>().Select(d => d.GetComponent<Image>()).Select(d => d.color.a == 0 ? "-" : d.sprite.name));
        int bubbles = UnityEngine.Object.FindObjectsOfType<SpriteRenderer>().Count(r => r.gameObject.name == "Bubble");
        Console.WriteLine($"state {game.GetGameState()} page {page} time {Time.timeScale} score {game.GetScore()} panel {Scene.ScorePanel.localScale.x:0.##}"
            + $" bubbles {bubbles} camera {Camera.main.orthographicSize} match {Scene.Scaler.matchWidthOrHeight} best {best}");
        // The board, top row first: empty '.', filled in its colour's initial, ghost in lower case.
        for (int y = GridManager.Height - 1; y >= 0; y--)
        {
            // The colour names are lower case, which is why upper-casing marks a filled cell. The
            // case follows isDrawGhost, not the sprite, so a cell whose sprite was swapped for a
            // preview prints that sprite's initial.
            Console.WriteLine(string.Concat(Enumerable.Range(0, GridManager.Width).Select(x => GridManager.Tiles[x, y]).Select(tile =>
                tile.GetComponent<SpriteRenderer>().sprite?.name[0] is char c ? (tile.isDrawGhost ? c : char.ToUpper(c)) : '.')));
        }
        for (int i = 0; i < Scene.Slots.Length; i++)
            Console.WriteLine("slot " + i + " " + Piece(Scene.Slots[i].transform));
        Console.WriteLine("moving " + Piece(Scene.Moving));
    }

    private static string Piece(Transform holder)
    {
        if (holder.childCount == 0)
            return "empty";
        Transform piece = holder.GetChild(0);
        SpriteRenderer square = piece.GetChild(0).GetComponent<SpriteRenderer>();
        // A piece reads as able when its first square has the able colour that TileSet.UpdateAble
        // paints on all its squares.
        string tint = square.color.Equals(GameManager.Ins.GetAbleClr()) ? "able" : "not-able";
        return $"{piece.gameObject.name} {square.sprite.name} {tint} size {piece.localScale.x} at {piece.position.x},{piece.position.y}";
    }
}
