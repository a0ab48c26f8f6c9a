/*
 * The start: does Unity's part and no more. Builds the boot scene, then for each line typed on
 * standard input presses the named keys (KeyCode names, "+" between keys held together) for one
 * frame, runs two seconds of simulated frames and prints the status line. Return also submits the
 * selected UI element, as Unity's input module would. End of input or Application.Quit ends it.
 *   --development     a development build (Debug.isDebugBuild)
 *   --data DIR        the save folder (Application.persistentDataPath)
 *   --leaderboard URL the streak server's address
 */
using System;
using System.Collections.Generic;
using System.IO;
using UnityEngine;
using UnityEngine.EventSystems;

public static class Program
{
    public static int Main(string[] args)
    {
        string leaderboard = null;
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
                default:
                    Console.Error.WriteLine("unknown option " + args[i]);
                    return 2;
            }
        }
        Directory.CreateDirectory(Engine.PersistentDataPath);

        var scene = BootScene.Build(leaderboard);
        Engine.Step();
        Console.WriteLine(scene.Status());

        string line;
        while (!Engine.QuitRequested && (line = Console.ReadLine()) != null)
        {
            line = line.Trim();
            if (line.Length == 0)
                continue;

            var keys = new List<KeyCode>();
            foreach (var name in line.Split('+'))
            {
                if (Enum.TryParse(name.Trim(), true, out KeyCode key))
                    keys.Add(key);
                else
                    Console.Error.WriteLine("unknown key " + name);
            }

            Engine.PressKeys(keys.ToArray());
            if (keys.Contains(KeyCode.Return) && EventSystem.current != null && EventSystem.current.currentSelectedGameObject != null)
                ExecuteEvents.Execute(EventSystem.current.currentSelectedGameObject, new BaseEventData(EventSystem.current), ExecuteEvents.submitHandler);
            Engine.Run(2f);
            Console.WriteLine(scene.Status());
        }
        return 0;
    }
}
