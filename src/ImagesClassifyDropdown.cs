/*
 * Connects a UI Dropdown to the main panel's image list. Choosing entry 0, 1 or 2 refreshes the
 * player's lock state and rebuilds the left scroll filtered to all, unlocked or locked images.
 * Entries 3 and 4 only log.
 */
using UnityEngine;
using UnityEngine.UI;
using DG.Tweening;

public class ImagesClassifyDropdown : MonoBehaviour
{

    public static ImagesClassifyDropdown mInstance = null;

    public enum
    ClassifyDropdownTypeEnum
    {
        AllImage,
        UnLockImage,
        LockImage,
    }

    public Sprite DropDownListImage;

    public static ClassifyDropdownTypeEnum StaticCurrentImageClassify;

    private void Awake()
    {
        // The last object to wake becomes the static instance.
        mInstance = this;
    }
    // Use this for initialization
    void Start()
    {
        GetComponent<Dropdown>().onValueChanged.AddListener(ImagesClassifyHandle);
    }

    // Update is called once per frame
    void Update()
    {
    }

    public void ChangeDropDownValue(int index)
    {
        // Setting Dropdown.value fires onValueChanged when the index changes, so
        // ImagesClassifyHandle runs just as it would for a user's pick.
        GetComponent<Dropdown>().value = index;
    }

    /// <summary>
    /// Dropdown 项切换
    /// </summary>
    /// <param name="value"></param>
    public void ImagesClassifyHandle(int value)
    {
        switch (value)
        {
            case 0:
                print("第1页");
                // Lock state is refreshed before the list is rebuilt, so the unlocked and locked
                // filters see current data.
                Player.main.RefreshLockImage();
                UIManager.GetPanelScript<MainPanel>().InitLeftScroll(ClassifyDropdownTypeEnum.AllImage);
                break;
            case 1:
                print("第2页");
                Player.main.RefreshLockImage();
                UIManager.GetPanelScript<MainPanel>().InitLeftScroll(ClassifyDropdownTypeEnum.UnLockImage);
                break;
            case 2:
                print("第3页");
                Player.main.RefreshLockImage();
                UIManager.GetPanelScript<MainPanel>().InitLeftScroll(ClassifyDropdownTypeEnum.LockImage);
                break;

            case 3:
                print("第4页");
                break;
            case 4:
                print("第5页");
                break;
            default:
                break;
        }
    }

}
