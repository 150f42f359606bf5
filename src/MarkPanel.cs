/*
 * Runs the subscription purchase panel. OnInit looks up the child widgets, picks the purchase
 * notice from TJCfg.adOpen and binds every button. OnOpen fills the localized description and
 * hides the sign-in button, which CloseMarkPanel shows again. Each purchase button calls Pay with
 * an index that picks a week, month or year product, registers success and failure callbacks and
 * hands the product to TJIap.Purchase. The success callbacks and the one-time free day all set
 * Player.main.markTargetTime, hide the panel, call mainPanel.RestoreBuySuccess and save the player
 * config.
 */
using DG.Tweening;
using DG.Tweening.Core;
using DG.Tweening.Plugins.Options;
using System;
using UnityEngine;
using UnityEngine.UI;

public class MarkPanel : PanelLogic
{
    /// <summary>
    /// 主面板
    /// </summary>
    private MainPanel mainPanel;

    private Text desc;

    private Text buyTipText;

    private GameObject details;

    private GameObject TryMark;

    private GameObject WeekMark;

    private Button FreeGetBtn;

    public MarkPanel() : base("MarkPanel")
    {
    }

    protected override void OnClose(bool pushSelf)
    {
    }

    protected override void OnInit()
    {
        // The child lookups run once here, and OnOpen and the button handlers reuse these fields,
        // so OnOpen relies on OnInit having run first.
        FreeGetBtn = gameObject.FindChild<Button>("FreeGetBtn");
        details = gameObject.FindChild("Details");
        // mainPanel is fetched at init and used later by the trial and purchase callbacks to
        // report success through RestoreBuySuccess.
        mainPanel = UIManager.GetPanelScript<MainPanel>();
        desc = gameObject.FindChild<Text>("desc");
        buyTipText = gameObject.FindChild<Text>("BuyTipText");
        // When TJCfg.adOpen is true, the notice adds a line that promises an ad-free experience
        // after any purchase. Otherwise it shows only the unlock line and the uninstall warning.
        if (TJCfg.adOpen)
        {
            buyTipText.text = "购买后解锁所有游戏功能和图片，\n任意消费，均可享受VIP纯净无广告版游戏体验\n注意:如果游戏卸载后，购买的物品将失效！！";
        }
        else
        {
            buyTipText.text = "购买后解锁所有游戏功能和图片,\n注意:如果游戏卸载后，购买的物品将失效！！";
        }
        TryMark = gameObject.FindChild("TryMark");
        WeekMark = gameObject.FindChild("WeekMark");

        BindButton("Restore", RestoreBuy);

        BindButton("CloseMarkPanel", CloseMarkPanel);

        // Button names MarkGetBtn0 to MarkGetBtn2 map to Pay indices 0 week, 1 month and 2 year.
        BindButton("MarkGetBtn0", () => Pay(0));
        BindButton("MarkGetBtn1", () => Pay(1));
        BindButton("MarkGetBtn2", () => Pay(2));

        BindButton("OpenDetails", () =>
        {
            details.SetActive(true);
        });

        BindButton("CloseDetails", () =>
        {
            details.SetActive(false);
        });

        BindButton("FreeGetBtn", () =>
        {
            DateTime time = DateTime.Now;
            // The TryMark PlayerPrefs key makes the free day one-time: once it is set to 1 below,
            // every later press returns here without changing anything.
            if (PlayerPrefs.GetInt("TryMark") != 0)
            {
                return;
            }
            Player.main.markTargetTime = time.AddDays(1);//免费获取解锁一天
            // The panel is looked up through UIManager instead of using this, and it is hidden
            // only if the lookup returns one.
            var panel = UIManager.GetPanelScript<MarkPanel>();
            if (panel != null)
            {
                panel.HideSelf();
            }
            // Passes 1, the same value the monthly purchase passes to RestoreBuySuccess.
            mainPanel.RestoreBuySuccess(1);
            TJGA.T0E(Player.main.unlockImage.Count, Player.main.correntImage.Count);
            PlayerPrefs.SetInt("TryMark", 1);
            Player.main.SaveConfig();      

        });

        BindButton("PrivacyPolicy", () =>
        {
            Application.OpenURL("http://publisher.example/support/privacy-policy/");
        });

        BindButton("TermsofUse", () =>
        {
            Application.OpenURL("http://publisher.example/support/user-agreement/");
        });

        Debug.Log("商店界面初始化");
    }

