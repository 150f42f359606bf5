/*
 * Shows a rate-the-app panel and grants four unlockable images once the player chooses to rate.
 * Both flags are stored in PlayerPrefs as 0 or 1 under their own names. CommitGame sets HasCommit
 * at once but grants the images in the GetReward coroutine 0.6 seconds later. If that grant never
 * completes, Start repeats it on a later launch, because HasCommit is set and HasGetReward is not.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
using DG.Tweening;
public class Commit : MonoBehaviour
{
    public static bool HasCommit
    {
        // A missing key reads as 0, so a fresh install starts false.
        get { return PlayerPrefs.GetInt("HasCommit",0) == 1; }
        set {
            if (value)
            {

                PlayerPrefs.SetInt("HasCommit" , 1);
            }
            else
            {
                PlayerPrefs.SetInt("HasCommit", 0);
            }
        }
    }
    public static bool HasGetReward
    {
        get { return PlayerPrefs.GetInt("HasGetReward", 0) == 1; }
        set
        {
            if (value)
            {
                PlayerPrefs.SetInt("HasGetReward", 1);
            }
            else
            {
                PlayerPrefs.SetInt("HasGetReward", 0);
            }
        }
    }
    public static Commit instance;
    public GameObject CommitPanel;
    // Start is called before the first frame update
    void Awake()
    {
        instance = this;
    }
    void Start()
    {
        if (HasCommit && !HasGetReward)
        {
            // Each Contains check keeps an id from being added twice if the grant runs again.
            if (!Player.main.unlockImage.Contains("1009010001")) { Player.main.unlockImage.Add("1009010001"); }
            if (!Player.main.unlockImage.Contains("1003020002Fenice")) { Player.main.unlockImage.Add("1003020002Fenice"); }
            if (!Player.main.unlockImage.Contains("1005020005Town")) { Player.main.unlockImage.Add("1005020005Town"); }
            if (!Player.main.unlockImage.Contains("1007010003Elsa")) { Player.main.unlockImage.Add("1007010003Elsa"); }
            UIManager.GetPanelScript<MainPanel>().RestoreBuySuccess(1);
            HasGetReward = true;
        }
    }

    // Update is called once per frame
    void Update()
    {
        
    }

    public void CommitGame() {
        Debug.Log("立即评论");
        // The coroutine runs only up to its first wait before HasCommit is set, so the images
        // arrive after the delay.
        StartCoroutine(GetReward());
        HasCommit = true;
        CommitPanel.SetActive(false);
        RateApp.RateGame();
        TJAds.ShowNormal(new TJAds.Param { });
        TJSDK.Instance.AnalyzeEvent ("qpj_click");
    }
    public void CanncelCommit() {
        Debug.Log("暂不评论");
        CommitPanel.SetActive(false);
        TJSDK.Instance.AnalyzeEvent ("pjjj_click");
    }

    public void CommitShow() {
        Debug.Log("评论功能展示");
        // The condition covers only the SetActive call, so the analytics event is sent either way.
        if(TJCfg.adOpen && !HasCommit)
        CommitPanel.SetActive(true);
        TJSDK.Instance.AnalyzeEvent ("dmzpj_click");
    }
    public void CommitCannel() {
        Debug.Log("评论功能隐藏");
        CommitPanel.SetActive(false);


    }
    /// <summary>
    /// Coroutines stop when their GameObject is deactivated or destroyed. In that case HasGetReward
    /// stays false and Start repeats the grant.
    /// </summary>
    public IEnumerator GetReward() {
        yield return new WaitForSeconds(0.6f);
        Debug.Log("获得到奖励");
        if (!Player.main.unlockImage.Contains("1009010001")) { Player.main.unlockImage.Add("1009010001"); }
        if (!Player.main.unlockImage.Contains("1003020002Fenice")) { Player.main.unlockImage.Add("1003020002Fenice"); }
        if (!Player.main.unlockImage.Contains("1005020005Town")) { Player.main.unlockImage.Add("1005020005Town"); }
        if (!Player.main.unlockImage.Contains("1007010003Elsa")) { Player.main.unlockImage.Add("1007010003Elsa"); }
        UIManager.GetPanelScript<MainPanel>().RestoreBuySuccess(1);
        TJSDK.Instance.ShowToast("恭喜您获得了所有评价图片");
        HasGetReward = true;
    }
}
