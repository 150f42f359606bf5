/*
 * Pans and zooms an orthographic camera over a square image from touch and mouse input, with
 * Update running a small state machine in movestate each frame. A one-finger drag past 20 pixels
 * pans the view, and on release the last per-frame offset becomes a glide that slows down. Two
 * fingers pinch-zoom, and a still 0.4 second hold enters enlarge mode, where a pointer near a
 * screen edge scrolls the view. Bounds are recomputed every frame from the zoom level, and GetBack
 * tweens the camera back inside them when a gesture ends. ColorUnit reads movestate and
 * moveClickHelper to tell taps from gestures.
 */
using System;
using System.Collections.Generic;
using UnityEngine;
using DG.Tweening;
using UnityEngine.UI;
using UnityEngine.EventSystems;

public class CameraMove : MonoBehaviour
{
    /// <summary>
    /// Added to the position after clamping in drag, pinch and enlarge, so the camera can rest
    /// OFFSET past the bounds until GetBack clamps it.
    /// </summary>
    public Vector3 OFFSET;
    public UnityEngine.UI.Text[] texts;
    /// <summary>
    /// stop is idle, moving is a one-finger drag, slide is the glide after release, scaling is a
    /// pinch, and enlarge is the long-press mode with edge scrolling.
    /// </summary>
    public enum CamMoveState
    {
        stop, moving, slide, scaling, enlarge
    }

    private static CameraMove instance;
    private PointerEventData peData;

    /// <summary>
    /// Falls back to finding the object named GameCamera when read before Awake has run.
    /// </summary>
    public static CameraMove Instance
    {
        get
        {
            if (instance == null)
            {
                instance = GameObject.Find("GameCamera").GetComponent<CameraMove>();
            }
            return instance;
        }
        set
        {
            instance = value;
        }
    }

    public float imageSize;
    public float maxX;
    public float minX;
    public float maxY;
    public float minY;
    public float x_ypercent;
    public float minSize;
    public float maxSize;
    public Camera cam;
    Vector3 currentPoint;
    Vector3 lastPoint;
    Vector3 offSet;
    Vector3 mapPos;
    float startDis;
    float offsetDis;
    public CamMoveState movestate;
    public float sliderForce=1;
    float UIOffset;

    Vector3 lastSlidePos;

    Vector3 initVector3 = new Vector3(9999, 9999, 9999);

    private bool needpoint;
    private bool tweening;
    private Vector3 enlargeStartpoint;
    private Vector3 enlargeTargetPoint;
    private float startO;
    private int tick;
    private int perframeCount;
    private static TimerManager.TimerManagerHandler de;
    private int limitCount = 5000;
    public UserDelegate closeMap = new UserDelegate();
    public List<ColorUnit> units = new List<ColorUnit>();

    private void Awake()
    {
        // Width over height, e.g. 1080 by 1920 gives 0.5625, used to turn the vertical half-height
        // into the horizontal one.
        x_ypercent = (float)Screen.width / (float)Screen.height;
        UIOffset = 0.0859375f;

        instance = this;
        peData = new PointerEventData(EventSystem.current);
    }

    // Use this for initialization
    void Start()
    {
    }
    public bool moveClickHelper = true;

