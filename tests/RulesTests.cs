/*
 * Checks the game's rules in two kinds of test: the first few call the path finder and the level
 * reader directly on grids and cells parsed from short strings, and the rest start the host
 * themselves and drive the game. Those game tests act through Run commands, drags and direct calls
 * on SaveManager, Config, GoldManager and AdSystem, then read the results back from the same
 * objects, from PlayerPrefs or from the Appodeal call log.
 */
using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using AppodealAds.Unity.Api;
using Firebase.RemoteConfig;
using UnityEngine;
using Xunit;

/// <summary>The rules the jobs rest on: paths, level data, drops, config, saves, ads and the tester and shop checks.</summary>
public class RulesTests : GameTest
{
    /// <summary>
    /// The trailing slash lets a child name such as "LevelID" be appended directly to form a full
    /// path.
    /// </summary>
    const string TestPanel = "Canvas/TestPanel/";
    /// <summary>
    /// Prefix of the customizer item list; "Item0_2" is appended to reach one item.
    /// </summary>
    const string Items = "Canvas/PlayerCustomizer/CustomizerPanel/Panel0/Scroll/Content/";

    /// <summary>
    /// Because the base gets start: false, each test that needs the running game calls Host.Start()
    /// itself, and the path and JSON tests never do.
    /// </summary>
    public RulesTests() : base(start: false)
    {
    }

    /// <summary>Rows separated by '|' are x, the characters in a row are y.</summary>
    static int[,] Grid(string rows)
    {
        // Every row must be as long as the first, since the width comes from lines[0]. Subtracting
        // '0' turns each digit into its number, so "110|011" gives row 0 = {1,1,0} and row 1 =
        // {0,1,1}.
        string[] lines = rows.Split('|');
        int[,] grid = new int[lines.Length, lines[0].Length];
        for (int x = 0; x < lines.Length; x++)
            for (int y = 0; y < lines[0].Length; y++)
                grid[x, y] = lines[x][y] - '0';
        return grid;
    }

    static Vector2Int Cell(string text)
    {
        // "2x1" splits into "2" and "1" and gives (2,1); text without an 'x' or with non-digits
        // throws.
        string[] parts = text.Split('x');
        return new Vector2Int(int.Parse(parts[0]), int.Parse(parts[1]));
    }

    static int Count(string line)
    {
        // Counts only exact matches, so it tells how many times one ad format was shown.
        return Appodeal.Calls.Count(c => c == line);
    }

    /// <summary>
    /// The first two cases prove the order is chosen rather than taken as listed. In "11111",
    /// visiting 0x1 then 0x3 costs 4 steps, but the listed order would cost 3+2+3=8. On the 3x3
    /// board, 0x1 then 2x0 costs 1+3+2=6, against 2+3+3=8 the other way. A 0 at 0x2 or 0x3 cuts the
    /// only row, so an empty path is expected.
    /// </summary>
    [Theory]
    [InlineData("11111", "0x0", "0x4", "0x3|0x1", 4)]
    [InlineData("111|111|111", "0x0", "2x2", "2x0|0x1", 6)]
    [InlineData("11011", "0x0", "0x4", "0x2", 0)]
    [InlineData("11101", "0x0", "0x4", "0x2", 0)]
    [InlineData("11111", "0x0", "0x4", "", 4)]
    public void ShortestPathTakesTheBestOrderThroughTheNecessaryPoints(string rows, string start, string end, string necessaries, int length)
    {
        // RemoveEmptyEntries makes the "" case yield no necessary points instead of a failing
        // parse.
        List<Vector2Int> points = necessaries.Split('|', System.StringSplitOptions.RemoveEmptyEntries).Select(Cell).ToList();
        List<Vector2Int> path = PathCalculater.ShortestPath(Cell(start), Cell(end), Grid(rows), points);

        // The expected lengths leave out the start cell, so "11111" from 0x0 to 0x4 yields four
        // cells.
        Assert.Equal(length, path.Count);
        if (length == 0)
            return;
        Assert.Equal(Cell(end), path.Last());
        Assert.All(points, p => Assert.Contains(p, path));
        Vector2Int previous = Cell(start);
        foreach (Vector2Int cell in path)
        {
            // A Manhattan distance of exactly 1 for every step, the first one measured from the
            // start, means orthogonal moves only, with no jumps or repeated cells.
            Assert.Equal(1, System.Math.Abs(cell.x - previous.x) + System.Math.Abs(cell.y - previous.y));
            previous = cell;
        }
    }

