/*
 * Runs painting scenarios end to end. Each test hands Run a semicolon-separated script of taps,
 * clicks, waits and show commands for a data folder, then checks the text that comes back. Shows
 * splits that text into one snapshot per show command, so shows[n] matches the nth show in the
 * script. Tests that reuse a folder call Run several times in order, so each later run sees what
 * the earlier runs saved. SavedPlayer reads the saved player record straight from that folder.
 */
using System.IO;
using System.Runtime.Serialization.Formatters.Binary;
using Xunit;
using static HostRun;

public class PaintTests
{
    /// <summary>
    /// Green and Brown end with a comma and a space, so a test can append the alpha it expects,
    /// such as 1.000) or 0.500). White is a complete colour at alpha 1.000.
    /// </summary>
    const string Green = "RGBA(0.000, 0.627, 0.000, ", Brown = "RGBA(0.545, 0.271, 0.075, ", White = "RGBA(1.000, 1.000, 1.000, 1.000)";

    /// <summary>
    /// Deserializes the CSData.dat file that a run left in the folder. The cast throws if the file
    /// holds another type.
    /// </summary>
    static CSData SavedPlayer(string folder)
    {
        using var file = File.OpenRead(Path.Combine(folder, "CSData.dat"));
        return (CSData)new BinaryFormatter().Deserialize(file);
    }

    [Fact]
    public void PaintingFillsTilesAndFinishesThePicture()
    {
        string folder = NewFolder();
        // Paints with colour 1 and then colour 0. After the congratulation is closed, it taps once
        // in picture cell 2, quits and reopens cell 1. The four show commands become shows[0] to
        // shows[3].
        string output = Run(folder, Ready + OpenTree + "tap 9 11;tap 10 11;tap 8 10;click ColorBtn 1;tap 9 10;tap 9 9;tap 10 9;tap 9 8;tap 10 8;show;"
            + "click ColorBtn 0;tap 9 10;tap 10 10;tap 11 10;show;click CloseCongratulation;click QuitBtn;"
            + "click PictureCell 2;wait 1;tap 9 13;click QuitBtn;show;click PictureCell 1;wait 1;show");
        Assert.Contains("tile 9 11: " + Green + "1.000) 1", output);
        // Tile 9 10 shows brown at alpha 0.500 and later green at full alpha, after colour 0 is
        // chosen and the tile is tapped again.
        Assert.Contains("tile 9 10: " + Brown + "0.500) 1", output);
        Assert.Contains("tile 9 10: " + Green + "1.000) 1", output);
        // Both progress toasts, 30 and then 70, are expected in the one output as painting goes
        // on.
        Assert.Contains("toast: 恭喜完成了百分之30", output);
        Assert.Contains("toast: 恭喜完成了百分之70", output);
        var shows = Shows(output);
        Assert.Contains("ColorRoot(Clone)\n          ColorBtn [button]\n            Painting\n            Complete\n          ColorNum: 2", shows[0]);
        Assert.DoesNotContain("CongratulationRoot", shows[0]);
        Assert.Contains("CongratulationRoot", shows[1]);
        // After quitting, the owned list shows House before Tree.
        Assert.Contains("OwnedScroll\n      Content\n        PictureCell(Clone) [button]\n          Name: 1008010001House\n        PictureCell(Clone) [button]\n          Name: 1004010002Tree", shows[2]);
        Assert.DoesNotContain("CongratulationRoot", shows[3]);
        // correctImage in the saved record names the finished picture.
        Assert.Equal("1004010002Tree", SavedPlayer(folder).correctImage);
    }

    [Fact]
    public void EraserClearsTilesAndInAdModeAsksForAnAdAfterOneUse()
    {
        // Paints a tile, erases it, switches colour and presses the eraser again. The same script
        // runs once with ads off and once with ads on.
        string erase = Ready + OpenTree + "tap 9 11;click EraserBtn;tap 9 11;click ColorBtn 1;click EraserBtn";
        string output = Run(NewFolder(), erase);
        Assert.Contains("tile 9 11: " + White, output);
        Assert.DoesNotContain("ad: reward", output);
        // With ads on, the first erase still whites out the tile, but the later eraser press asks
        // for a reward ad, and the no-ad reply leads to the second toast.
        string ads = Run(NewFolder(), erase, ads: true);
        Assert.Contains("toast: 已经用了1次擦除机会,1次使用后观看广告可以继续获得擦除机会", ads);
        Assert.Contains("tile 9 11: " + White, ads);
        Assert.Contains("ad: reward 没有广告", ads);
        Assert.Contains("toast: 暂无广告，稍后再尝试看广告获得1次擦除机会", ads);
    }

    [Fact]
    public void ProgressAndPlayerDataComeBackAfterQuitAndPause()
    {
        string folder = NewFolder();
        // The first run paints two tiles, quits, then clicks MarkBtn and FreeGetBtn. The folder
        // keeps whatever this run saved.
        Run(folder, Ready + OpenTree + "tap 9 11;tap 10 11;click QuitBtn;click MarkBtn;click FreeGetBtn");
        // The second run has no Ready step and ends with pause rather than quit. The third run's
        // quit event reports 0.3, the same share the first test reaches after three painted tiles.
        string second = Run(folder, "show;" + OpenTree + "tap 8 10;pause");
        Assert.Contains("Name: 1004010002Tree", Shows(second)[0].Split("OwnedScroll")[1]);
        // No Lock marker in the gallery means the pictures are open after MarkBtn and FreeGetBtn.
        Assert.DoesNotContain("Lock", Shows(second)[0]);
        string third = Run(folder, OpenTree + "click QuitBtn");
        Assert.Contains("event: T09 0.3 ", third);
    }

    [Fact]
    public void FinishedPictureReplaysAndKeepsIt()
    {
        // WaitingRoot is still up 3 seconds after Vedio and is gone 5 seconds later. SuccessRoot
        // is still up 0.5 seconds after Photo and is gone 2 seconds after that.
        var shows = Shows(Run(NewFolder(), Ready + OpenTree + FinishTree + "click CloseCongratulation;wait 1;click PlayAniBtn;wait 1;show;click Vedio;wait 3;show;wait 5;show;click Photo;wait 0.5;show;wait 2;show"));
        // During playback the main menu and quit buttons are hidden, and they return afterwards
        // with the close button.
        Assert.Contains("AniImage", shows[0]);
        Assert.DoesNotContain("MainMenu", shows[0]);
        Assert.DoesNotContain("QuitBtn", shows[0]);
        Assert.Contains("MainMenu [button]", shows[1]);
        Assert.Contains("CloseAniRootBtn [button]", shows[1]);
        Assert.Contains("WaitingRoot", shows[1]);
        Assert.DoesNotContain("WaitingRoot", shows[2]);
        Assert.Contains("SuccessRoot", shows[2]);
        Assert.Contains("SuccessRoot", shows[3]);
        Assert.DoesNotContain("SuccessRoot", shows[4]);
    }

    [Fact]
    public void BlankTilePaintedOnFinishedPictureShowsWrongTip()
    {
        // Tile 0 0 is tapped on a finished picture, and WrongTip appears. Erasing the same tile
        // removes it again.
        var shows = Shows(Run(NewFolder(), Ready + OpenTree + FinishTree + "click CloseCongratulation;wait 1.1;tap 0 0;show;click EraserBtn;tap 0 0;show"));
        Assert.Contains("WrongTip", shows[0]);
        Assert.DoesNotContain("WrongTip", shows[1]);
    }
}
