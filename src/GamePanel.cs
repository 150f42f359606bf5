/*
 * Drives the coloring screen: it wires the palette, eraser, quit and share buttons, tracks how
 * many regions are still wrong, and replays the finished picture pixel by pixel. Palette buttons
 * built in SetColors and the eraser both write the current selection into GameControl.Instance,
 * while CheckOwnedImage, subscribed through StartCheckOwnedImage, recomputes progress whenever the
 * correct count changes. OnOpen needs the image ID as its first show parameter, and OnClose
 * removes the subscriptions that OnOpen and StartCheckOwnedImage added. For the replay,
 * SetAniTexture2D must supply the base texture before StartAni or Replay clone it; FixedUpdate
 * then feeds SetPoint until the point list runs out, and CheckAndStopRec restores the controls and
 * runs any save action queued by Save.
 */
using System.Collections;
using UnityEngine;
using UnityEngine.UI;
using System.Collections.Generic;
using System;
using DG.Tweening;
using TJ.DevKit;

public class GamePanel : PanelLogic
{
    public Sprite[] EarseTip;

    /// <summary>
    /// Arms the ad-mode eraser. Every palette button press sets it true and an ad-mode eraser press
    /// clears it, so a second eraser tap without picking a color in between only sends the
    /// analytics event.
    /// </summary>
    private bool HasPointed = true;

    private string lastID;

    /// <summary>
    /// FixedUpdate draws one replay pixel every tickLimit fixed steps; StartAni recomputes it from
    /// the length of the history.
    /// </summary>
    private int tickLimit = 1;

    private Canvas canvas;

    private GameObject colorRoot;
    private GameObject colorRootContent;
    private GameObject enlargeImage;

    /// <summary>
    /// Added to the canvas-local cursor position so the magnifier sits above the finger; the
    /// Vector2 converts to a Vector3 with z = 0.
    /// </summary>
    private Vector3 offset = new Vector2(0, 300);

    public GameObject aniRoot;

    private Image AniImage;

    private Image playAniBtn;

    private Image quitBtnImg;

    public GameObject buttomColors;

    private Button quitBtn;

    private GameObject waitingRoot;

    private Button lastBtn;

    private RectTransform successRoot;
    private RectTransform successImage;
    private GameObject playAniBtnRoot;
    private Button eraserBtn;
    private RectTransform wrongTip;
    private GameObject ShareBtns;
    private Button MainMenu;
    private Button closeAniRootBtn;
    private GameObject congratulationRoot;
    private Image congratulationImage;
    private bool HasEasered = false;
    /// <summary>
    /// Eraser uses counted in ad mode only; the reward callback sets it back to MaxUseEaserCount
    /// rather than to zero, so each watched ad covers exactly the use it triggers.
    /// </summary>
    private int HasUseEaserCount = 0;
    public const int MaxUseEaserCount = 1;

    /// <summary>
    /// Number of regions not yet colored correctly, refreshed by CheckOwnedImage; zero means the
    /// picture is finished, and Update and the quit paths read it.
    /// </summary>
    private int left;
    /// <summary>
    /// Make sure the 30% and 70% toasts fire only once each, even if the percentage hits the value
    /// again.
    /// </summary>
    private bool Rate_30;
    private bool Rate_70;
    /// <summary>
    /// Palette buttons keyed by their 0-based palette index, filled by SetColors.
    /// </summary>
    private Dictionary<int, Button> btns;
    private Color quitBtnColor;
    private string imageID;
    /// <summary>
    /// Set when this image is moved to the front of the owned list, and passed to MainPanel.Show so
    /// the main screen knows to rebuild.
    /// </summary>
    private bool refreshOwned;
    private GameObject topLogo;
    private string Level;
    /// <summary>
    /// Region GameControl reports as wrong once every region is filled; while it is set, Update
    /// keeps wrongTip over it.
    /// </summary>
    private ColorUnit wrongUnit;
    private int tick;
    private List<PointData> pointDatas;
    /// <summary>
    /// Gates the restore of the replay controls in CheckAndStopRec until the 10-second timer has
    /// fired, when Replay has cleared it.
    /// </summary>
    private bool canShowShareBtns;

    public GamePanel() : base("GamePanel")
    {
    }

