/*
 * Runs the host as a separate process with scripted commands, each run in a temporary folder. It
 * checks the printed toasts, ads and urls, and the listings that each show prints. A test that
 * runs twice in one folder sees what the first run left there.
 */
using System.Linq;
using Xunit;
using static HostRun;

public class GalleryTests
{
    /// <summary>
    /// True when the line after the picture's Name line, at that fixed indent, begins with Lock.
    /// </summary>
    static bool Locked(string show, string picture) => show.Contains("Name: " + picture + "\n          Lock");

    [Fact]
    public void CheckInClaimsOnceADayAndUnlocksItsPicture()
    {
        string folder = NewFolder();
        var shows = Shows(Run(folder, "toggle HasRead;click StartBtn;click Next;click Next;click Close;show;click SignItem0;show;click CloseSignBtn;show"));
        Assert.Contains("SignItem0 [button]\n", shows[0]);
        Assert.Contains("SignItem1 [button, off]", shows[0]);
        Assert.True(Locked(shows[0], "1006020006FlowerB"));
        Assert.Contains("SignItem0 [button, off]\n            Name: 第1天\n            HasSign", shows[1]);
        Assert.Contains("SignItem1 [button, off]", shows[1]);
        Assert.False(Locked(shows[1], "1006020006FlowerB"));
        Assert.DoesNotContain("SignBtn", shows[2]);
        // A second run in the same folder still shows no SignBtn, so the claim holds after a
        // restart.
        Assert.DoesNotContain("SignBtn", Shows(Run(folder, "show"))[0]);
    }

    [Fact]
    public void StoreAnswersUnpaidAndTheTrialUnlocksEverythingOnce()
    {
        string output = Run(NewFolder(), Ready + "click PictureCell 3;show;click MarkGetBtn0;click MarkGetBtn1;click MarkGetBtn2;click OpenDetails;show;click CloseDetails;"
            + "click PrivacyPolicy;click TermsofUse;click CloseMarkPanel;show;click MarkBtn;click FreeGetBtn;show;click MarkBtn;click FreeGetBtn;show");
        Assert.Contains("toast: 周卡购买失败", output);
        Assert.Contains("toast: 月卡购买失败", output);
        Assert.Contains("toast: 年卡购买失败", output);
        Assert.DoesNotContain("购买成功", output);
        Assert.Contains("url: http://publisher.example/support/privacy-policy/", output);
        Assert.Contains("url: http://publisher.example/support/user-agreement/", output);
        var shows = Shows(output);
        Assert.Contains("MarkPanel(Clone)", shows[0]);
        Assert.Contains("CloseDetails", shows[1]);
        Assert.DoesNotContain("MarkPanel", shows[2]);
        Assert.DoesNotContain("MarkPanel", shows[3]);
        Assert.DoesNotContain("Lock", shows[3]);
        // The second MarkBtn and FreeGetBtn leave MarkPanel open, so the free trial is granted
        // only once.
        Assert.Contains("MarkPanel(Clone)", shows[4]);
    }

    [Fact]
    public void RatingInAdModeUnlocksItsPictures()
    {
        string[] rated = { "1009010001", "1003020002Fenice", "1005020005Town", "1007010003Elsa" };
        // Without --ads, RateBtn opens no CommitPanel.
        Assert.DoesNotContain("CommitPanel", Shows(Run(NewFolder(), Ready + "click RateBtn;show"))[0]);
        string folder = NewFolder();
        string output = Run(folder, Ready + "click RateBtn;click CancelBtn;click RateBtn;click CloseBtn;click RateBtn;show;click CommitBtn;show;wait 1;show;click RateBtn;show", ads: true);
        Assert.Contains("app: rate game", output);
        Assert.Contains("toast: 恭喜您获得了所有评价图片", output);
        var shows = Shows(output);
        Assert.Contains("CommitPanel", shows[0]);
        // Right after CommitBtn the pictures are still locked; they unlock only after the wait 1.
        Assert.All(rated, p => Assert.True(Locked(shows[1], p)));
        Assert.All(rated, p => Assert.False(Locked(shows[2], p)));
        Assert.DoesNotContain("CommitPanel", shows[3]);
        string cut = NewFolder();
        Run(cut, Ready + "click RateBtn;click CommitBtn", ads: true);
        // The first run quits right after CommitBtn; the next run in that folder finds the
        // pictures unlocked within 0.1 s.
        string next = Shows(Run(cut, "wait 0.1;show", ads: true))[0];
        Assert.All(rated, p => Assert.False(Locked(next, p)));
    }

    [Fact]
    public void IdleInterstitialShowsOncePerTouch()
    {
        string output = Run(NewFolder(), Ready + "wait 19;show;wait 2;show;wait 21;show;click MarkBtn;wait 21");
        // Each show's UIRoot line splits the output. 19 s idle gives no ad and 2 s more gives one.
        // Another 21 s with no touch gives none, and 21 s after the MarkBtn click gives one.
        var parts = output.Split("UIRoot\n");
        Assert.Equal(0, Count(parts[0], "ad: interstitial"));
        Assert.Equal(1, Count(parts[1], "ad: interstitial"));
        Assert.Equal(0, Count(parts[2], "ad: interstitial"));
        Assert.Equal(1, Count(parts[3], "ad: interstitial"));
    }
}
