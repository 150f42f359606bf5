using UnityEngine;
using UnityEngine.UI;
using Xunit;
using static Game;

[Collection("Game")]
public class PaintRuleTests
{
    [Fact]
    public void ColourCountsFollowRightWrongAndErasedFills()
    {
        Open("1004010002Tree");
        var counts = GameControl.Instance.correctColorCount;
        Assert.Equal(6, counts[0]);
        Assert.Equal(4, counts[1]);
        Paint(9, 11, 0);
        Paint(9, 11, 0);
        Assert.Equal(5, counts[0]);
        Paint(9, 11, 1);
        Assert.Equal(6, counts[0]);
        Paint(9, 11, 1);
        Assert.Equal(6, counts[0]);
        Assert.Equal(4, counts[1]);
        Paint(9, 11, 0);
        Paint(9, 11, -1);
        Assert.Equal(6, counts[0]);
        Paint(9, 11, -1);
        Assert.Equal(6, counts[0]);
        Assert.Equal(10, GameControl.Instance.GetTotleUncorrectColor());
    }

    [Fact]
    public void ReplayDrawsTheHistoryInOrderWithErasesWhite()
    {
        Open("1008010001House");
        Paint(9, 13, 1);
        Paint(9, 13, 0);
        Paint(10, 12, 0);
        Paint(10, 12, -1);
        Paint(8, 12, 0);
        GameControl.Instance.DrawImage();
        Wait(2);
        var replay = GameObject.Find("AniImage").GetComponent<Image>().sprite.texture;
        var red = GameControl.Instance.colorlist[0];
        Assert.Equal(red, replay.GetPixel(9, 13));
        Assert.Equal(Color.white, replay.GetPixel(10, 12));
        Assert.Equal(red, replay.GetPixel(8, 12));
        Assert.NotEqual(red, replay.GetPixel(9, 12));
    }
}