    /// <summary>
    /// Caches child objects by name and binds every button. Must run before the other members,
    /// since they all use these cached references.
    /// </summary>
    protected override void OnInit()
    {
        Delete();
        startDraw = false;
        canvas = GetComponent<Canvas>();
        quitBtnColor = Color.white;
        aniRoot = gameObject.FindChild("AniRoot");
        ShareBtns = gameObject.FindChild("ShareBtns");
        successRoot = gameObject.FindChild<RectTransform>("SuccessRoot");
        successImage = gameObject.FindChild<RectTransform>("SuccessImage");
        waitingRoot = gameObject.FindChild("WaitingRoot");
        wrongTip = gameObject.FindChild<RectTransform>("WrongTip");
        congratulationRoot = gameObject.FindChild("CongratulationRoot");
        eraserBtn = gameObject.FindChild<Button>("EraserBtn");
        playAniBtnRoot = gameObject.FindChild("PlayAniBtnRoot");
        AniImage = gameObject.FindChild<Image>("AniImage");
        quitBtn = gameObject.FindChild<Button>("QuitBtn");
        quitBtnImg = gameObject.FindChild<Image>("QuitBtn");
        colorRoot = gameObject.FindChild("ColorRoot");
        colorRootContent = gameObject.FindChild("ColorRootContent");
        playAniBtn = gameObject.FindChild<Image>("PlayAniBtn");
        enlargeImage = gameObject.FindChild("EnlargeImage");
        congratulationImage = gameObject.FindChild<Image>("CongratulationImage");
        buttomColors = gameObject.FindChild("ButtomColors");
        closeAniRootBtn = gameObject.FindChild<Button>("CloseAniRootBtn");
        // The quit button switches on state: it closes the replay if one is showing, otherwise it
        // leaves to the main menu.
        BindButton(quitBtn, () => QuitBtnClick());

        BindButton("Vedio", () =>
        {
            Save(false);
        }, UIBase.ButtonAniType.none);
        BindButton("Share", () =>
        {
            Save(true);
        }, UIBase.ButtonAniType.none);

        //设置用掉的橡皮擦次数
        MainMenu = gameObject.FindChild<Button>("MainMenu");
        // Shows the full eraser allowance at start; the ad-mode branch below lowers it as uses are
        // spent.
        gameObject.FindChild<ChangeEaserTip>("EraserTip").ChangeEaserTipSprite(MaxUseEaserCount);
        if (!TJCfg.adOpen)
        {
            gameObject.FindChild("EraserTipGund").SetActive(false);
        }
        else
        {
            //如果后台开启了广告模式展示看视频的标志
            gameObject.FindChild("EraserTipGund").SetActive(true);
        }
        
        // Same exit sequence as the non-replay branch of QuitBtnClick: save, hide, log progress,
        // show MainPanel, then quit the game 0.02 s later so the main panel is already shown.
        BindButton(MainMenu, () =>
        {
            TJSDK.Instance.AnalyzeEvent("back_main");
            GameControl.Instance.SavePaintData();
            HideSelf();
            LogAction();
            MainPanel mainPanel = UIManager.GetPanelScript<MainPanel>();
            mainPanel.Show(imageID, refreshOwned);
            TimerManager.AddDelayTimer("delay", 0.02f, (args) =>
            {
                GameControl.Instance.QuitGame();
            });
        });

        BindButton("Photo", () =>
        {
            ShootScreen();
        });

        BindButton("CloseCongratulation", () =>
        {
            congratulationRoot.SetActive(false);
            // Destroying the named timer first means repeated taps restart the one-second window
            // instead of stacking timers; camera click handling stays off until it elapses.
            TimerManager.Destroy("waitClose");
            CameraMove.Instance.moveClickHelper = false;
            TimerManager.AddDelayTimer("waitClose", 1f, (args) =>
            {
                CameraMove.Instance.moveClickHelper = true;
            });
        });

        // Leaves the replay view and brings back the coloring controls; clearing saved lets the
        // next replay queue a save again.
        BindButton(closeAniRootBtn, () =>
        {
            Delete();
            saved = false;
            aniRoot.gameObject.SetActive(false);
            playAniBtn.gameObject.SetActive(true);
            buttomColors.SetActive(true);
            quitBtn.gameObject.SetActive(true);
            playAniBtn.transform.parent.gameObject.SetActive(true);
        });
        BindButton("PlayAniBtn", () =>
        {
            GameControl.Instance.DrawImage();
            // The commit event is sent only while regions are still wrong.
            if (left != 0)
            {
                //启动发布事件参数记录
                TJGA.T0U("commit");
            }
            Debug.Log("-------------绘画完成---------------");
            TJSDK.Instance.AnalyzeEvent("replay");
        });
        BindButton(eraserBtn, () =>
        {

            // Without ads, or when Player.main.Mark is set, the eraser is unlimited; otherwise
            // uses are counted and extra ones cost a rewarded ad.
            if (!TJCfg.adOpen || Player.main.Mark)
            {
                #region 走原来的逻辑

                // Erasing paints white; index -1 means no palette button is selected, and the
                // selecteChanged counter feeds LogAction.
                GameControl.Instance.selectedColor = Color.white;
                GameControl.Instance.selecteChanged++;
                GameControl.Instance.selectedColorIndex = -1;
                GameControl.Instance.RefreshSelectImages();
                (eraserBtn.transform as RectTransform).DOSizeDelta(new Vector2(70, 70), 0.1f);
                if (lastBtn != null)
                {
                    (lastBtn.transform as RectTransform).sizeDelta = new Vector3(61, 61);
                    GameObject Sel = lastBtn.gameObject.FindChild("Painting");
                    if (Sel != null)
                    {
                        Sel.SetActive(false);
                    }
                    lastBtn = eraserBtn;
                }

                #endregion
            }
            else
            {
                // Ad mode. With MaxUseEaserCount = 1, the first tap makes the count 1, the index 1
                // - 1 = 0, and the erase runs; the next tap (after a color pick) makes the count 2
                // > 1 and goes to the ad.
                if (HasPointed)
                {
                    HasPointed = false;
                    HasUseEaserCount++;
                    // The clamps keep the tip sprite index within 0..MaxUseEaserCount whatever the
                    // count reaches.
                    var EraserBtnImageIndex = MaxUseEaserCount - HasUseEaserCount;
                    if (EraserBtnImageIndex < 0)
                    {
                        EraserBtnImageIndex = 0;
                    }

                    if (EraserBtnImageIndex > MaxUseEaserCount)
                    {
                        EraserBtnImageIndex = MaxUseEaserCount;
                    }

                    if (HasUseEaserCount <= MaxUseEaserCount)
                    {
                        gameObject.FindChild<ChangeEaserTip>("EraserTip").ChangeEaserTipSprite(EraserBtnImageIndex);

                        Debug.Log("点击了擦除");
                        TJSDK.Instance.ShowToast("已经用了" + HasUseEaserCount + "次擦除机会," + MaxUseEaserCount + "次使用后观看广告可以继续获得擦除机会");
                        GameControl.Instance.selectedColor = Color.white;
                        GameControl.Instance.selecteChanged++;
                        GameControl.Instance.selectedColorIndex = -1;
                        GameControl.Instance.RefreshSelectImages();
                        (eraserBtn.transform as RectTransform).DOSizeDelta(new Vector2(70, 70), 0.1f);
                        if (lastBtn != null)
                        {
                            (lastBtn.transform as RectTransform).sizeDelta = new Vector3(61, 61);
                            GameObject Sel = lastBtn.gameObject.FindChild("Painting");
                            if (Sel != null)
                            {
                                Sel.SetActive(false);
                            }
                            lastBtn = eraserBtn;
                        }
                    }
                    else
                    {
                        // When offline only a toast is added; the ad request below still goes
                        // ahead and answers through the no-ad callback.
                        if (Application.internetReachability == NetworkReachability.NotReachable)
                        {
                            TJSDK.Instance.ShowToast("点击橡皮擦按键，观看广告可以获得" + MaxUseEaserCount + "次擦除机会");
                        }

                        // 橡皮擦（）功能
                        var param = new TJAds.Param();
                        // Runs once the reward is granted: it resets the count to
                        // MaxUseEaserCount, shows an empty tip and switches to the eraser at once.
                        param.cbi.Add(TJ.DevKit.EventType.发放奖励, () =>
                         {
                             HasUseEaserCount = MaxUseEaserCount;
                             var ImageIndex = 0;
                             if (ImageIndex < 0)
                             {
                                 Debug.LogError("橡皮擦获取存在错误");
                                 ImageIndex = 0;
                             }

                             gameObject.FindChild<ChangeEaserTip>("EraserTip").ChangeEaserTipSprite(ImageIndex);
                             GameControl.Instance.selectedColor = Color.white;
                             GameControl.Instance.selecteChanged++;
                             GameControl.Instance.selectedColorIndex = -1;
                             GameControl.Instance.RefreshSelectImages();
                             (eraserBtn.transform as RectTransform).DOSizeDelta(new Vector2(70, 70), 0.1f);
                             if (lastBtn != null)
                             {
                                 (lastBtn.transform as RectTransform).sizeDelta = new Vector3(61, 61);
                                 GameObject Sel = lastBtn.gameObject.FindChild("Painting");
                                 if (Sel != null)
                                 {
                                     Sel.SetActive(false);
                                 }
                                 lastBtn = eraserBtn;
                             }
                             TJSDK.Instance.ShowToast("已经看广告获得" + MaxUseEaserCount + "次擦除机会，正在使用1次擦除功能");
                             // 看完广告播放1次
                             TJSDK.Instance.AnalyzeEvent("cc_kgg_click");
                         });
                        // 没有视频时候走
                        param.cbi.Add(TJ.DevKit.EventType.没有广告, () =>
                        {
                            TJSDK.Instance.ShowToast("暂无广告，稍后再尝试看广告获得" + MaxUseEaserCount + "次擦除机会");
                            // 没有看完广告播放超时失败1次
                            TJSDK.Instance.AnalyzeEvent("cc_kgg_fail_click");
                        });

                        // Requests the rewarded ad; the two callbacks registered above handle the
                        // result.
                        param.extraAd = false;
                        TJAds.ShowReward(param);


                        // 橡皮擦，超过最大次数，广告播放事件埋点
                        TJSDK.Instance.AnalyzeEvent("Eraser_AD");
                    }
                }
            }

            // Sent on every eraser press, whatever branch ran.
            TJSDK.Instance.AnalyzeEvent("Eraser");

        });
    }

