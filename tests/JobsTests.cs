/*
 * Drives each feature of the game end to end from the fresh launch that GameTest sets up. Taps,
 * drags, typing and "show" queries are sent through Run on hierarchy paths, and Wait advances the
 * virtual clock between steps. An empty reply from Run marks a tap that went through; replies
 * starting with "refused" or "dragged" report other outcomes, and "show" gives the object's active
 * state and text. Each test then checks the managers' state, the SaveManager and PlayerPrefs
 * values, the call logs kept by the ad and analytics classes, and, through ServerGot, the requests
 * the game server received.
 */
using System.Linq;
using AppodealAds.Unity.Api;
using Firebase.Analytics;
using UnityEngine;
using Xunit;

/// <summary>One short test per job of the plan, through the example's scenes and the user's commands.</summary>
public class JobsTests : GameTest
{
    /// <summary>
    /// Path prefixes for the home panel's buttons and for the in-level button panel; child paths
    /// are appended to them.
    /// </summary>
    const string Buttons = "Canvas/HomePanel/BackgroundPanel/Buttons/";
    const string Panel = "Canvas/ButtonsPanel/";

    [Fact]
    public void StartAppliesRemoteConfigAndShowsTheHomeBoard()
    {
        // A fresh launch must open the water world with world order 1..5, level index 0 and a
        // one-cell board, with the player parented under the board's level holder.
        Assert.IsType<WaterWorldManager>(WorldManager.instance);
        Assert.Equal(new[] { 1, 2, 3, 4, 5 }, Config.worldsOrder);
        Assert.Equal(0, LevelManager.instance.levelID);
        Assert.Equal(1, BoardManager.instance.boardSize.x);
        Assert.Same(BoardManager.instance.levelHolder.transform, PlayerManager.instance.transform.parent);
        // Three seconds lets the home screen finish appearing before the PLAY label and the sound
        // button's On and Off children are read.
        Wait(3);
        Assert.Contains("active=True text=\"LEVEL 1\"", Run("show " + Play));
        Assert.Contains("active=True", Run("show " + Buttons + "SubButtons/SoundButton/On"));
        Assert.Contains("active=False", Run("show " + Buttons + "SubButtons/SoundButton/Off"));
        // Alpha 1 means the world change buttons are fully shown.
        Assert.Equal(1f, Find(Buttons + "WorldChangeButtons").GetComponent<CanvasGroup>().alpha);
    }

    [Fact]
    public void PlayAndSolveTheFirstLevel()
    {
        Wait(3);
        Assert.Equal("", Run("tap " + Play));
        // The home panel fades out with its buttons; building the level board leaves them alone.
        Wait(1.2f);
        Assert.Contains("active=True", Run("show Canvas/HomePanel/BackgroundPanel/Buttons"));
        // The rest of the 20 s gives the level board time to be built and framed, as PlayLevel
        // allows.
        Wait(19);
        Assert.Contains("LEVEL 1", Run("show Canvas/PathProgress/LevelText"));
        // Once a level is playing, the ad call log must show the bottom banner.
        Assert.Contains("[Ads] show BANNER_BOTTOM", Appodeal.Calls);
        // Solve drags every group to its hint spot, which must complete the level and log
        // level_passed.
        Solve();
        Assert.Contains("[Analytics] level_passed", FirebaseAnalytics.Logged);
        // A camera distance set while the camera moves to the next board still lets it arrive.
        for (int i = 0; i < 300 && !CameraManager.instance.isCameraSendToNewLevel; i++)
            Wait(0.1f);
        // The distance is changed only after the flag shows the move has begun; the loop polls it
        // in 0.1 s steps for up to 30 s. After 5 s more, the camera must have reached the next
        // level.
        CameraManager.instance.SetCameraDistance(CameraManager.CameraDistance.middle);
        Wait(5);
        // Finishing the first level of world 0 must save 2 for that world and show LEVEL 2.
        Assert.Equal(2, SaveManager.GetLevel(0));
        Assert.Contains("LEVEL 2", Run("show Canvas/PathProgress/LevelText"));
        // The server must also get the level report whose form has levelID "33"; ServerGot allows
        // up to 5 s of real time.
        ServerGot("user/level/second", form => form["levelID"] == "33");
        Assert.Contains("[Ads] show INTERSTITIAL", Appodeal.Calls);
    }

