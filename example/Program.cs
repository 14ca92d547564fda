using System;
using UnityEngine;

namespace Example
{
    /// <summary>
    /// The engine's and the player's part: builds the scenes, loads the start scene, then runs the
    /// commands read from standard input (see the README), printing every log line and level load.
    /// Options: --steam (a Steam build), --no-ads (a store without ads), --sdk N (the device's
    /// Android SDK level, 30 by default).
    /// </summary>
    public static class Program
    {
        public static int Main(string[] args)
        {
            EngineHost.output = Console.WriteLine;
            AndroidJavaClass.device["android.os.Build$VERSION.SDK_INT"] = 30;
            TouchScreenKeyboard.isSupported = true;
            for (var i = 0; i < args.Length; i++) {
                if (args[i] == "--steam")
                    Platform.steam = true;
                else if (args[i] == "--no-ads")
                    Platform.noAds = true;
                else if (args[i] == "--sdk")
                    AndroidJavaClass.device["android.os.Build$VERSION.SDK_INT"] = int.Parse(args[++i]);
            }
            Scenes.Register();
            EngineHost.LoadLevel(LoadingLevel.levelStart);
            string line;
            while (!EngineHost.quitRequested && (line = Console.ReadLine()) != null) {
                Console.WriteLine("> " + line);
                try {
                    if (!Commands.Execute(line))
                        break;
                } catch (Exception e) {
                    Console.WriteLine("error: " + e.Message);
                }
            }
            return 0;
        }
    }
}