    /// <summary>
    /// Also called from outside; with the replay open it acts like the close-replay button,
    /// otherwise it saves progress and returns to MainPanel.
    /// </summary>
    public void QuitBtnClick()
    {
        if (aniRoot.activeSelf)
        {
            playAniBtn.transform.parent.gameObject.SetActive(true);
            aniRoot.gameObject.SetActive(false);
            playAniBtn.gameObject.SetActive(true);
            buttomColors.SetActive(true);
            Delete();
            saved = false;
        }
        else
        {
            //启动反回事件参数记录
            if (left != 0)
            {
                TJGA.T0U("quit");
            }

            //游戏数据保存
            GameControl.Instance.SavePaintData();
            HideSelf();
            LogAction();
            MainPanel mainPanel = UIManager.GetPanelScript<MainPanel>();
            mainPanel.Show(imageID, refreshOwned);
            TimerManager.AddDelayTimer("delay", 0.02f, (args) =>
            {
                GameControl.Instance.QuitGame();
            });
            TJSDK.Instance.AnalyzeEvent("back");
        }
    }

    /// <summary>
    /// Called with no arguments by StartCheckOwnedImage and as an ontotleCorrectCountChange
    /// listener. It recomputes left and updates the finished state, the progress toasts and this
    /// image's place in the owned list.
    /// </summary>
    private void CheckOwnedImage(params object[] args)
    {
        left = GameControl.Instance.GetTotleUncorrectColor();
        if (left == 0)
        {
            // SetLoops(-1) shakes the play button forever; the else branch stops it with DOKill
            // once a region becomes wrong again.
            playAniBtn.transform.DOShakeScale(1f, 0.2f, 10, 90).SetLoops(-1);
            // Only while the picture is finished does the panel listen for wrong-region changes;
            // the else branch and OnClose clear that listener.
            GameControl.Instance.wrongUnitChange.AppendCalls(CheckWrongColor);
            CheckWrongColor();
            // Contains is checked first so the image ID is never added to correntImage twice.
            if (!Player.main.correntImage.Contains(imageID))
            {
                Player.main.correntImage.Add(imageID);
            }

            if (!congratulationRoot.activeSelf)
            {
                ShowCongratulation();
            }
        }
        else
        {
            GameControl.Instance.wrongUnitChange.ClearCalls();
            wrongUnit = null;
            if (Player.main.correntImage.Contains(imageID))
            {
                Player.main.correntImage.Remove(imageID);
            }

            playAniBtn.transform.DOKill();
        }

        // Count of regions already correct; for example a total of 50 with 35 left gives 15.
        int curCorrect = GameControl.Instance.totleCorrectCount - left;



        if (left != 0)
        {
            // The replay button appears only after at least one region is correct.
            playAniBtnRoot.gameObject.SetActive(curCorrect >= 1);
            //画完30，70%点提示
            if (curCorrect * 100 / GameControl.Instance.totleCorrectCount == 30 && !Rate_30)
            {
                Rate_30 = true;
                Debug.Log("达到30");
                TJSDK.Instance.ShowToast("恭喜完成了百分之30");
            }
            if (curCorrect * 100 / GameControl.Instance.totleCorrectCount == 70 && !Rate_70)
            {
                Debug.Log("达到70");
                Rate_70 = true;
                TJSDK.Instance.ShowToast("恭喜完成了百分之70");
            }
            Debug.Log("百分比" + (curCorrect % GameControl.Instance.totleCorrectCount));
        }
        else
        {
            playAniBtnRoot.gameObject.SetActive(true);
        }

        // Moves this image to the front of Player.main.ownedImage; the else branch removes it
        // first so it is never listed twice. The main panel's cells are cleared so they rebuild.
        if (curCorrect >= 1)
        {
            if (!Player.main.ownedImage.Contains(imageID))
            {
                var mainPanel = UIManager.GetPanelScript<MainPanel>();
                if (mainPanel != null)
                {
                    mainPanel.loopScroll2.ClearCells();
                }
                Player.main.ownedImage.Insert(0, imageID);
                refreshOwned = true;
            }
            else
            {
                var mainPanel = UIManager.GetPanelScript<MainPanel>();
                if (mainPanel != null)
                {
                    mainPanel.loopScroll2.ClearCells();
                }
                Player.main.ownedImage.Remove(imageID);
                Player.main.ownedImage.Insert(0, imageID);
                refreshOwned = true;
            }
        }
    }

