/*
 * Checks smaller game parts inside the shared Game collection: audio switches and sources, the
 * system message panel, spin and sprite-swap components, number shortening, the ordered
 * dictionary, and file save and load. Game.Wait advances time so that coroutines, destroys and
 * clip lengths take effect before the asserts. The audio switches are turned back on before the
 * sound test ends, because other tests in the collection share them.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using UnityEngine.UI;
using Xunit;
using static Game;

[Collection("Game")]
public class PartsTests
{
    [Fact]
    public void SoundSwitchesPersistAndSourcesPlayAndStop()
    {
        // Turning the master switch off mutes the listener and stores 0 under AudioSwitch in
        // PlayerPrefs.
        AudioManager.Switch = false;
        Assert.Equal(0, AudioListener.volume);
        Assert.Equal(0, PlayerPrefs.GetInt("AudioSwitch"));
        AudioManager.Switch = true;
        AudioManager.PlayMusic(0);
        Wait(0.5f);
        // The one looping, playing source is taken to be the music. Single throws if there is none
        // or more than one.
        var music = AudioManager.Instance.GetComponentsInChildren<AudioSource>(true).Single(a => a.loop && a.isPlaying);
        AudioManager.MusicSwitch = false;
        Assert.Equal(0, music.volume);
        AudioManager.MusicSwitch = true;
        Assert.Equal(1, music.volume);
        // IsPlayingClip tells clips apart by index, and Stop(1) leaves nothing playing.
        AudioManager.PlaySound(1);
        Assert.True(AudioManager.IsPlayingClip(1));
        Assert.False(AudioManager.IsPlayingClip(2));
        AudioManager.Stop(1);
        Assert.False(AudioManager.IsPlaying);
        // With sound switched off, clip 2 still reports playing. The 0.4 second wait expects it to
        // end on its own.
        AudioManager.SoundSwitch = false;
        AudioManager.PlaySound(2);
        Assert.True(AudioManager.IsPlayingClip(2));
        Wait(0.4f);
        Assert.False(AudioManager.IsPlaying);
        AudioManager.SoundSwitch = true;

        var sound = SoundControl.Instance;
        // Counts the existing sources so that the ones added by the next calls can be picked out
        // by position with Skip(before).
        int before = sound.GetComponentsInChildren<AudioSource>(true).Length;
        sound.PlaySound("Blank0", 1.5f);
        sound.PlaySoundBG("Blank1", 1f);
        sound.SetBGPitch(2);
        var added = sound.GetComponentsInChildren<AudioSource>(true).Skip(before).ToArray();
        // The one-shot keeps its pitch of 1.5, and the looping background source takes 2 from
        // SetBGPitch.
        Assert.Equal(new[] { 1.5f, 2f }, added.Select(a => a.pitch));
        Assert.True(added[1].loop);
        // Calling PlaySoundBG again without a pitch leaves the last source at pitch 1 after one
        // frame.
        sound.PlaySoundBG("Blank1");
        Wait(0);
        Assert.Equal(1f, sound.GetComponentsInChildren<AudioSource>(true).Last().pitch);
        Wait(0.3f);
        sound.StopBG();
        Wait(0);
        // After the 0.3 second wait and StopBG, the source count is back to its starting value.
        Assert.Equal(before, sound.GetComponentsInChildren<AudioSource>(true).Length);
        // With SoundOpen at 1, neither PlaySound nor PlaySoundBG adds a source, as the count
        // checked after resetting it to 0 shows.
        Player.main.SoundOpen = 1;
        sound.PlaySound("Blank0");
        sound.PlaySoundBG("Blank1");
        Player.main.SoundOpen = 0;
        Assert.Equal(before, sound.GetComponentsInChildren<AudioSource>(true).Length);
    }

    [Fact]
    public void SystemMessageShowsTheTextUntilOkOrClose()
    {
        // Both ways of dismissing are run in turn. Each one removes the panel within one frame and
        // unregisters it from UIManager.
        foreach (var button in new[] { "OKBtn", "Close" })
        {
            SystemText.Show("购买成功！！！");
            Assert.Equal("购买成功！！！", GameObject.Find("SystemText(Clone)").FindChild<Text>("Text").text);
            GameObject.Find(button).GetComponent<Button>().onClick.Invoke();
            Wait(0);
            Assert.Null(GameObject.Find("SystemText(Clone)"));
            Assert.False(UIManager.HasPanel<SystemText>());
        }
    }

    [Fact]
    public void RotateSelfSpinsAndEraserTipSwapsSprite()
    {
        var spinner = new GameObject("Spinner").AddComponent<RotateSelf>();
        Wait(0.1f);
        // 0.1 seconds of spinning gives a z angle of 10, compared to three decimals.
        Assert.Equal(10, spinner.transform.localEulerAngles.z, 3);
        var sprites = new[] { Sprite.Create(new Texture2D(1, 1), new Rect(0, 0, 1, 1), Vector2.zero), Sprite.Create(new Texture2D(1, 1), new Rect(0, 0, 1, 1), Vector2.zero) };
        var tip = spinner.gameObject.AddComponent<ChangeEaserTip>();
        spinner.gameObject.AddComponent<Image>();
        tip.EarseTips = sprites;
        tip.ChangeEaserTipSprite(1);
        Assert.Same(sprites[1], tip.GetComponent<Image>().sprite);
        // Index 2 is past the two sprites, so it throws.
        Assert.Throws<IndexOutOfRangeException>(() => tip.ChangeEaserTipSprite(2));
        UnityEngine.Object.Destroy(spinner.gameObject);
        Wait(0);
    }

    /// <summary>
    /// Values under a thousand pass through unchanged. Larger ones get two decimals and K, M or B.
    /// An empty string stays empty.
    /// </summary>
    [Theory]
    [InlineData("999", "999")]
    [InlineData("1500", "1.50K")]
    [InlineData("2500000", "2.50M")]
    [InlineData("3000000000", "3.00B")]
    [InlineData("", "")]
    public void NumTextShortensLargeNumbers(string value, string shown)
    {
        var text = new GameObject("Num").AddComponent<NumText>();
        // Setting 7 first shows that each later value, including an empty one, replaces the
        // earlier text.
        text.text = "7";
        text.text = value;
        Assert.Equal(shown, text.text);
        UnityEngine.Object.Destroy(text.gameObject);
        Wait(0);
    }

    [Fact]
    public void DictionaryExKeepsKeyOrder()
    {
        var dict = new DictionaryEx<string, int>();
        dict.Add("b", 1);
        dict.Add("a", 2);
        dict["c"] = 3;
        dict["b"] = 4;
        dict.Remove("a");
        // mList keeps insertion order. Overwriting b keeps its place, adding c by indexer appends
        // it, and removing a drops it.
        Assert.Equal(new List<string> { "b", "c" }, dict.mList);
        Assert.Equal(4, dict["b"]);
        dict.Clear();
        Assert.Empty(dict.mList);
        Assert.False(dict.ContainsKey("b"));
    }

    [Fact]
    public void SaveLoadWritesReadsAndDeletes()
    {
        // Writes a PaintData under the name SaveTest and reads it back as the same type.
        SaveLoad.SaveData(new PaintData { correctDataChar = "0;-2", painthistory = "1,1,0" }, typeof(PaintData), "SaveTest");
        var loaded = (PaintData)SaveLoad.LoadData(typeof(PaintData), "SaveTest");
        Assert.Equal("0;-2", loaded.correctDataChar);
        Assert.Equal("1,1,0", loaded.painthistory);
        // DeleteData removes the SaveTest file. After that, LoadData returns null rather than
        // throwing.
        SaveLoad.DeleteData();
        Assert.False(System.IO.File.Exists("SaveTest"));
        Assert.Null(SaveLoad.LoadData(typeof(PaintData), "SaveTest"));
    }
}
