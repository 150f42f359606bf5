/*
 * Steps through the children of ImageRoot as guide pages, showing only the current one. OnInit
 * binds the buttons and sets the index to -1, so the Next call in OnOpen shows child 0. Close
 * appears only on the last page. Closing logs an analytics event, shows the Sign button, opens a
 * reward panel once, and stores a PlayerPrefs flag.
 */
using UnityEngine;
using UnityEngine.UI;
using DG.Tweening;
using UnityEngine.Events;
public class GuidePanel : PanelLogic
{
    Transform imgRoot;
    Button next;
    Button close;
    Button left;
    Button right;

    int currentIndex = 0;
    public GuidePanel() : base("GuidePanel") { }

    protected override void OnInit()
    {
        imgRoot = gameObject.FindChild<Transform>("ImageRoot");
        next = gameObject.FindChild<Button>("Next");
        close = gameObject.FindChild<Button>("Close");
        left = gameObject.FindChild<Button>("Left");
        right = gameObject.FindChild<Button>("Right");
        BindButton(close, HideSelf);
        BindButton(next, Next);
        BindButton(left, Previous, ButtonAniType.shake);
        BindButton(right, Next, ButtonAniType.shake);
        close.gameObject.SetActive(false);
        // -1 means no page is shown yet, so the first Next skips hiding a page and moves to index
        // 0.
        currentIndex = -1;
        left.gameObject.SetActive(false);
    }

    protected override void OnOpen(object[] showParams)
    {
        Next();
        TJSDK.Instance.AnalyzeEvent("czyd1_show");
    }

    protected override void OnClose(bool pushSelf)
    {
        base.OnClose(pushSelf);
        TJSDK.Instance.AnalyzeEvent("djks_click");
        Sign.mInstance.SignBtnShow();
        // FirstEnterGame is incremented here, so the reward panel opens only while it is still 0.
        if (Sign.FirstEnterGame == 0)
        {
            Sign.FirstEnterGame++;
            Sign.mInstance.SignRewardPanelShow();
        }
        if (PlayerPrefs.GetInt("GuidePanelClose", 0) == 0)
        {
            PlayerPrefs.SetInt("GuidePanelClose", 1);
        }
        Debug.Log("-----ShowBanner---down-------");
    }

    void Next()
    {
        if(currentIndex != -1)
        {
            imgRoot.GetChild(currentIndex).gameObject.SetActive(false);
        }
        currentIndex ++;
        left.gameObject.SetActive(false);
        right.gameObject.SetActive(false);
        // With 3 children, index 0 hides Left and shows Right, and index 2 shows Left and hides
        // Right.
        left.gameObject.SetActive(currentIndex > 0);
        right.gameObject.SetActive(currentIndex < imgRoot.childCount - 1);
        // The Next button stays bound on the last page, so pressing it sets the index to
        // childCount and closes the panel.
        if (currentIndex >= imgRoot.childCount)
        {
            HideSelf();
        }
        else
        {
            imgRoot.GetChild(currentIndex).gameObject.SetActive(true);
            if (currentIndex == imgRoot.childCount - 1)
            {
                close.gameObject.SetActive(true);
            }
            else
            {
                close.gameObject.SetActive(false);
            }
        }
    }

    void Previous()
    {
        if (currentIndex != -1)
        {
            imgRoot.GetChild(currentIndex).gameObject.SetActive(false);
        }
        // Previous mirrors Next but steps down, and Left is hidden at index 0, so this button
        // cannot step below it.
        currentIndex --;
        left.gameObject.SetActive(false);
        right.gameObject.SetActive(false);
        left.gameObject.SetActive(currentIndex > 0);
        right.gameObject.SetActive(currentIndex < imgRoot.childCount - 1);
        if (currentIndex >= imgRoot.childCount)
        {
            HideSelf();
        }
        else
        {
            imgRoot.GetChild(currentIndex).gameObject.SetActive(true);
            if (currentIndex == imgRoot.childCount - 1)
            {
                close.gameObject.SetActive(true);
            }
            else
            {
                close.gameObject.SetActive(false);
            }
        }
    }
}
