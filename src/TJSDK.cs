using UnityEngine;
/// <summary>
/// A thin wrapper that passes toast messages and level events to the TJ analytics calls. Instance
/// is set in Awake.
/// </summary>
public class TJSDK : MonoBehaviour
{
    public static TJSDK Instance;//单例对象
    #region unity生命周期
    void Awake()//初始化
    {
        Instance = this;
    }
    void Start()
    {
        
    }

    void Update()
    {

    }
    #endregion
    /// <summary>
    /// 弹出提示土司框
    /// </summary>
    /// <param name="name"></param>
    public void ShowToast(string name)
    {
        TJApp.ShowToast(name);
    }
    /// <summary>
    /// 分析自定义事件
    /// </summary>
    ///  level：关卡
    public void AnalyzeEvent(string level)
    {

        TJ.GSA.Api.Event(new TJGsa.Param
        {
            id = level
        });            
    }
    /// <summary>
    /// 上报闯关失败数据
    /// </summary>
    /// <param name="level"></param>
    public void AnalyzeFailLevel(string level)
    {

        TJGsa.LevelFail(new TJGsa.Param
        {
            id = level
        });

    }

    /// <summary>
    /// 上报开始闯关数据
    /// </summary>
    /// <param name="level"></param>
    public void AnalyzeStartLevel(string level)
    {

        TJGsa.LevelStart(new TJGsa.Param
        {
            id = level
        });

    }

    /// <summary>
    /// 上报完成闯关数据
    /// </summary>
    /// <param name="level"></param>
    public void AnalyzeFinishLevel(string level)
    {

        TJGsa.LevelFinish(new TJGsa.Param
        {
            id = level
        });

    }
    

}
