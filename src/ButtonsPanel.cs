/*
 * Runs the in-game button bar: the home, restart and hint buttons, a click-blocking overlay, and a
 * hint tutorial with a pulsing hand. ShowButtonsPanel and HideButtonsPanel fade the panel's
 * CanvasGroup and set isBusy, and while isBusy or Config.isGameBusy is set, Restart, ShowHomePanel
 * and the paid hint return without acting. A normal hint is unlocked by a rewarded video, but
 * during the tutorial the hint is free. RemindHintAfter schedules a pulsing reminder on the hint
 * button, and most actions first call StopRemindHint so no endless pulse tween keeps running.
 */
using System.Collections;
using System.Collections.Generic;
using DG.Tweening;
using UnityEngine;
using UnityEngine.UI;

public class ButtonsPanel : MonoBehaviour
{
    /// <summary>
    /// Only the first instance is kept; any later copy destroys its own object in Awake.
    /// </summary>
    public static ButtonsPanel instance;
    public GameObject homeButton;
    public GameObject restartButton;
    public GameObject hintButton;
    public GameObject buttonBlock;
    public GameObject TutorialBackground;
    public GameObject TutorialHand;
    /// <summary>
    /// Set once the tutorial hint is clicked, so the timed coroutine does not give a second hint;
    /// nothing in this class clears it.
    /// </summary>
    bool tutorialHintClicked = false;
    public GameObject buttonGroup1, buttonGroup2;

    /// <summary>
    /// True from HideButtonsPanel until ShowButtonsPanel, and blocks restart, home and paid hints
    /// meanwhile.
    /// </summary>
    [HideInInspector]
    public bool isBusy;

    /// <summary>
    /// While true, a hint click skips the busy checks and the ad.
    /// </summary>
    bool isTutorialHint;
    public GameObject testButtons, speedUpButton, testOnOffButton;

    /// <summary>
    /// When true, a scheduled reminder does nothing; RemindHintAfter sets it back to false.
    /// </summary>
    public bool hintUsed;
    private void Awake() {
        if (instance==null) {
            instance = this;
        }
        else if (instance!=this) {
            Destroy(gameObject);
        }
        homeButton.GetComponent<Image>().color=ThemeManager.GetIconBackgroundColor;
        restartButton.GetComponent<Image>().color=ThemeManager.GetIconBackgroundColor;
        hintButton.GetComponent<Image>().color=ThemeManager.GetIconBackgroundColor;

        TutorialBackground.SetActive(false);
        TutorialHand.SetActive(false);
        testButtonActivate(false);

        
    }
    private void Start() {
        // With "r", the hint button and the tutorial hand move into group 2; the hand sits at
        // (-40,-30) and is turned -50 degrees to point at it, while restart, home and the block
        // stack in group 1 at y 0, -140 and -60.
        if(Config.hintButtonPosition=="r"){
            // Hint and Restart buttons are changed
            hintButton.transform.SetParent(buttonGroup2.transform);
            hintButton.GetComponent<RectTransform>().anchoredPosition=Vector2.zero;

            TutorialHand.transform.SetParent(buttonGroup2.transform);
            TutorialHand.GetComponent<RectTransform>().anchoredPosition=new Vector2(-40,-30);
            TutorialHand.transform.rotation = Quaternion.Euler(new Vector3(0,0,-50));
            
            restartButton.transform.SetParent(buttonGroup1.transform);
            restartButton.GetComponent<RectTransform>().anchoredPosition=new Vector2(0,0);

            
            homeButton.transform.SetParent(buttonGroup1.transform);
            homeButton.GetComponent<RectTransform>().anchoredPosition=new Vector2(0,-140);
            buttonBlock.transform.SetParent(buttonGroup1.transform);
            buttonBlock.GetComponent<RectTransform>().anchoredPosition=new Vector2(0,-60);

            // Moving these last among their siblings draws the dim tutorial background and then
            // group 2 on top, so the hint button stays visible above the background.
            TutorialBackground.transform.SetAsLastSibling();
            buttonGroup2.transform.SetAsLastSibling();

        }

        // The speed and test-mode toggles are shown only when Config.isTest is set.
        speedUpButton.SetActive(Config.isTest);
        testOnOffButton.SetActive(Config.isTest);
        

    }

    public void Restart()
    {
        if (Config.isGameBusy)
        {
            return;
        }
        if (isBusy)
        {
            return;
        }
        LevelManager.instance.RestartLevel();
    }
    public void HintButtonClick(){
        StopRemindHint();
        if(isTutorialHint){
            // This stops waitAndHideHintTutorial from giving a second hint when its timer ends.
            tutorialHintClicked=true;
            HideHintTutorial();
            HintManager.instance.ShowHint();
        }else{
            if (Config.isGameBusy)
            {
                return;
            }
            if (isBusy)
            {
                return;
            }
            // The hint, the analytics event and the API report run only inside the video's success
            // callback; null is passed as the second callback.
            AdSystem.instance.ShowRewardedVideo(()=>{
                HintManager.instance.ShowHint();
                FirebaseManager.instance.SendEvent("hint_used");
                Api.instance.sendHintUsed(LevelManager.instance.getRemoteIDFromLevelIndex(LevelManager.instance.levelID));
            },null);

        }

        
    }