    [Fact]
    public void DragPlacesAGroupAndDraggingItOffFreesTheCells()
    {
        PlayLevel();
        BlockGroup group = BlockGroupsManager.instance.waitingBlockGroups[0].GetComponent<BlockGroup>();
        // The drag must place group 0 at board cell (0, 0). Board cell [1, 1] must then read
        // filled (1) and its LineDrawer connected.
        Assert.StartsWith("dragged", DragGroup(0, 0, 0));
        Assert.True(group.onBoard);
        Assert.Equal(1, BoardManager.instance.boardFillMatrix[1, 1]);
        Assert.True(BoardManager.instance.boardBlockMatrix[1, 1].GetComponent<LineDrawer>().isConnected);

        // Dragged off the board, the group frees its cells and goes back to its wait point.
        Assert.StartsWith("dragged", DragTo(group.blockObjectMatrix[1, 1], group.firstPoint.position + new Vector3(-3, 0, -3)));
        Wait(1);
        Assert.False(group.onBoard);
        Assert.Equal(0, BoardManager.instance.boardFillMatrix[1, 1]);
        // After 1 s the group must be back within 0.01 units of its wait point.
        Assert.True(Vector3.Distance(group.firstPoint.position, group.transform.position) < 0.01f);
    }

    [Fact]
    public void SolvingTheUnlockLevelOffersTheNewWorld()
    {
        // Level 20 of world 0 is the level the next world's locked popup names (see the
        // locked-world test), so solving it must unlock that world.
        SaveManager.SetLevel(0, 20);
        PlayLevel();
        Solve();
        Wait(1);
        Assert.Contains("UNLOCKED NEW WORLD", Run("show PopupManager/MessagePopup(Clone)/Holder/Message"));
        // Confirming the popup must switch to the forest world, index 1 in the world order, with a
        // 7×7 board.
        Assert.Equal("", Run("tap PopupManager/MessagePopup(Clone)/Holder/OK"));
        Wait(1);
        Assert.IsType<ForestWorldManager>(WorldManager.instance);
        Assert.Equal(1, Config.WorldOrderIndex);
        Assert.Equal(new Vector2Int(7, 7), BoardManager.instance.boardSize);
        PlayLevel();
        // The new world starts from its first level.
        Assert.Contains("LEVEL 1", Run("show Canvas/PathProgress/LevelText"));
    }

    [Fact]
    public void HintShowsTheNextGroupAfterARewardedVideo()
    {
        PlayLevel();
        // Tapping Hint must play a rewarded video first. Exactly one hint object must then be
        // shown, and the server must get a hint-used request.
        Assert.Equal("", Run("tap " + Panel + "Group2/Hint"));
        Assert.Contains("[Ads] show REWARDED_VIDEO", Appodeal.Calls);
        Assert.Single(HintManager.instance.hintObjectList);
        Assert.True(HintManager.instance.hintObjectList[0].activeSelf);
        ServerGot("user/hint/used");
    }

    [Fact]
    public void HintReminderPulsesAfterTheRemindTime()
    {
        PlayLevel();
        Transform hint = Find(Panel + "Group2/Hint").transform;
        // One second past Config.hintRemintTime, the hint button must be scaled away from 1, which
        // shows the pulse has started.
        Wait(Config.hintRemintTime + 1);
        Assert.NotEqual(1f, hint.localScale.x);
    }

    [Fact]
    public void RestartRebuildsTheSameLevel()
    {
        PlayLevel();
        // One group is placed first, so the rebuilt board can be checked for being empty again.
        DragGroup(0, 0, 0);
        GameObject oldBoard = BoardManager.instance.levelHolder;
        Assert.Equal("", Run("tap " + Panel + "Group1/Restart"));
        Wait(5);
        Assert.NotSame(oldBoard, BoardManager.instance.levelHolder);
        // At most one BoardBlock may remain under the old holder after 5 s.
        Assert.True(oldBoard.GetComponentsInChildren<BoardBlock>().Length <= 1);
        // Restart keeps the same level, and the new board must be empty with group 0 off the
        // board.
        Assert.Equal(1, LevelManager.instance.levelID);
        Assert.Equal(0, BoardManager.instance.boardFillMatrix[1, 1]);
        Assert.False(BlockGroupsManager.instance.waitingBlockGroups[0].GetComponent<BlockGroup>().onBoard);
    }

