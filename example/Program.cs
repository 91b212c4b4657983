using System;
using System.Diagnostics;
using System.Linq;
using System.Threading;
using UnityEngine;
using UnityEngine.SceneManagement;

namespace EmpirePenguins
{
    /// <summary>
    /// Loads the loading screen, runs frames paced to real time for the seconds given,
    /// pauses the game, prints what the screen shows and quits.
    /// Usage: EmpirePenguins.exe [seconds] [persistent data folder]
    /// </summary>
    public static class Program
    {
        private const float FrameTime = 1f / 30f;

        public static void Main(string[] args)
        {
            float seconds = args.Length > 0 ? float.Parse(args[0]) : 5f;
            if (args.Length > 1)
                Application.persistentDataPath = args[1];

            Scenes.Register();
            SceneManager.LoadScene(0);

            var clock = Stopwatch.StartNew();
            float last = 0;
            while (last < seconds)
            {
                float now = (float)clock.Elapsed.TotalSeconds;
                Host.Frame(now - last);
                last = now;
                Thread.Sleep(TimeSpan.FromSeconds(Math.Max(0, FrameTime - (clock.Elapsed.TotalSeconds - now))));
            }

            Host.Focus(false);
            Host.Pause(true);
            foreach (string line in Scenes.ScreenText())
                Console.WriteLine(line);
            Host.Quit();
        }
    }
}
