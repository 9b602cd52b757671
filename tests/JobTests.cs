/*
 * Plays the game through scripted input, one scenario per test, and checks what the player would
 * see and what stays stored. Run takes commands such as tap, hold, release, cell, wait, show and
 * back, and returns the text printed meanwhile. Pref reads a stored int. Buttons, Board and Line
 * read the current screen as text. Boards are drawn in Sokoban notation: # wall, @ player, $ box,
 * . goal, + player on a goal.
 */
using System.Linq;
using System.Text.RegularExpressions;
using Spine.Unity;
using UnityEngine;
using Xunit;

// One test a job of JOBS.md, in its order.
public class JobTests : Play
{
    [Fact]
    public void Job01_FirstLaunch()
    {
        Assert.Equal(0, Pref("_lockStage"));
        Assert.Equal(1, Pref("_starInStage999"));
        Assert.Equal(0, Pref("_bestMoveInStage0"));
        // A fresh start stores three bombs, three teleports, one hint, sound and music on, and 100
        // gold.
        Assert.Equal((3, 3, 1, 1, 1, 100), (Pref("_numberBoom"), Pref("_numberTele"), Pref("_numberHint"), Pref("sound1"), Pref("music1"), Pref("_gold")));
        Assert.Equal(1, Pref("title"));
        string shown = Run("show");
        Assert.Contains("CoinOutShop: 100", shown);
        Assert.Contains("images: Music=music on Sound=sound on", shown);
        Assert.Contains("buttons: Play Shop Rate Share FreeGold Gear\n", shown);
        Assert.Contains("open stages: 1:new\n", shown);
        // There is one child per stage, 1000 in all. The first stage's icon changes scale within
        // 0.1 s, so it is animated from the start.
        Assert.Equal(1000, PlayGame.Instance.stageTrans.childCount);
        Transform icon = PlayGame.Instance.stageTrans.GetChild(0).GetChild(0);
        Vector3 before = icon.localScale;
        Run("wait 0.1");
        Assert.NotEqual(before, icon.localScale);
        string first = AudioControl.Instance.audioBG.clip.name;
        // 90 s of game time is 2700 frames at 1/30 s. Each music clip started in that span is
        // captured, and the first must differ from the track playing at launch.
        string[] tracks = Regex.Matches(Run("wait 90"), @"sound: (music\d)\n").Select(m => m.Groups[1].Value).ToArray();
        Assert.NotEmpty(tracks);
        Assert.NotEqual(first, tracks[0]);
    }

    [Fact]
    public void Job02_TitleAndStageSelect()
    {
        Run("tap Play");
        Assert.Equal(0, Pref("title"));
        Assert.Equal("buttons: Home Settings MenuShop", Buttons);
        Assert.Contains("ad: interstitial", Run("tap Home"));
        Assert.Equal(1, Pref("title"));
        Assert.StartsWith("buttons: Play", Buttons);
    }

    [Fact]
    public void Job03_OpenStage()
    {
        // Stage 2 is still locked, so the tap is refused and the stage select, scene 1, stays.
        Assert.Contains("Stage can't be tapped now", Run("tap Play", "tap Stage 2"));
        Assert.Equal(1, Player.scene);
        Run("tap Stage 1");
        string shown = Run("show");
        Assert.Contains("Stage: 1\nMoves: 0\nTarget: 6\nBombs: 3\nTeleports: 3\nHints: 1\n", shown);
        Assert.Equal(Board1, Board);
        // Both values match a board of 7 columns and 4 rows at 80 units a cell: (7−1)×80/2 = 240
        // and (4−1)×80/2 = 120.
        Assert.Equal(80, GameControl.Instance.sizeCaro);
        Assert.Equal(new Vector3(-240, -120, 0), GameControl.Instance.centerMap.localPosition);
    }

