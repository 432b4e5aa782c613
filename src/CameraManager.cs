/*
 * Moves an orthographic camera with DOTween between a view of the whole board and views that
 * follow the player. The camera always sits at cameraOffset from the point it targets, and
 * LateUpdate eases it toward the player while followPlayer is set and turns it toward the player
 * while lookAtPlayer is set. SetCameraWithBoardSize frames a new level, and only when the camera
 * arrives does it destroy the previous board, block groups and environment and raise the new
 * blocks. isCameraSendToNewLevel blocks a second new-level move and makes SetCameraDistance
 * complete that move instead of dropping it.
 */
using UnityEngine;
using DG.Tweening;
using UnityEngine.PostProcessing;

public class CameraManager : MonoBehaviour
{
    public static CameraManager instance;
    /// <summary>
    /// Fixed offset from the target point; added to every target in SetCameraPosition and
    /// LateUpdate.
    /// </summary>
    Vector3 cameraOffset = new Vector3(-20.0f,20.0f,-20f);
    Vector3 cameraAngle = new Vector3(35,45,0);

    Camera cam;
    public float smoothing = 5f;
    public bool isBusy;
    bool followPlayer;
    bool lookAtPlayer;
    float lookAtPlayerOffsetDistance;
    /// <summary>
    /// True while the camera travels to a new level; cleared in that move's completion callback.
    /// </summary>
    public bool isCameraSendToNewLevel;

    public bool isCameraOnTheNewLevel;


    private void Awake() {
        if (instance==null) {
            instance = this;
        }
        else if (instance!=this) {
            Destroy(gameObject);
        }
        
        cam = GetComponent<Camera>();
        transform.position = cameraOffset; 
        cam.orthographicSize = 8f;
        // Post-processing is switched off at start.
        GetComponent<PostProcessingBehaviour>().enabled=false;
        

    }

    private void LateUpdate() {
        if (followPlayer)
        {

            Vector3 desiredPosition = PlayerManager.instance.transform.position + cameraOffset;
			// The factor is 10 times the frame time; at 60 fps that is about 0.17, so each frame
			// covers roughly a sixth of the remaining gap, and the easing depends on frame rate.
			Vector3 smoothedPosition = Vector3.Lerp (transform.position, desiredPosition, 10.0f * Time.deltaTime);
			transform.position = smoothedPosition;
        }
        if (lookAtPlayer)
        {
            // Aims at a point lookAtPlayerOffsetDistance below the player; the near view uses 0.5,
            // a point just under the player.
            transform.LookAt(PlayerManager.instance.transform.position+Vector3.down * lookAtPlayerOffsetDistance);
            
        }

    }
    public delegate void SetCameraAfterDelegate();
    public void SetCamera(Vector3 boardPosition, float size, float duration, float delay = 0, SetCameraAfterDelegate setCameraAfterDelegate = null)
    {
        // Following stops first so LateUpdate does not fight the position tween.
        FollowPlayer(false,CameraManager.CameraDistance.follow);
        // Shifts the target forward by half the height-width difference; a 4x8 board moves it 2
        // units along z.
        float offset = (BoardManager.instance.boardSize.y - BoardManager.instance.boardSize.x)/2f ;

        SetCameraPosition(boardPosition+Vector3.forward*offset , duration, delay,setCameraAfterDelegate);
        transform.DORotate(cameraAngle, duration).SetDelay(delay);
        cam.DOOrthoSize(size, duration).SetDelay(delay);
        
    }
    public void SetCameraPosition(Vector3 position, float duration, float delay = 0,SetCameraAfterDelegate setCameraAfterDelegate = null)
    {
        // Callers pass the point to look at; the offset is added here and the callback runs only
        // when the move completes.
        transform.DOMove(position + cameraOffset, duration).SetDelay(delay).OnComplete(
            ()=>{
                if(setCameraAfterDelegate!=null){
                    setCameraAfterDelegate();
                    print(isCameraSendToNewLevel);
                }
            }
        );
    }
    public void SetCameraWithBoardSize(Vector2Int boardSize, Vector3 centerPos, float duration, float delay)
    {
        // A second call during a move to a new level returns without restarting it.
        if (isCameraSendToNewLevel)
        {
            return;
        }
        isCameraSendToNewLevel=true;
        isCameraOnTheNewLevel = false;
        // Size is the mean of width and height, raised to Config.minCameraSize; a 6x8 board gives
        // 7, so ortho size 11 over a 2-second move if 7 is not below the minimum.
        float calculatedBoardSize = (boardSize.x+boardSize.y)/2f;

        if (calculatedBoardSize<Config.minCameraSize)
        {
            calculatedBoardSize = Config.minCameraSize;
        }

        instance.SetCamera(centerPos, (calculatedBoardSize * 1.5f)+0.5f, 2,0,() =>{
            isCameraSendToNewLevel=false;
            isCameraOnTheNewLevel=true;
            // The old level's content is removed only after the camera has left it, then the new
            // blocks and block groups rise.
            BoardManager.instance.DestroyPreviousBoard();
            BlockGroupsManager.instance.DestroyPreviousBlockGroups();
            WorldManager.instance.DestroyPreviousEnvironment();
            BoardManager.instance.BlocksMoveUp();
            BlockGroupsManager.instance.MoveUpBlockGroups(1, 1);
            // On world index 1, level 2, a rating popup is shown whose OK button opens a store
            // page.
            if (Config.WorldOrderIndex==1 && LevelManager.instance.levelID==2 ){
                var message = PopupManager.instance.CreateMessagePopup();
                message.SetMessageText("<color=#D9CA1C>RATE US</color>\n<sprite=\"Star\" index=0><sprite=\"Star\" index=0><sprite=\"Star\" index=0><sprite=\"Star\" index=0><sprite=\"Star\" index=0>");
                message.SetOKCallback(()=>{
                    Application.OpenURL("market://details?id=com.lemoongames.path");
                });
                message.Show();
            }
            // Starts the hint reminder countdown for the level just reached.
            ButtonsPanel.instance.RemindHintAfter();


        });
    }

    
    public void Shake()
    {
        // One-second shake of strength 0.1, vibrato 50 and randomness 90, with snapping on.
        cam.DOShakePosition(1, 0.1f, 50, 90, true).SetEase(Ease.OutQuad);
    }

