using System;
using System.IO;
using System.Linq;
using UnityEngine;
using Xunit;

/// <summary>
/// The game started once in this process, as the host starts it, in a folder of its own: the
/// game keeps static state, so every test that touches the engine or the game runs in this
/// collection, one after another.
/// </summary>
public class GameFixture
{
    public GameFixture()
    {
        Directory.SetCurrentDirectory(Directory.CreateTempSubdirectory("game").FullName);
        new GameObject("Launch").AddComponent<Launch>();
        Game.Wait(0.1f);
    }
}

[CollectionDefinition("Game")]
public class GameCollection : ICollectionFixture<GameFixture> { }

static class Game
{
    public static readonly Vector2 Centre = new Vector2(Screen.width / 2f, Screen.height / 2f);

    public static void Wait(float seconds)
    {
        Input.Set(new Touch[0], Input.mousePosition, false, false, false);
        for (int i = 0; i < Math.Max(1, (int)Math.Round(seconds / EngineLoop.FrameTime)); i++) EngineLoop.Step();
    }

    /// <summary>One frame a step of the fingers' positions; released after the last unless held.</summary>
    public static void Touch(Vector2[][] path, bool release = true)
    {
        Vector2[] last = null;
        foreach (var fingers in path)
        {
            var touches = fingers.Select((p, i) => new UnityEngine.Touch
            {
                fingerId = i,
                position = p,
                phase = last == null || i >= last.Length ? TouchPhase.Began : TouchPhase.Moved
            }).ToArray();
            Input.Set(touches, fingers[0], last == null, true, false);
            EngineLoop.Step();
            last = fingers;
        }
        if (!release) return;
        Input.Set(last.Select((p, i) => new UnityEngine.Touch { fingerId = i, position = p, phase = TouchPhase.Ended }).ToArray(), last[0], false, false, true);
        EngineLoop.Step();
        Wait(0);
    }

    /// <summary>Opens a picture from the gallery with no saved progress, leaving any open one.</summary>
    public static GamePanel Open(string imageID)
    {
        while (UIManager.GetPanelScript<GamePanel>() is GamePanel open)
        {
            open.QuitBtnClick();
            Wait(0.1f);
        }
        File.Delete(imageID);
        UIManager.GetPanelScript<MainPanel>().OpenImage(imageID);
        Wait(0.5f);
        return UIManager.GetPanelScript<GamePanel>();
    }

    /// <summary>The open picture's tile at that column and row.</summary>
    public static ColorUnit Tile(int col, int row)
        => UnityEngine.Object.FindObjectsOfType<ColorUnit>().Single(u =>
            Math.Round(u.transform.localPosition.x + 9.5f) == col && Math.Round(u.transform.localPosition.y + 9.5f) == row);

    /// <summary>Paints a tile with a colour index, -1 being the eraser.</summary>
    public static void Paint(int col, int row, int colour)
    {
        var control = GameControl.Instance;
        control.selectedColorIndex = colour;
        control.selectedColor = colour < 0 ? Color.white : control.colorlist[colour];
        Tile(col, row).onPointDown.ExecuteCalls();
    }
}