    public void ShowButtonsPanel(float duration = 1, float delay = 0)
    {
        StopRemindHint();
        // isBusy clears at once, but the button block stays up until the fade-in completes.
        isBusy=false;
        homeButton.SetActive(false);        
        // The home button stays hidden until PlayerManager reports the player is on its start
        // point.
        StartCoroutine(ActivatePauseButton());

        // With the defaults (1, 0), the panel fades in over one second and the block is lifted in
        // OnComplete.
        GetComponent<CanvasGroup>().DOFade(1, duration).SetDelay(delay).SetEase(Ease.InOutCubic).OnComplete(
            ()=> {
                ActivateButtonBlock(false);
            }
        );
        AdSystem.instance.startBanner();
    }

    IEnumerator ActivatePauseButton()
    {
        yield return new WaitUntil(() => PlayerManager.instance.onStartPoint);
        homeButton.SetActive(true);

    }
    public void HideButtonsPanel(float duration = 1, float delay = 0)
    {
        StopRemindHint();
        isBusy=true;
        // OnStart raises the block as soon as the fade begins after its delay, so clicks are
        // caught during the fade-out.
        GetComponent<CanvasGroup>().DOFade(0, duration).SetDelay(delay).SetEase(Ease.InOutCubic).OnStart(

            ()=> {
                ActivateButtonBlock(true);
            }
        );
        AdSystem.instance.hideBanner();
    }

    public void ActivateButtonBlock(bool isActive)
    {
        buttonBlock.SetActive(isActive);
    }

    public void ShowHomePanel()
    {
        if (Config.isGameBusy)
        {
            return;
        }
        if (isBusy)
        {
            return;
        }
        HomePanel.instance.ShowHomePanel(true, 0.5f);

    }
    
    public void TestModeOnOff(){
        Settings.instance.TestModeOnOff();
    }

    public void SpeedUp(){
        Settings.instance.ChangeTimeSpeed();
    }

    /// <summary>
    /// White at half alpha (128/255), used to tint the hint button while the tutorial is shown.
    /// </summary>
    Color hintButtonTutorialColor= new Color(255.0f/255,255.0f/255,255.0f/255,128.0f/255f);
    public void ShowHintTutorial(){
        isTutorialHint = true;
        // Marking the tutorial as used when it first appears stops remindHint from showing it
        // again.
        SaveManager.SetIsShowTutorialUsed();
        hintButton.GetComponent<Image>().color = hintButtonTutorialColor;
        TutorialBackground.SetActive(true);
        TutorialHand.SetActive(true);
        // The hand pulses between its scale and 0.9 every 0.5 s, looping forever until
        // HideHintTutorial kills its tweens.
        TutorialHand.transform.DOScale(0.9f,0.5f).SetLoops(-1,LoopType.Yoyo).SetDelay(0.3f);
        // If the player has not clicked within 10 seconds, the tutorial gives the hint itself.
        StartCoroutine(waitAndHideHintTutorial(10));
    }

    public void RemindHintAfter(){
        // Cancelling first keeps a single pending reminder, so each call restarts the countdown of
        // Config.hintRemintTime seconds.
        CancelInvoke("remindHint");
        hintUsed=false;
        Invoke("remindHint",Config.hintRemintTime);
    }
    void remindHint(){
        if(hintUsed){
            return;
        }
        // The tutorial appears only when WorldOrderIndex is 0, the level ID is above 4 and the
        // saved flag is unset; the pulse below starts in every case.
        if(Config.WorldOrderIndex==0 && LevelManager.instance.levelID>4 && !SaveManager.GetIsShowTutorialUsed()){
            ShowHintTutorial();
            
        }

        
        // The button grows to 1.2 and its first child's icon turns white, both as endless yoyo
        // loops that StopRemindHint ends.
        hintButton.transform.DOScale(1.2f,0.5f).SetLoops(-1,LoopType.Yoyo).SetDelay(0.3f);
        hintButton.transform.GetChild(0).GetComponent<Image>().DOColor(Color.white,0.5f).SetLoops(-1,LoopType.Yoyo).SetDelay(0.3f);
    }
    public void StopRemindHint(){
        // Killing the tweens ends the endless loops; scale and icon colour are then tweened back
        // over 0.1 s.
        hintButton.transform.DOKill();
        hintButton.transform.GetChild(0).GetComponent<Image>().DOKill();
        hintButton.transform.DOScale(1f,0.1f);
        hintButton.transform.GetChild(0).GetComponent<Image>().DOColor(new Color32(217,202,28,255),0.1f);
    }

    public void HideHintTutorial(){
        StopRemindHint();
        isTutorialHint=false;
        // Restores the theme colour that ShowHintTutorial replaced with the half-transparent tint.
        hintButton.GetComponent<Image>().color = ThemeManager.GetIconBackgroundColor;
        TutorialBackground.SetActive(false);
        TutorialHand.SetActive(false);
        TutorialHand.transform.DOKill();
    }
    IEnumerator waitAndHideHintTutorial(float duration){

        yield return new WaitForSeconds(duration);
        // Only an unclicked tutorial gives the hint and closes itself here; a clicked one was
        // already closed by HintButtonClick.
        if(!tutorialHintClicked){
            HintManager.instance.ShowHint();
            HideHintTutorial();
        }
    }

    public void testButtonActivate(bool isActive){
        testButtons.SetActive(isActive);
    }
    
}