    [Fact]
    public void Job04_WalkAndPush()
    {
        // Board1 has the player at column 2 and the box at column 3. Left puts the player on the
        // goal at column 1, shown as +.
        Stage1("tap Left");
        Assert.Equal("#######\n#     #\n#+ $  #\n#######", Board);
        // The animation is read while Right is still held, before the release.
        string pushed = Run("tap Right", "hold Right", "wait 0.1");
        Assert.Equal("push", GameControl.Instance.character.transform.GetChild(0).GetComponent<SkeletonGraphic>().AnimationState.Name);
        pushed += Run("wait 1", "release Right", "wait 1");
        // Moves reach 4: Left, Right, then two held steps that push the box from column 3 to
        // column 5. Once the box meets the wall, no further move counts.
        Assert.Equal("#######\n#     #\n#.  @$#\n#######", Board);
        Assert.Contains("sound: push\nsound: exhale", pushed);
        Assert.Equal("Moves: 4", Line("Moves"));
    }

    [Fact]
    public void Job05_Undo()
    {
        // Right pushes the box to column 4 and Up takes the player to row 1. Undo takes back only
        // Up, leaving one move.
        Stage1("tap Right", "tap Up");
        Run("tap Undo");
        Assert.Equal("Moves: 1", Line("Moves"));
        Assert.Equal("#######\n#     #\n#. @$ #\n#######", Board);
        Assert.Equal(GameManager.Instance.boxOutPoint, GameControl.Instance.listBox[0].GetComponent<UnityEngine.UI.Image>().sprite);
        // Held for 2 s, Undo repeats until the remaining move is also gone and Board1 is back.
        Run("hold Undo", "wait 2", "release Undo");
        Assert.Equal(Board1, Board);
    }

    [Fact]
    public void Job06_Win()
    {
        // Solution1 ends the stage in 6 moves, equal to its target of 6, and three stars are
        // shown.
        string end = Stage1(Solution1);
        Assert.Contains("ad: interstitial\nsound: win", end);
        Assert.Contains("EndStage: 1\nEndMoves: 6\nBestMoves: 6\nimages: Star=star Star=star Star=star EndStar=star EndStar=star EndStar=star", Run("show"));
        // Stage keys count from 0, so stage 1's stars and best moves sit under index 0. _lockStage
        // 1 matches stage 2 showing as new in Job09.
        Assert.Equal((1, 3, 6), (Pref("_lockStage"), Pref("_starInStage0"), Pref("_bestMoveInStage0")));
    }

    [Fact]
    public void Job07_Restart()
    {
        // cell takes column, then row. The bomb at (1, 3) clears the bottom wall under the goal,
        // which Left then Down reach. Restart brings the wall back and resets the count.
        Stage1("tap Bomb", "cell 1 3", "tap Yes", "tap Left", "tap Down", "tap Restart");
        Assert.Equal(Board1, Board);
        Assert.Equal("Moves: 0", Line("Moves"));
        Run(Solution1);
        // After a win and 5 s of waiting, Replay restarts the stage with its full row of control
        // buttons.
        Run("wait 5", "tap Replay");
        Assert.Equal(Board1, Board);
        Assert.Equal("buttons: Up Down Left Right Undo Bomb Teleport Hint Restart Pause Shop Home", Buttons);
    }

    [Fact]
    public void Job08_NextStage()
    {
        Stage1(Solution1);
        Run("tap Next");
        Assert.Equal("Stage: 2", Line("Stage"));
        Assert.Equal("#####\n#  .#\n# $ #\n#  @#\n#####", Board);
    }

    [Fact]
    public void Job09_LeaveStage()
    {
        Stage1(Solution1);
        Run("tap Menu");
        Assert.Equal(1, Player.scene);
        Assert.Equal("open stages: 1:3* 2:new", Line("open stages"));
        Assert.Equal("buttons: Home Settings MenuShop", Buttons);
    }

    [Fact]
    public void Job10_Bomb()
    {
        Stage1("tap Bomb", "tap No");
        Assert.Equal(Board1, Board);
        Run("tap Bomb", "cell 1 3");
        Assert.Equal("marked: (1, 3)", Line("marked"));
        Assert.Contains("sound: boom", Run("tap Yes"));
        Assert.Equal("Bombs: 2", Line("Bombs"));
        Run("tap Left", "tap Down");
        Assert.Equal("#######\n#     #\n#. $  #\n#@#####", Board);
        // With no bombs left, tapping Bomb opens the in-stage shop instead.
        PlayerPrefs.SetInt("_numberBoom", 0);
        Assert.Contains("CoinInShop", Run("tap Bomb", "show"));
    }

