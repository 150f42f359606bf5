/*
 * Runs the start flow through Run on new data folders: the gallery list, the agreement check, the
 * tutorial pages with the first check-in, and the gallery filter. Where a folder is reused, a
 * second Run starts from what the first one saved, which is how remembered choices are checked.
 */
using Xunit;
using static HostRun;

public class StartTests
{
    [Fact]
    public void StartListsThePicturesInTheGallery()
    {
        string gallery = Shows(Run(NewFolder(), "show"))[0];
        Assert.Contains("MainPanel(Clone)", gallery);
        Assert.Contains("Name: 1004010002Tree", gallery);
        Assert.Contains("Name: 1007010003Elsa", gallery);
    }

    [Fact]
    public void AgreementMustBeTickedAndIsRemembered()
    {
        string folder = NewFolder();
        // StartBtn is clicked before HasRead is ticked, so the toast appears and the first
        // snapshot still has FirstStart. After the toggle, the second click removes it.
        string output = Run(folder, "click StartBtn;click UserAgreementBtn;click PrivacyBtn;show;toggle HasRead;click StartBtn;show");
        Assert.Contains("toast: 需要先同意用户协议和隐私政策", output);
        Assert.Contains("app: user agreement", output);
        Assert.Contains("app: privacy policy", output);
        var shows = Shows(output);
        Assert.Contains("FirstStart", shows[0]);
        Assert.DoesNotContain("FirstStart", shows[1]);
        // A new run on the same folder does not show FirstStart again.
        Assert.DoesNotContain("FirstStart", Shows(Run(folder, "show"))[0]);
    }

    [Fact]
    public void TutorialPagesAndCloseOpenTheCheckInOnce()
    {
        string folder = NewFolder();
        // Gives five snapshots: the first page, the second, back to the first, the third after two
        // Next clicks, and the screen after Close.
        var shows = Shows(Run(folder, "show;click Right;show;click Left;show;click Next;click Next;show;click Close;show"));
        Assert.Contains("Page1", shows[0]);
        Assert.DoesNotContain("Left [button]", shows[0]);
        Assert.DoesNotContain("SignBtn", shows[0]);
        Assert.Contains("Page2", shows[1]);
        Assert.Contains("Left [button]", shows[1]);
        Assert.Contains("Page1", shows[2]);
        Assert.Contains("Page3", shows[3]);
        Assert.Contains("Close [button]", shows[3]);
        Assert.DoesNotContain("Right [button]", shows[3]);
        Assert.DoesNotContain("GuidePanel", shows[4]);
        // Closing the tutorial brings up the check-in button and the reward panel. The next run
        // shows the button without the panel.
        Assert.Contains("SignBtn [button]", shows[4]);
        Assert.Contains("SignRewardPanel", shows[4]);
        string again = Shows(Run(folder, "show"))[0];
        Assert.DoesNotContain("GuidePanel", again);
        Assert.Contains("SignBtn [button]", again);
        Assert.DoesNotContain("SignRewardPanel", again);
    }

    [Fact]
    public void FilterListsUnlockedOrLockedPictures()
    {
        // Filter 1 lists only unlocked pictures, filter 2 lists the 11 locked ones with one Lock
        // marker each, and filter 0 lists all 14 cells.
        var shows = Shows(Run(NewFolder(), Ready + "select ClassifyDropdown 1;show;select ClassifyDropdown 2;show;select ClassifyDropdown 0;show"));
        Assert.Contains("1004010002Tree", shows[0]);
        Assert.DoesNotContain("1002060003Deer", shows[0]);
        Assert.DoesNotContain("Lock", shows[0]);
        Assert.Contains("1002060003Deer", shows[1]);
        Assert.DoesNotContain("1004010002Tree", shows[1]);
        Assert.Equal(11, Count(shows[1], "Lock"));
        Assert.Equal(14, Count(shows[2], "PictureCell"));
    }
}
