/*
 * Drives one day's button in the sign-in list. SignControler assigns SignItemIndex, and the item
 * rebuilds its look from SignTimeControler's saved state in Start, in OnEnable and after a click.
 * A click on an unclaimed day grants that day's reward through Sign.mInstance, records the sign-in
 * and the per-day flag, then refreshes only this item.
 */
using UnityEngine;
using UnityEngine.UI;
public class SignItemClickControler : MonoBehaviour
{
    public int SignItemIndex;   

    public Text SignItenNameText;

    public Image HasSignImg;

    private void Start()
    {    
        Debug.Log("SignItemClickControler Start");       
        RefreshSignItemUI();
    }

    void OnEnable()
    {      
        Debug.Log("SignItemClickControler OnEnable");       
        RefreshSignItemUI();
    }

    private void Update()
    {

    }

    /// <summary>
    /// 点击每一天的签到Item处理相应的逻辑
    /// </summary>
    public void OnSignItemClick()
    {
        Debug.Log("第几天签到点击:" + SignItemIndex);

        //签到没有领取
        if (!SignTimeControler.GetHasSignDay(SignItemIndex))
        {
            //给玩家发放奖励
            Debug.Log("发放签到奖励" + SignItemIndex);
            // The switch does not check CanSign and relies on RefreshSignItemUI having disabled
            // the button when signing is not allowed. An index outside 0 to 6 grants nothing but
            // still records a sign-in.
            switch (SignItemIndex)
            {
                case 0:
                    //领取皮肤
                    Sign.mInstance.GetSignDay0Reward();

                    break;
                case 1:
                    //领取皮肤
                    Sign.mInstance.GetSignDay1Reward();
                    break;
                case 2:
                    //领取皮肤
                    Sign.mInstance.GetSignDay2Reward();
                    break;
                case 3:
                    //领取皮肤
                    Sign.mInstance.GetSignDay3Reward();
                    break;
                case 4:
                    //领取皮肤
                    Sign.mInstance.GetSignDay4Reward();
                    break;
                case 5:
                    //领取皮肤
                    Sign.mInstance.GetSignDay5Reward();
                    break;
                case 6:
                    //领取皮肤
                    Sign.mInstance.GetSignDay6Reward();
                    break;
                default:

                    break;
            }

            //刷新UI
            SignTimeControler.Sign();
            // Both writes happen before RefreshSignItemUI, so the item reads its own flag as set
            // and shows the claimed mark with the button disabled.
            SignTimeControler.SetHasSignDay(SignItemIndex);
            RefreshSignItemUI();

        }

    }


    /// <summary>
    /// 刷新签到Item UI
    /// </summary>
    public void RefreshSignItemUI()
    {
        // Claimed items are always shown marked and locked. An unclaimed item is enabled only when
        // a sign-in is due and its index does not exceed the total so far; with SignTotalDay 2,
        // items 0 to 2 qualify. When no sign-in is due, the interactable state is left as it was.
        if (SignTimeControler.GetHasSignDay(SignItemIndex))
        {         
            ShowHasSignItemImg();
            GetComponent<Button>().interactable = false;
        }
        else
        {                  
            HideHasSignItemImg();
            if (SignTimeControler.CanSign())
            {
                if (SignTimeControler.GetSignTotalDay() >= SignItemIndex)
                {
                    GetComponent<Button>().interactable = true;
                    Debug.Log("SignItemIndex true" + SignItemIndex);
                }
                else
                {
                    GetComponent<Button>().interactable = false;
                    Debug.Log("SignItemIndex false" + SignItemIndex);
                }
            }

           


        }
    }


    /// <summary>
    /// 设置标题
    /// </summary>
    /// <param name="name"></param>
    public void SetSignItemName(int name)
    {
        SignItenNameText.text = string.Format("第{0}天", name.ToString());
    }

   
    /// <summary>
    /// 显示已经签到的Item img
    /// </summary>
    void ShowHasSignItemImg()
    {
        HasSignImg.gameObject.SetActive(true);
    }

    /// <summary>
    /// 隐藏
    /// </summary>
    void HideHasSignItemImg()
    {
        HasSignImg.gameObject.SetActive(false);
    }



  
}
