/*
 * Shows a single-message popup. Show has UIManager.CreatePanel create it with the text as its only
 * parameter, and OnOpen localizes showParams[0] and binds Close and OKBtn to hide it.
 */
using UnityEngine;
using UnityEngine.UI;
using DG.Tweening;

public class SystemText : PanelLogic
{
    private Text text;

    public SystemText() : base(nameof(SystemText))
    {

    }

    public static void Show(string text)
    {
        UIManager.CreatePanel<SystemText>(true, text);
    }

    protected override void OnClose(bool pushSelf)
    {

    }

    protected override void OnInit()
    {

    }

    protected override void OnOpen(object[] showParams)
    {
        string showText = (string)showParams[0];
        text = gameObject.FindChild<Text>("Text");
        text.text = LanguageManager.Get(showText);
        BindButton("Close", HideSelf);
        BindButton("OKBtn", HideSelf);
    }
}