    /// <summary>
    /// Clones the colorRoot template under colorRootContent for each palette color and binds its
    /// selection handler. The first color is preselected.
    /// </summary>
    public void SetColors()
    {
        btns = new Dictionary<int, Button>();
        for (int i = 0; i < GameControl.Instance.colorlist.Count; i++)
        {
            int index = i;
            GameObject tempGo = Instantiate(colorRoot, colorRootContent.transform, false);
            Color tempColor = GameControl.Instance.colorlist[i];
            tempGo.FindChild<Image>("ColorBtn").color = GameControl.Instance.colorlist[i];
            tempGo.gameObject.SetActive(true);

            Text temp = tempGo.FindChild<Text>("ColorNum");
            // Labels are 1-based, so palette index 0 shows "1".
            temp.text = (index + 1).ToString();
            float h = 0;
            float s = 0;
            float v = 0;
            //Color to HSV
            Color.RGBToHSV(tempColor, out h, out s, out v);
            // HSV value below 0.6 is a dark swatch and gets a white number; lighter ones get
            // black, so the label stays readable.
            if (v < 0.6f)
            {
                temp.color = Color.white;
            }
            else
            {
                temp.color = Color.black;
            }

            Button tempBtn = tempGo.FindChild<Button>("ColorBtn");
            btns.Add(index, tempBtn);
            BindButton(tempBtn, () =>
            {
                HasPointed = true;
                Debug.Log("画笔选择颜色了");
                // Tapping the selected color again changes nothing, which also leaves
                // selecteChanged as it is.
                if (GameControl.Instance.selectedColorIndex == index)
                {
                    return;
                }
                
                GameControl.Instance.selecteChanged++;
                GameControl.Instance.selectedColor = tempColor;
                GameControl.Instance.selectedColorIndex = index;
                GameObject selected = tempBtn.gameObject.FindChild("Painting");
                selected.SetActive(true);
                GameControl.Instance.RefreshSelectImages();
                (tempBtn.transform as RectTransform).DOSizeDelta(new Vector2(70, 70), 0.1f);
                if (lastBtn != null)
                {
                    lastBtn.transform.DOKill();
                    (lastBtn.transform as RectTransform).sizeDelta = new Vector3(61, 61);

                    GameObject Sel = lastBtn.gameObject.FindChild("Painting");
                    if (Sel != null)
                    {
                        Sel.SetActive(false);
                    }
                }
                lastBtn = tempBtn;
            });
            // Preselects the first swatch without raising selecteChanged.
            if (i == 0)
            {
                GameControl.Instance.selectedColor = tempColor;
                GameControl.Instance.selectedColorIndex = 0;
                (tempBtn.transform as RectTransform).DOSizeDelta(new Vector2(70, 70), 0.1f);
                GameObject Sel = tempBtn.gameObject.FindChild("Painting");
                Sel.SetActive(true);
                lastBtn = tempBtn;
            }
        }
    }