    [Fact]
    public void PauseContinueAndGoHome()
    {
        PlayLevel();
        // Home during play must open the home panel with Continue shown.
        Assert.Equal("", Run("tap " + Panel + "Group1/Home"));
        Wait(1);
        Assert.Contains("active=True", Run("show " + Buttons + "GameSceneButtons/Continue"));
        Assert.Equal("", Run("tap " + Buttons + "GameSceneButtons/Continue"));
        Wait(1);
        // Continue must hide the home background again.
        Assert.Contains("active=False", Run("show Canvas/HomePanel/BackgroundPanel"));
        Run("tap " + Panel + "Group1/Home");
        Wait(1);
        // Home from that menu must leave the level for the home board: level index 0 and a
        // one-cell board.
        Assert.Equal("", Run("tap " + Buttons + "GameSceneButtons/Home"));
        Wait(1);
        Assert.Equal(0, LevelManager.instance.levelID);
        Assert.Equal(1, BoardManager.instance.boardSize.x);
    }

    [Fact]
    public void ChangingToALockedWorldShowsItsLockedPopup()
    {
        Wait(3);
        // Next must switch to the forest world, which a fresh save has locked, so the PLAY tap is
        // refused.
        Assert.Equal("", Run("tap " + Buttons + "WorldChangeButtons/Next"));
        Wait(3);
        Assert.IsType<ForestWorldManager>(WorldManager.instance);
        Assert.StartsWith("refused", Run("tap " + Play));
        Assert.Equal("", Run("tap " + Buttons + "LockSceneButtons/Locked"));
        // The label holds rich-text markup, so only the closing tag and the words after it are
        // matched.
        Assert.Contains("LEVEL 20</color> TO UNLOCK", Run("show Canvas/HomePanel/LockedPopup/Text"));
        Run("tap " + Buttons + "WorldChangeButtons/Previous");
        Wait(1);
        Assert.IsType<WaterWorldManager>(WorldManager.instance);
    }

    [Fact]
    public void SoundTurnedOffStaysOffInTheNextScene()
    {
        Wait(3);
        // The tap must save sound as off at once. Next and Previous then load the world scene
        // again, which must read that saved value and show Off.
        Run("tap " + Buttons + "SubButtons/SoundButton");
        Assert.False(SaveManager.GetSoundStatus());
        Run("tap " + Buttons + "WorldChangeButtons/Next");
        Wait(1);
        Run("tap " + Buttons + "WorldChangeButtons/Previous");
        Wait(3);
        Assert.Contains("active=True", Run("show " + Buttons + "SubButtons/SoundButton/Off"));
        SoundManager.instance.PlaySound("blockDrag");
        // With sound off, PlaySound must leave every AudioSource on the sound manager silent.
        Assert.DoesNotContain(SoundManager.instance.GetComponents<AudioSource>(), s => s.isPlaying);
    }

    [Fact]
    public void NoAdsIsBoughtOnlyWhenTheStorePays()
    {
        Wait(3);
        // The first purchase is not paid, so no-ads must stay off. AnswerPaidForTests(true) makes
        // the next purchase succeed.
        Run("tap " + Buttons + "SubButtons/NoAds");
        Assert.False(AdSystem.instance.isNoAds());
        Store.StoreService.AnswerPaidForTests(true);
        Run("tap " + Buttons + "SubButtons/NoAds");
        Wait(1);
        Assert.True(AdSystem.instance.isNoAds());
        // The paid purchase must be kept in PlayerPrefs as Game.noAds = 1 and reported to the
        // server with productID no_ads.
        Assert.Equal(1, PlayerPrefs.GetInt("Game.noAds"));
        ServerGot("user/inapp/purchase", form => form["productID"] == "no_ads");
    }

