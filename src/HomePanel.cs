/*
 * Drives the home-screen UI of a world. On start it picks which button set to show from the
 * current world index and saved progress, syncs the sound icons, and fades in the world-change
 * buttons. The play, continue and level-skip handlers share two guards, isBusy and
 * isLoadLevelStarted, so one load or panel transition runs at a time; isBusy is cleared by the
 * fade in CloseHomePanel when it finishes. Loading a level is a coroutine chain that waits on
 * LevelManager and PlayerManager before building the board and framing the camera. Most other
 * public methods forward button clicks to Settings, the purchaser or scene loading.
 */
using System;
using System.Collections;
using UnityEngine;
using UnityEngine.UI;
using DG.Tweening;
using UnityEngine.EventSystems;

public class HomePanel : MonoBehaviour
{
    /// <summary>
    /// Singleton reference set in Awake; a later copy destroys its own GameObject.
    /// </summary>
    public static HomePanel instance;

    public GameObject BackgroundPanel;

    public GameObject backgroundImage;

    public LogoPopup logoPopup;

    public Text PlayButtonText;

    public GameObject buttons;
    public GameObject subButtons;

    public GameObject worldChangeButtons;
    /// <summary>
    /// Static, so it outlives scene reloads; the slow first fade of the world-change buttons
    /// happens once per run.
    /// </summary>
    public static bool worldChangeButtonsShowed;
    /// <summary>
    /// Static like the flag above; ShowButtons uses it to give the first showing its longer delay.
    /// </summary>
    public static bool buttonsPanelShowed;
    /// <summary>
    /// Blocks LoadLastLevel from starting a second load; the level-skip handlers reset it before
    /// calling it.
    /// </summary>
    public bool isLoadLevelStarted=false;
    public InputField inputField;

    public GameObject homeSceneButtons;
    public GameObject gameSceneButtons;
    public GameObject lockSceneButtons;
    public GameObject comingSoonButtons;

    public GameObject lockedPopup;

    /// <summary>
    /// True while a load or close is in progress; ShowHomePanel and ContinueButton return early
    /// while it is set.
    /// </summary>
    [HideInInspector] public bool isBusy;

    void Awake()
    {
        if (instance == null)
        {
            instance = this;
        } else if (instance != this)
        {
            Destroy(gameObject);
        }
        // All four button sets start hidden; Start then turns on the one that fits the current
        // world.
        homeSceneButtons.SetActive(false);
        gameSceneButtons.SetActive(false);
        lockSceneButtons.SetActive(false);
        comingSoonButtons.SetActive(false);

        isBusy = false;

        lockedPopup.SetActive(false);
    }
    void Start()
    {
        // Worlds 0 and 5 are playable; world 1 opens when the unlock type is "l" and the saved
        // level of the previous world has reached the unlock value; the last world in
        // Config.worldsOrder shows the coming-soon set; any other index shows the locked set.
        if(Config.WorldOrderIndex == 0)
        {
            PlayButtonText.text = "LEVEL " + SaveManager.GetLevel(Config.WorldOrderIndex);
            subButtons.SetActive(true);
            homeSceneButtons.SetActive(true);
        }
        else if(Config.WorldOrderIndex == 1)
        {
            // For example, with an unlock value of 30, a saved level of 29 in the previous world
            // keeps world 1 locked and 30 opens it.
            if (SaveManager.GetUnlockWorldType() == "l" && SaveManager.GetLevel(Config.previousOrderIndex) >= SaveManager.GetUnlockWorldValue())
            {
                PlayButtonText.text = "LEVEL " + SaveManager.GetLevel(Config.WorldOrderIndex);

                subButtons.SetActive(true);
                homeSceneButtons.SetActive(true);
            }
            else
            {
                subButtons.SetActive(false);
                lockSceneButtons.SetActive(true);
            }
        }
        else if (Config.WorldOrderIndex == 5)
        {
            PlayButtonText.text = "LEVEL " + SaveManager.GetLevel(Config.WorldOrderIndex);
            
            subButtons.SetActive(true);
            homeSceneButtons.SetActive(true);
        }
        else if(Config.WorldOrderIndex == Config.worldsOrder.Length - 1)
        {
            subButtons.SetActive(false);
            comingSoonButtons.SetActive(true);
        }
        else
        {
            subButtons.SetActive(false);
            lockSceneButtons.SetActive(true);
        }
        //-------sound
        if (SaveManager.GetSoundStatus())
        {
            transform.Find("BackgroundPanel/Buttons/SubButtons/SoundButton/Off").gameObject.SetActive(false);
            transform.Find("BackgroundPanel/Buttons/SubButtons/SoundButton/On").gameObject.SetActive(true);   
        }
        else
        {
            transform.Find("BackgroundPanel/Buttons/SubButtons/SoundButton/Off").gameObject.SetActive(true);
            transform.Find("BackgroundPanel/Buttons/SubButtons/SoundButton/On").gameObject.SetActive(false);
        }

        //----change worlds
        if (!worldChangeButtonsShowed)
        {
            // First visit: fade in over 0.5 s after a 2.3 s delay; later visits snap to full alpha
            // with a zero-length tween.
            worldChangeButtons.GetComponent<CanvasGroup>().DOFade(1, 0.5f).SetDelay(2.3f);
            worldChangeButtonsShowed = true;
        }
        else
        {
            worldChangeButtons.GetComponent<CanvasGroup>().DOFade(1, 0);
        }
        SoundManager.instance.PlayBackgroundMusic();
    }
    
