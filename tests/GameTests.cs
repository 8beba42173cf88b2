/*
 * Drives the game end to end by feeding it typed command lines and checking the text it prints.
 * Load resets stored prefs, screen size, random seed and scene, then each test sends lines through
 * Run, which captures whatever Program.Run writes to the console. Drop, Board, Count and Fill
 * build on Run: Drop performs a whole drag gesture, Board cuts the grid out of a show dump, and
 * Fill sets tiles directly. Every test must call Load first, because the state it resets is shared
 * statically.
 */
using System;
using System.IO;
using System.Text.RegularExpressions;
using UnityEngine;
using Xunit;

// The stand-in's state is static: one test at a time.
[assembly: CollectionBehavior(DisableTestParallelization = true)]

// Each test loads the scene afresh, with no stored prefs, and plays it through typed lines.
public class GameTests
{
    /// <summary>
    /// A best below zero stores nothing, so the start screen reads best 0. Returns the output of a
    /// first show.
    /// </summary>
    private static string Load(string[] pieces = null, int width = 1080, int height = 1920, int seed = 1, int best = -1, string[] colours = null)
    {
        // Clearing prefs before the optional SetInt keeps a best saved by an earlier test from
        // leaking in.
        PlayerPrefs.DeleteAll();
        if (best >= 0)
            PlayerPrefs.SetInt("score", best);
        (Screen.width, Screen.height) = (width, height);
        // A fixed seed makes the order of pieces and colours in the slots repeatable, and the slot
        // assertions depend on it.
        UnityEngine.Random.InitState(seed);
        Scene.Load(pieces, colours ?? new[] { "red" });
        return Run("show");
    }

    /// <summary>
    /// Lines run in order on the same game state, and the captured text covers all of them.
    /// </summary>
    private static string Run(params string[] lines)
    {
        TextWriter console = Console.Out;
        var output = new StringWriter();
        Console.SetOut(output);
        foreach (string line in lines)
            Program.Run(line);
        Console.SetOut(console);
        return output.ToString();
    }

    // The finger goes 3 below the cell, so that the piece's first square lands on it.
    private static string Drop(int slot, int x, int y) => Run("down " + slot, $"move {x} {y - 3}", "up", "show");

    /// <summary>
    /// Matches ten rows of ten dots or letters. Row y = 0 prints last, so EndsWith checks the
    /// bottom row. The result is an empty string if no grid is printed.
    /// </summary>
    private static string Board(string show) => Regex.Match(show, "([.a-zA-Z]{10}\n){10}").Value;

    private static int Count(string show, string pattern) => Regex.Matches(show, pattern).Count;

    /// <summary>
    /// The outer loop is x, so filled(x, y) is asked column by column. updateAblePos must follow
    /// the tile writes, or the slots' able flags would describe the old board.
    /// </summary>
    private static void Fill(Func<int, int, bool> filled)
    {
        for (int x = 0; x < 10; x++)
            for (int y = 0; y < 10; y++)
                GridManager.Tiles[x, y].isHaveImage = filled(x, y);
        GameManager.Ins.updateAblePos();
    }

    [Fact]
    public void OpensOnStartScreenWithMenuMusicAndBestZero()
    {
        // [^$]* matches any run of characters without a literal dollar, so it spans line breaks.
        Assert.Matches("music: Menu[^$]*page StartScreen[^$]*best 0-----", Load());
    }

    [Fact]
    public void PlayStartsRoundWithThreeHalfSizePieces()
    {
        Load();
        string show = Run("tap Play", "show");
        Assert.Matches("sound: start\\s+music: Field\\s+state Play page Field time 1 score 0", show);
        Assert.Equal(3, Count(show, "slot \\d \\S+ red able size 0.5"));
    }

    [Fact]
    public void DragShowsGhostAndLineOnlyWhereItFits()
    {
        Load(new[] { "#####" }, seed: 2, colours: new[] { "red", "blue" });
        Run("tap Play");
        // Drop(0, 0, 0) sends move 0 -3, so five red squares land at columns 0 to 4 of the bottom
        // row.
        Assert.EndsWith("RRRRR.....\n", Board(Drop(0, 0, 0)));
        string show = Run("down 1", "move 5 -3", "show");
        Assert.Contains("moving ##### blue able size 1 at 5,0", show);
        // Red at 0 to 4 plus a ghost at 5 to 9 would complete the row, so the whole row shows in
        // blue, with lowercase for the ghost.
        Assert.EndsWith("BBBBBbbbbb\n", Board(show));
        // At x 8 the five-long piece would run to column 12, so no ghost appears and the row is
        // unchanged.
        Assert.EndsWith(".........\nRRRRR.....\n", Board(Run("move 8 -3", "show")));
    }

    [Fact]
    public void DropFillsWhereItFitsElseGoesBack()
    {
        Load(new[] { "#" });
        Run("tap Play");
        string show = Drop(0, 4, 4);
        Assert.Contains("\n....R.....\n....", show);
        Assert.Contains("slot 0 empty", show);
        // Cell 4,4 is already taken, so the drop fails and the board is unchanged.
        Assert.Equal(Board(show), Board(Drop(1, 4, 4)));
        show = Drop(1, -5, 4);
        Assert.Equal(Board(show), Board(Drop(1, 4, 4)));
        // A drop off the board returns the piece to its slot position.
        Assert.Contains("slot 1 # red able size 0.5 at 4.5,-3", show);
        Drop(1, 0, 0);
        // Once all three slots are used, three new pieces are dealt.
        Assert.Equal(3, Count(Drop(2, 1, 0), "slot \\d # red able size 0.5"));
    }