    /// <summary>
    /// Runs the check once for the current state, then on every correct-count change until OnClose
    /// removes it.
    /// </summary>
    public void StartCheckOwnedImage()
    {
        CheckOwnedImage();
        GameControl.Instance.ontotleCorrectCountChange.AppendCalls(CheckOwnedImage);
    }

    public void CheckBtnState(int index, bool complete)
    {
        // Looks up key index + 1 in btns; a key SetColors did not add throws KeyNotFoundException.
        btns[index + 1].gameObject.FindChild("Complete").SetActive(complete);
    }

    protected override void OnOpen(params object[] showParams)
    {
        refreshOwned = false;
        // The first show parameter must be the image ID string; any other type makes the cast
        // throw.
        imageID = (string)showParams[0];
        Level = imageID;
        TJGA.T08(imageID);

        GameControl.Instance.Creat(imageID);
        topLogo = gameObject.FindChild("TopLogo");
        CameraMove.Instance.enlargeAction.AppendCalls(enlarge);

        ImageInfo imageInfo = TemplateManager.GetTemplateData<ImageInfoData>().GetTemplate(imageID);
        TJGA.Event(UtilTools.StringBuilder(imageInfo.Type, "_type"));
        Debug.Log("------游戏页面打开--------" + Level);
        PushIconPanel.Instance.PushIconClose();
        //非首次进入时展示横幅广告
        if (PlayerPrefs.GetInt("FirstEnter", 0) != 0)
        {
            Debug.Log("-----ShowBanner----------");
            if (!Player.main.Mark)
            {
                BannerCtr.Instance.ShowBanner();
            }
        }
        //隐藏礼物图标
        GiftControl.Instance.GiftIconHide();
        //隐藏签到
        Sign.mInstance.SignBtnHide();
    }

    /// <summary>
    /// Undoes the subscriptions made in OnOpen and StartCheckOwnedImage and drops the wrong-region
    /// pointer, so a closed panel no longer reacts to GameControl events.
    /// </summary>
    protected override void OnClose(bool pushSelf)
    {
        Debug.Log("------游戏页面关闭---------" + Level);
        //启动关卡事件参数记录
        TJGA.Event("ruturn_game");
        TJSDK.Instance.AnalyzeEvent("back");
        CameraMove.Instance.enlargeAction.RemoveCalls(enlarge);
        GameControl.Instance.ontotleCorrectCountChange.RemoveCalls(CheckOwnedImage);
        GameControl.Instance.wrongUnitChange.ClearCalls();
        wrongUnit = null;
        Delete();
    }

    /// <summary>
    /// enlargeAction listener; its first argument must be a bool that shows or hides the magnifier.
    /// </summary>
    private void enlarge(params object[] args)
    {
        enlargeImage.SetActive((bool)args[0]);
    }