    public void LoadLastLevel()
    {
        // A repeated tap while a load is running is ignored.
        if (isLoadLevelStarted)
            return;
        isBusy = true;
        isLoadLevelStarted = true;
        SoundManager.instance.PlaySound("levelStart");
        StartCoroutine(waitAndLoadLastLevel());
    }
    IEnumerator waitAndLoadLastLevel()
    {
        CameraManager.instance.FollowPlayer(true, CameraManager.CameraDistance.follow);
        PlayerManager.instance.PlayTurnBackAnim();
        BoardManager.instance.endObject.GetComponent<EndObject>().GetComponent<LineDrawer>().GlowColorOn(0, 0, false);
        // The board is built only once LevelManager reports its levels ready.
        yield return new WaitUntil(() => LevelManager.instance.isLevelsCreated);
        PlayerCustomizer.instance.DeactiveAll();
        logoPopup.ClosePopup();
        // The panel fades over 2 s while the coroutine waits 1 s, so the board is built mid-fade.
        CloseHomePanel(2);
        yield return new WaitForSeconds(1);
        // The level to play is read back from SaveManager, which the Goto handlers write before
        // calling LoadLastLevel.
        LevelManager.instance.levelID = SaveManager.GetLevel(Config.WorldOrderIndex);
        BoardManager.instance.InitGame(LevelManager.instance.levelID);
        PlayerManager.instance.moveEndPath();
        // Camera framing runs in its own coroutine because it must wait until the player reaches
        // the start point.
        StartCoroutine(waitAndSetCamera());
    }
    IEnumerator waitAndSetCamera()
    {
        yield return new WaitUntil(() => PlayerManager.instance.onStartPoint);
        CameraManager.instance.SetCameraWithBoardSize(BoardManager.instance.boardSize, BoardManager.instance.levelHolder.transform.position, 2, 0);
    }
    public void ShowHomePanel(bool isGameScene = false, float duration = 2)
    {
        if (isBusy)
            return;

        CameraManager.instance.SetCameraDistance(CameraManager.CameraDistance.middle, 0.5f);
        PathProgress.instance.FadePathProgress(0,0.3f);

        // Alpha is reset before activation so the panel fades in from fully transparent.
        BackgroundPanel.GetComponent<CanvasGroup>().alpha = 0;
        if (isGameScene)
        {
            gameSceneButtons.SetActive(true);
            homeSceneButtons.SetActive(false);
        }
        else
        {
            gameSceneButtons.SetActive(false);
            homeSceneButtons.SetActive(true);
        }
            BackgroundPanel.SetActive(true);
        BackgroundPanel.GetComponent<CanvasGroup>().DOFade(1, duration).SetEase(Ease.InOutCubic).OnComplete(() => { });
        // The in-game buttons panel is hidden while the home panel is up; CloseHomePanel shows it
        // again.
        ButtonsPanel.instance.HideButtonsPanel();
    }
    public void GotoHomeScene()
    {
        SceneChanger.instance.LoadScene(Config.WorldID);
    }
    public void ContinueButton()
    {
        if (isBusy)
            return;
        // Stays set until the fade started by CloseHomePanel completes.
        isBusy = true;
        CameraManager.instance.SetCameraDistance(CameraManager.CameraDistance.far, 0.5f);
        PathProgress.instance.FadePathProgress(1, 0.5f, 0);
        CloseHomePanel(0.5f);
        AdSystem.instance.startBanner();
    }
    public void CloseHomePanel(float duration = 2)
    {
        // Clearing isBusy only in OnComplete keeps the guarded handlers locked out for the whole
        // fade; the buttons panel comes back only if the player is not moving.
        BackgroundPanel.GetComponent<CanvasGroup>().DOFade(0, duration).SetEase(Ease.InOutCubic).OnComplete(() => {
            isBusy = false;
            BackgroundPanel.SetActive(false);
            if(!PlayerManager.instance.playerIsMoving)
            ButtonsPanel.instance.ShowButtonsPanel();
        });
    }
    public void GotoLevel()
    {
        isLoadLevelStarted = false;
        logoPopup.isLogoOpened = true;
        
        // int.Parse throws on text that is not an integer, so nothing below runs in that case.
        int inputFieldLevelRemoteID = int.Parse(inputField.text);
        int level= LevelManager.instance.getLevelIndexFromRemoteID(inputFieldLevelRemoteID);
        // Accepted indices run from 1 to Count - 1; index 0 and anything past the list return
        // without loading. With 20 entries, 1 to 19 load.
        if (level <= 0|| level>=LevelManager.instance.WorldsLevels[(Config.WorldOrderIndex)].Count)
        {
            return;
        }
        
        SaveManager.SetLevel(Config.WorldOrderIndex,level);
        LoadLastLevel();
        TestModeOnOff();
    }
    public void GotoNextLevel()
    {
        isLoadLevelStarted = false;
        logoPopup.isLogoOpened = true;
        int levelNumber = LevelManager.instance.levelID + 1;
        // Wraps both ways: with 20 entries in the world list, levelID 19 gives 20 and wraps to 1,
        // and levelID 0 gives 1 and wraps to 19.
        if (levelNumber <= 1)
        {
            levelNumber = LevelManager.instance.WorldsLevels[(Config.WorldOrderIndex)].Count - 1;
        }
        else if (levelNumber >= LevelManager.instance.WorldsLevels[(Config.WorldOrderIndex)].Count)
        {
            levelNumber = 1;
        }
        SaveManager.SetLevel(Config.WorldOrderIndex, levelNumber);
        LoadLastLevel();
        TestModeOnOff();
    }
    public void GotoPreviousLevel()
    {
        isLoadLevelStarted = false;
        logoPopup.isLogoOpened = true;
        int levelNumber = LevelManager.instance.levelID - 1;
        // With 20 entries, levelID 1 gives 0 and wraps to 19; the upper branch catches a levelID
        // already past the end.
        if (levelNumber < 1)
        {
            levelNumber = LevelManager.instance.WorldsLevels[(Config.WorldOrderIndex)].Count - 1;
        }
        else if (levelNumber >= LevelManager.instance.WorldsLevels[(Config.WorldOrderIndex)].Count)
        {
            levelNumber = 1;
        }
        SaveManager.SetLevel(Config.WorldOrderIndex, levelNumber);
        LoadLastLevel();
        TestModeOnOff();
    }
    public void SoundToggle()
    {
        // The On and Off children under SoundButton mirror the saved state, and the saved flag is
        // flipped together with the music.
        if (SaveManager.GetSoundStatus())
        {
            transform.Find("BackgroundPanel/Buttons/SubButtons/SoundButton/Off").gameObject.SetActive(true);
            transform.Find("BackgroundPanel/Buttons/SubButtons/SoundButton/On").gameObject.SetActive(false);
            SaveManager.SetSoundStatus(false);
            SoundManager.instance.StopBackgroundMusic();
        }
        else
        {
            transform.Find("BackgroundPanel/Buttons/SubButtons/SoundButton/Off").gameObject.SetActive(false);
            transform.Find("BackgroundPanel/Buttons/SubButtons/SoundButton/On").gameObject.SetActive(true);
            SaveManager.SetSoundStatus(true);
            SoundManager.instance.PlayBackgroundMusic();
        }
    }
    public void LoadPreviousScene()
    {
        FirebaseManager.instance.SendEvent("worldChanged");
        // The index is changed before the load so Start in the new scene reads the new world.
        Config.WorldOrderIndex = Config.previousOrderIndex;
        UnityEngine.SceneManagement.SceneManager.LoadScene(Config.WorldID);
    }
    public void LoadNextScene()
    {
        FirebaseManager.instance.SendEvent("worldChanged");
        Config.WorldOrderIndex = Config.nextOrderIndex;
        UnityEngine.SceneManagement.SceneManager.LoadScene(Config.WorldID);
    }