    // Update is called once per frame
    void Update()
    {
        if (cam.orthographicSize != maxSize)
        {

            // Image half-extent ((imageSize + 8) / 200) minus the visible half-height, never below
            // 0; with imageSize 392 and orthographicSize 0.5 this gives 2 - 0.5 = 1.5.
            maxY = Mathf.Max((imageSize + 8.0f) / 200.0f - cam.orthographicSize, 0);
            maxX = Mathf.Max((imageSize + 8.0f) / 200.0f - cam.orthographicSize * x_ypercent, 0);
            // The lower bound reaches further down by UIOffset * 2 * orthographicSize; at size 0.5
            // with maxY 1.5 it is -1.5859375.
            minY = -maxY - UIOffset / 200.0f * cam.orthographicSize * 400; 
            minX = -maxX;
        }
        else
        {
            // Fully zoomed out, the bounds collapse to the origin, so GetBack recentres the image.
            maxY = 0;
            maxX = 0;
            minY = 0;
            minX = 0;
        }

        UpdateUnits();

        if (movestate == CamMoveState.slide)
        {
            Debug.Log("滑行中。。");
            // The lerp factor grows with zoom: 0.1 at size 0.079 gives a long glide, and 1 at
            // maxSize stops it in one frame.
            offSet = Vector3.Lerp(offSet, Vector3.zero, 0.1f + 0.9f * (cam.orthographicSize - 0.079f) / (maxSize - 0.079f));
            // The glide does not clamp, so GetBack pulls the camera inside the bounds once the
            // glide has died out.
            if (Vector3.Distance(offSet, Vector3.zero) < 0.0001f)
            {
                movestate = CamMoveState.stop;
                GetBack();
            }
            mapPos = transform.position;
            mapPos -= offSet;
            transform.position = mapPos;
        }

        // IsOnUI must run before hits is read because it refills hits. A touch on any UI other
        // than EnlargeImage cancels dragging and enlarge and skips the rest of the frame.
        if (Input.touchCount > 0 && IsOnUI(Input.touches[0])&&hits.Count>0)
        {

            if (!hits[0].gameObject.name.Equals("EnlargeImage"))
            {
                if (movestate == CamMoveState.moving)
                {
                    GetBack();
                }
                movestate = CamMoveState.stop;
                enlargeAction.ExecuteCalls(false);
                return;
            }

        }

        // The pinch ends when fewer than two fingers remain. lastPoint is reset so the next drag
        // frame does not jump, and a zoom past maxSize tweens back.
        if (movestate == CamMoveState.scaling && Input.touchCount < 2)
        {
            movestate = CamMoveState.stop;
            lastPoint = Input.mousePosition;
            if (cam.orthographicSize > maxSize)
            {
                cam.DOKill(false);
                cam.DOOrthoSize(maxSize, 0.2f);
            }
            GetBack();
        }

        if (Input.touchCount > 1 && movestate == CamMoveState.enlarge)
        {
            movestate = CamMoveState.stop;
            enlargeAction.ExecuteCalls(false);
        }

        // While tweening is set, all input handling below is skipped.
        if (tweening)
        {
            return;
        }

        // Starts the long-press timer. A drag over 20 pixels, a second finger or a release
        // destroys it, and it does nothing while the GamePanel's aniRoot is active.
        if (Input.GetKeyDown(KeyCode.Mouse0) && Input.touchCount == 1)
        {
            lastPoint = Input.mousePosition;
            if(UIManager.HasPanel<GamePanel>())
            TimerManager.AddDelayTimer("CheckEnlarge", 0.4f, delegate
            {
                var p = UIManager.GetPanelScript<GamePanel>();
                if (p!=null && p.aniRoot.activeSelf) { return; }
                movestate = CamMoveState.enlarge;

                enlargeAction.ExecuteCalls(true);
            });
        }

        // Within the outer 15% horizontally or 20% vertically, the view moves toward that edge,
        // and corners combine both directions. At size 0.58 each step is 2/4500 per frame.
        if (movestate == CamMoveState.enlarge)
        {
            offSet = Vector3.zero;
            if (Input.mousePosition.x > Screen.width * 0.85f)
            {
                offSet += Vector3.right / 4500 * (1+(cam.orthographicSize-0.08f)*2);
            }
            if (Input.mousePosition.x < Screen.width * 0.15f)
            {
                offSet += Vector3.left / 4500 * (1 + (cam.orthographicSize - 0.08f) * 2);
            }
            if (Input.mousePosition.y > Screen.height * 0.8f)
            {
                offSet += Vector3.up / 4500 * (1 + (cam.orthographicSize - 0.08f) * 2);
            }
            if (Input.mousePosition.y < Screen.height * 0.2f)
            {
                offSet += Vector3.down / 4500 * (1 + (cam.orthographicSize - 0.08f) * 2);
            }
            mapPos = transform.position;
            mapPos += offSet* transform.localScale.x* Time.timeScale;
            if (mapPos.x >= maxX)
            {
                mapPos.x = maxX;
            }
            if (mapPos.x <= minX)
            {
                mapPos.x = minX;
            }
            if (mapPos.y <= minY)
            {
                mapPos.y = minY;
            }
            if (mapPos.y >= maxY)
            {
                mapPos.y = maxY;
            }
            transform.position = mapPos+OFFSET;

        }

        if (Input.GetKey(KeyCode.Mouse0) && Input.touchCount == 1)
        {

            // The 20 pixel threshold separates a drag from a tap. Entering moving clears
            // moveClickHelper so ColorUnit ignores the touch, and it cancels all pending
            // long-press timers.
            if (movestate == CamMoveState.stop && Vector3.Distance(lastPoint, Input.mousePosition) > 20)
            {
                movestate = CamMoveState.moving;
                moveClickHelper = false;
                TimerManager.Destroy("waitmoveClickHelper");
                TimerManager.Destroy("CheckEnlarge");
                TimerManager.Destroy("CheckEnlarge2");
            }

            if (movestate == CamMoveState.moving || movestate == CamMoveState.slide)
            {


                currentPoint = Input.mousePosition;
                // Screen delta scaled up with zoom: 100 pixels at size 0.33 gives 0.01 * 2 = 0.02.
                // It is subtracted so the image follows the finger, and it stays unclamped until
                // GetBack.
                offSet = (currentPoint - lastPoint) / 10000 * (1 +(cam.orthographicSize-0.08f)*4);

                lastPoint = currentPoint;
                mapPos = transform.position;
                mapPos -= offSet* transform.localScale.x;
                transform.position = mapPos+OFFSET;
            }
        }

        if (Input.GetKeyUp(KeyCode.Mouse0) && movestate == CamMoveState.moving)
        {
            // offSet still holds the last frame's movement, so a slow release stops and clamps,
            // while a fast one sets the glide's starting speed.
            if (Vector3.Distance(offSet, Vector3.zero) < 0.01f)
            {
                movestate = CamMoveState.stop;
                GetBack();
            }
            else
            {
                movestate = CamMoveState.slide;
                lastSlidePos = initVector3;

            }
            // moveClickHelper returns only after 0.02 seconds, so ColorUnit's click handlers
            // running on this release frame still see a gesture and do not fire.
            TimerManager.AddDelayTimer("waitmoveClickHelper", 0.02f, delegate {
                moveClickHelper = true;
            });
        }
        // Any release cancels the pending long-press timers and ends enlarge mode.
        if (Input.GetKeyUp(KeyCode.Mouse0))
        {
            TimerManager.Destroy("CheckEnlarge");
            TimerManager.Destroy("CheckEnlarge2");
            
            if (movestate == CamMoveState.enlarge)
            {
                movestate = CamMoveState.stop;
                enlargeAction.ExecuteCalls(false);
            }
        }

        if (Input.touchCount == 2)
        {
            if (Input.GetTouch(1).phase == TouchPhase.Began)
            {
                // startDis is zeroed so the first pinch frame only records the finger distance
                // instead of zooming against a stale one.
                movestate = CamMoveState.scaling;
                startDis = 0;
                TimerManager.Destroy("CheckEnlarge");
                TimerManager.Destroy("CheckEnlarge2");
                enlargeStartpoint = transform.position;

                lastPoint = Input.mousePosition;
            }
        }

        if (Input.touchCount == 2)
        {

            Touch touchZero = Input.GetTouch(0);
            Touch touchOne = Input.GetTouch(1);
            offsetDis = Vector2.Distance(touchZero.position, touchOne.position);
            TimerManager.Destroy("CheckEnlarge");
            TimerManager.Destroy("CheckEnlarge2");
            if (startDis != 0)
            {
                Debug.Log((cam.orthographicSize-0.079f)/(maxSize-0.079f));
                // Spreading the fingers lowers the size (zooms in). With maxSize 0.7 at size 0.7,
                // a 100 pixel spread gives 0.8 * -100 / 2000 * 3 * 1.1 = -0.132, and the last
                // factor slows zoom near the minimum.
                cam.orthographicSize += 0.8f*( startDis - offsetDis)/ 2000 *((maxSize-0.2f)*4+1)* ( (cam.orthographicSize - 0.079f) / (maxSize - 0.079f)+0.1f);
            }
            startDis = Vector2.Distance(Input.GetTouch(0).position, Input.GetTouch(1).position);

            if (cam.orthographicSize <= minSize)
            {
                cam.orthographicSize = minSize;
            }
            // Allows a 40% overshoot past maxSize, which the pinch-end step tweens back.
            if (cam.orthographicSize >= maxSize*1.4f)
            {
                cam.orthographicSize = maxSize*1.4f;
            }

            // Pans while pinching, using the same formula as a one-finger drag.
            currentPoint = Input.mousePosition;
            offSet = (currentPoint - lastPoint) / 10000 * (1 + (cam.orthographicSize - 0.08f) * 4);

            lastPoint = currentPoint;
            mapPos = transform.position;
            mapPos -= offSet * transform.localScale.x;
            transform.position = mapPos + OFFSET;
        }
    }
    void UpdateUnits()
    {
    }
    List<RaycastResult> hits = new List<RaycastResult>(); 
    // 判定是否在UI上
    bool IsOnUI(Touch touch)
    {
        if (this.peData == null)
        {
            return false;
        }
        this.peData.position = touch.position;
        hits.Clear();
        EventSystem.current.RaycastAll(this.peData, hits);
        if (EventSystem.current.IsPointerOverGameObject(touch.fingerId))
        {
            return true;
        }
        return false;
    }
    void TouchPoint()
    {
        Vector3 ud;
    }
    /// <summary>
    /// Called with true when enlarge mode starts and with false when it ends.
    /// </summary>
    public UserDelegate enlargeAction = new UserDelegate();

    /// <summary>
    /// Clamps the position into this frame's bounds and tweens there over 0.2 seconds, but only if
    /// clamping changed it. After 0.1 seconds it cancels the long-press timers, so a touch during
    /// the snap-back does not turn into enlarge.
    /// </summary>
    public void GetBack()
    {
        mapPos = transform.position;
        var c = mapPos;
        if (mapPos.x >= maxX)
        {
            mapPos.x = maxX;
        }
        if (mapPos.x <= minX)
        {
            mapPos.x = minX;
        }
        if (mapPos.y <= minY)
        {
            mapPos.y = minY;
        }
        if (mapPos.y >= maxY)
        {
            mapPos.y = maxY;
        }
        if (!c.Equals(mapPos))
        {
            
            transform.DOMove(mapPos, 0.2f);
            TimerManager.AddDelayTimer("waitCheckEnlarge", 0.1f, delegate
             {
                 TimerManager.Destroy("CheckEnlarge");
                 TimerManager.Destroy("CheckEnlarge2");
             });

        }

    }
}
