/*
 * Checks two rule sets that read and write persistent state: the daily check-in, kept in
 * PlayerPrefs, and Player's locked picture list, which depends on unlocked pictures and a premium
 * end time. The second test replaces Player.main through Player.Load, then restores and resaves
 * the running player in finally so that other tests see it unchanged.
 */
using System;
using System.Collections.Generic;
using UnityEngine;
using Xunit;

[Collection("Game")]
public class RuleTests
{
    [Fact]
    public void CheckInAllowsOneClaimADayAndSevenInAll()
    {
        PlayerPrefs.SetInt("SignTotalDay", 0);
        // A last sign date far in the past allows signing. After Sign, signing is closed for the
        // same day.
        PlayerPrefs.SetString("LastSignTime", "09/19/1999");
        Assert.True(SignTimeControler.CanSign());
        SignTimeControler.Sign();
        Assert.False(SignTimeControler.CanSign());
        Assert.Equal(1, SignTimeControler.GetSignTotalDay());
        // Yesterday, written in the short date pattern, opens signing again until the total
        // reaches 7.
        PlayerPrefs.SetString("LastSignTime", DateTime.Today.AddDays(-1).ToString("d"));
        Assert.True(SignTimeControler.CanSign());
        PlayerPrefs.SetInt("SignTotalDay", 7);
        Assert.False(SignTimeControler.CanSign());
        // At seven days, GetSignTotalDay returns -1 instead of the count.
        Assert.Equal(-1, SignTimeControler.GetSignTotalDay());
        SignTimeControler.SetHasSignDay(3);
        Assert.True(SignTimeControler.GetHasSignDay(3));
        Assert.False(SignTimeControler.GetHasSignDay(4));
    }

    [Fact]
    public void RewardPicturesStayLockedUntilUnlockedOrWhilePremiumHolds()
    {
        var player = new Player();
        player.RefreshLockImage();
        // A new player starts with 11 locked pictures. Unlocking the check-in reward picture
        // leaves 10.
        Assert.Equal(11, player.lockImage.Count);
        player.unlockImage.Add(Sign.Sign3RewardPictureID);
        player.RefreshLockImage();
        Assert.Equal(10, player.lockImage.Count);
        Assert.DoesNotContain(Sign.Sign3RewardPictureID, player.lockImage);
        // A future markTargetTime turns Mark on and empties the locked list. A past one turns Mark
        // off and brings the 10 back.
        player.markTargetTime = DateTime.Now.AddMinutes(1);
        player.RefreshLockImage();
        Assert.True(player.Mark);
        Assert.Empty(player.lockImage);
        player.markTargetTime = DateTime.Now.AddSeconds(-1);
        player.RefreshLockImage();
        Assert.False(player.Mark);
        Assert.Equal(10, player.lockImage.Count);

        var playing = Player.main;
        try
        {
            player.ownedImage = new List<string> { "b", "a" };
            player.markTargetTime = DateTime.Now.AddDays(1);
            // SaveConfig followed by Load round-trips the owned order, the unlocked pictures and
            // the premium time.
            player.SaveConfig();
            Player.Load();
            Assert.Equal(new List<string> { "b", "a" }, Player.main.ownedImage);
            Assert.Equal(new List<string> { Sign.Sign3RewardPictureID }, Player.main.unlockImage);
            Assert.True(Player.main.Mark);
            Assert.Empty(Player.main.lockImage);
        }
        finally
        {
            Player.main = playing;
            playing.SaveConfig();
        }
    }
}