    [Fact]
    public void AnEndBehindAnEmptyCellIsUnreachableUntilTheCellIsFilled()
    {
        // A single row whose only 0 is at 0x2, between the two ends.
        int[,] board = Grid("11011");
        Assert.Empty(PathCalculater.AvailablePath(new Vector2Int(0, 0), new Vector2Int(0, 4), board));
        // Once the gap is filled the route runs straight through; the expected list again omits
        // the start and ends with the end cell.
        board[0, 2] = 1;
        Assert.Equal(new[] { new Vector2Int(0, 1), new Vector2Int(0, 2), new Vector2Int(0, 3), new Vector2Int(0, 4) },
            PathCalculater.AvailablePath(new Vector2Int(0, 0), new Vector2Int(0, 4), board));
    }

    /// <summary>
    /// Both a JSON null and an empty string must count as an empty block.
    /// </summary>
    [Theory]
    [InlineData("null")]
    [InlineData("\"\"")]
    public void RemoteLevelJsonGivesTheBoardBlocksAndPaths(string b1)
    {
        // With w=3 and h=2, the expected boardTypes has 3 by 2 entries: 2 at the s cell 0x0, 5 at
        // e 2x1, 0 at o 1x0, 4 at n 1x1 and 1 everywhere else.
        string json = "{\"w1\":[{\"i\":9,\"w\":3,\"h\":2,\"s\":\"0x0\",\"e\":\"2x1\",\"o\":\"1x0\",\"n\":\"1x1\",\"b0\":\"110|011\",\"b1\":" + b1
            + ",\"b2\":\"1\",\"b3\":null,\"b4\":null,\"path\":\"0x1,2x0\"}],\"w2\":null}";
        RemoteLevelCollection collection = JsonUtility.FromJson<RemoteLevelCollection>(json);
        Assert.Null(collection.w2);
        Level level = collection.w1.Single().ConvertLevel();

        Assert.Equal(9, level.remoteID);
        Assert.Equal(new[,] { { 2, 1 }, { 0, 4 }, { 1, 5 } }, level.boardTypes);
        // b2 is dropped: reading stops at the first empty block.
        Assert.Equal(new[,] { { 1, 1, 0 }, { 0, 1, 1 } }, level.blockGroups.Single().Value);
        // The path field is a comma-separated list of cells in the same "AxB" form.
        Assert.Equal(new[] { new Vector2Int(0, 1), new Vector2Int(2, 0) }, level.paths);
    }

    [Theory]
    [InlineData(0, 0, true)]
    [InlineData(0, 3, true)]
    [InlineData(1, 1, false)]
    [InlineData(3, 0, false)]
    [InlineData(0, 5, false)]
    [InlineData(4, 0, false)]
    [InlineData(3, 4, false)]
    public void DropNeedsFreeFloorInsideTheBoardUnderEverySolidCell(int x, int y, bool possible)
    {
        // Level 3: 5x7, start 3x0, end 0x6, obstacles 1x2 1x3 3x2 3x3; group 1 is "11|01".
        Host.Start();
        // Sets world 0 to level 3, the layout described above.
        SaveManager.SetLevel(0, 3);
        PlayLevel();
        // A first group is placed so that board cell 4x5 is filled, which the case at 3x4 relies
        // on.
        Assert.StartsWith("dragged", DragGroup(0, 3, 3));
        // Gives the drop time to finish before the fill matrix is read.
        Wait(0.5f);
        Assert.Equal(1, BoardManager.instance.boardFillMatrix[4, 5]);

        BlockGroup group = BlockGroupsManager.instance.waitingBlockGroups[1].GetComponent<BlockGroup>();
        // With "11|01" at x,y the solid cells are x,y, x,y+1 and x+1,y+1. Case 0x0 covers 0x0, 0x1
        // and 1x1, all free, and 0x3 covers 0x3, 0x4 and 1x4, also free. Case 1x1 hits obstacle
        // 1x2, 3x0 covers the listed start 3x0, 0x5 covers the listed end 0x6, 4x0 reaches row 5
        // outside the board, and 3x4 meets the filled 4x5.
        Assert.Equal(possible, BoardManager.instance.CheckDropIsPossible(group, x, y));
        // A refused drop leaves availablePositionOnBoard at (-1,-1).
        Assert.Equal(possible ? new Vector2Int(x, y) : new Vector2Int(-1, -1), group.availablePositionOnBoard);
    }

    [Theory]
    [InlineData(0, 4, 1, 1)]
    [InlineData(4, 3, 0, 5)]
    [InlineData(2, 1, 3, 3)]
    [InlineData(5, 4, 0, 6)]
    public void WorldOrderWrapsAroundAndIndexFiveIsTheTestWorld(int index, int previous, int next, int worldID)
    {
        // With five worlds, index 0 wraps back to 4 and index 4 wraps forward to 0. Index 5 lies
        // past the array, yet it gives world 6 with neighbours 4 and 0.
        Config.worldsOrder = new[] { 1, 2, 3, 4, 5 };
        Config.WorldOrderIndex = index;
        Assert.Equal(previous, Config.previousOrderIndex);
        Assert.Equal(next, Config.nextOrderIndex);
        Assert.Equal(worldID, Config.WorldID);
    }

