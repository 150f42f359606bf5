/*
 * Two UI building blocks share this file. NumText overrides the text setter of a UI Text, so
 * numeric strings from 1000 up are stored with two decimals and a K, M or B suffix. PanelLogic is
 * the panel base class: Init records the name, layer and sort order and then calls OnInit. Open
 * and Close toggle isShowing and route to OnOpen, OnRefresh or OnClose. Setting UIFlag writes the
 * sort order to the panel's Canvas.
 */
using System;
using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// 自定义分数字体
/// </summary>
[AddComponentMenu("UI/NumText")]
public class NumText : Text
{
    public override string text
    {
        get
        {
            // Returns the stored form, so after "1234" is assigned the getter gives the
            // abbreviated text, not the raw digits.
            return m_Text;
        }
        set
        {
            // Null and empty both clear the text. If it is already empty, nothing is marked dirty,
            // and clearing requests a redraw without a layout pass.
            if (string.IsNullOrEmpty(value))
            {
                if (string.IsNullOrEmpty(m_Text))
                    return;
                m_Text = string.Empty;
                SetVerticesDirty();
            }
            else if (m_Text != value)
            {
                // For example, "1234" parses to 1234 and takes the K branch, where 1.234 formatted
                // as "0.00" gives "1.23" before the suffix. "2500000" gives "2.50" with M.
                long num = UtilTools.LongParse(value);
                if (num < 1000)
                {
                    // Below 1000 the incoming string is kept as given, not the parsed number.
                    m_Text = value;
                }else if (num >= 1000 && num < 1000000)
                {
                    m_Text = UtilTools.StringBuilder((num / 1000f).ToString("0.00"), "K");
                }
                else if(num >= 1000000 && num < 1000000000)
                {
                    m_Text = UtilTools.StringBuilder((num / 1000000f).ToString("0.00"), "M");
                }
                else if (num >= 1000000000)
                {
                    m_Text = UtilTools.StringBuilder((num / 1000000000f).ToString("0.00"), "B");
                }
                SetVerticesDirty();
                SetLayoutDirty();
            }
        }
    }

    protected override void OnEnable()
    {
        base.OnEnable();
    }

    protected override void OnDisable()
    {
        base.OnDisable();
    }
}

public class PanelLogic : UIBase
{
    private string _panelName;

    public string panelName { get { return _panelName; } }

    public bool isShowing;

    public bool bDestoryOnHide = false;

    public int uiFlag = 1;

    public bool isSound = true;




    public PanelLogic(string prefabId)
    {
        _panelName = prefabId;
    }

    public int UIFlag
    {
        get { return uiFlag; }
        set
        {
            uiFlag = value;
            ChangeFlag();
        }
    }
    /// <summary>
    /// Every initialized panel gets bDestoryOnHide set to true. Top-layer panels join
    /// UIManager.topPanels before their sort order is computed, and OnInit runs last, so subclasses
    /// see uiFlag already applied.
    /// </summary>
    public void Init(string panelName)
    {
        _panelName = panelName;
        var layer = UIManager.GetPanelLayer(this);
        bDestoryOnHide = true;
        if (layer == UILayer.Top)
        {
            //记录弹出窗口
            UIManager.topPanels.Add(this);
        }
        UpdateUIFlag(layer);
        OnInit();
    }
        
    /// <summary>
    /// Top-layer panels add GetTopPanelIndex to the layer value, so index 2 sorts two above the
    /// base Top order. Other layers use their enum value unchanged.
    /// </summary>
    private void UpdateUIFlag(UILayer flag)
    {
        if (flag == UILayer.Top)
        {
            //弹出窗口默认在toppanel层级后增加
            flag += UIManager.GetTopPanelIndex(this);
        }
        //ui管理层级转换为canvas管理层级
        UIFlag = (int)flag;
    }


    public void UpdateUIFlag()
    {
        var layer = UIManager.GetPanelLayer(this);
        UpdateUIFlag(layer);
    }

    /// <summary>
    /// Every call activates the gameObject. Only a call made while not showing runs OnOpen and
    /// FindMaterial; later calls run OnRefresh. Exceptions are logged, so OnPanelOpenFunc still
    /// runs.
    /// </summary>
    public virtual void Open(params object[] showParams)
    {
        gameObject.SetActive(true);
        if (!isShowing)
        {
            isShowing = true;
            try
            {
                OnOpen(showParams);

                FindMaterial(transform);
            }
            catch (Exception e)
            {
                LogSystem.LogError(e);
            }
           
        }
        else
        {
            OnRefresh(showParams);
        }

        UIManager.OnPanelOpenFunc(this);
    }

    /// <summary>
    /// Does nothing unless the panel is showing, so repeated closes run OnClose and
    /// DestoryImageMaterial only once.
    /// </summary>
    public virtual void Close(bool pushSelf = true)
    {
        if (isShowing)
        {
            isShowing = false;
            OnClose(pushSelf);

            DestoryImageMaterial();
        }
    }

    protected virtual void PlayOpenAudio()
    {

    }

    protected virtual void OnInit() { }

    protected virtual void OnOpen(object[] showParams) { }

    protected virtual void OnClose(bool pushSelf) { }

    protected virtual void OnRefresh(object[] showParams) { }

    protected virtual void OnClick(GameObject sender, object param) { }

    protected virtual void OnClickClose()
    {
    }

    public void HideSelf(bool backPanel)
    {
        UIManager.HidePanel(this);
    }

    public void HideSelf()
    {
        UIManager.HidePanel(this);
    }

    public bool IsShow()
    {
        return isShowing;
    }
    /// <summary>
    /// Without a Canvas the value is stored but has no effect. With one, overrideSorting lets
    /// sortingOrder apply apart from the parent canvas.
    /// </summary>
    private void ChangeFlag()
    {
        if (this == null || gameObject == null)
        {
            return;
        }
        Canvas c = gameObject.GetComponent<Canvas>();
        if (c != null)
        {
            c.overrideSorting = true;
            c.sortingOrder = uiFlag;
            
        }
    }
}