    private void RestoreBuy()
    {
    }

    protected override void OnOpen(object[] showParams)
    {
        // The full English subscription terms string is the lookup key passed to
        // LanguageManager.Get.
        var text = LanguageManager.Get("Pixel Coloring Premium\n\nPixel Coloring offers three different methods of subscription:\n1) 3-day Trial, then $7.99/week \n2) $18.99/month\n3) $69.99/year\nThe cost will be actually converted into local currency.\nPayment will be charged to iTunes Account at confirmation of purchase.\nSubscription automatically renews unless auto-renew is turned off at least 24-hours. before the end of the current period.\nAccount will be charged for renewal within 24-hours prior to the end of the current period, and identify the cost of the renewal.\nSubscriptions may be managed by the user and auto-renewal may be turned off by going to the user's Account Settings after purchase.\nAny unused portion of a free trial period, if offered, will be forfeited when the user purchases a subscription to that publication, where applicable.");
        // Localized text can hold the two characters backslash and n. Replace turns each pair into
        // a real line break, so "a\nb" typed literally shows as two lines.
        desc.text = text.Replace("\\n","\n");
        Debug.Log("----OnOpen---------" + buyTipText.text);
        // Pairs with SignBtnShow in CloseMarkPanel. Hiding the panel any other way, such as the
        // purchase callbacks calling HideSelf, does not run that call.
        Sign.mInstance.SignBtnHide(); // 隐藏签到按钮
    }

    /// <summary>
    /// 关闭购买面板
    /// </summary>
    private void CloseMarkPanel()
    {
            TJGA.T06("CloseMarkPanel");
            TJGA.Event("close_pay");
            HideSelf();
            TJGA.T0C1();
            Sign.mInstance.SignBtnShow(); // 显示签到按钮
    }