    [Fact]
    public void Job11_Teleport()
    {
        Stage1("tap Teleport");
        // Teleport marks two cells with x, the goal at (1, 2) among them. That cell is refused,
        // while (5, 1) is accepted and the player lands there.
        Assert.Equal("#######\n# x   #\n#x@$  #\n#######", Board);
        Assert.Contains("can't be tapped now", Run("cell 1 2"));
        Run("cell 5 1", "tap Yes");
        Assert.Equal("#######\n#    @#\n#. $  #\n#######", Board);
        Assert.Equal("Teleports: 2", Line("Teleports"));
        PlayerPrefs.SetInt("_numberTele", 0);
        Assert.Contains("CoinInShop", Run("tap Teleport", "show"));
    }

    [Fact]
    public void Job12_Hint()
    {
        // After one move, Hint shows the character's child 1. Yes plus 8 s of play ends the stage
        // at 6 moves.
        Stage1("tap Right", "tap Hint");
        Assert.True(GameControl.Instance.character.transform.GetChild(1).gameObject.activeSelf);
        Assert.Contains("sound: hint", Run("tap Yes", "wait 8"));
        Assert.Contains("EndMoves: 6", Run("show"));
        // The only hint is spent and stage 2 opens, so a second Hint after Replay opens the shop.
        Assert.Equal((0, 1), (Pref("_numberHint"), Pref("_lockStage")));
        Run("tap Replay", "tap Hint");
        Assert.Contains("CoinInShop", Run("show"));
    }

    [Fact]
    public void Job13_Pause()
    {
        Stage1();
        // Pause shows an interstitial before its panel.
        Assert.Contains("ad: interstitial", Run("tap Pause"));
        Assert.Equal("buttons: Music Sound Continue", Buttons);
        Assert.Contains(" paused", Run("tap Music"));
        Assert.Contains(" resumed", Run("tap Music", "tap Sound"));
        Assert.Equal((1, 0), (Pref("music1"), Pref("sound1")));
        // No click is heard because sound is still off when this tap lands; the tap turns it back
        // on, as the images line then shows.
        Assert.DoesNotContain("sound: click", Run("tap Sound"));
        Assert.Contains("Music=music on Sound=sound on", Line("images"));
        Run("tap Continue");
        Assert.StartsWith("buttons: Up", Buttons);
    }

    [Fact]
    public void Job14_ShopInStage()
    {
        Stage1("tap Shop", "tap Bomb1");
        // One bomb costs 40 gold: 100 − 40 = 60.
        Assert.Equal((4, 60), (Pref("_numberBoom"), Pref("_gold")));
        Assert.Contains("Bombs: 4", Run("show"));
        Assert.Equal("CoinInShop: 60", Line("CoinInShop"));
        // Five hints cost more than the 60 gold left, so a notice appears instead, nothing is
        // bought, and the notice is gone after 2 s.
        Run("tap Hint5");
        Assert.Equal("notice(Clone): Not enough gold", Line("notice"));
        Assert.Equal(1, Pref("_numberHint"));
        Run("wait 2");
        Assert.Null(Line("notice"));
        // The third gold pack reaches billing as index 2 and is declined, so gold stays at 60.
        Assert.Contains("billing: gold pack 2 declined", Run("tap GoldTab", "tap Gold3"));
        Assert.Equal(60, Pref("_gold"));
        Run("tap CloseShop");
        Assert.StartsWith("buttons: Up", Buttons);
    }

    [Fact]
    public void Job15_ShopOnMenu()
    {
        Run("tap Shop", "tap Tele5");
        Assert.Equal("notice(Clone): Not enough gold", Line("notice"));
        Run("tap Hint1");
        // One hint costs 60 gold: 100 − 60 = 40. Five teleports cost more than 100, hence the
        // notice.
        Assert.Equal((2, 40), (Pref("_numberHint"), Pref("_gold")));
        Assert.Equal("CoinOutShop: 40", Line("CoinOutShop"));
        Assert.Contains("declined", Run("tap GoldTab", "tap Gold1"));
        // Closing the shop on the menu shows an interstitial.
        Assert.Contains("ad: interstitial", Run("tap CloseShop"));
        Assert.StartsWith("buttons: Play", Buttons);
    }