    /// <summary>
    /// Every frame, moves the magnifier to the cursor, keeps the wrong-region tip over wrongUnit,
    /// and fades the quit and play buttons by camera zoom.
    /// </summary>
    private void Update()
    {
        (enlargeImage.transform as RectTransform).anchoredPosition3D = Vector3.Lerp(transform.position, GetCGameObjPosOnCanvas(Input.mousePosition, offset, true), 0.5f);
        // The tip is hidden with no wrong region or while the replay covers the picture;
        // activeSelf is checked so SetActive is not called every frame.
        if (wrongUnit == null || aniRoot.activeSelf)
        {
            if (wrongTip.gameObject.activeSelf)
            {
                wrongTip.gameObject.SetActive(false);
            }
        }
        else
        {
            // The wrong region's world position is projected through the game camera to screen,
            // then placed on the canvas without the top clamp or offset.
            wrongTip.anchoredPosition3D = Vector3.Lerp(transform.position, GetCGameObjPosOnCanvas(CameraMove.Instance.cam.WorldToScreenPoint(wrongUnit.transform.position), Vector2.zero, false), 0.5f);
            if (!wrongTip.gameObject.activeSelf)
            {
                wrongTip.gameObject.SetActive(true);
            }
        }
        // Below an orthographic size of 0.19 the view is zoomed in far enough to hide the quit
        // button; the play button stays only if the picture is finished.
        if (CameraMove.Instance.cam.orthographicSize < 0.19)
        {
            if (left != 0)
            {
                playAniBtn.gameObject.SetActive(false);
            }
            else
            {
                playAniBtn.gameObject.SetActive(true);
                quitBtnColor.a = 1;
                playAniBtn.color = quitBtnColor;
            }

            quitBtnImg.gameObject.SetActive(false);
        }
        else
        {
            playAniBtn.gameObject.SetActive(true);
            quitBtnImg.gameObject.SetActive(true);
            // Alpha rises linearly with zoom-out; for example with maxSize 1.19 and size 0.69,
            // (0.69 - 0.19) / (1.19 - 0.19) = 0.5.
            quitBtnColor.a = (CameraMove.Instance.cam.orthographicSize - 0.19f) / (CameraMove.Instance.maxSize - 0.19f);
            quitBtnImg.color = quitBtnColor;
            if (left == 0)
            {
                // Color is a struct, so the quit image already holds its faded copy; only the play
                // button gets full alpha when the picture is finished.
                quitBtnColor.a = 1f;
            }
            playAniBtn.color = quitBtnColor;
        }
    }

    private void CheckWrongColor(params object[] objs)
    {
        wrongUnit = GameControl.Instance.GetWrongUnit();

    }

    #region 绘制过程
    /// <summary>
    /// Counts fixed steps and draws one replay pixel on every tickLimit-th step; the counter wraps
    /// at 10000 so it stays bounded.
    /// </summary>
    private void FixedUpdate()
    {
        tick++;
        if ( tick % tickLimit != 0)
        {
            return;
        }
        if (tick >= 10000)
        {
            tick = 0;
        }
        if (startDraw)
        {
            SetPoint();
        }
    }

    /// <summary>
    /// Converts a screen point to canvas-local coordinates through the UI camera. With fitScreen, y
    /// is capped at half the canvas height minus 500; for example a 1920-high canvas caps y at 460.
    /// The result is doubled and then offset is added.
    /// </summary>
    public Vector3 GetCGameObjPosOnCanvas(Vector3 objpos, Vector2 offset, bool fitScreen)
    {
        Vector2 localCursor = Vector2.zero;
        RectTransformUtility.ScreenPointToLocalPointInRectangle(canvas.transform as RectTransform, objpos, UIManager.uiCamera, out localCursor);
        float mouseForceOffset = localCursor.y - ((canvas.transform as RectTransform).rect.height / 2 - 500);
        if (mouseForceOffset > 0 && fitScreen)
        {
            localCursor.y = (canvas.transform as RectTransform).rect.height / 2 - 500;
        }
        return localCursor * 2 + offset;
    }

    #endregion


    Texture2D texRender = null;

    bool startDraw = false;

    Texture2D _texRender;
    /// <summary>
    /// Stores the base texture that StartAni and Replay clone; it must be called before either of
    /// them.
    /// </summary>
    public void SetAniTexture2D(Texture2D __texRender)
    {
        texRender = __texRender;
        texRender.Apply();
    }

    /// <summary>
    /// Restarts the replay from a fresh clone of the base texture, so pixels drawn by the last run
    /// are discarded, and hides the controls.
    /// </summary>
    public void Replay()
    {
        Destroy(_texRender);
        _texRender = Instantiate(texRender);
        // Point filtering keeps each replayed pixel a sharp square when scaled up.
        _texRender.filterMode = FilterMode.Point;
        _texRender.Apply();
        AniImage.sprite = Sprite.Create(_texRender, new Rect(0, 0, texRender.width, texRender.height), Vector2.zero);
        index = 0;
        startDraw = true;
        startRecord = true;
        canShowShareBtns = true;
        closeAniRootBtn.gameObject.SetActive(false);
        MainMenu.gameObject.SetActive(false);
        quitBtn.transform.parent.gameObject.SetActive(false);
        topLogo.SetActive(false);
        ShareBtns.SetActive(false);
        // Controls come back at the later of two events: this 10-second timer, or CheckAndStopRec
        // 1.1 s after the last pixel.
        canShowShareBtns = false;
        TimerManager.AddDelayTimer("CheckVedioTime", 10, (args) =>
        {
            canShowShareBtns = true;
            if (!startRecord)
            {
                ShareBtns.SetActive(false);
                closeAniRootBtn.gameObject.SetActive(true);
                MainMenu.gameObject.SetActive(true);
                quitBtn.transform.parent.gameObject.SetActive(true);
                if (overAction != null)
                {
                    overAction();
                    overAction = null;
                }
            }
        });
    }

