/*
 * Grants the daily sign-in rewards and controls the entry button for the sign-in list. The scene
 * instance registers itself in mInstance on Awake, and the list controller and item buttons call
 * back through it. Button visibility depends on SignTimeControler.CanSign and on Player.main.Mark.
 * Each reward method adds one picture ID to Player.main.unlockImage and then asks the MainPanel
 * found through UIManager to refresh via RestoreBuySuccess.
 */
using UnityEngine;
using UnityEngine.UI;

public class Sign : MonoBehaviour
{
    /// <summary>
    /// Static handle set in Awake; it stays null until a Sign component has woken, so callers such
    /// as SignControler.OnDisable must run after that.
    /// </summary>
    public static Sign mInstance = null;

    public GameObject SignRewardPanel;

    public GameObject SignBtn;

    /// <summary>
    /// Each method that uses this field fetches it again from UIManager before using it, and it can
    /// still be null when no MainPanel is found.
    /// </summary>
    private MainPanel mainPanel;

    /// <summary>
    /// The GetSignDayNReward methods hand these seven IDs out with an offset: day N unlocks the
    /// constant numbered N+1, and day 6 unlocks Sign0RewardPictureID.
    /// </summary>
    public const string Sign0RewardPictureID = "1002060003Deer";
    public const string Sign1RewardPictureID = "1006020006FlowerB";

    public const string Sign2RewardPictureID = "1002070005Axe";

    public const string Sign3RewardPictureID = "1001030008DogH";

    public const string Sign4RewardPictureID = "1002030013ChestA";

    public const string Sign5RewardPictureID = "1003030005DragonE";

    public const string Sign6RewardPictureID = "1001050001Goldfish";

    public static int FirstEnterGame;  
    void Awake()
    {
        mInstance = this;
    }
    private void Start()
    {
    }


    private void OnEnable()
    {
      
    }

    private void Update()
    {
        
    }


   
    public void SignBtnShow()
    {
        // The button is shown only when a sign-in is due and Player.main.Mark is false; if a
        // sign-in is due but Mark is true, the button keeps whatever state it already had.
        if (SignTimeControler.CanSign())
        {
            if (Player.main.Mark==false)
            {
                SignBtn.SetActive(true);
            }

        }
        else
        {         
                SignBtn.SetActive(false);                        
        }
    }
    public void SignBtnHide()
    {
       SignBtn.SetActive(false);
    }
    public void SignRewardPanelShow()
    {
        // This uses the same gate as SignBtnShow but does not activate SignRewardPanel itself. It
        // passes the day count to MainPanel.SignGetPicShow, which gets 0 to 6 here and never the
        // -1 returned for a full count, because CanSign is already false by then.
        if (SignTimeControler.CanSign())
        {
            if (Player.main.Mark == false)
            {
                mainPanel = UIManager.GetPanelScript<MainPanel>();
                if (mainPanel != null)
                {
                    mainPanel.SignGetPicShow(SignTimeControler.GetSignTotalDay());
                }
            }          
          

        }

      
    }
    public void SignRewardPanelHide()
    {     
            SignRewardPanel.SetActive(false);           
    }
    /// <summary>
    /// 领取皮肤奖励
    /// </summary>
    public void GetSignDay0Reward()
    {     
            mainPanel = UIManager.GetPanelScript<MainPanel>();           
            // The Contains check keeps unlockImage free of duplicates if a reward is claimed
            // again; the panel refresh runs either way.
            if (!Player.main.unlockImage.Contains(Sign1RewardPictureID))
            {
                Player.main.unlockImage.Add(Sign1RewardPictureID);
            }
            if (mainPanel != null)
            {
                mainPanel.RestoreBuySuccess((int)Unlock_Type.Unlock_Default);
            }                 
    }

    public void GetSignDay1Reward()
    {     
            mainPanel = UIManager.GetPanelScript<MainPanel>();           
            if (!Player.main.unlockImage.Contains(Sign2RewardPictureID))
            {
                Player.main.unlockImage.Add(Sign2RewardPictureID);
            }
            if (mainPanel != null)
            {
                mainPanel.RestoreBuySuccess((int)Unlock_Type.Unlock_Default);
            }             
    }

    public void GetSignDay2Reward()
    {     
            mainPanel = UIManager.GetPanelScript<MainPanel>();          
            if (!Player.main.unlockImage.Contains(Sign3RewardPictureID))
            {
                Player.main.unlockImage.Add(Sign3RewardPictureID);
            }
            if (mainPanel != null)
            {
                mainPanel.RestoreBuySuccess((int)Unlock_Type.Unlock_Default);
            }               
    }

    public void GetSignDay3Reward()
    {      
            mainPanel = UIManager.GetPanelScript<MainPanel>();            
            if (!Player.main.unlockImage.Contains(Sign4RewardPictureID))
            {
                Player.main.unlockImage.Add(Sign4RewardPictureID);
            }
            if (mainPanel != null)
            {
                mainPanel.RestoreBuySuccess((int)Unlock_Type.Unlock_Default);
            }           
    }

    public void GetSignDay4Reward()
    {
            mainPanel = UIManager.GetPanelScript<MainPanel>();        
            if (!Player.main.unlockImage.Contains(Sign5RewardPictureID))
            {
                Player.main.unlockImage.Add(Sign5RewardPictureID);
            }
            if (mainPanel != null)
            {
                mainPanel.RestoreBuySuccess((int)Unlock_Type.Unlock_Default);
            }        
    }

    public void GetSignDay5Reward()
    {
       
            mainPanel = UIManager.GetPanelScript<MainPanel>();           
            if (!Player.main.unlockImage.Contains(Sign6RewardPictureID))
            {
                Player.main.unlockImage.Add(Sign6RewardPictureID);
            }
            if (mainPanel != null)
            {
                mainPanel.RestoreBuySuccess((int)Unlock_Type.Unlock_Default);
            }             
    }

    public void GetSignDay6Reward()
    {
      
            mainPanel = UIManager.GetPanelScript<MainPanel>();           
            if (!Player.main.unlockImage.Contains(Sign0RewardPictureID))
            {
                Player.main.unlockImage.Add(Sign0RewardPictureID);
            }
            if (mainPanel != null)
            {
                mainPanel.RestoreBuySuccess((int)Unlock_Type.Unlock_Default);
            }             
    }


}
