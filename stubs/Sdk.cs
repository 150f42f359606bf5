// Plain stand-ins for the ad, billing, analytics and app SDK the game calls (TJ*, TJ.DevKit,
// TJ.GSA, VELMENEX.*, LORMEMEX, PushIconPanel, BannerCtr, GiftControl, RateApp). The services are
// not rebuilt: each call prints one line. A purchase answers unpaid and a reward ad answers "no
// ad", unless a test's own call sets the answer.
using System;
using System.Collections.Generic;

namespace TJ.DevKit
{
    public enum EventType { 发放奖励, 不发奖励, 没有广告 }
}

namespace VELMENEX.DevKit
{
    public enum EventType { 发放奖励, 不发奖励, 没有广告 }
}

namespace VELMENEX.APP
{
    public static class Api
    {
        public static void UserAgreement() => Console.WriteLine("app: user agreement");
        public static void PrivacyPolicy() => Console.WriteLine("app: privacy policy");
    }
}

namespace TJ.GSA
{
    public static class Api
    {
        public static void Event(TJGsa.Param param) => Console.WriteLine("event: " + param.id);
    }
}

public static class TJCfg
{
    /// <summary>Ad mode: the host's --ads switch.</summary>
    public static bool adOpen;
}

public static class TJApp
{
    public static void ShowToast(string text) => Console.WriteLine("toast: " + text);
}

public static class TJAds
{
    public class Param
    {
        public Dictionary<TJ.DevKit.EventType, Action> cbi = new Dictionary<TJ.DevKit.EventType, Action>();
        public bool extraAd = true;
    }

    public static bool freeAd;
    /// <summary>What a reward ad answers; only a test sets it otherwise.</summary>
    public static TJ.DevKit.EventType rewardAnswer = TJ.DevKit.EventType.没有广告;

    public static void ShowNormal(Param param) => Console.WriteLine("ad: interstitial");
    public static void RemoveBanner(Param param) => Console.WriteLine("ad: remove banner");

    public static void ShowReward(Param param)
    {
        Console.WriteLine("ad: reward " + rewardAnswer);
        if (param.cbi.TryGetValue(rewardAnswer, out var callback)) callback();
    }
}

public static class TJIap
{
    public class Product
    {
        public int price;
        public string name;
        public string description;
    }

    public class Param
    {
        public Product product = new Product();
        public Dictionary<VELMENEX.DevKit.EventType, Action> cbi = new Dictionary<VELMENEX.DevKit.EventType, Action>();
    }

    /// <summary>What the store answers: unpaid; only a test sets it otherwise.</summary>
    public static VELMENEX.DevKit.EventType answer = VELMENEX.DevKit.EventType.不发奖励;

    public static void Purchase(Param param)
    {
        Console.WriteLine("iap: " + param.product.name + " " + param.product.price + " " + answer);
        if (param.cbi.TryGetValue(answer, out var callback)) callback();
    }
}

public static class TJGsa
{
    public class Param
    {
        public string id;
    }

    public static void LevelStart(Param param) => Console.WriteLine("event: level start " + param.id);
    public static void LevelFail(Param param) => Console.WriteLine("event: level fail " + param.id);
    public static void LevelFinish(Param param) => Console.WriteLine("event: level finish " + param.id);
}

public static class TJGA
{
    static void Print(string name, params object[] args) => Console.WriteLine(string.Join(" ", "event:", name, string.Join(" ", args)).TrimEnd());
    public static void Event(string id) => Print(id);
    public static void T06(string id) => Print("T06", id);
    public static void T08(string id) => Print("T08", id);
    public static void T09(float done, string inputs, int changes) => Print("T09", done, inputs, changes);
    public static void T0C1() => Print("T0C1");
    public static void T0E(int unlocked, int correct) => Print("T0E", unlocked, correct);
    public static void T0U(string id) => Print("T0U", id);
    public static void T0V(string id) => Print("T0V", id);
}

public static class LORMEMEX
{
    public static void Event(string id) => Console.WriteLine("event: " + id);
}

public class PushIconPanel
{
    public static PushIconPanel Instance { get; } = new PushIconPanel();
    public void PushIconClose() => Console.WriteLine("app: push icon close");
}

public class BannerCtr
{
    public static BannerCtr Instance { get; } = new BannerCtr();
    public void ShowBanner() => Console.WriteLine("ad: banner");
}

public class GiftControl
{
    public static GiftControl Instance { get; } = new GiftControl();
    public void GiftIconHide() => Console.WriteLine("app: gift icon hide");
}

public static class RateApp
{
    public static void RateGame() => Console.WriteLine("app: rate game");
}
