/*
 * Checks painting rules in-process on the shared game. Each test opens the Tree or House picture
 * with no saved progress and paints tiles through Game.Paint. It then reads GameControl's colour
 * counts, its private painted grid through reflection, tile colours and the replay texture.
 */
using System.IO;
using System.Linq;
using System.Reflection;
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
        // Tree has 6 tiles of colour 0 and 4 of colour 1, matching FinishTree's taps.
        Assert.Equal(6, counts[0]);
        Assert.Equal(4, counts[1]);
        Paint(9, 11, 0);
        // Tile (9, 11) belongs to colour 0, and a second right fill does not count again, so 6
        // falls to 5 only once.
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
        // Every tile is unpainted again, so the total is 6 + 4 = 10.
        Assert.Equal(10, GameControl.Instance.GetTotleUncorrectColor());
    }

    [Fact]
    public void ProgressOfATallPictureSavesAndLoadsBack()
    {
        Open("1004010002Tree");
        var control = GameControl.Instance;
        var painted = typeof(GameControl).GetField("paintedData", BindingFlags.NonPublic | BindingFlags.Instance);
        var load = typeof(GameControl).GetMethod("initpaintedData", BindingFlags.NonPublic | BindingFlags.Instance);
        var square = (control.data, painted.GetValue(control));
        control.data = new TextureData { width = 2, height = 3 };
        var tall = new int[,] { { 0, 1, 2 }, { 3, 4, 5 } };
        // A grid sized [width, height] = [2, 3] goes through SavePaintData and initpaintedData and
        // must come back equal.
        painted.SetValue(control, tall.Clone());
        control.SavePaintData();
        painted.SetValue(control, new int[2, 3]);
        load.Invoke(control, null);
        Assert.Equal(tall, (int[,])painted.GetValue(control));
        // With the saved file deleted, loading sets every cell to -2.
        File.Delete("1004010002Tree");
        load.Invoke(control, null);
        Assert.All(((int[,])painted.GetValue(control)).Cast<int>(), v => Assert.Equal(-2, v));
        (control.data, _) = square;
        painted.SetValue(control, square.Item2);
    }

    static void Press(string button, int n = 0)
    {
        // Clicks the n-th button of that name in the order FindObjectsOfType returns them, then
        // lets 0.2 s of frames run.
        Object.FindObjectsOfType<Button>().Where(b => b.name == button).ElementAt(n).onClick.Invoke();
        Wait(0.2f);
    }

    [Fact]
    public void ChosenColourGreysItsUnpaintedTilesAndWaitsForTilesOutOfView()
    {
        Open("1004010002Tree");
        Paint(10, 9, 1);
        Press("ColorBtn", 0);
        Press("ColorBtn", 1);
        Assert.Equal(ColorUnit.imageGray, Tile(9, 9).ColorImage.color);
        Assert.Equal(GameControl.Instance.colorlist[1], Tile(10, 9).ColorImage.color);
        Assert.Equal(Color.white, Tile(9, 11).ColorImage.color);

        var cam = CameraMove.Instance.cam;
        cam.orthographicSize = CameraMove.Instance.minSize;
        // Tile (9, 11) sits at local (-0.5, 1.5). With the camera zoomed to minSize at (0.15,
        // 0.15), that tile is out of view, so choosing colour 0 leaves it white until the view
        // returns.
        cam.transform.position = new Vector3(0.15f, 0.15f, 10);
        Wait(0.02f);
        Press("ColorBtn", 0);
        Assert.Equal(Color.white, Tile(9, 11).ColorImage.color);
        cam.transform.position = new Vector3(0, 0, 10);
        Wait(0.02f);
        Assert.Equal(ColorUnit.imageGray, Tile(9, 11).ColorImage.color);
        Assert.Equal(Color.white, Tile(9, 9).ColorImage.color);

        Press("EraserBtn");
        Assert.Equal(Color.white, Tile(9, 11).ColorImage.color);
    }

    [Fact]
    public void ReplayDrawsTheHistoryInOrderWithErasesWhite()
    {
        Open("1008010001House");
        // (9, 13) ends red after colours 1 then 0, (10, 12) is erased to white, (8, 12) is red,
        // and (9, 12) is never painted.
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