    [Fact]
    public void ServerGetsTheUserHitAndItsAnswerIsKept()
    {
        // A new install's first hit must carry an empty userID.
        ServerGot("user/hit", form => form["userID"] == "");
        var clock = System.Diagnostics.Stopwatch.StartNew();
        // The answer comes over real HTTP, so the loop is bounded by 5 s of real time, and each
        // round also advances 0.1 s of virtual time. Both userID and hash must then be stored.
        while (PlayerPrefs.GetString("Game.hash") == "" && clock.ElapsedMilliseconds < 5000)
            Wait(0.1f);
        Assert.False(string.IsNullOrEmpty(PlayerPrefs.GetString("Game.userID")));
        Assert.False(string.IsNullOrEmpty(PlayerPrefs.GetString("Game.hash")));
    }

    const string Customizer = "Canvas/PlayerCustomizer/CustomizerPanel/";

    [Fact]
    public void CustomizerWearsBuysAndTurnsTheCharacter()
    {
        Wait(3);
        Assert.Equal("", Run("tap " + Buttons + "SubButtons/Customizer"));
        Wait(1);
        // The first opening of the customizer must show the tutorial hand.
        Assert.Contains("active=True", Run("show " + Customizer + "TutorialHand"));
        Assert.Equal("", Run("tap " + Customizer + "Panel0/Scroll/Content/Item0_1"));
        GameObject[] hats = PlayerManager.instance.customizer.clothesTypes[0].clothes;
        // Tapping Item0_1 must wear hat 1 and leave hat 2 hidden.
        Assert.True(hats[1].activeSelf);
        Assert.False(hats[2].activeSelf);

        // A gold item: refused without the gold, bought and kept with it.
        string buyGold = "tap " + Customizer + "Panel0/Scroll/Content/Item0_2/Buy";
        Run(buyGold);
        // With no gold the buy is refused, so the saved price stays 3. After 5 gold are added the
        // buy must leave 5 − 3 = 2 gold, a price of 0 for the bought item, and item 2 worn in slot
        // 0.
        Assert.Equal(3, SaveManager.GetCustomizerItemPrice(0, 2));
        GoldManager.instance.IncreaseGoldCount(5);
        Run(buyGold);
        Assert.Equal(2, SaveManager.GetGoldCount());
        Assert.Equal(0, SaveManager.GetCustomizerItemPrice(0, 2));
        Assert.Equal(2, SaveManager.GetPlayerClothes(0));

        // A rewarded item unlocks after the video; a level item once the saved level reaches its price.
        Run("tap " + Customizer + "Tab1");
        Run("tap " + Customizer + "Panel1/Scroll/Content/Item1_2/Buy");
        // Buying Item1_2 must play a rewarded video, and after it the item's saved price must be
        // 0.
        Assert.Contains("[Ads] show REWARDED_VIDEO", Appodeal.Calls);
        Assert.Equal(0, SaveManager.GetCustomizerItemPrice(1, 2));
        Run("tap " + Customizer + "Tab2");
        string buyLevel = "tap " + Customizer + "Panel2/Scroll/Content/Item2_2/Buy";
        Run(buyLevel);
        // Item2_2 has a price of 2 as a level. The buy is refused while world 0's saved level is
        // below it and goes through after SetLevel(0, 2).
        Assert.Equal(2, SaveManager.GetCustomizerItemPrice(2, 2));
        SaveManager.SetLevel(0, 2);
        Run(buyLevel);
        Assert.Equal(0, SaveManager.GetCustomizerItemPrice(2, 2));

        // A rewarded item never bought is still for sale when the world scene is loaded again.
        Run("tap " + Customizer + "Close");
        Run("tap " + Buttons + "WorldChangeButtons/Next");
        Wait(1);
        Run("tap " + Buttons + "WorldChangeButtons/Previous");
        Wait(3);
        Run("tap " + Buttons + "SubButtons/Customizer");
        Wait(1);
        Run("tap " + Customizer + "Tab1");
        // After the world scene loads again, Item4_2 on that tab must still show its Buy button.
        Assert.Contains("active=True", Run("show " + Customizer + "Panel1/Scroll/Content/Item4_2/Buy"));

        float turn = PlayerManager.instance.transform.localRotation.eulerAngles.y;
        Run("drag " + Customizer + "TurnArea 90 0");
        // The drag "90 0" on the turn area must turn the player by −90° about y. Mathf.Repeat
        // wraps the expected angle into 0..360, so a start of 30 expects 300, and precision 1
        // allows for float error.
        Assert.Equal(Mathf.Repeat(turn - 90, 360), PlayerManager.instance.transform.localRotation.eulerAngles.y, 1);
        Run("tap " + Customizer + "Close");
        // Close must hide the customizer panel and bring back its open button.
        Assert.Contains("active=False", Run("show " + Customizer.TrimEnd('/')));
        Assert.Contains("active=True", Run("show Canvas/PlayerCustomizer/OpenButton"));
    }