    /// <summary>
    /// Parses the paint history into pointDatas and starts the pixel replay; the size argument is
    /// not read.
    /// </summary>
    public void StartAni(int size, string history, Dictionary<int, Color> colorList)
    {
        topLogo.SetActive(false);
        TJGA.Event("finish_game");
        StartRec();
        Destroy(_texRender);
        _texRender = Instantiate(texRender);
        _texRender.filterMode = FilterMode.Point;
        _texRender.Apply();
        AniImage.sprite = Sprite.Create(_texRender, new Rect(0, 0, texRender.width, texRender.height), Vector2.zero);
        ShareBtns.SetActive(false);
        playAniBtn.transform.parent.gameObject.SetActive(false);
        buttomColors.SetActive(false);
        closeAniRootBtn.gameObject.SetActive(false);
        MainMenu.gameObject.SetActive(false);
        quitBtn.transform.parent.gameObject.SetActive(false);
        pointDatas = new List<PointData>();
        // History is ';'-separated "x,y,colorKey" entries. Each entry must have three fields,
        // since field [2] is read directly. A key of "-2" is an erased pixel drawn white, and any
        // other key must exist in colorList.
        string[] tempStrs = history.Split(';');
        foreach (var item in tempStrs)
        {
            string[] tempTemp = item.Split(',');
            if (tempTemp[2].Equals("-2"))
            {
                pointDatas.Add(new PointData(UtilTools.IntParse(tempTemp[0], 0), UtilTools.IntParse(tempTemp[1], 0), Color.white));

            }
            else
            {
                pointDatas.Add(new PointData(UtilTools.IntParse(tempTemp[0], 0), UtilTools.IntParse(tempTemp[1], 0), colorList[UtilTools.IntParse(tempTemp[2], 0)]));
            }
        }

        // Replay speed scales with history length. For example 1000 points give 1000 / 200 + 1 = 6
        // and tickLimit 10 / 6 + 1 = 2; with 2000 or more points tickLimit is 1, and with an empty
        // list it is 11.
        int needShowPixel = pointDatas.Count / 200 + 1;
        tickLimit = 10 / needShowPixel + 1;
        // Unlike Replay, this leaves the flag set, so controls return 1.1 s after drawing finishes
        // instead of waiting for the timer.
        canShowShareBtns = true;
        TimerManager.AddDelayTimer("CheckVedioTime", 10, (args) =>
        {
            canShowShareBtns = true;
            if (!startRecord)
            {
                ShareBtns.SetActive(false);
                closeAniRootBtn.gameObject.SetActive(true);
                MainMenu.gameObject.SetActive(true);
                quitBtn.transform.parent.gameObject.SetActive(true);
            }
        });
        _texRender.Apply();
        index = 0;
        startDraw = true;
        aniRoot.gameObject.SetActive(true);
    }

    int index = 0;

    /// <summary>
    /// Paints one recorded pixel per call. Once the list is exhausted, drawing stops and
    /// CheckAndStopRec schedules the controls to come back.
    /// </summary>
    private void SetPoint()
    {
        if (index >= pointDatas.Count)
        {
            startDraw = false;
            CheckAndStopRec();
            return;
        }
        PointData data = pointDatas[index];
        _texRender.SetPixel(data.i, data.j, data.color);
        // Apply uploads the texture after every pixel so each step is visible in AniImage
        // immediately.
        _texRender.Apply();
        index++;
    }

    bool startRecord = false;
    /// <summary>
    /// Save action queued by Save; it runs once, from CheckAndStopRec or Replay's timer, after the
    /// replay ends, and is then cleared.
    /// </summary>
    Action overAction = null;

    /// <summary>
    /// Set after a save or share completes, so further presses only send analytics; closing the
    /// replay clears it.
    /// </summary>
    bool saved = false;

    /// <summary>
    /// One replay step: pixel column i, row j and the color to write there.
    /// </summary>
    public class PointData
    {

        public PointData(int _i, int _j, Color _color)
        {
            i = _i;
            j = _j;
            color = _color;
        }
        public int i;
        public int j;
        public Color color;
    }

    /// <summary>
    /// Saves a screenshot and plays the success shake once the file has been written.
    /// </summary>
    private void ShootScreen()
    {
        TJGA.T0V("texture");
        //启动关卡事件参数记录
        TJGA.Event("picture_sava");
        CreateTexture(() =>
        {
            successRoot.gameObject.SetActive(true);
            successImage.DOShakeScale(2f, 0.2f, 10, 90).OnComplete(() =>
            {
                successRoot.gameObject.SetActive(false);
            });
        });
    }

    public void CreateTexture(Action callback = null)
    {
        // Captures a fixed 480x854 area; the tick-based name gives each shot its own file.
        StartCoroutine(CaptureByCamera(UIManager.uiCamera, new Rect(0, 0, 480, 854), "img" + DateTime.Now.Ticks + ".png", callback));
    }