    [Fact]
    public void RemoteValuesAreAppliedUnderACommaCultureAndUnlocksAreSaved()
    {
        // Each "key=value" pair is split on ';' and '=' into the defaults dictionary, with every
        // value kept as a string.
        FirebaseRemoteConfig.SetDefaults(("remoteLeveltext=x;playerMovementSpeed=0.5;playerRotateSpeed=0.25;handleDistance=10;"
            + "maxTutorialLevelID=3;InterAdDelay=30;minCameraSize=7;environmentRate=0.2;homeSceneEnvironmentRate=0.05;"
            + "hintButtonPosition=r;gotoWorldButton=0;unableBlockColorOn=2;nextWorldPopup=1;hintRemintTime=40;"
            + "unlockWorldValue=0/5/9;unlockWorldType=l/g/l;worldsOrder=3/1/2")
            .Split(';').ToDictionary(p => p.Split('=')[0], p => (object)p.Split('=')[1]));
        CultureInfo culture = CultureInfo.CurrentCulture;
        // Under de-DE the decimal separator is a comma, so reading "0.5" with the current culture
        // would not give 0.5; the asserts below expect culture-independent parsing.
        CultureInfo.CurrentCulture = new CultureInfo("de-DE");
        try
        {
            Assert.Equal(",", CultureInfo.CurrentCulture.NumberFormat.NumberDecimalSeparator);
            Config.SetRemoteConfigValues();
        }
        finally
        {
            // The culture is restored in finally so later tests do not run under de-DE.
            CultureInfo.CurrentCulture = culture;
        }

        Assert.Equal(0.5f, Config.playerMovementSpeed);
        Assert.Equal(0.05f, Config.homeSceneEnvironmentRate);
        // The remote value 10 is used as a divisor of the screen height, not stored as is.
        Assert.Equal(Screen.height / 10f, Config.handleDistance);
        Assert.Equal(30, Config.InterAdDelay);
        Assert.Equal("r", Config.hintButtonPosition);
        Assert.False(Config.GotoWorldButton);
        // "2" reads as false, just as "0" does for gotoWorldButton.
        Assert.False(Config.UnableBlockColorOn);
        Assert.True(Config.NextWorldPopup);
        // List values are separated by '/'.
        Assert.Equal(new[] { 3, 1, 2 }, Config.worldsOrder);
        Config.WorldOrderIndex = 2;
        // With three worlds, index 2 wraps forward to 0.
        Assert.Equal(0, Config.nextOrderIndex);
        Config.WorldOrderIndex = 1;
        // Index 1 selects the second entry of "0/5/9" and of "l/g/l".
        Assert.Equal(5, SaveManager.GetUnlockWorldValue());
        Assert.Equal("g", SaveManager.GetUnlockWorldType());
    }

    [Fact]
    public void SavedProgressStartsAtItsDefaultsAndOutlivesASceneLoad()
    {
        // These defaults hold before anything is saved.
        Assert.Equal(0, SaveManager.GetGoldCount());
        Assert.Equal(-1, SaveManager.GetCustomizerItemPrice(0, 2));
        Assert.Equal(-1, SaveManager.GetPlayerClothes(0));
        Assert.Equal(1, SaveManager.GetLevel(0));
        Assert.True(SaveManager.GetSoundStatus());
        Assert.Equal(0, SaveManager.GetLastWorldIndex());

        Host.Start();
        SaveManager.SetGoldCount(5);
        SaveManager.SetLevel(0, 3);
        SaveManager.SetSoundStatus(false);
        // Reloading the scene checks that the values just set are read back from storage, not kept
        // in memory.
        UnityEngine.SceneManagement.SceneManager.LoadScene(Config.WorldID);
        Wait(4);
        Assert.Contains("text=\"5\"", Run("show Canvas/Gold/GoldText"));
        Assert.Contains("active=True text=\"LEVEL 3\"", Run("show " + Play));
        Assert.Contains("active=True", Run("show Canvas/HomePanel/BackgroundPanel/Buttons/SubButtons/SoundButton/Off"));
    }

