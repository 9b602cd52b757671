/*
 * Checks the game rules end to end through Play. It covers how map text becomes stage data, which
 * moves the board refuses, how stars follow the move count and undo, what the end of a stage
 * saves, the free gold guard and the gift timer. Tests write their own stage file when needed,
 * then read the printed board or the game singletons.
 */
using System.Linq;
using System.Text.RegularExpressions;
using UnityEngine;
using Xunit;

// The rules that the jobs rest on.
public class RuleTests : Play
{
    static GameData.Stage Parse(string solution, params string[] rows)
    {
        WriteMap(solution, rows);
        // Keeps any DataJson already set. LoadJson(1000) then reads the file WriteMap just wrote.
        DataJson.Instance ??= new GameObject("data").AddComponent<DataJson>();
        DataJson.Instance.LoadJson(1000);
        DataJson.Instance.LoadDataOpen();
        return GameData.Instance.stageOpen;
    }
    static (int, int)[] Cells(System.Collections.Generic.List<GameData.PosObject> l) => l.Select(p => (p.posX, p.posY)).ToArray();

    [Fact]
    public void MapParsing()
    {
        // Blank (0,0) and (5,2), past the end of a short row, are expected as walls. Both '+' and
        // '*' give a point, and both '*' and '$' give a box. The hint list has one step per
        // solution letter, with case ignored and up as -1 in y.
        GameData.Stage s = Parse("rRuL", "  ####", "###+ #", "#*$ #", "######");
        Assert.Contains((0, 0), Cells(s.wall));
        Assert.Contains((1, 0), Cells(s.wall));
        Assert.Contains((5, 2), Cells(s.wall));
        Assert.Equal((3, 1), (s.character.posX, s.character.posY));
        Assert.Equal(new[] { (3, 1), (1, 2) }, Cells(s.point));
        Assert.Equal(new[] { (1, 2), (2, 2) }, Cells(s.box));
        Assert.Equal(new[] { (3, 1), (4, 1), (1, 2), (2, 2), (3, 2) }, Cells(s.caro));
        Assert.Equal(4, s.maxTarget);
        Assert.Equal(new[] { (1, 0), (1, 0), (0, -1), (-1, 0) }, Cells(s.posHint));
        // A one-row map of a wall and n blanks: 11 keeps size 80, 12 to 30 give 70 and 31 gives
        // 60, with scale equal to size / 80.
        foreach ((int floor, int size, float scale) in new[] { (11, 80, 1f), (12, 70, .875f), (30, 70, .875f), (31, 60, .75f) })
        {
            s = Parse("", "#" + new string(' ', floor));
            Assert.Equal((size, scale), (s.sizeCaro, s.scale));
        }
    }

    [Fact]
    public void WhatStopsAMove()
    {
        // Blocked moves: Up into a wall, Down against two boxes in line, a push into the wall, and
        // a push and a step past the open right edge of rows 2 and 3. Only the five moves that
        // change the board are counted.
        WriteMap("", "#####", "#@$ #", "#$ $.", "#$...", "#####");
        Run("tap Play");
        PlayGame.Instance.SelectStage(1000);
        Run("wait 1");
        string start = Board;
        Run("tap Up", "tap Down");
        Assert.Equal(start, Board);
        Run("tap Right", "tap Right");
        Assert.Equal("#####\n# @$#\n#$ $.\n#$...\n#####", Board);
        Run("tap Down", "tap Right", "tap Right");
        Assert.Equal("#####\n#  $#\n#$ @*\n#$...\n#####", Board);
        Run("tap Down", "tap Right", "tap Right");
        Assert.Equal("#####\n#  $#\n#$  *\n#$..+\n#####", Board);
        Assert.Equal("Moves: 5", Line("Moves"));
    }

    [Fact]
    public void StarsFallAndComeBackWithUndo()
    {
        Run("tap Play", "tap Stage 1");
        // Six moves, the solution's length, keep three stars. The seventh drops one, and Undo
        // brings it back. The later run reaches 37 moves for one star, and Undo back to 36 gives
        // two.
        Run(Enumerable.Repeat(new[] { "tap Up", "tap Down" }, 3).SelectMany(m => m).ToArray());
        Assert.Equal(3, GameControl.Instance.numberStar);
        Run("tap Up");
        Assert.Equal((2, "images: Star=star Star=star Star=-"), (GameControl.Instance.numberStar, Line("images")));
        Run("tap Undo");
        Assert.Equal((3, "images: Star=star Star=star Star=star"), (GameControl.Instance.numberStar, Line("images")));
        Run(new[] { "tap Up" }.Concat(Enumerable.Repeat(new[] { "tap Down", "tap Up" }, 15).SelectMany(m => m)).ToArray());
        Assert.Equal(1, GameControl.Instance.numberStar);
        Run("tap Undo");
        Assert.Equal((2, "images: Star=star Star=star Star=-"), (GameControl.Instance.numberStar, Line("images")));
    }

    [Fact]
    public void EndOfStageSavesOnlyBetterResults()
    {
        // Eight moves earn two stars. The six-move replay raises the saved stars and best moves,
        // and the slow replay must not lower them.
        string[] slow = new[] { "tap Up", "tap Down" }.Concat(Solution1).ToArray();
        Stage1(slow);
        Assert.Equal((1, 2, 8), (Pref("_lockStage"), Pref("_starInStage0"), Pref("_bestMoveInStage0")));
        Run(new[] { "tap Replay" }.Concat(Solution1).Append("wait 5").ToArray());
        Assert.Equal((1, 3, 6), (Pref("_lockStage"), Pref("_starInStage0"), Pref("_bestMoveInStage0")));
        Run(new[] { "tap Replay" }.Concat(slow).Append("wait 5").ToArray());
        Assert.Equal((1, 3, 6), (Pref("_lockStage"), Pref("_starInStage0"), Pref("_bestMoveInStage0")));
        Assert.Equal("BestMoves: 6", Line("BestMoves"));
    }

    [Fact]
    public void FreeGoldTapWhilePendingDoesNothing()
    {
        FreeGemControl.Instance.OnClick();
        FreeGemControl.Instance.OnClick();
        FreeGemControl.Instance.X3Video();
        FreeGemControl.Instance.X3Video();
        // Four calls while a video is pending print only two requests. After GetX3 settles it, a
        // tap requests again.
        Assert.Equal(2, Regex.Matches(Output, "rewarded video").Count);
        FreeGemControl.Instance.GetX3();
        FreeGemControl.Instance.OnClick();
        Assert.Equal(3, Regex.Matches(Output, "rewarded video").Count);
    }

    [Fact]
    public void NoGiftOnTheTitleOrBefore180Seconds()
    {
        // The 180-second timer runs on the title, but the gift shows only after leaving it.
        // Collecting restarts the count, so 178 seconds show nothing and 181 do.
        Assert.DoesNotContain("gift appear", Run("wait 200"));
        Assert.Contains("gift appear", Run("tap Play"));
        Run("tap giftbox", "tap GiftGet");
        Assert.DoesNotContain("gift appear", Run("wait 178"));
        Assert.Contains("gift appear", Run("wait 3"));
    }
}
