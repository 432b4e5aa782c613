/*
 * Runs the clothing customizer screen. Opening it zooms the camera in, swings the player round and
 * fades the home panel; closing reverses this and puts the saved clothes back on. Each tab marks
 * its items as selected or not from SaveManager's saved IDs, while ChangeItem only dresses the
 * Customizer without saving. Touch drags spin the player, and a looping hand animation shows that
 * gesture the first time the panel opens. Grid contents are resized by coroutines once each panel
 * becomes active.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using DG.Tweening;
using UnityEngine.UI;

public class PlayerCustomizer : MonoBehaviour
{
    public static PlayerCustomizer instance;
    public GameObject backgroundImage;
    public GameObject CustomizerPanel, OpenButton;
    public Color activeTabColor, passiveTabColor;
    public GameObject[] tabButtons;
    public GameObject[] panels;
    public GameObject tutorialHand;
    /// <summary>
    /// Found among PlayerManager's children in Start, so any call that dresses the player needs
    /// Start to have run.
    /// </summary>
    Customizer customizer;
    bool isTouched;
    Vector3 touchBeginPos,  currentPos;
    Vector3 playerRotation;
    bool isTutorialShowed;

    private void Awake()
    {
        if (instance == null)
        {
            instance = this;
        }
        else if (instance != this)
        {
            Destroy(gameObject);
        }
        tutorialHand.SetActive(false);
    }

    private void Start()
    {
        customizer = PlayerManager.instance.GetComponentInChildren<Customizer>();
        OpenTab(0);
        // Passing 0 skips the camera change; the ActivateButton call after it hides the open
        // button that ClosePanel just showed.
        ClosePanel(0);
        ActivateButton(false);
        setPanelsContentSize();
    }

    public void setPanelsContentSize()
    {
        for (int i = 0; i < panels.Length; i++)
        {
            var glg = panels[i].GetComponentInChildren<ScrollRect>().content.GetComponent<GridLayoutGroup>();
            SetSize(glg);
        }
    }

    public void OpenTab(int index)
    {
        // Loops over panels.Length but also indexes tabButtons, so tabButtons needs at least as
        // many entries.
        for (int i = 0; i < panels.Length; i++)
        {
            tabButtons[i].GetComponent<Image>().color = passiveTabColor;
            panels[i].SetActive(false);
        }
        SetupCustomizerPanel(index);
        tabButtons[index].GetComponent<Image>().color = activeTabColor;
        panels[index].GetComponent<Image>().color = activeTabColor;
        panels[index].SetActive(true);

        panels[index].GetComponentInChildren<ScrollRect>().content.DOAnchorPosY(0, .2f);
        // Reapplies the saved clothes, replacing anything tried on through ChangeItem.
        WearLastClothes();
    }

    public void SetupCustomizerPanel(int index)
    {
        foreach (var item in panels[index].GetComponentsInChildren<CustomizerItem>())
        {

            // If the saved ID equals this item, the item is selected. If nothing is saved
            // (negative), only the type's default item is selected, and its ID is saved. If a
            // different ID is saved, the item is deselected. A non-default item is left as it was
            // while nothing is saved.
            if (SaveManager.GetPlayerClothes((int)item.customizerType) == item.itemID)
            {
                item.SelectItem();
            }
            else if (SaveManager.GetPlayerClothes((int)item.customizerType) < 0)
            {

                if (customizer.clothesTypes[(int)item.customizerType].defaultID == item.itemID)
                {

                    item.SelectItem();
                    SaveManager.SetPlayerClothes((int)item.customizerType, item.itemID);
                }
            }
            else
            {
                item.DeselectItem();
            }
        }
    }

    public void ChangeItem(CustomizerItem customizerItem)
    {
        
        // Dresses the player only; nothing is written to SaveManager here.
        customizer.ChangeClothes((int)customizerItem.customizerType, customizerItem.itemID);
    }

    public void OpenPanel()
    {
        // Ignored while the home panel reports itself busy.
        if (HomePanel.instance.isBusy)
            return;

        CameraManager.instance.SetCameraDistance(CameraManager.CameraDistance.near, 0.5f);
        backgroundImage.SetActive(true);
        ActivateButton(false);
        CustomizerPanel.SetActive(true);
        HomePanel.instance.GetComponent<CanvasGroup>().DOFade(0, .3f);
        PlayerManager.instance.transform.DORotate(new Vector3(0, -135, 0), .5f, RotateMode.Fast);
        ShowTutorialForCustomizer();
    }

    public void ClosePanel(int setCamera = 1)
    {
        if (setCamera == 1)
            CameraManager.instance.SetCameraDistance(CameraManager.CameraDistance.follow, 0.5f);
        backgroundImage.SetActive(false);
        ActivateButton(true);
        CustomizerPanel.SetActive(false);
        HomePanel.instance.GetComponent<CanvasGroup>().DOFade(1, .3f);
        WearLastClothes();
        CloseTutorialForCustomizer();

    }

    public void DeactiveAll()
    {
        ClosePanel();
        ActivateButton(false);
    }

    public void ActivateButton(bool isActive)
    {
        OpenButton.SetActive(isActive);
    }

    public void WearLastClothes()
    {
        // Ten clothing types are walked, so customizer.clothesTypes needs at least ten entries. A
        // saved -1 falls back to the type's default ID.
        for (int i = 0; i < 10; i++)
        {

            int lastID = SaveManager.GetPlayerClothes(i);
            if (lastID == -1)
            {

                lastID = customizer.clothesTypes[i].defaultID;
            }

            customizer.ChangeClothes(i, lastID);
        }
    }

    #region OpenPanel
    public void BeginDrag()
    {
        if (Input.touchCount > 0)
        {
            isTouched = true;
            touchBeginPos = (Vector3)Input.GetTouch(0).position;
            // The yaw at touch start; Drag offsets from this stored value, not from the current
            // rotation.
            playerRotation = PlayerManager.instance.transform.localRotation.eulerAngles;
        }
    }

    public void Drag()
    {
        float xOffset = 0;
        if (Input.touchCount > 0)
        {
            currentPos = (Vector3)Input.GetTouch(0).position;
        }
        else
            return;


        // Any drag hides the tutorial hand.
        if (isTutorialShowed)
        {
            CloseTutorialForCustomizer();
        }
        // One pixel of horizontal drag turns one degree. Example: dragging left from x 500 to 400
        // gives +100 degrees of yaw.
        xOffset = touchBeginPos.x - currentPos.x;
        PlayerManager.instance.transform.localRotation = Quaternion.Euler(new Vector3(playerRotation.x, playerRotation.y + xOffset, playerRotation.z));
    }

    public void SetSize(GridLayoutGroup content)
    {
        StartCoroutine(setSize(content));
    }
    IEnumerator setSize(GridLayoutGroup content)
    {
        // Waits until the grid is active and then for the end of a frame, so child positions are
        // laid out before they are counted.
        yield return new WaitUntil(() => content.gameObject.activeInHierarchy == true);
        yield return new WaitForEndOfFrame();
        var column = GetColumnAndRow(content);
        var size = content.GetComponent<RectTransform>().sizeDelta;
        // Height is the row count plus one, times a cell plus spacing. Example: 3 rows, cell
        // height 200 and spacing 20 give (3+1)*220 = 880.
        size.y = (column.x + 1) * (content.cellSize.y + content.spacing.y);
        content.GetComponent<RectTransform>().sizeDelta = size;
    }

    /// <summary>
    /// Compares each child's anchored x exactly with the first child's. Each match adds a row to
    /// x.x, and each mismatch before the first match adds a column to x.y. Example: seven cells at
    /// x 0,1,2,0,1,2,0 give 3 rows and 3 columns. An empty grid returns zero.
    /// </summary>
    Vector2Int GetColumnAndRow(GridLayoutGroup glg)
    {
        
        Vector2Int x;
        x = default(Vector2Int);
        if (glg.transform.childCount == 0)
            return Vector2Int.zero;

        x = Vector2Int.one;
        var current = glg.transform.GetChild(0).GetComponent<RectTransform>().anchoredPosition;
        bool line = false;
        for (int i = 1; i < glg.transform.childCount; ++i)
        {

            var next = glg.transform.GetChild(i).GetComponent<RectTransform>().anchoredPosition;
            if (current.x == next.x)
            {
                x.x++;
                line = true;
            }
            else if (!line)
            {
                x.y++;
            }

        }
        return x;
    }
    #endregion

    #region Tutorial
    public void ShowTutorialForCustomizer()
    {
        // The flag is never reset, so the hand appears only on the first opening for this
        // instance.
        if (isTutorialShowed)
            return;

        isTutorialShowed = true;

        tutorialHand.SetActive(true);
        tutorialHand.GetComponent<RectTransform>().anchoredPosition = new Vector2(-300, 400);

        // Slides between x -300 and 300 in an endless yoyo loop until CloseTutorialForCustomizer
        // kills the tween.
        tutorialHand.GetComponent<RectTransform>()
            .DOAnchorPos(new Vector2(300, 400), 1.5f).SetLoops(-1, LoopType.Yoyo).SetEase(Ease.InOutQuad).SetDelay(.5f);
    }

    public void CloseTutorialForCustomizer()
    {
        if (tutorialHand != null)
        {
            tutorialHand.transform.DOKill();
            tutorialHand.SetActive(false);
        }
    }
    #endregion
}