    /// <summary>
    /// Forwards to Settings; the Goto handlers also call it after starting a load.
    /// </summary>
    public void TestModeOnOff()
    {
        Settings.instance.TestModeOnOff();
    }
    public void PostProccesingOnOff()
    {
        Settings.instance.PostProccesingOnOff();
    }
    public void AmbientOcculisionOnOff()
    {
        Settings.instance.AmbientOcculisionOnOff();
    }
    public void ColorGradientOnOff()
    {
        Settings.instance.ColorGradientOnOff();
    }
    public void VignetteOnOff()
    {
        Settings.instance.VignetteOnOff();
    }
    public void BloomOnOff()
    {
        Settings.instance.BloomOnOff();
    }
    public void SetTargetFPS(int value)
    {
        Settings.instance.SetTargetFPS(value);
    }
    public void RainOnOff()
    {
        Settings.instance.RainOnOff();
    }
    public void VsycOnOff()
    {
        Settings.instance.VsycOnOff();
    }
    public void ShadowOnOff()
    {
        Settings.instance.ShadowOnOff();
    }
    public void ChangeTimeSpeed()
    {
        Settings.instance.ChangeTimeSpeed();
    }
    public void ShowButtons()
    {
        float duration = 2;
        float delay = 0.5f;
        buttons.SetActive(false);
        buttons.GetComponent<CanvasGroup>().alpha = 0;
        // First showing in a run: 1 s fade after 2.3 s; each later one: 2 s fade after 0.5 s.
        if (!buttonsPanelShowed)
        {
            buttonsPanelShowed = true;
            duration = 1;
            delay = 2.3f;
        }
        // The object is activated when the delayed fade starts, so it stays hidden during the
        // delay.
        buttons.GetComponent<CanvasGroup>().DOFade(1, duration).SetDelay(delay).OnStart(() => { buttons.SetActive(true); });
    }
    public void NoAdsClick()
    {
        Purchaser.instance.buyNoAds();
    }