    [Fact]
    public void FullRowAndColumnClearTogetherAndScore()
    {
        Load(new[] { "#" });
        Run("tap Play");
        // Nine drops fill row 0 and nine fill column 0, leaving 0,0 empty. The final drop there
        // completes both lines at once, giving bubbles 19.
        int drops = 0;
        for (int i = 1; i < 10; i++)
        {
            Drop(drops++ % 3, i, 0);
            Drop(drops++ % 3, 0, i);
        }
        string show = Drop(drops++ % 3, 0, 0);
        Assert.Matches("sound: set[^$]*score 40 panel 1.\\d+ bubbles 19", show);
        Assert.DoesNotContain('R', Board(show));
        Assert.Contains("panel 1.2 bubbles 19", Run("wait 0.4", "show"));
        Assert.Contains("panel 1 bubbles 0", Run("wait 1", "show"));
        // Ten drops complete row 5 on its own, raising the score from 40 to 50.
        for (int x = 0; x < 10; x++)
            show = Drop(drops++ % 3, x, 5);
        Assert.Contains("score 50 panel 1 bubbles 10", show);
        Assert.Contains("panel 1 ", Run("wait 0.6", "show"));
    }

    [Fact]
    public void GameOverSavesBestAndReturnsToStartScreen()
    {
        Load(new[] { "##/##" });
        Run("tap Play");
        int drops = 0;
        // Five 2×2 drops complete rows 0 and 1, which scores the 40 later saved as best.
        for (int x = 0; x < 10; x += 2)
            Drop(drops++ % 3, x, 0);
        string show = "";
        // The blocks at x 1, 4 and 7 leave only one-wide gaps in columns 0, 3, 6 and 9, so no 2×2
        // piece fits.
        for (int x = 1; x < 10; x += 3)
            for (int y = 1; y < 10; y += 3)
                show = Drop(drops++ % 3, x, y);
        Assert.Matches("sound: lose[^$]*state GameOver[^$]*slot 2 ##/## red not-able", show);
        show = Run("wait 2", "show");
        Assert.Matches("ad: interstitial[^$]*music: Menu", show);
        Assert.Contains("state Begin page StartScreen time 1 score 40 panel 1 bubbles 0 camera 9.55 match 0 best 40----", show);
        Assert.DoesNotContain('R', show);
        // Three empty slots plus the empty moving piece.
        Assert.Equal(4, Count(show, "empty"));
        Assert.Equal(40, PlayerPrefs.GetInt("score"));
    }

    [Fact]
    public void GameOverOnlyWhenEveryWaitingPieceFails()
    {
        Load(new[] { "###/###/###", "#" }, seed: 3);
        Assert.Matches("slot . ###/###/###[^$]*slot . # ", Run("tap Play", "show"));
        // On a checkerboard no 3×3 fits, but the single square still does, so play goes on.
        Fill((x, y) => (x + y) % 2 == 0);
        Assert.Matches("state Play[^$]*###/###/### red not-able[^$]*slot . # red able", Run("show"));
        Fill((x, y) => true);
        Assert.Contains("state GameOver", Run("show"));
    }

    [Fact]
    public void FitTestReachesTheBoardsEdgesOnly()
    {
        Load(new[] { "##/##" });
        Run("tap Play");
        // Only the 2×2 corner at 8 to 9 stays free, so the fit test must reach the last row and
        // column.
        Fill((x, y) => x < 8 || y < 8);
        Assert.Equal(3, Count(Run("show"), "red able"));
        Fill((x, y) => x < 9 || y < 8);
        Assert.Contains("state GameOver", Run("show"));
    }

    [Fact]
    public void PauseStopsDragsAndTimeUntilResumed()
    {
        Load();
        Run("tap Play");
        // While paused, down 0 picks up nothing and time stays 0.
        Assert.Matches("ad: interstitial[^$]*state Pause page Field with PausePanel time 0[^$]*moving empty", Run("tap Pause", "down 0", "show"));
        Assert.Contains("state Play page Field time 1", Run("tap Pause", "show"));
    }

    [Fact]
    public void RestartStartsNewRoundOnClearBoard()
    {
        Load(new[] { "#" });
        Run("tap Play");
        Drop(0, 3, 3);
        string show = Run("tap Pause", "tap Restart", "wait 0.2", "show");
        Assert.Contains("state Play page Field time 1 score 0", show);
        Assert.DoesNotContain('R', Board(show));
        Assert.Equal(3, Count(show, "# red able size 0.5"));
    }

    [Fact]
    public void BestScoreShowsLeadingDigitsAndSeeThroughSpares()
    {
        // Seven digits show only their first six; shorter scores are padded with dashes.
        Assert.Contains("best 123456", Load(best: 1234567));
        Assert.Contains("best 42----", Load(best: 42));
    }

    [Fact]
    public void CanvasAndCameraFollowTheScreensAspect()
    {
        // The taller screen gets a larger camera size and match 0; the wider 1536×2048 screen gets
        // match 1.
        Assert.Contains("camera 11.75 match 0", Load(width: 1080, height: 2340));
        Assert.Contains("camera 8.56 match 1", Load(width: 1536, height: 2048));
    }

    [Fact]
    public void RateOpensTheStorePage()
    {
        Load();
        Assert.Contains("open market://details?id=" + Scene.PackageId, Run("tap Rate"));
    }

    [Fact]
    public void ShareSendsTheStoreLinkThroughAChooser()
    {
        Load();
        Assert.Contains("startActivity(android.content.Intent.createChooser(android.content.Intent.setAction(android.content.Intent.ACTION_SEND)"
            + ".putExtra(android.content.Intent.EXTRA_TEXT, http://play.google.com/store/apps/details?id=" + Scene.PackageId + ").setType(text/plain), ))", Run("tap Share"));
    }
}
