/*
 * Plain data holder for one tab with no behavior of its own: public fields for its button, text,
 * images, panel and an Action, plus a field of the bool-returning ToggleEnableAction delegate
 * type.
 */
using System;
using DG.Tweening;
using DG.Tweening.Core;
using DG.Tweening.Plugins.Options;
using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// GamePanel相关的TabPanel类，方便针对具体UI摆放
/// </summary>
public class ToggleTab
{
    public Button m_TabBtn;        //切换按钮
    public Text m_TabText;          //切换文本
    public Image m_ActiveObj;      // 显示图片
    public GameObject m_NoActiveObj; //未激活按钮
    public GameObject m_TabPanel;   //具体的功能面板
    public Action m_ToggleAction;  //操作相应的绑定
    public ToggleEnableAction m_ToggleEnableAction;//点击响应的条件设置
    public float m_ProtectTime;

    //响应条件的委托
    public delegate bool ToggleEnableAction();

}