    private void Pay(int index)
    {
        // time is captured when Pay runs and is closed over by the success callbacks, so expiry
        // counts from the button press, not from when success is reported.
        DateTime time = DateTime.Now;

        // Each case builds its own TJIap.Param with a price, a name and two callbacks. Any other
        // index does nothing.
        switch (index)
        {
            case 0://周卡
                TJSDK.Instance.AnalyzeEvent("week");
                TJIap.Param param1 = new TJIap.Param();
                param1.product.price = 8;
                param1.product.name = "周卡";//name
                param1.product.description = "周卡";//description
                // Registered under EventType 发放奖励. It sets expiry seven days after the press. The
                // try block covers hiding the panel, RestoreBuySuccess and clearing TJAds.freeAd,
                // so an exception there is shown to the user while SaveConfig and the calls after
                // it still run.
                param1.cbi.Add(VELMENEX.DevKit.EventType.发放奖励, () =>
                {
                    Player.main.markTargetTime = time.AddDays(7);
                    try
                    {
                        var panel = UIManager.GetPanelScript<MarkPanel>();
                        if (panel != null)
                        {
                            panel.HideSelf();
                        }
                        mainPanel.RestoreBuySuccess(index);
                        TJAds.freeAd = false;
                        SystemText.Show("购买成功！！！");
                    }
                    catch (Exception)
                    {
                        Debug.Log("周卡购买出现异常");
                        SystemText.Show("周卡购买出现异常！！！");
                    }
                    Player.main.SaveConfig();
                    TJSDK.Instance.ShowToast("周卡购买成功");
                    TJSDK.Instance.AnalyzeEvent("payment_8");
                    PushIconPanel.Instance.PushIconClose(); // 关闭推荐位
                    TJAds.RemoveBanner(new TJAds.Param());
                });
                // Registered under 不发奖励. It only shows a failure toast and logs payment_fail_8,
                // leaving markTargetTime unchanged.
                param1.cbi.Add(VELMENEX.DevKit.EventType.不发奖励, () =>
                {
                    TJSDK.Instance.ShowToast("周卡购买失败");
                    TJSDK.Instance.AnalyzeEvent("payment_fail_8");
                });
                TJIap.Purchase(param1);
                // Logged as soon as TJIap.Purchase returns, whichever callback fires later.
                TJGA.Event("week");
                break;
            case 1://月卡
                TJSDK.Instance.AnalyzeEvent("month");
                TJIap.Param param2 = new TJIap.Param();
                param2.product.price = 25;
                param2.product.name = "月卡";//name
                param2.product.description = "月卡";//description
                param2.cbi.Add(VELMENEX.DevKit.EventType.发放奖励, () =>
                {
                    // AddMonths clamps to the last valid day, so a press on January 31 expires on
                    // February 28 or 29.
                    Player.main.markTargetTime = time.AddMonths(1);
                    try
                    {
                        var panel = UIManager.GetPanelScript<MarkPanel>();
                        if (panel != null)
                        {
                            panel.HideSelf();
                        }
                        mainPanel.RestoreBuySuccess(index);
                        TJAds.freeAd = false;
                        SystemText.Show("购买成功！！！");
                    }
                    catch (Exception)
                    {
                        Debug.Log("月卡购买出现异常");
                        SystemText.Show("月卡购买出现异常！！！");
                    }
                    Player.main.SaveConfig();
                    TJSDK.Instance.ShowToast("月卡购买成功");
                    TJSDK.Instance.AnalyzeEvent("payment_25");
                    PushIconPanel.Instance.PushIconClose(); // 关闭推荐位
                    TJAds.RemoveBanner(new TJAds.Param());
                });
                param2.cbi.Add(VELMENEX.DevKit.EventType.不发奖励, () =>
                {
                    TJSDK.Instance.ShowToast("月卡购买失败");
                    TJSDK.Instance.AnalyzeEvent("payment_fail_25");
                });
                TJIap.Purchase(param2);
                TJGA.Event("month");
                break;
            case 2://年卡
                TJSDK.Instance.AnalyzeEvent("year");
                TJIap.Param param3 = new TJIap.Param();
                param3.product.price = 120;
                param3.product.name = "年卡";//name
                param3.product.description = "年卡";//description
                param3.cbi.Add(VELMENEX.DevKit.EventType.发放奖励, () =>
                {
                    // AddYears from February 29 lands on February 28 of the next year.
                    Player.main.markTargetTime = time.AddYears(1);
                    try
                    {
                        var panel = UIManager.GetPanelScript<MarkPanel>();
                        if (panel != null)
                        {
                            panel.HideSelf();
                        }
                        mainPanel.RestoreBuySuccess(index);
                        TJAds.freeAd = false;
                    }
                    catch (Exception)
                    {
                        Debug.Log("年卡购买出现异常");
                        SystemText.Show("年卡购买出现异常！！！");
                    }
                    Player.main.SaveConfig();
                    SystemText.Show("购买成功！！！");
                    TJSDK.Instance.ShowToast("年卡购买成功");
                    TJSDK.Instance.AnalyzeEvent("payment_120");
                    PushIconPanel.Instance.PushIconClose(); // 关闭推荐位
                    TJAds.RemoveBanner(new TJAds.Param());
                });
                param3.cbi.Add(VELMENEX.DevKit.EventType.不发奖励, () =>
                {
                    TJSDK.Instance.ShowToast("年卡购买失败");
                    TJSDK.Instance.AnalyzeEvent("payment_fail_120");
                });
                TJIap.Purchase(param3);
                TJGA.Event("year");
                break;
            // Any other index leaves Pay without building a product or calling TJIap.Purchase.
            default:
                break;
                
        }
    }
}
