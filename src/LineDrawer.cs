/*
 * Controls how one board cell looks. Four inner line segments grow or shrink along local x to show
 * which neighbours the cell links to, and side blocks appear with the top and right links. The
 * centre point changes size for single-link cells and for necessary points, and an optional energy
 * point can glow. DrawLines sets the connect flags, the Delete methods clear them, and
 * CheckOneConnection counts them. Colours tween between the base, connected and glow theme
 * colours, with isConnected and isGlowing stopping repeated On calls. The board's start and end
 * objects are handled differently throughout.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using DG.Tweening;

public class LineDrawer : MonoBehaviour
{
    public GameObject innerPoint, sideTop, sideRight;
    public GameObject innerLineTop, innerLineDown, innerLineLeft, innerLineRight;
    public GameObject energyPoint;
    /// <summary>
    /// Changed only by DrawLines and the Delete methods.
    /// </summary>
    public bool connectTop, connectDown, connectLeft, connectRight;
    /// <summary>
    /// isOnNecesserayPoint stops CheckOneConnection from resizing the inner point while it is
    /// enlarged as a necessary point.
    /// </summary>
    public bool isConnected, isGlowing, isOnNecesserayPoint;

    /// <summary>
    /// On the start object innerBaseColor equals the connect colour, so ConnectColorOff still
    /// leaves it looking connected.
    /// </summary>
    private Color innerBaseColor, innerConnectColor, innerGlowColor;

    private void Awake()
    {

        sideTop.SetActive(false);
        sideRight.SetActive(false);
        // A zero-duration scale to zero hides every line, so each cell starts with no links drawn.
        innerLineTop.transform.DOScaleX(0f, 0f);
        innerLineLeft.transform.DOScaleX(0f, 0f);
        innerLineRight.transform.DOScaleX(0f, 0f);
        innerLineDown.transform.DOScaleX(0f, 0f);
        innerGlowColor = ThemeManager.GetInnerGlowColor;
        innerConnectColor = ThemeManager.GetInnerConnectColor;
        // BoardManager.instance must already exist when this Awake runs.
        if (gameObject == BoardManager.instance.startObject)
        {
            innerBaseColor = ThemeManager.GetInnerConnectColor;
            innerPoint.GetComponent<Renderer>().material.color = innerConnectColor;
        }
        else
        {
            innerBaseColor = ThemeManager.GetInnerBaseColor;
        }
        // These cells start connected, so ConnectColorOn returns early for them.
        if (GetComponent<StartObject>() != null || GetComponent<EndStep>() != null) isConnected = true;
        if (sideTop != null) sideTop.GetComponent<Renderer>().material.color = ThemeManager.GetTopBlockColor;
        if (sideRight != null) sideRight.GetComponent<Renderer>().material.color = ThemeManager.GetTopBlockColor;
        // This replaces the start object's colour set above, but the GlowColorOff call at the end
        // applies the resting colour again.
        if (innerPoint != null) innerPoint.GetComponent<Renderer>().material.color = ThemeManager.GetInnerBaseColor;
        if (energyPoint != null) energyPoint.GetComponent<Renderer>().material.color = ThemeManager.GetInnerConnectColor;

        // The end object's top side is lowered to y -1. DrawLines raises it to -0.05 when a top
        // link is drawn.
        if (GetComponent<EndObject>() != null)
        {
            Vector3 sideTopPos = sideTop.transform.localPosition;
            sideTop.transform.localPosition = new Vector3(sideTopPos.x, -1f, sideTopPos.z);
            sideTop.SetActive(false);
        }
        // With zero duration and delay, the point and all four lines take the connect or base
        // colour at once; isGlowing is still false, so the start-object guard does not block this.
        GlowColorOff(0, 0);
    }

    public void OpenSides(bool top, bool right)
    {
        // End objects ignore this call, so their lowered top side stays hidden.
        if (GetComponent<EndObject>() != null)
        {
            return;
        }
        sideTop.SetActive(top);
        sideRight.SetActive(right);
    }

    IEnumerator waitEndSideTop()
    {
        // The top side is shown only after this zero-second wait has been yielded.
        yield return new WaitForSeconds(0f);
        sideTop.SetActive(true);
    }
    

    /// <summary>
    /// Only adds links, so a false argument leaves that side unchanged. Each drawn line tweens its
    /// x scale to 0.4 over duration, and top and right links also show their side block.
    /// </summary>
    public void DrawLines(bool top, bool down, bool left, bool right, float duration = .5f)
    {
        if (top)
        {
            if (GetComponent<EndObject>() != null)
            {
                Vector3 sideTopPos = sideTop.transform.localPosition;
                sideTop.transform.localPosition = new Vector3(sideTopPos.x, -.05f, sideTopPos.z);
            }
            sideTop.SetActive(true);
            connectTop = true;
            innerLineTop.transform.DOScaleX(.4f, duration);
        }
        if (down)
        {
            connectDown = true;
            innerLineDown.transform.DOScaleX(.4f, duration);
        }
        if (left)
        {
            connectLeft = true;
            innerLineLeft.transform.DOScaleX(.4f, duration);
        }
        if (right)
        {       
            sideRight.SetActive(true);
            connectRight = true;
            innerLineRight.transform.DOScaleX(.4f, duration);
        }
    }
    /// <summary>
    /// Each Delete method clears its flag and shrinks its line to zero; the top and right versions
    /// also hide their side block.
    /// </summary>
    public void DeleteTopLine(float duration = .3f)
    {
        connectTop = false;
        sideTop.SetActive(false);
        innerLineTop.transform.DOScaleX(0, duration);
    }

    public void DeleteRightLine(float duration = .3f)
    {
        connectRight = false;
        sideRight.SetActive(false);
        innerLineRight.transform.DOScaleX(0, duration);
    }

    public void DeleteDownLine(float duration = .3f)
    {
        connectDown = false;
        innerLineDown.transform.DOScaleX(0, duration);
    }

    public void DeleteLeftLine(float duration = .3f)
    {
        connectLeft = false;
        innerLineLeft.transform.DOScaleX(0, duration);
    }

    public void DeleteAllLines(float duration = .3f)
    {
        DeleteDownLine(duration);
        DeleteLeftLine(duration);
        DeleteRightLine(duration);
        DeleteTopLine(duration);
        // Other cells go back to the 0.1 point size that CheckOneConnection uses when a cell does
        // not have exactly one link.
        if (gameObject!= BoardManager.instance.startObject && gameObject!= BoardManager.instance.endObject)
        {
            innerPoint.transform.DOScale(.1f, duration);
        }
    }

    /// <summary>
    /// Stretches only the top line, to 0.9 instead of DrawLines' 0.4, and leaves connectTop and the
    /// side block untouched.
    /// </summary>
    public void DrawLineOneWay(float duration = .2f)
    {
        innerLineTop.transform.DOScaleX(.9f, duration);
    }

    public bool CheckOneConnection(float duration = .3f)
    {
        int connectionCounter = 0;
        if (connectDown)
        {
            connectionCounter++;
        }
        if (connectTop)
        {
            connectionCounter++;
        }
        if (connectLeft)
        {
            connectionCounter++;
        }
        if (connectRight)
        {
            connectionCounter++;
        }
        // For example, top and left set gives 2, which returns false and shrinks the point to 0.1;
        // only down set gives 1, which returns true and grows it to 0.2.
        bool isOneConnection = connectionCounter == 1;
        // Start, end and necessary-point cells keep their point size but still get the result.
        if (gameObject != BoardManager.instance.startObject && gameObject != BoardManager.instance.endObject && !isOnNecesserayPoint)
        {
            if (isOneConnection)
            {
                innerPoint.transform.DOScale(.2f, duration);
            }
            else
            {
                innerPoint.transform.DOScale(.1f, duration);
            }
        }
        return isOneConnection;
    }

    public void ConnectColorOn(float duration = .1f, float delay = 0)
    {
        // A second call does nothing until ConnectColorOff clears the flag.
        if (isConnected) return;
        isConnected = true;
        innerPoint.GetComponent<Renderer>().material.DOColor(innerConnectColor, duration).SetDelay(delay);
        innerLineDown.GetComponent<Renderer>().material.DOColor(innerConnectColor, duration).SetDelay(delay);
        innerLineLeft.GetComponent<Renderer>().material.DOColor(innerConnectColor, duration).SetDelay(delay);
        innerLineRight.GetComponent<Renderer>().material.DOColor(innerConnectColor, duration).SetDelay(delay);
        innerLineTop.GetComponent<Renderer>().material.DOColor(innerConnectColor, duration).SetDelay(delay);
        if (energyPoint != null)
        {
            energyPoint.GetComponent<Renderer>().material.DOColor(innerConnectColor, duration).SetDelay(delay);
        }
    }

    public void ConnectColorOff(float duration = .1f, float delay = 0)
    {
        // No guard here, so every call restarts the tweens to the base colour, including on the
        // energy point.
        isConnected = false;
        innerPoint.GetComponent<Renderer>().material.DOColor(innerBaseColor, duration).SetDelay(delay);
        innerLineDown.GetComponent<Renderer>().material.DOColor(innerBaseColor, duration).SetDelay(delay);
        innerLineLeft.GetComponent<Renderer>().material.DOColor(innerBaseColor, duration).SetDelay(delay);
        innerLineRight.GetComponent<Renderer>().material.DOColor(innerBaseColor, duration).SetDelay(delay);
        innerLineTop.GetComponent<Renderer>().material.DOColor(innerBaseColor, duration).SetDelay(delay);
        if (energyPoint != null)
        {
            energyPoint.GetComponent<Renderer>().material.DOColor(innerBaseColor, duration).SetDelay(delay);
        }
    }

    public void GlowColorOn(float duration = .2f, float delay = 0, bool autoGlowOff = true)
    {
        if (isGlowing) return;
        isGlowing = true;
        // The energy point begins glowing from this tween's OnStart, so it waits for the same
        // delay.
        innerPoint.GetComponent<Renderer>().material.DOColor(innerGlowColor, duration).SetDelay(delay).OnStart(() =>
        {
            GlowEnergyPointOn(duration, 0);
        }).OnComplete(()=> {
        });
        innerLineDown.GetComponent<Renderer>().material.DOColor(innerGlowColor, duration).SetDelay(delay);
        innerLineLeft.GetComponent<Renderer>().material.DOColor(innerGlowColor, duration).SetDelay(delay);
        innerLineRight.GetComponent<Renderer>().material.DOColor(innerGlowColor, duration).SetDelay(delay);
        innerLineTop.GetComponent<Renderer>().material.DOColor(innerGlowColor, duration).SetDelay(delay);
    }

    public void GlowColorOff(float duration = .1f, float delay = 0)
    {
        // Once the start object glows, this never dims it, because isGlowing stays true.
        if (gameObject == BoardManager.instance.startObject && isGlowing)
        {
            return;
        }
        isGlowing = false;
        Color activeColor;
        // Unlike the Connect methods, this leaves the energy point alone.
        if (isConnected) activeColor = innerConnectColor; else activeColor = innerBaseColor;
        innerPoint.GetComponent<Renderer>().material.DOColor(activeColor, duration).SetDelay(delay);
        innerLineDown.GetComponent<Renderer>().material.DOColor(activeColor, duration).SetDelay(delay);
        innerLineLeft.GetComponent<Renderer>().material.DOColor(activeColor, duration).SetDelay(delay);
        innerLineRight.GetComponent<Renderer>().material.DOColor(activeColor, duration).SetDelay(delay);
        innerLineTop.GetComponent<Renderer>().material.DOColor(activeColor, duration).SetDelay(delay);

    }

    public void GlowEnergyPointOn(float duration = .1f, float delay = 0)
    {
        if (energyPoint == null) return;
        Material energyPointMaterial = energyPoint.GetComponent<Renderer>().material;
        // Snaps to the connect colour first, so the glow always fades in from that colour.
        energyPointMaterial.color = innerConnectColor;
        energyPointMaterial.DOColor(innerGlowColor, duration).SetDelay(delay).SetEase(Ease.InOutExpo);

    }

    public void GlowEnergyPointOff(float duration = .2f, float delay = 0, bool isConnectedColorOn = false)
    {
        if (energyPoint == null) return;

        Material energyPointMaterial = energyPoint.GetComponent<Renderer>().material;
        // Stops any glow tween still running on this material before the colour and fade tweens
        // begin together.
        energyPointMaterial.DOKill();

        if (isConnectedColorOn)
            energyPointMaterial.DOColor(innerConnectColor, duration).SetDelay(delay);
        else
            energyPointMaterial.DOColor(innerBaseColor, duration).SetDelay(delay);

        energyPointMaterial.DOFade(0, duration).SetDelay(delay);
    }

    public void changeInnerPointToNecessaryPoint()
    {
        // The flag keeps CheckOneConnection from shrinking the enlarged, 45-degree-turned point.
        isOnNecesserayPoint = true;
        innerPoint.transform.DOScale(.4f, .4f);
        innerPoint.transform.DORotate(new Vector3(90f, 45f, 0f), .4f);
    }

    public void changeNecessaryPointToInnerPoint()
    {
        isOnNecesserayPoint = false;
        // Reverses the necessary-point look back to 0.1 scale and no y turn, over the same 0.4 s.
        innerPoint.transform.DOScale(.1f, .4f);
        innerPoint.transform.DORotate(new Vector3(90f, 0, 0f), .4f);
    }

    public void changeSideTopColor(Color color)
    {
        // The colour is set at once, with no tween.
        sideTop.GetComponent<Renderer>().material.color = color;
    }

    public void changeSideRightColor(Color color)
    {
        sideRight.GetComponent<Renderer>().material.color = color;
    }
}
