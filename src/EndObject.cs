/*
 * Acts as the board's end block. On Awake it tints its parts with the theme colors, and on Start
 * it builds a hidden row of steps leading off the board toward the nearer edge, placing
 * finishPoint at the last step. stepsMoveUpAndDown then raises the steps one after another, spaced
 * by playerMovementSpeed, glows each one, and after a pause hands it to physics and destroys it.
 * When the last step's raise is scheduled, the start object's energy-point glow is timed to begin
 * as that raise ends.
 */
using System.Collections.Generic;
using DG.Tweening;
using UnityEngine;

public class EndObject : BoardBlock
{
    public GameObject stepPrefap;
    public Transform finishPoint;
    public GameObject innerPointHole;

    public bool toRight;

    private GameObject activeNecessaryObject;
    private int activeNecessaryCount = -1;

    public List<GameObject> steps;


    /// <summary>
    /// The new keyword hides BoardBlock's Awake, and the base version is not called from here.
    /// </summary>
    new private void Awake()
    {
        if (bottomObject != null)
        {
            bottomObject.GetComponent<Renderer>().material.color = ThemeManager.GetBottomBlockColor;
        }

        if (topObject != null)
        {
            topObject.GetComponent<Renderer>().material.color = ThemeManager.GetTopBlockColor;
        }

        if (innerPointHole != null)
        {
            innerPointHole.GetComponent<Renderer>().material.color = ThemeManager.GetTopBlockColor;
        }
    }

    private void Start()
    {
        CreateSteps();
    }

    public List<GameObject> CreateSteps()
    {
        steps = new List<GameObject>();

        Vector3 direction;

        float stepCount = 0;

        toRight = false;

        Vector2Int boardSize = BoardManager.instance.boardSize;

        // The axis with less room left to the board edge wins. On a 5×8 board at (3,2), the room
        // is 2 against 6, so the steps go right and number 5×3+10 = 25.
        if (boardSize.x - positionOnBoard.x < boardSize.y - positionOnBoard.y)
        {
            toRight = true;
            direction = Vector3.right;
            stepCount = boardSize.x * 3;
        } else if (boardSize.x - positionOnBoard.x > boardSize.y - positionOnBoard.y)
        {
            direction = Vector3.forward;
            stepCount = boardSize.y * 3;
        } else
        {
            // On a tie, the larger coordinate picks the axis; equal coordinates go forward.
            if (positionOnBoard.x > positionOnBoard.y)
            {
                toRight = true;
                direction = Vector3.right;
                stepCount = boardSize.x * 3;
            } else
            {
                direction = Vector3.forward;
                stepCount = boardSize.y * 3;
            }
        }

        stepCount += 10f;

        int tripCount = 0;

        while (stepCount > 0)
        {
            tripCount++;

            GameObject step = Instantiate(stepPrefap, transform);
            // Steps sit 1, 2, 3… units along the direction and one unit down, hidden until
            // stepsMoveUpAndDown raises them to y 0.
            step.transform.localPosition = direction * tripCount + Vector3.down * 1;
            step.SetActive(false);
            step.GetComponent<LineDrawer>().sideTop.SetActive(true);

            // Turns the step 90 degrees about y so it lines up with the x axis.
            if (toRight)
                step.transform.localRotation = Quaternion.Euler(0, 90, 0);
            steps.Add(step);

            stepCount -= 1;
        }

        // Puts the finish at the last step's horizontal position, at y 0, the height the steps are
        // raised to.
        finishPoint.localPosition = direction * tripCount;

        return steps;
    }

    public void stepsMoveUpAndDown()
    {
        GetComponent<LineDrawer>().GlowColorOn(0.2f, 0f);

        for (int i = 0; i < steps.Count; i++)
        {
            if (i == 0)
            {
                GetComponent<LineDrawer>().sideTop.SetActive(true);
                GetComponent<LineDrawer>().sideTop.transform.DOLocalMoveY(-0.05f, Config.endStepMoveUpDuration).SetEase(Ease.InOutQuad);
            } else if (i == steps.Count - 1)
            {
                // The delay (i+1)·speed + duration covers the last step's raise: with 25 steps, a
                // speed of 0.3 and a duration of 0.5, this is 25·0.3+0.5 = 8 seconds. With a
                // single step only the first branch runs, so this glow is never started.
                BoardManager.instance.startObject.GetComponent<LineDrawer>().GlowEnergyPointOn(0.2f, (i + 1) * Config.playerMovementSpeed + Config.endStepMoveUpDuration);
            }

            GameObject step = steps[i];

            // Each step starts playerMovementSpeed later than the one before; with the default
            // 0.3, step 3 starts at 0.9 s and is made visible only then.
            step.transform.DOLocalMoveY(0, Config.endStepMoveUpDuration).SetDelay(i * Config.playerMovementSpeed).SetEase(Ease.InOutQuad).OnStart(() => { step.SetActive(true); })
            .OnComplete(() =>
            {
                step.GetComponent<LineDrawer>().DrawLineOneWay(0.2f);

                step.GetComponent<LineDrawer>().GlowColorOn(0.2f, 0f);

                // A zero-length tween used as a 1.5-second timer.
                step.transform.DOLocalMoveY(0, 0).SetDelay(1.5f).OnComplete(() =>
                {
                    if (step == steps[0])
                        GetComponent<LineDrawer>().sideTop.AddComponent<Rigidbody>();

                    step.GetComponent<Rigidbody>().isKinematic = false;

                    // The step is destroyed 3 seconds after physics takes over, but the steps list
                    // still holds the destroyed references.
                    Destroy(step, 3f);

                }); 
            });
        }

    }
}
