/*
 * Keeps the single loaded player in main. Load reads a CSData save, splits its comma-joined
 * picture lists and rebuilds the premium expiry from ticks, and SaveConfig writes the same fields
 * back. lockImage is not saved. RefreshLockImage derives it from the fixed reward list,
 * unlockImage and the expiry, so it has to be run again after either of those changes.
 */
using System;
using System.Collections.Generic;

/// <summary>
/// The player's picture lists and premium expiry, saved as a CSData.
/// </summary>
public class Player
{
    public static Player main;

    /// <summary>
    /// Check-in and rate-reward pictures, locked until unlocked or while premium holds.
    /// </summary>
    private static readonly string[] rewardImages =
    {
        Sign.Sign0RewardPictureID,
        Sign.Sign1RewardPictureID,
        Sign.Sign2RewardPictureID,
        Sign.Sign3RewardPictureID,
        Sign.Sign4RewardPictureID,
        Sign.Sign5RewardPictureID,
        Sign.Sign6RewardPictureID,
        "1009010001",
        "1003020002Fenice",
        "1005020005Town",
        "1007010003Elsa",
    };

    public List<string> ownedImage = new List<string>();

    /// <summary>
    /// Saved and loaded as CSData.correctImage.
    /// </summary>
    public List<string> correntImage = new List<string>();

    public List<string> unlockImage = new List<string>();

    public List<string> lockImage = new List<string>();

    public DateTime markTargetTime = DateTime.MinValue;

    /// <summary>
    /// 1 silences SoundControl.
    /// </summary>
    public int SoundOpen = 0;

    /// <summary>
    /// Premium holds until markTargetTime passes.
    /// </summary>
    public bool Mark
    {
        // Compared with local time. The default DateTime.MinValue means premium has never been
        // held.
        get { return markTargetTime > DateTime.Now; }
    }

    public void SaveConfig()
    {
        CSData data = new CSData();
        data.ownedImage = string.Join(",", ownedImage);
        data.correctImage = string.Join(",", correntImage);
        data.unlockImage = string.Join(",", unlockImage);
        // Stored as tick-count text. Load reads it with LongParse, so unreadable text gives 0
        // ticks, which is DateTime.MinValue and no premium.
        data.markTime = markTargetTime.Ticks.ToString();
        data.Save();
    }

    /// <summary>
    /// No readable save gives empty lists and no premium.
    /// </summary>
    public static void Load()
    {
        Player player = new Player();
        CSData data = SaveLoad.LoadData(typeof(CSData)) as CSData;
        if (data != null)
        {
            player.ownedImage = SplitList(data.ownedImage);
            player.correntImage = SplitList(data.correctImage);
            player.unlockImage = SplitList(data.unlockImage);
            player.markTargetTime = new DateTime(UtilTools.LongParse(data.markTime));
        }
        main = player;
        player.RefreshLockImage();
    }

    public void RefreshLockImage()
    {
        lockImage.Clear();
        // While premium holds, the list stays empty, so every reward picture opens. The result
        // stays fixed until the next call, even if premium expires meanwhile.
        if (Mark)
        {
            return;
        }
        for (int i = 0; i < rewardImages.Length; i++)
        {
            // A reward picture found in unlockImage stays open after premium ends.
            if (!unlockImage.Contains(rewardImages[i]))
            {
                lockImage.Add(rewardImages[i]);
            }
        }
    }

    private static List<string> SplitList(string text)
    {
        // Null or empty text gives an empty list rather than a list holding one empty name.
        if (string.IsNullOrEmpty(text))
        {
            return new List<string>();
        }
        // For example, "a,b" gives a and b, and "a,,b" keeps an empty entry between them.
        return new List<string>(text.Split(','));
    }
}
