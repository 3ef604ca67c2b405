using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Text.Json;
using EvraVia.Components.UI;
using Host;
using UnityEngine;
using Xunit;

// The engine stand-in is static: tests take turns.
[assembly: CollectionBehavior(DisableTestParallelization = true)]

namespace Tests
{
    // A phone with the game installed, driven through the host as a player drives it.
    // Each one starts from an empty engine and saved data of its own.
    public sealed class Phone
    {
        public readonly string DataPath = Path.Combine(Path.GetTempPath(), "9tiles-tests", Guid.NewGuid().ToString());
        public readonly List<string> Log = new List<string>();
        public Session Session;

        // The scenes are registered once, as the host's Program does; an engine reset keeps them.
        static Phone() { Scenes.Register(); }

        // Saved data from earlier launches, as PlayerPrefs keys and values.
        public Phone(params (string key, object value)[] saved)
        {
            Directory.CreateDirectory(DataPath);
            var prefs = saved.ToDictionary(s => s.key, s => s.value.ToString());
            File.WriteAllText(Path.Combine(DataPath, "prefs.json"), JsonSerializer.Serialize(prefs));
            Launch();
        }

        // A phone on which the tutorial was seen, on Home with the session's promotion closed.
        public static Phone AtHome(params (string key, object value)[] saved)
        {
            var phone = new Phone(saved.Append(("player.tutorial.seen", 1)).ToArray());
            phone.Do("click PromoClose", "wait 0.5");
            return phone;
        }

        // An empty engine without a scene, for the game's parts on their own; returns the stand-ins' log.
        public static List<string> Blank(params (string key, object value)[] saved)
        {
            var log = new List<string>();
            Engine.Reset(Path.Combine(Path.GetTempPath(), "9tiles-tests", Guid.NewGuid().ToString()));
            Engine.Log = log.Add;
            foreach (var (key, value) in saved) PlayerPrefs.SetString(key, value.ToString());
            return log;
        }

        public Phone Launch(string scene = "Start")
        {
            Engine.Log = Log.Add;
            Session = new Session(scene, DataPath);
            Engine.Run(0.5f);
            return this;
        }

        // The phone closes the game and opens it again.
        public Phone Restart()
        {
            Session.Quit();
            Log.Clear();
            return Launch();
        }

        // Each command must be taken: a button that cannot be clicked now fails the test.
        public Phone Do(params string[] commands)
        {
            foreach (var command in commands) Assert.Equal("", Session.Execute(command));
            return this;
        }

        public string Screen { get { return Session.Show(); } }

        public string Scene { get { return UnityEngine.SceneManagement.SceneManager.GetActiveScene().name; } }

        // The text shown by a label, or null when it is not on screen.
        public string Text(string label)
        {
            var line = Screen.Split('\n').FirstOrDefault(l => l.StartsWith(label + ": "));
            return line == null ? null : line.Substring(label.Length + 2);
        }

        public string[] Buttons
        {
            get { return Screen.Split('\n').First(l => l.StartsWith("buttons:")).Substring(8).Split(',').Select(b => b.Trim().Split(' ')[0]).ToArray(); }
        }

        public bool Logged(string text) { return Log.Any(l => l.Contains(text)); }

        public static IEnumerable<(int x, int y)> Lit(GridView grid)
        {
            for (int i = 0; i < 9; i++)
                if (grid.tileViews[i].highlightedImage.gameObject.activeSelf) yield return (i % 3, i / 3);
        }

        // Touches on the player grid the tiles lit on the pattern grid, unturned.
        public void CopyPattern()
        {
            foreach (var (x, y) in Lit(Scenes.PatternGrid).ToList()) Do("touch " + x + " " + y);
            Do("wait 0.3");
        }

        // From Home: an endless game, once its 3-2-1 countdown is over.
        public Phone PlayEndless()
        {
            Do("click Play", "wait 3.5");
            Assert.Equal("Game", Scene);
            return this;
        }

        // Game time passes until the log shows the text; returns the seconds it took.
        public float WaitFor(string text, float limit = 60f)
        {
            float waited = 0f;
            for (; !Logged(text) && waited < limit; waited += 0.1f) Do("wait 0.1");
            Assert.True(Logged(text), "never logged: " + text);
            return waited;
        }
    }
}