    public void OpenLockedPopup()
    {
        // Popup text depends on the unlock type: "g" gets the gold wording, any other value the
        // level wording.
        if (SaveManager.GetUnlockWorldType() == "g")
        {
            lockedPopup.GetComponent<lockedPopup>().SetTextForGold();
        }
        else
        {
            lockedPopup.GetComponent<lockedPopup>().SetTextForLevel();
        }
        FirebaseManager.instance.SendEvent("ComingSoonClicked");
        lockedPopup.SetActive(true);
    }
    public void CloseLockedPopup()
    {
        lockedPopup.SetActive(false);
    }
    int testSceneCounter;
    public void TestActivation()
    {
        testSceneCounter++;
        // The tenth tap resets the counter and jumps to world index 5 in build scene 6.
        if (testSceneCounter == 10)
        {
            testSceneCounter = 0;
            Config.WorldOrderIndex = 5;
            UnityEngine.SceneManagement.SceneManager.LoadScene(6);
        }
    }
    int testCounter;
    public void TestPanelActivation()
    {
        testCounter++;
        // The tenth tap resets the counter and turns on the test button in ButtonsPanel.
        if(testCounter == 10)
        {
            testCounter = 0;
            ButtonsPanel.instance.testButtonActivate(true);
        }
    }

    public void FpsCounterOnOff()
    {
        // Flips the enabled state of the FPSDisplay component on the Settings object.
        bool isActive = Settings.instance.GetComponent<FPSDisplay>().enabled;
        Settings.instance.GetComponent<FPSDisplay>().enabled = !isActive;
    }
}
