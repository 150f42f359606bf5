// The host: does the engine's part. It starts the game's Launch in the engine stand-in, steps its
// frames and turns the commands typed on standard input into the player's touches (see README).
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;

static class Host
{
    /// <summary>
    /// Taken from the screen size once, at first use. Clicks, drags, pinches and holds all start
    /// from this point.
    /// </summary>
    static readonly Vector2 centre = new Vector2(Screen.width / 2f, Screen.height / 2f);

    static void Main(string[] args)
    {
        TJCfg.adOpen = args.Contains("--ads");
        new GameObject("Launch").AddComponent<Launch>();
        // One frame is stepped before the first command is read, so Launch's start-up has run
        // first.
        EngineLoop.Step();
        string line;
        while ((line = Console.ReadLine()) != null)
        {
            var words = line.Split(' ', StringSplitOptions.RemoveEmptyEntries);
            if (words.Length == 0) continue;
            if (words[0] == "quit") break;
            try
            {
                // A failing command, such as a missing name or a number that won't parse, is only
                // reported, and the next line still runs.
                Run(words);
            }
            catch (Exception e)
            {
                Console.WriteLine("host: " + e.Message);
            }
        }
    }

    /// <summary>
    /// Reads the word at position at as a float in the invariant culture, so "0.5" works on any
    /// locale. A missing word gives otherwise, and a non-number throws.
    /// </summary>
    static float Number(string[] words, int at, float otherwise = 0)
        => words.Length > at ? float.Parse(words[at], System.Globalization.CultureInfo.InvariantCulture) : otherwise;

    static void Run(string[] words)
    {
        switch (words[0])
        {
            case "wait":
                Wait(Number(words, 1));
                break;
            case "click":
                // Word 2 picks among the interactable buttons of that name, so "click Ok 1" takes
                // the second. The press is over UI at the centre, and onClick fires at the
                // release.
                var button = Find<Button>(words[1], (int)Number(words, 2), b => b.interactable);
                Touch(new[] { new[] { centre } }, true, null, () => button.onClick.Invoke());
                break;
            case "toggle":
                var toggle = Find<Toggle>(words[1], 0, t => t.interactable);
                toggle.isOn = !toggle.isOn;
                Wait(0);
                break;
            case "select":
                Find<Dropdown>(words[1], 0, d => d.interactable).value = (int)Number(words, 2);
                Wait(0);
                break;
            case "tap":
                Tap((int)Number(words, 1), (int)Number(words, 2));
                break;
            case "drag":
                var to = new Vector2(Number(words, 1), Number(words, 2));
                // Eleven steps from the centre to the centre plus the offset, a tenth further each
                // frame. For example, "drag 100 0" moves right 10 pixels a frame.
                Touch(Enumerable.Range(0, 11).Select(i => new[] { centre + to * (i / 10f) }).ToArray(), false, null, null);
                break;
            case "pinch":
                // The fingers' gap changes by d in total, and start keeps the final gap at least
                // 100. For example, d=100 moves each finger from 50 to 100 off centre, and d=-100
                // moves it from 100 to 50.
                float d = Number(words, 1), start = 50 + Math.Max(0, -d) / 2;
                // The first step is a single finger at the centre, so next frame finger 0 moves
                // out while finger 1 begins.
                Touch(new[] { new[] { centre } }.Concat(Enumerable.Range(0, 11).Select(i =>
                    new[] { centre - new Vector2(start + d / 2 * i / 10f, 0), centre + new Vector2(start + d / 2 * i / 10f, 0) })).ToArray(), false, null, null);
                break;
            case "hold":
                // The centre is repeated for the held seconds counted in frames, at least one.
                // Every step after the first is Stationary.
                Touch(Enumerable.Repeat(new[] { centre }, Math.Max(1, (int)Math.Round(Number(words, 1) / EngineLoop.FrameTime))).ToArray(), false, null, null);
                break;
            case "pause":
                EngineLoop.Pause();
                Wait(0);
                break;
            case "show":
                Show(GameObject.Find("UIRoot").transform, "");
                break;
            case "shot":
                var target = GameObject.Find(words[1]);
                // The Image's sprite is used before a SpriteRenderer's. GameObject.Find only sees
                // active objects.
                var texture = (target?.GetComponent<Image>()?.sprite ?? target?.GetComponent<SpriteRenderer>()?.sprite)?.texture
                    ?? throw new ArgumentException("no active image or sprite " + words[1]);
                File.WriteAllBytes(words[2], texture.EncodeToPNG());
                Console.WriteLine("host: wrote " + words[2]);
                break;
            default:
                Console.WriteLine("host: unknown command " + words[0]);
                break;
        }
    }

