using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// The gallery: the pictures on the left, filtered by ImagesClassifyDropdown, and the owned
/// pictures, newest first. The check-in, rate and first-start parts sit in its view.
/// </summary>
public class MainPanel : PanelLogic
{
    private LoopVerticalScrollRect loopScroll;

    public LoopVerticalScrollRect loopScroll2;

    /// <summary>
    /// The picture names each list shows, by cell index.
    /// </summary>
    public List<string> leftImages = new List<string>();

    public List<string> ownedImages = new List<string>();

    public MainPanel() : base("MainPanel")
    {
    }

    protected override void OnInit()
    {
        loopScroll = gameObject.FindChild<LoopVerticalScrollRect>("LeftScroll");
        loopScroll2 = gameObject.FindChild<LoopVerticalScrollRect>("OwnedScroll");
        BindButton("MarkBtn", () =>
        {
            UIManager.CreatePanel<MarkPanel>(true);
        });
    }

    protected override void OnOpen(object[] showParams)
    {
        InitLeftScroll(ImagesClassifyDropdown.StaticCurrentImageClassify);
        RefreshOwned();
    }

    public void InitLeftScroll(ImagesClassifyDropdown.ClassifyDropdownTypeEnum type)
    {
        ImagesClassifyDropdown.StaticCurrentImageClassify = type;
        leftImages.Clear();
        foreach (ImageInfo info in TemplateManager.GetTemplateData<ImageInfoData>().infos)
        {
            bool locked = Player.main.lockImage.Contains(info.Name);
            if (type == ImagesClassifyDropdown.ClassifyDropdownTypeEnum.AllImage
                || (type == ImagesClassifyDropdown.ClassifyDropdownTypeEnum.UnLockImage && !locked)
                || (type == ImagesClassifyDropdown.ClassifyDropdownTypeEnum.LockImage && locked))
            {
                leftImages.Add(info.Name);
            }
        }
        loopScroll.totalCount = leftImages.Count;
        loopScroll.RefillCells();
    }

    private void RefreshOwned()
    {
        ownedImages = new List<string>(Player.main.ownedImage);
        loopScroll2.totalCount = ownedImages.Count;
        loopScroll2.RefillCells();
    }

    /// <summary>
    /// A locked picture opens the premium store; any other opens the game on it.
    /// </summary>
    public void OpenImage(string imageID)
    {
        if (Player.main.lockImage.Contains(imageID))
        {
            UIManager.CreatePanel<MarkPanel>(true);
            return;
        }
        gameObject.SetActive(false);
        UIManager.CreatePanel<LoadingPanel>(true);
        UIManager.CreatePanel<GamePanel>(true, imageID);
        // GamePanel shows the banner from the second picture on.
        PlayerPrefs.SetInt("FirstEnter", 1);
    }

    /// <summary>
    /// Back from a picture.
    /// </summary>
    public void Show(string imageID, bool refreshOwned)
    {
        gameObject.SetActive(true);
        if (refreshOwned)
        {
            RefreshOwned();
        }
        Sign.mInstance.SignBtnShow();
        Player.main.SaveConfig();
    }

    /// <summary>
    /// After any unlock or purchase.
    /// </summary>
    public void RestoreBuySuccess(int type)
    {
        Player.main.RefreshLockImage();
        InitLeftScroll(ImagesClassifyDropdown.StaticCurrentImageClassify);
        RefreshOwned();
        Player.main.SaveConfig();
    }

    public void SignGetPicShow(int day)
    {
        Sign.mInstance.SignRewardPanel.SetActive(true);
    }
}