    [Fact]
    public void TesterToolsGoToALevelAndSwitchEffects()
    {
        Wait(3);
        // Ten taps on the logo turn on tester mode. After 3 s the world must be at order index 5
        // with WorldID 6.
        for (int i = 0; i < 10; i++)
            Run("tap Canvas/HomePanel/Logo/TestActivation");
        Wait(3);
        Assert.Equal(5, Config.WorldOrderIndex);
        Assert.Equal(6, Config.WorldID);
        PlayLevel();
        Assert.Contains("LEVEL 1", Run("show Canvas/PathProgress/LevelText"));
        Run("tap " + Panel + "Group1/Home");
        Wait(1);
        // Ten taps on the background panel must reveal the test buttons, among them the toggle for
        // the test panel.
        for (int i = 0; i < 10; i++)
            Run("tap Canvas/HomePanel/BackgroundPanel/TestPanelActivation");
        Assert.Equal("", Run("tap " + Panel + "TestButtons/TestOnOff"));
        Assert.Contains("active=True", Run("show Canvas/TestPanel"));
        Run("tap Canvas/TestPanel/FpsCounterOnOff");
        Wait(0.1f);
        // With the FPS counter on, a GUI label ending in "fps)" must be drawn within 0.1 s.
        Assert.Contains(GUI.FrameLabels, l => l.text.EndsWith("fps)"));
        // Each toggle is tapped once from its launch state. The checks below fix the results:
        // post-processing on, bloom off, vSyncCount 0 and a 30 fps target.
        foreach (string toggle in new[] { "PostProccesingOnOff", "BloomOnOff", "VsycOnOff", "ShadowOnOff", "RainOnOff", "FPS30" })
            Run("tap Canvas/TestPanel/" + toggle);
        var effects = Camera.main.GetComponent<UnityEngine.PostProcessing.PostProcessingBehaviour>();
        Assert.True(effects.enabled);
        Assert.False(effects.profile.bloom.enabled);
        Assert.Equal(0, QualitySettings.vSyncCount);
        Assert.Equal(30, Application.targetFrameRate);
        // SpeedUp must set the time scale to 2.
        Run("tap " + Panel + "TestButtons/SpeedUp");
        Assert.Equal(2, Time.timeScale);

        // "type" puts 17 into the LevelID field. GotoLevel must close the test panel, and 12 s
        // later the current level index must be 3.
        Run("type Canvas/TestPanel/LevelID 17");
        Assert.Equal("", Run("tap Canvas/TestPanel/GotoLevel"));
        Assert.Contains("active=False", Run("show Canvas/TestPanel"));
        Wait(12);
        Assert.Equal(3, LevelManager.instance.levelID);
    }

    [Fact]
    public void BannerFollowsTheButtonsPanelAndAdCallbacksRun()
    {
        PlayLevel();
        Assert.Contains("[Ads] show BANNER_BOTTOM", Appodeal.Calls);
        Run("tap " + Panel + "Group1/Home");
        // Leaving the level must hide the banner, and that must be the latest ad call.
        Assert.Equal("[Ads] hide BANNER", Appodeal.Calls.Last());
        bool rewarded = false, interstitialDone = false;
        // Both ads are started directly. Within one second of virtual time both completion
        // callbacks must have run, and the server must get an ad action of "completed".
        AdSystem.instance.ShowRewardedVideo(() => rewarded = true, null);
        AdSystem.instance.showInterstitial(() => interstitialDone = true);
        Wait(1);
        Assert.True(rewarded);
        Assert.True(interstitialDone);
        ServerGot("user/ad/action", form => form["action"] == "completed");
    }
}
