/*
 * A tappable colour cell that reports selection through onPointDown and holds its fill and number
 * colours. Nothing fires while CameraMove's moveClickHelper is false or several fingers are down.
 * In enlarge mode a press fires at once; in stop mode a short tap fires on release and a 0.4
 * second hold fires through the CheckEnlarge2 timer. A colour set while the cell is off-screen can
 * be queued in visiableColor and is applied when the cell becomes visible.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.EventSystems;
/// <summary>
///
/// the unit of color object in the canvas
/// </summary>
public class ColorUnit : MonoBehaviour
{
    private List<RaycastResult> hits = new List<RaycastResult>();// 判定是否在ui上会用到
    private bool isRendering;
    private float curtTime;
    private float lastTime;
    //显示颜色按钮
    public SpriteRenderer ColorImage;
    //黑色边框
    public GameObject KuangBlack;
    //黄色边框
    public GameObject KuangWhite;
    //显示数字编号
    public TextMesh NumText;
    public GameObject viewRoot;

    PointerEventData peData;
    public UserDelegate onPointDown = new UserDelegate();

    public static Color imageGray = new Color(0.85f, 0.85f, 0.85f);
    public static Color textGray = new Color(0.454f, 0.454f, 0.454f);
    public bool visiable;
    public Color visiableColor = Color.clear;
    public Color visiableTextColor = Color.clear;
    private void OnMouseDown()
    {
        if (!CameraMove.Instance.moveClickHelper) { return; }

        if (Input.touchCount > 1) { 
            return;
        }


        if (CameraMove.Instance.movestate == CameraMove.CamMoveState.enlarge)
        {
            onPointDown.ExecuteCalls();

        }
        else if (CameraMove.Instance.movestate == CameraMove.CamMoveState.stop)
        {
            if (Input.touchCount == 1 && IsOnUI(Input.touches[0]))
            {
                return;
            }
            // The callback re-checks moveClickHelper and the touch count, because a drag or a
            // second finger may start during the wait. Leaving or releasing the cell destroys this
            // timer.
            TimerManager.AddDelayTimer("CheckEnlarge2", 0.4f, delegate {
                if (!CameraMove.Instance.moveClickHelper) { return; }


                if (Input.touchCount > 1) {
                    return;
                }


                onPointDown.ExecuteCalls(); }); ;//进入放大状态（平移）
        }

    }

    /// <summary>
    /// Creates peData on first use, and hits is refilled on every call.
    /// </summary>
    private bool IsOnUI(Touch touch)
    {
        if (peData == null)
        {
            peData = new PointerEventData(EventSystem.current);
        }
        peData.position = touch.position;
        hits.Clear();
        EventSystem.current.RaycastAll(peData,hits);
        if (EventSystem.current.IsPointerOverGameObject(touch.fingerId))
        {
            return true;
        }
        return false;
    }
    private void OnMouseExit()
    {
        TimerManager.Destroy("CheckEnlarge2");
    }
    private void OnMouseUp()
    {
        TimerManager.Destroy("CheckEnlarge2");
      
    }
    /// <summary>
    /// die image to gray
    /// </summary>
    /// <param name="gray"></param>
    public void SetImggray(bool gray)
    {
        ColorImage.color = gray ? imageGray : Color.white;

    }

    /// <summary>
    /// The text colour is derived from ColorImage.color, so call SetImggray first.
    /// </summary>
    public void SetTextgray(bool gray)
    {
        NumText.color = gray ? GetTextcolor(textGray) : GetTextcolor(Color.black);

    }

    private void OnBecameVisible()
    {
        visiable = true;
        // Color.clear means nothing is queued, so a transparent colour cannot be queued. Both
        // queued colours are cleared once applied.
        if (!visiableColor.Equals(Color.clear))
        {
            ColorImage.color = visiableColor;
            NumText.color = visiableTextColor;
            visiableColor = Color.clear;
            visiableTextColor = Color.clear;
        }
    }

    private void OnBecameInvisible()
    {
        visiable = false;
    }

    private void OnMouseUpAsButton()
    {
        if (!CameraMove.Instance.moveClickHelper) { return; }
        if (Input.touchCount == 1)
            onPointDown.ExecuteCalls();

    }

    private void OnWillRenderObject()
    {
        // Stores the time whenever a camera is about to render this cell.
        curtTime = Time.time;
    }

    public void UpdarteP()
    {
        ColorImage.enabled = true;
    }

    public Color GetTextcolor(Color colorGray)
    {
        float h, s, v;
        Color.RGBToHSV(ColorImage.color, out h, out s, out v);
        // Dark fills (HSV value below 0.6) get white text and others get the passed colour.
        // imageGray has value 0.85, so greyed cells get the grey text.
        if (v < 0.6f)
        {
            return Color.white;
        }
        return colorGray;
    }

    public void OnCollisionEnter2D(Collision2D other) {
        Debug.Log("2D"+other.gameObject.name);
    }
    public void OnCollisionEnter(Collision other)
    {
        Debug.Log("3D" + other.gameObject.name);
    }
}