    /// <summary>
    /// Coroutine: waits for the end of the frame, renders the UI camera into a temporary
    /// RenderTexture, reads it into an RGB24 texture (no alpha) and encodes it as PNG.
    /// </summary>
    IEnumerator CaptureByCamera(Camera mCamera, Rect mRect, string mFileName, Action callback)
    {
        yield return new WaitForEndOfFrame(); //用WaitForEndOfFrame要所有GUI渲染OK后才截图  
        //初始化RenderTexture
        RenderTexture mRender = new RenderTexture((int)mRect.width, (int)mRect.height, 0);
        mCamera.targetTexture = mRender;
        mCamera.Render();
        RenderTexture.active = mRender;
        Texture2D mTexture = new Texture2D((int)mRect.width, (int)mRect.height, TextureFormat.RGB24, false);
        mTexture.ReadPixels(mRect, 0, 0);
        mTexture.Apply();
        // 释放相关资源  
        mCamera.targetTexture = null;
        RenderTexture.active = null;
        Destroy(mRender);
        byte[] bytes = mTexture.EncodeToPNG();
        Destroy(mTexture);
        string Path_save = string.Empty;
        // The file is written on Android, and on iPhone to the app's Documents folder.
        if (Application.platform == RuntimePlatform.Android)
        {
            string SAVE_FOLDER_NAME = UtilTools.StringBuilder("/mnt/sdcard/DCIM");
            if (!System.IO.Directory.Exists(SAVE_FOLDER_NAME))
            {
                System.IO.Directory.CreateDirectory(SAVE_FOLDER_NAME);
                Debug.Log("创建了目录");
            }
            else
            {
                Debug.Log("存在目录");
            }
            string path = UtilTools.StringBuilder(SAVE_FOLDER_NAME, "/", mFileName);
            Path_save = path;
            Debug.Log("------截屏的路径：--------" + Path_save);
            System.IO.File.WriteAllBytes(Path_save, bytes);
        }
        else if (Application.platform == RuntimePlatform.IPhonePlayer)
        {
            // Strips five characters and then the last path segment from persistentDataPath before
            // adding "/Documents/"; for example "/a/b/Documents" becomes "/a/b/Docu", then "/a/b",
            // then "/a/b/Documents/".
            string path = Application.persistentDataPath.Substring(0, Application.persistentDataPath.Length - 5);
            path = path.Substring(0, path.LastIndexOf('/')) + "/Documents/";
            Path_save = path;
            Path_save = Path_save + mFileName;
            System.IO.File.WriteAllBytes(Path_save, bytes);
        }
        Debug.Log(BitConverter.ToString(bytes));
        // On platforms other than Android and iPhone nothing is written, but the callback still
        // runs.
        if (callback != null)
        {
            callback();
        }
    }
    /// <summary>
    /// Reports the fraction completed, GameControl's input info and the selection-change count,
    /// then resets that count so the next session starts from zero.
    /// </summary>
    private void LogAction()
    {
        TJGA.T09((GameControl.Instance.totleCorrectCount - left) / (float)GameControl.Instance.totleCorrectCount, GameControl.Instance.GetInputInfo(), GameControl.Instance.selecteChanged);
        GameControl.Instance.selecteChanged = 0;

    }

    private void StartRec()
    {
        startRecord = true;
    }

    /// <summary>
    /// Share and save differ only in their analytics and in whether the success shake plays. Both
    /// queue a five-second waiting overlay that runs when the replay ends, and nothing is queued
    /// once saved is true.
    /// </summary>
    private void Save(bool share)
    {
        if (share)
        {
            //启动分享事件参数记录
            TJGA.Event("video_share");
        }
        else
        {
            TJGA.Event("video_sava");
            TJGA.T0V("vedio");
        }

        if (!saved)
        {
            overAction = () =>
            {
               waitingRoot.SetActive(true);
                TimerManager.AddDelayTimer("delayerShare", 5f, (args) =>
                {
                    saved = true;
                    waitingRoot.SetActive(false);
                    if (!share)
                    {
                        successRoot.gameObject.SetActive(true);
                        successImage.DOShakeScale(2f, 0.2f, 10, 90).OnComplete(() =>
                        {
                            successRoot.gameObject.SetActive(false);
                        });
                    }
                });
            };
        }
    }

    /// <summary>
    /// Only the first call per run does anything. It clears startRecord and, 1.1 s later, restores
    /// the controls and runs overAction if canShowShareBtns is set by then.
    /// </summary>
    private void CheckAndStopRec()
    {
        if (startRecord)
        {
            TimerManager.AddDelayTimer("delayerPause", 1.1f, (args) =>
            {
                if (canShowShareBtns)
                {
                    ShareBtns.SetActive(false);
                    closeAniRootBtn.gameObject.SetActive(true);
                    MainMenu.gameObject.SetActive(true);
                    quitBtn.transform.parent.gameObject.SetActive(true);
                    if (overAction != null)
                    {
                        overAction();
                        overAction = null;
                    }
                }
            });
            startRecord = false;
        }
    }

    private void Delete()
    {
    }
    /// <summary>
    /// Shows the congratulation once per image: the PlayerPrefs key "Con" + imageID is set before
    /// showing, so later completions return early.
    /// </summary>
    public void ShowCongratulation()
    {
        if (PlayerPrefs.GetInt("Con" + imageID, 0) != 0)
        {
            return;
        }
        else
        {
            PlayerPrefs.SetInt("Con" + imageID, 1);
        }
        congratulationRoot.SetActive(true);
        Texture2D tex = GameControl.Instance.GetTexture2D();
        congratulationImage.sprite = Sprite.Create(tex, new Rect(0, 0, tex.width, tex.height), Vector2.zero);
    }
}