    [Fact]
    public void ASecondInterstitialWithinTheDelayIsSkippedButItsCallerGoesOn()
    {
        Host.Start();
        int done = 0;
        // The second call comes within InterAdDelay, so it shows nothing, but its callback still
        // runs, as the count of 2 shows.
        AdSystem.instance.showInterstitial(() => done++);
        AdSystem.instance.showInterstitial(() => done++);
        Assert.Equal(2, done);
        Assert.Equal(1, Count("[Ads] show INTERSTITIAL"));

        // A zero delay lets the next interstitial through.
        Config.InterAdDelay = 0;
        AdSystem.instance.showInterstitial(() => done++);
        Assert.Equal(3, done);
        Assert.Equal(2, Count("[Ads] show INTERSTITIAL"));

        // An interstitial already loaded is shown at once when asked for with requestAndShow.
        AdSystem.instance.requestAndShowInterstitial();
        Assert.Equal(3, Count("[Ads] show INTERSTITIAL"));
        // The flag stays false because the ad was shown at once rather than deferred.
        Assert.False(AdSystem.instance.showWhenInterstitialLoaded);
    }

    [Theory]
    [InlineData(false)]
    [InlineData(true)]
    public void BoughtNoAdsShowsNoAdsButStillRewards(bool paid)
    {
        Host.Start();
        Wait(3);
        // Sets the answer the store gives when the NoAds purchase is asked for.
        Store.StoreService.AnswerPaidForTests(paid);
        Assert.Equal("", Run("tap Canvas/HomePanel/BackgroundPanel/Buttons/SubButtons/NoAds"));
        // The noAds flag is saved only when the purchase is paid.
        Assert.Equal(paid ? 1 : 0, PlayerPrefs.GetInt("Game.noAds"));

        int rewards = 0, closes = 0;
        AdSystem.instance.startBanner();
        AdSystem.instance.showInterstitial(() => rewards++);
        AdSystem.instance.ShowRewardedVideo(() => rewards++, () => closes++);
        // One reward comes from the interstitial callback and one from the rewarded video, whether
        // or not ads were shown; the close callback never runs.
        Assert.Equal(2, rewards);
        Assert.Equal(0, closes);
        Assert.Equal(paid ? 0 : 1, Count("[Ads] show BANNER_BOTTOM"));
        Assert.Equal(paid ? 0 : 1, Count("[Ads] show REWARDED_VIDEO"));
        Assert.Equal(paid ? 0 : 1, Count("[Ads] show INTERSTITIAL"));
    }

    [Theory]
    [InlineData("", 1, false)]
    [InlineData("999", 1, false)]
    [InlineData("35", 1, false)]
    [InlineData("36", 2, true)]
    public void TesterGotoLevelTakesOnlyAKnownRemoteIdAfterTheHomeBoard(string remoteID, int level, bool accepted)
    {
        Host.Start();
        Wait(3);
        // Ten taps on the activation button open the tester controls.
        for (int i = 0; i < 10; i++)
            Assert.Equal("", Run("tap Canvas/HomePanel/BackgroundPanel/TestPanelActivation"));
        Assert.Equal("", Run("tap Canvas/ButtonsPanel/TestButtons/TestOnOff"));
        Assert.Equal("", Run("type " + TestPanel + "LevelID " + remoteID));
        Assert.Equal("", Run("tap " + TestPanel + "GotoLevel"));
        Wait(3);

        // Only id 36 moves world 0 to level 2; 35 is refused, just like an empty or unknown id.
        Assert.Equal(level, SaveManager.GetLevel(0));
        // A refused id leaves levelID at 0, and the panel stays open.
        Assert.Equal(accepted ? level : 0, LevelManager.instance.levelID);
        Assert.Equal(!accepted, Find("Canvas/TestPanel").activeSelf);
    }

    [Theory]
    [InlineData(2, false)]
    [InlineData(3, true)]
    public void AGoldItemIsBoughtOnlyWithEnoughGold(int gold, bool bought)
    {
        Host.Start();
        Wait(3);
        GoldManager.instance.IncreaseGoldCount(gold);
        Assert.Equal("", Run("tap Canvas/HomePanel/BackgroundPanel/Buttons/SubButtons/Customizer"));
        Assert.Equal("", Run("tap " + Items + "Item0_2/Buy"));

        CustomizerItem item = Find(Items + "Item0_2").GetComponent<CustomizerItem>();
        Assert.Equal(bought ? 0 : gold, SaveManager.GetGoldCount());
        Assert.Equal(bought ? 0 : gold, GoldManager.instance.GoldCount);
        // The item costs 3, so 2 gold is refused and 3 gold is spent down to 0. After a purchase
        // the saved price drops to 0 and item 2 becomes the worn clothes in place of 1.
        Assert.Equal(bought ? 0 : 3, SaveManager.GetCustomizerItemPrice(0, 2));
        Assert.Equal(bought ? 2 : 1, SaveManager.GetPlayerClothes(0));
        Assert.Equal(bought ? CustomizerItem.Statu.Unlocked : CustomizerItem.Statu.Locked, item.statu);
        Assert.Equal(!bought, item.BuyButton.activeSelf);
    }
}