    /// <summary>
    /// Enabling defers to SetCameraDistance; disabling only clears both flags and leaves the camera
    /// where it is.
    /// </summary>
    public void FollowPlayer(bool isFollow, CameraDistance cameraDistance = CameraDistance.follow){
        if(isFollow){
            SetCameraDistance(cameraDistance,0.5f);
        }else{
            followPlayer=false;
            lookAtPlayer=false;
        }
    }

    public enum CameraDistance{
        near,middle,far,follow,followEndPath
    }

    /// <summary>
    /// Killing the transform and camera tweens first stops an earlier framing from fighting the new
    /// one. A move to a new level is completed instead, so its callback still clears
    /// isCameraSendToNewLevel and swaps the boards.
    /// </summary>
    public void SetCameraDistance(CameraDistance cameraDistance = CameraDistance.far, float duration = 0.5f){
        transform.DOKill(isCameraSendToNewLevel);
        cam.DOKill();
        print(cameraDistance);
        switch (cameraDistance)
        {
            case CameraDistance.near:
                // Near view: the target lies 10.2 below the player, and the camera then turns
                // toward the player each frame.
                SetCameraPosition(PlayerManager.instance.transform.position+new Vector3(0,-10.2f,0),duration);
                lookAtPlayer=true;
                followPlayer=false;
                lookAtPlayerOffsetDistance = 0.5f;
                // Zoom always lasts 0.5 s here, whatever duration was passed.
                cam.DOOrthoSize(2.8f,0.5f);
                break;
            case CameraDistance.middle:
                // Middle view moves no target itself; LateUpdate follows the player from here on.
                followPlayer=true;
                lookAtPlayerOffsetDistance = -0.5f;
                cam.DOOrthoSize(5,0.5f);

                break;
            case CameraDistance.far:
                lookAtPlayer=false;
                followPlayer=false;
                
                Vector2Int boardSpecs = BoardManager.instance.boardSize;
                // Same sizing as SetCameraWithBoardSize but without the extra 0.5.
                float calculatedBoardSize = (boardSpecs.x+boardSpecs.y)/2f;

                if (calculatedBoardSize<Config.minCameraSize)
                {
                    calculatedBoardSize = Config.minCameraSize;
                }
                
                float offset = (BoardManager.instance.boardSize.y - BoardManager.instance.boardSize.x)/2f ;


                SetCameraPosition(BoardManager.instance.levelHolder.transform.position+Vector3.forward*offset , duration);
                
                transform.DORotate(cameraAngle, 0.5f);
                cam.DOOrthoSize(calculatedBoardSize * 1.5f, 0.5f);
                break;

            case CameraDistance.follow:
                // An empty callback is passed, so nothing runs when this move completes.
                SetCameraPosition(PlayerManager.instance.transform.position,0.5f,0,()=>{});

                // Following starts only after the zoom finishes, leaving the position tween to
                // itself until then.
                cam.DOOrthoSize(5,0.5f).OnComplete(()=>{
                    followPlayer=true;
                });
                break;
                
            case CameraDistance.followEndPath:
                // A zero-length rotation snaps to the fixed angle and switches following on when
                // it completes.
                transform.DORotate(cameraAngle, 0).OnComplete(()=>{
                    followPlayer=true;
                });
                cam.DOOrthoSize(5,0.5f);
                break;
        }
    }

    
}
