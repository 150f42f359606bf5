/*
 * Drives the one shared game in-process. It opens a picture with Game.Open, feeds touch paths one
 * frame a step through Game.Touch and Game.Wait, and checks how CameraMove's orthographic size,
 * position and state answer. Each step starts from the camera the step before it left.
 */
using System.Linq;
using UnityEngine;
using Xunit;
using static Game;

[Collection("Game")]
public class CameraTests
{
    /// <summary>
    /// Gives frames + 1 single-finger frames from `from` to `from + by` in equal steps; with frames
    /// 5 and by (-600, -500), each step moves (-120, -100).
    /// </summary>
    static Vector2[][] Line(Vector2 from, Vector2 by, int frames)
        => Enumerable.Range(0, frames + 1).Select(i => new[] { from + by * (i / (float)frames) }).ToArray();

    /// <summary>The second finger lands 100 px from the first, or further when they close in.</summary>
    static Vector2[][] Pinch(float distance)
    {
        // For distance -400, start is 250, so the fingers close from 500 px apart to 100 px apart;
        // for 600, start is 50 and they end 700 px apart.
        float start = 50 + System.Math.Max(0, -distance) / 2;
        return new[] { new[] { Centre } }.Concat(Enumerable.Range(0, 11).Select(i => new[]
        {
            Centre - new Vector2(start + distance / 2 * i / 10, 0), Centre + new Vector2(start + distance / 2 * i / 10, 0)
        })).ToArray();
    }

    [Fact]
    public void DragPinchAndHoldMoveAndZoomTheViewWithinBounds()
    {
        var panel = Open("1004010001Cat");
        var move = CameraMove.Instance;
        var cam = move.cam;
        var enlarge = GameObject.Find("GamePanel(Clone)").FindChild("EnlargeImage");
        Assert.Equal(0.2f, cam.orthographicSize, 3);

        // Closing fingers zoom out past maxSize by at most 1.4 times; 0.3 s of frames then bring
        // the size back to maxSize.
        Touch(Pinch(-400));
        Assert.True(cam.orthographicSize > move.maxSize);
        Assert.True(cam.orthographicSize <= move.maxSize * 1.4f + 1e-4f);
        Wait(0.3f);
        Assert.Equal(move.maxSize, cam.orthographicSize, 4);

        Touch(Pinch(600));
        Assert.True(cam.orthographicSize < move.maxSize);
        Assert.True(cam.orthographicSize >= move.minSize);
        Touch(Pinch(4000));
        Assert.Equal(move.minSize, cam.orthographicSize, 4);

        Touch(Line(Centre, new Vector2(-600, -500), 5));
        Assert.Equal(CameraMove.CamMoveState.slide, move.movestate);
        Wait(2);
        Assert.Equal(CameraMove.CamMoveState.stop, move.movestate);
        var p = move.transform.position;
        Assert.InRange(p.x, move.minX - 1e-4f, move.maxX + 1e-4f);
        Assert.InRange(p.y, move.minY - 1e-4f, move.maxY + 1e-4f);
        Assert.True(p.x > 0 && p.y > 0);

        // Holds one finger at the left edge, half-way up, for 30 frames without release.
        Touch(Enumerable.Repeat(new[] { new Vector2(0, Screen.height / 2f) }, 30).ToArray(), release: false);
        Assert.Equal(CameraMove.CamMoveState.enlarge, move.movestate);
        Assert.True(enlarge.activeSelf);
        Assert.True(move.transform.position.x < p.x);
        Input.Set(new[] { new UnityEngine.Touch { position = Vector2.zero, phase = TouchPhase.Ended } }, Vector2.zero, false, false, true);
        EngineLoop.Step();
        Assert.Equal(CameraMove.CamMoveState.stop, move.movestate);
        Assert.False(enlarge.activeSelf);
        panel.QuitBtnClick();
    }
}
