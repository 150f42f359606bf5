/*
 * Keeps the sign-in schedule in PlayerPrefs: the date string of the last sign-in, a running count
 * capped at seven, and one flag per claimed day. CanSign allows a sign-in when the count is below
 * the cap and today's short-date string differs from the stored one. Once Sign stores today's
 * string, CanSign stays false until the date changes.
 */
using UnityEngine;

using System;




public class SignTimeControler : MonoBehaviour
{

    const int MAXSIGNTOTALDAY = 7;


    /// <summary>
    /// When nothing is saved, a fixed past date string is returned, so the first CanSign check
    /// passes.
    /// </summary>
    private static string LastSignTime//上次签到时间
    {

        get
        {
            return PlayerPrefs.GetString("LastSignTime", "09/19/1999");
        }
        set
        {
            PlayerPrefs.SetString("LastSignTime", value);
        }
   
    }
    static int SignTotalDay   //总共签到的天数
    {
        get
        {
            return PlayerPrefs.GetInt("SignTotalDay", 0);
        }
        set
        {
            PlayerPrefs.SetInt("SignTotalDay", value);
        }
    }

    /// <summary>
    /// 能否签到
    /// </summary>
    public static bool CanSign()
    {    
        string time = GetCurrentTime();
        if (SignTotalDay >= MAXSIGNTOTALDAY )
        {
            //签满了
            Debug.Log("总签到时间到了");
            return false;
        }

        if (time != LastSignTime)
        {
            return true;
        }



        return false;
    }
    /// <summary>
    /// 签到
    /// </summary>
    public static void Sign()
    {
        LastSignTime = GetCurrentTime();
        SignTotalDay++;



    }
    /// <summary>
    /// 获取当前已经签到的时间
    /// </summary>
    /// <returns></returns>
    public static int GetSignTotalDay()
    {
        if (SignTotalDay >= MAXSIGNTOTALDAY) //签满了
        {
            // A full count returns -1 rather than 7, so a caller that compares an index against it
            // with >= finds no day reachable.
            return -1;
        }
        return SignTotalDay;
    }

    
    /// <summary>
    /// 设置某一天已经签到
    /// </summary>
    /// <param name="day"></param>
    public static void SetHasSignDay(int day)
    {
        PlayerPrefs.SetInt("SetHasSignDay" + day, 1);
    }

   
    /// <summary>
    /// 判断那一天是否已经签到
    /// </summary>
    /// <param name="day"></param>
    /// <returns></returns>
    public static bool GetHasSignDay(int day)
    {
        return PlayerPrefs.GetInt("SetHasSignDay" + day, 0) == 1;
    }

    private static string GetCurrentTime()
    {
        return DateTime.Today.ToString("d");

    }
}
