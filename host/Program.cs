/*
 * The start: does Unity's part and no more. Builds the boot scene, then for each line typed on
 * standard input presses the named keys (KeyCode names, "+" between keys held together) for one
 * frame, runs two seconds of simulated frames and prints the status line and what the UI shows that
 * changed. Return (or a pad's Action1) also submits the selected UI element and the arrow keys move
 * the selection, as Unity's input module would; a name of a gamepad button (InControl's
 * InputControlType, e.g. Action4) presses it on a pad. End of input or Application.Quit ends it.
 *   --development     a development build (Debug.isDebugBuild)
 *   --data DIR        the save folder (Application.persistentDataPath)
 *   --leaderboard URL the streak server's address
 *   --floor-feedback  the scene's DebugController.FloorFeedback is on (the feedback form at each exit)
 *   --demo            a demo build: the scene's ProgressController.Demo and Demo_ResetOnIdle are on
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using InControl;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;

public static class Program
{
    // The arrow keys move the UI selection, as Unity's input module does.
    static readonly Dictionary<KeyCode, MoveDirection> Moves = new Dictionary<KeyCode, MoveDirection>
    {
        { KeyCode.UpArrow, MoveDirection.Up },
        { KeyCode.DownArrow, MoveDirection.Down },
        { KeyCode.LeftArrow, MoveDirection.Left },
        { KeyCode.RightArrow, MoveDirection.Right },
    };

    public static int Main(string[] args)
    {
        // A gamepad, attached the first time a line names one of its buttons (InControl's names, e.g. Action4).
        var pad = new InputDevice("Pad");
        string leaderboard = null;
        var floorFeedback = false;
        var demo = false;
        for (int i = 0; i < args.Length; i++)
        {
            switch (args[i])
            {
                case "--development":
                    Engine.DevelopmentBuild = true;
                    break;
                case "--data":
                    Engine.PersistentDataPath = Path.GetFullPath(args[++i]);
                    break;
                case "--leaderboard":
                    leaderboard = args[++i];
                    break;
                case "--floor-feedback":
                    floorFeedback = true;
                    break;
                case "--demo":
                    demo = true;
                    break;
                default:
                    Console.Error.WriteLine("unknown option " + args[i]);
                    return 2;
            }
        }
        Directory.CreateDirectory(Engine.PersistentDataPath);

        var scene = BootScene.Build(leaderboard);
        Singleton<DebugController>.Instance.FloorFeedback = floorFeedback;
        Singleton<ProgressController>.Instance.Demo = demo;
        Singleton<ProgressController>.Instance.Demo_ResetOnIdle = demo;
        Engine.Step();
        Console.WriteLine(scene.Status());
        PrintShownChanges();

        string line;
        while (!Engine.QuitRequested && (line = Console.ReadLine()) != null)
        {
            line = line.Trim();
            if (line.Length == 0)
                continue;

            var keys = new List<KeyCode>();
            var buttons = new List<InputControlType>();
            foreach (var name in line.Split('+'))
            {
                if (Enum.TryParse(name.Trim(), true, out KeyCode key))
                    keys.Add(key);
                else if (Enum.TryParse(name.Trim(), true, out InputControlType button))
                    buttons.Add(button);
                else
                    Console.Error.WriteLine("unknown key " + name);
            }

            Engine.PressKeys(keys.ToArray());
            if (buttons.Count > 0)
            {
                InputManager.AttachDevice(pad);
                pad.Press(buttons.ToArray());
            }
            var selected = EventSystem.current != null ? EventSystem.current.currentSelectedGameObject : null;
            if ((keys.Contains(KeyCode.Return) || buttons.Contains(InputControlType.Action1)) && selected != null)
                ExecuteEvents.Execute(selected, new BaseEventData(EventSystem.current), ExecuteEvents.submitHandler);
            foreach (var move in keys.Where(k => Moves.ContainsKey(k)))
            {
                if (selected != null)
                    ExecuteEvents.Execute(selected, new AxisEventData(EventSystem.current) { moveDir = Moves[move] }, ExecuteEvents.moveHandler);
            }
            Engine.Run(2f);
            Console.WriteLine(scene.Status());
            PrintShownChanges();
        }
        return 0;
    }

    // What the active UI shows (a text, an image's sprite, a slider's value, the selection), kept to
    // print what changed.
    static Dictionary<UnityEngine.Object, string> Shown = new Dictionary<UnityEngine.Object, string>();

    /// <summary>
    /// Prints, under the status line, each shown text, sprite, slider value, selection, camera state
    /// or music track that changed since the last line.
    /// </summary>
    static void PrintShownChanges()
    {
        var now = new Dictionary<UnityEngine.Object, string>();
        foreach (var text in UnityEngine.Object.FindObjectsOfType<Text>())
            now[text] = text.text;
        foreach (var image in UnityEngine.Object.FindObjectsOfType<Image>())
            now[image] = image.sprite != null ? image.sprite.name : null;
        foreach (var slider in UnityEngine.Object.FindObjectsOfType<Slider>())
            now[slider] = slider.value.ToString();
        if (EventSystem.current != null && EventSystem.current.currentSelectedGameObject != null)
            now[EventSystem.current] = "selected " + EventSystem.current.currentSelectedGameObject.name;
        // The camera's state and the music track playing (the last one faded in).
        if (CameraStateController.Instance != null)
            now[CameraStateController.Instance] = "camera " + CameraStateController.Instance.Current;
        var music = UnityEngine.Object.FindObjectsOfType<AudioSource>().LastOrDefault(s => s.name == "Music" && s.isPlaying && s.volume > 0);
        if (music != null && Singleton<MusicController>.Instance != null)
            now[Singleton<MusicController>.Instance] = "music " + music.clip.name;
        foreach (var pair in now)
        {
            if (!string.IsNullOrEmpty(pair.Value) && (!Shown.TryGetValue(pair.Key, out var old) || old != pair.Value))
            {
                var shown = ((Component)pair.Key).transform;
                Console.WriteLine("  " + (shown.parent != null ? shown.parent.name + "/" : "") + shown.name + ": " + pair.Value);
            }
        }
        Shown = now;
    }
}