    [Fact]
    public void Job16_SettingsOnMenu()
    {
        Run("tap Gear");
        // Gear adds Music and Sound beside the title buttons, and a second tap hides them.
        Assert.Equal("buttons: Play Shop Rate Share FreeGold Gear Music Sound", Buttons);
        Assert.Contains(" paused", Run("tap Music", "tap Sound"));
        Assert.Equal("images: Music=music off Sound=sound off", Line("images"));
        Run("tap Gear");
        Assert.Equal("buttons: Play Shop Rate Share FreeGold Gear", Buttons);
        Run("tap Play", "tap Settings");
        Assert.Equal("buttons: Music Sound CloseSetting RateUs", Buttons);
        Assert.Contains(" resumed", Run("tap Music", "tap Sound"));
        Assert.Equal((1, 1), (Pref("music1"), Pref("sound1")));
        Run("tap CloseSetting");
        Assert.Equal("buttons: Home Settings MenuShop", Buttons);
    }

    [Fact]
    public void Job17_Rate()
    {
        // With two of five stars, RateLink opens nothing and just closes the panel. Four stars
        // open the store page.
        Run("tap Rate", "tap RateStar 2");
        Assert.Equal("images: Music=music on Sound=sound on RateStar=star light RateStar=star light RateStar=star dark RateStar=star dark RateStar=star dark", Line("images"));
        Assert.DoesNotContain("open", Run("tap RateLink"));
        Assert.StartsWith("buttons: Play", Buttons);
        Assert.Contains("application: open https://", Run("tap Rate", "tap RateStar 4", "tap RateLink"));
        Run("tap Later", "tap Play", "tap Settings");
        Assert.Contains("application: open https://", Run("tap RateUs"));
    }

    [Fact]
    public void Job18_Share()
    {
        Assert.Matches("android: android.app.Activity starts chooser \".+\" for android.intent.action.SEND text/plain android.intent.extra.SUBJECT=Share android.intent.extra.TEXT=https://\\S+\n", Run("tap Share"));
    }

    [Fact]
    public void Job19_FreeGold()
    {
        // Free gold gives 50 and X3 gives 150: 100 + 50 = 150, then 150 + 150 = 300. Both go
        // through a rewarded video.
        Assert.Contains("ad: rewarded video watched", Run("tap FreeGold"));
        Assert.Equal("FreeGoldCoins: 50", Line("FreeGoldCoins"));
        Run("tap Get");
        Assert.Equal(150, Pref("_gold"));
        Run("tap FreeGold", "tap X3");
        Assert.Equal("FreeGoldX3Coins: 150", Line("FreeGoldX3Coins"));
        Run("tap GetX3");
        Assert.Equal(300, Pref("_gold"));
        Assert.StartsWith("buttons: Play", Buttons);
    }

    [Fact]
    public void Job20_Gift()
    {
        // The gift box appears after 180 s on the stage select and gives 50: 100 + 50 = 150. The
        // next one, 181 s later, is taken with X3 through a rewarded video: 150 + 150 = 300, and
        // the box is removed.
        Assert.Contains("sound: gift appear", Run("tap Play", "wait 180"));
        Assert.Contains("sound: spin", Run("tap giftbox"));
        Assert.Equal("GiftGold: 50", Line("GiftGold"));
        Assert.Contains("sound: collect", Run("tap GiftGet"));
        Assert.Equal((150, "CoinOutShop: 150"), (Pref("_gold"), Line("CoinOutShop")));
        Assert.DoesNotContain("giftbox", Buttons);
        Assert.Contains("sound: gift appear", Run("wait 181"));
        Assert.Contains("ad: rewarded video watched\nsound: collect", Run("tap giftbox", "tap GiftX3"));
        Assert.Equal(300, Pref("_gold"));
        Assert.Null(GameObject.Find("giftbox(Clone)"));
    }