    /// <summary>
    /// No touches and no flags are set while waiting, and the mouse stays where it was. The frame
    /// count is seconds over FrameTime, rounded, so 0 still steps one frame.
    /// </summary>
    static void Wait(float seconds)
    {
        Input.Set(new UnityEngine.Touch[0], Input.mousePosition, false, false, false);
        for (int i = 0; i < Math.Max(1, (int)Math.Round(seconds / EngineLoop.FrameTime)); i++) EngineLoop.Step();
    }

    /// <summary>
    /// Matches the plain name or the name with "(Clone)" that Instantiate gives copies.
    /// FindObjectsOfType skips inactive objects.
    /// </summary>
    static T Find<T>(string name, int index, Func<T, bool> usable) where T : Component
        => UnityEngine.Object.FindObjectsOfType<T>().Where(c => (c.name == name || c.name == name + "(Clone)") && usable(c)).ElementAtOrDefault(index)
            ?? throw new ArgumentException("no active " + typeof(T).Name + " " + name + " " + index);

    /// <summary>
    /// One frame a step of the fingers' positions, then the release: fingers begin, move or stay,
    /// and end, and finger 0 is the mouse. down runs at the press, up at the release.
    /// </summary>
    static void Touch(Vector2[][] path, bool overUI, Action down, Action up)
    {
        EventSystem.pointerOverUI = overUI;
        Vector2[] last = null;
        foreach (var fingers in path)
        {
            // A finger index new in this step begins; one that changed place moves, and any other
            // stays.
            var touches = fingers.Select((p, i) => new UnityEngine.Touch
            {
                fingerId = i,
                position = p,
                phase = last == null || i >= last.Length ? TouchPhase.Began : Vector2.Distance(p, last[i]) > 0 ? TouchPhase.Moved : TouchPhase.Stationary
            }).ToArray();
            // Finger 0 stands in as the mouse position. The first flag is set only on the press
            // step, and the second on every held step.
            Input.Set(touches, fingers[0], last == null, true, false);
            if (last == null) down?.Invoke();
            EngineLoop.Step();
            last = fingers;
        }
        // At the release, each finger of the last step ends where it was, with only the third flag
        // set.
        Input.Set(last.Select((p, i) => new UnityEngine.Touch { fingerId = i, position = p, phase = TouchPhase.Ended }).ToArray(), last[0], false, false, true);
        up?.Invoke();
        EngineLoop.Step();
        EventSystem.pointerOverUI = false;
        // One more empty frame, so the next command starts from cleared input.
        Wait(0);
    }

    /// <summary>Touches the picture's tile at that column and row, 0 0 being bottom-left.</summary>
    static void Tap(int col, int row)
    {
        var unit = UnityEngine.Object.FindObjectsOfType<ColorUnit>().FirstOrDefault(u =>
        {
            var size = ((RectTransform)u.transform.parent).sizeDelta;
            var p = ((RectTransform)u.transform).anchoredPosition;
            // Positions are centred on the parent. For example, in a 20 by 20 parent a tile at
            // -9.5,-9.5 gives -9.5+10-0.5 = 0, which is column 0, row 0.
            return Math.Round(p.x + size.x / 2 - 0.5f) == col && Math.Round(p.y + size.y / 2 - 0.5f) == row;
        }) ?? throw new ArgumentException("no tile " + col + " " + row);
        var at = (Vector2)CameraMove.Instance.cam.WorldToScreenPoint(unit.transform.position);
        // The tile also gets mouse messages by SendMessage: OnMouseDown at the press, then
        // OnMouseUpAsButton and OnMouseUp at the release.
        Touch(new[] { new[] { at } }, false, () => unit.SendMessage("OnMouseDown"), () =>
        {
            unit.SendMessage("OnMouseUpAsButton");
            unit.SendMessage("OnMouseUp");
        });
        Console.WriteLine("tile " + col + " " + row + ": " + unit.ColorImage.color + " " + unit.NumText.text);
    }

    static void Show(Transform t, string indent)
    {
        if (!t.gameObject.activeInHierarchy) return;
        var text = t.GetComponent<Text>();
        var line = indent + t.name + (text != null ? ": " + text.text.Replace("\n", "\\n") : "");
        if (t.GetComponent<Button>() is Button b) line += b.interactable ? " [button]" : " [button, off]";
        if (t.GetComponent<Toggle>() is Toggle toggle) line += toggle.isOn ? " [on]" : " [off]";
        if (t.GetComponent<Dropdown>() is Dropdown dropdown) line += " [" + dropdown.options.ElementAtOrDefault(dropdown.value) + "]";
        Console.WriteLine(line);
        foreach (Transform child in t) Show(child, indent + "  ");
    }
}
