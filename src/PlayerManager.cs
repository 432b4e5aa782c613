/*
 * Walks the player along a queue of waypoints by chaining DOTween moves, each completion starting
 * the next step. After the last step, moveEndPath walks to the end object's finish point, then
 * MovePlayerToNextBoard places the player at the next start object. playerIsMoving and
 * onStartPoint track this sequence, and PlayAnimRun keeps the run animation and sound in step.
 * ResetPlayer kills running tweens and puts the player back on the board's start cell.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

using DG.Tweening;

public class PlayerManager : MonoBehaviour
{
    public static PlayerManager instance;
    public Customizer customizer;
    public Animator animator;
    public Vector2Int currentPos;
    public bool playerIsMoving;
    public bool onStartPoint;

    private float takeWaitingduration;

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

        onStartPoint = false;
    }

    public void MovePlayer(Queue<Vector3> path)
    {
        CameraManager.instance.FollowPlayer(false, CameraManager.CameraDistance.follow);
        // Only the first step gets the 0.7 second delay.
        moveStep(path, 0.7f);
    }

    public void moveStep(Queue<Vector3> path, float delay = 0)
    {
        // An empty queue does nothing: no flag changes and moveEndPath is not reached. The queue
        // is consumed as the walk proceeds.
        if (path.Count > 0)
        {
            onStartPoint = false;
            Vector3 next = path.Dequeue();
            // The waypoint's height is dropped, so the player stays at y 0.
            Vector3 lookaroundPos = new Vector3(next.x, 0, next.z);

            playerIsMoving = true;
            transform.DOLookAt(lookaroundPos, Config.playerRotateSpeed).SetDelay(delay);
            transform.DOMove(lookaroundPos, Config.playerMovementSpeed)
                .SetDelay(delay)
                .SetEase(Ease.Linear)
                .OnStart(() =>
                {
                    PlayAnimRun(true);
                })
                .OnComplete(() =>
                {
                    if (path.Count > 0)
                    {
                        moveStep(path);
                    }
                    else
                    {
                        moveEndPath();
                    }
                });
        }
    }

    public void moveEndPath()
    {
        BoardManager boardMng = BoardManager.instance;
        EndObject endObject;
        // A last end object, when set, takes priority over the board's end object.
        if (BoardManager.instance.lastEndObject != null)
        {
            endObject = BoardManager.instance.lastEndObject.GetComponent<EndObject>();
        }
        else
        {
            endObject = boardMng.endObject.GetComponent<EndObject>();
        }
        var lookarroundPos = endObject.finishPoint.position;
        PlayAnimRun(false);
        endObject.stepsMoveUpAndDown();
        transform.DOLookAt(lookarroundPos, Config.playerRotateSpeed);
        // Duration scales with the step count. Example: 4 steps with a movement speed value of 0.3
        // take 1.2 seconds, after a 0.5 second pause.
        transform.DOMove(lookarroundPos, endObject.steps.Count * Config.playerMovementSpeed)
            .SetDelay(.5f)
            .SetEase(Ease.Linear)
            .OnStart(() =>
            {
                playerIsMoving = true;
                PlayAnimRun(true);

            })
            .OnComplete(() =>
            {
                MovePlayerToNextBoard();
            });
    }

    public void ResetPlayer()
    {
        // Stops any walk in progress so its callbacks cannot move the player after the reset.
        transform.DOKill();
        currentPos = BoardManager.instance.startPoint;
        transform.SetParent(BoardManager.instance.levelHolder.transform);
        var worldPos = BoardManager.instance.boardObjectMatrix[currentPos.x, currentPos.y].transform.position;
        worldPos.y = 0;
        transform.position = worldPos;
        transform.localRotation = Quaternion.identity;
    }

    //Move player to next startPoint board.
    public void MovePlayerToNextBoard()
    {
        // With no start object nothing moves, and playerIsMoving keeps its current value.
        if (BoardManager.instance.startObject != null)
        {
            StartObject startObject = BoardManager.instance.startObject.GetComponent<StartObject>();

            var startPos = startObject.beginPoint.position;
            // Jumps to beginPoint, then walks to the object's own position with a duration
            // proportional to the distance.
            transform.position = startPos;

            float dist = Vector3.Distance(startPos, startObject.transform.position);
            transform.DOLookAt(startObject.transform.position, Config.playerRotateSpeed);
            transform.DOMove(startObject.transform.position, dist * Config.playerMovementSpeed)
                .SetEase(Ease.Linear)
                .OnComplete(() =>
                {
                    PlayAnimRun(false);
                    playerIsMoving = false;
                    onStartPoint = true;
                });
        }
    }

    #region Animation

    public void PlayAnimRun(bool isRun)
    {
        // Toggles the running sound together with the Run bool.
        SoundManager.instance.PlaySoundRun(isRun);
        animator.SetBool("Run", isRun);
    }

    public void PlayAnimTurnRight()
    {
        // Trigger names must match the Animator's parameter names exactly.
        animator.SetTrigger("TurnRight");
    }

    public void PlayAnimTurnLeft()
    {
        animator.SetTrigger("Turnleft");
    }

    public void PlayAnimTakeNecessary()
    {
        animator.SetTrigger("TakeNecessary");
    }

    public void PlayTurnBackAnim()
    {
        transform.DORotate(Vector3.zero, 1);
        animator.SetTrigger("TurnBack");
    }
    #endregion
}