    [Fact]
    public void Job21_BackKey()
    {
        (string[] open, string after)[] states =
        {
            (new[] { "tap Shop" }, "buttons: Play"), (new[] { "tap Rate" }, "buttons: Play"), (new[] { "tap FreeGold" }, "buttons: Play"),
            (new[] { "tap FreeGold", "tap X3" }, "buttons: Play"), (new[] { "tap Play" }, "buttons: Play"),
            (new[] { "tap Play", "tap Settings" }, "buttons: Home"), (new[] { "tap Stage 1" }, "buttons: Music Sound Continue"),
            (new string[0], "buttons: Up"), (new[] { "tap Shop" }, "buttons: Up"),
        };
        // Each state is opened and then closed with back, and the screen must start with the
        // listed buttons. Back in a stage opens the pause panel, and back on that panel returns to
        // the stage.
        foreach ((string[] open, string after) in states)
        {
            Run(open.Append("back").ToArray());
            Assert.StartsWith(after, Buttons);
        }
        // 300 = 100 + 50 + 150, the amounts of the two free-gold states closed with back.
        Assert.Equal(300, Pref("_gold"));
        Run("tap Home", "wait 180", "tap giftbox", "back");
        // A gift closed with back still credits its 50: 300 + 50 = 350.
        Assert.Equal(350, Pref("_gold"));
        Run("back");
        Assert.StartsWith("buttons: Play", Buttons);
        // On the title screen, back asks to quit and back again cancels. "back 2" ends with an
        // interstitial and the quit.
        Run("back");
        Assert.Equal("buttons: QuitYes QuitNo", Buttons);
        Run("back");
        Assert.StartsWith("buttons: Play", Buttons);
        Assert.Contains("ad: interstitial\napplication: quit", Run("back 2"));
    }

    [Fact]
    public void Job22_ProgressIsKept()
    {
        Stage1(new[] { "tap Shop", "tap Bomb1", "tap CloseShop", "tap Pause", "tap Music", "tap Sound", "tap Continue" }.Concat(Solution1).ToArray());
        // Starting again reads the stored values back: stars, best moves, the bought bomb, the
        // spent gold, and the music and sound turned off in the pause panel all remain.
        Player.Start();
        Assert.Equal((1, 3, 6, 4, 60, 0, 0), (Pref("_lockStage"), Pref("_starInStage0"), Pref("_bestMoveInStage0"), Pref("_numberBoom"), Pref("_gold"), Pref("music1"), Pref("sound1")));
        Assert.Contains("open stages: 1:3* 2:new", Run("tap Play", "show"));
        Assert.Equal("CoinOutShop: 60", Line("CoinOutShop"));
    }

    [Fact]
    public void Job23_AllMaps()
    {
        // The loaded stage's target moves must equal the solution length of mapdata999.
        DataJson data = new GameObject("data").AddComponent<DataJson>();
        data.LoadJson();
        data.LoadData();
        Assert.Equal(JsonUtility.FromJson<DataJson.MapData>(Resources.Load("mapdata/mapdata999").ToString()).solution.Length, GameData.Instance.stageOpen.maxTarget);
        Assert.NotEmpty(GameData.Instance.stageOpen.box);
    }

    [Fact]
    public void Job24_Analytics()
    {
        GameData.Instance.SetAnalytic("level_start");
        GameData.Instance.SetAnalytic("level_end", "moves", 12f);
        GameData.Instance.SetAnalytic("buy", "item", "bomb");
        // The float 12 prints as 12, with no decimals.
        Assert.EndsWith("analytics: level_start\nanalytics: level_end moves=12\nanalytics: buy item=bomb\n", Output);
    }

    [Fact]
    public void Job25_TestComponent()
    {
        GameObject pop = new GameObject("pop");
        new GameObject("upgradeTrans");
        Test test = new GameObject("test").AddComponent<Test>();
        test.upgradePopUp = pop;
        Input.mousePosition = new Vector3(30, 40, 0);
        // Nothing is drawn, so the mouse point is the world point, and drag puts the object at
        // (30, 40, 0).
        test.drag();
        Assert.Equal(new Vector3(30, 40, 0), test.transform.position);
        test.bt();
        Assert.NotNull(GameObject.Find("pop(Clone)"));
        pop.transform.localPosition = new Vector3(300, 0, 0);
        // The pop-up starts 300 units off. After about 3 s it is at x 0 with scale 1, and no error
        // has been printed.
        test.PopUp(pop.transform);
        Assert.DoesNotContain("error", Run("wait 0.1", "wait 3"));
        Assert.Equal(1, pop.transform.localScale.x, 3);
        Assert.Equal(0, pop.transform.localPosition.x, 3);
        // Start's delayed pop-up animates the component's own transform.
        Assert.Equal(0, test.transform.localPosition.x, 3);
    }
}
