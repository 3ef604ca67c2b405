/*
 * Drives one game run as text. The constructor resets the engine and loads a scene. Execute parses
 * one command, acts on the engine and then advances game time so the effects show. Show prints the
 * scene name, the visible labels, the grids and the buttons that can be clicked. Printing and
 * input use the same tests: a button is offered, or a grid touched, only when it is active, not
 * scaled to nothing and centred on screen. Ended mirrors Engine.QuitRequested, which Program
 * checks between commands.
 */
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using System.Text;
using System.Text.RegularExpressions;
using EvraVia.Components.UI;
using TMPro;
using UnityEngine;
using UnityEngine.UI;

namespace Host
{
    // One run of the game: opens a scene, takes the typed commands and prints the screen.
    public sealed class Session
    {
        // Game time that passes after each command, so that its effects show.
        const float Settle = 0.3f;

        /// <summary>
        /// Reset comes before LoadScene, so the scene loads into a reset engine; dataPath is passed
        /// on unchanged, null by default.
        /// </summary>
        public Session(string scene = "Start", string dataPath = null)
        {
            Engine.Reset(dataPath);
            Engine.LoadScene(scene);
        }

        public bool Ended { get { return Engine.QuitRequested; } }

        public string Execute(string line)
        {
            // The line is split only at the first space: "touch 1 2" gives the command "touch" and
            // the argument "1 2". Blank input returns an empty answer without running time.
            var words = line.Trim().Split(' ', 2, StringSplitOptions.RemoveEmptyEntries);
            if (words.Length == 0) return "";
            var argument = words.Length > 1 ? words[1] : "";
            string answer = "";
            switch (words[0])
            {
                case "show": return Show();
                case "wait":
                    float seconds;
                    // Parsing uses the invariant culture, so "0.5" reads the same under any
                    // locale; wait runs the engine itself and returns before the Settle step.
                    if (!float.TryParse(argument, NumberStyles.Float, CultureInfo.InvariantCulture, out seconds)) return "wait SECONDS";
                    Engine.Run(seconds);
                    return "";
                case "click":
                    // Object names are searched first among all clickable buttons, and captions
                    // only if no name matches; Clickable is rebuilt for the second search.
                    var button = Clickable().FirstOrDefault(b => b.name == argument) ?? Clickable().FirstOrDefault(b => Caption(b) == argument);
                    if (button == null) return "no button '" + argument + "' can be clicked now";
                    Engine.Click(button.gameObject);
                    break;
                case "touch":
                    int x, y;
                    var xy = argument.Split(' ');
                    // x is the column and y the row, as laid out before any turn: "touch 2 1"
                    // reaches tile 2 + 3 * 1 = 5, the right tile of the middle row.
                    if (xy.Length != 2 || !int.TryParse(xy[0], out x) || !int.TryParse(xy[1], out y) || x < 0 || x > 2 || y < 0 || y > 2) return "touch X Y, each 0 to 2";
                    var grid = Scenes.PlayerGrid;
                    // The touch goes to the tile's HoverArea child, and only while the player grid
                    // exists and is visible.
                    var hover = grid != null && Visible(grid.gameObject) ? grid.tileViews[x + 3 * y].GetComponentInChildren<HoverArea>() : null;
                    // A refused touch still lets Settle time pass, unlike the usage errors above,
                    // which return early.
                    if (hover == null || !Engine.Touch(hover.gameObject)) answer = "the grid does not take touches now";
                    break;
                case "key":
                    if (argument != "escape") return "key escape";
                    Engine.PressKey(KeyCode.Escape);
                    break;
                default:
                    return "commands: show, click NAME, touch X Y, key escape, wait SECONDS, quit";
            }
            // Click, touch and key all end here, so each is followed by Settle seconds of game
            // time.
            Engine.Run(Settle);
            return answer;
        }

        // The phone closes the game.
        public void Quit()
        {
            // The check means a game that has already asked to quit is not quit a second time.
            if (!Engine.QuitRequested) Engine.Quit();
        }

        public string Show()
        {
            var text = new StringBuilder();
            text.AppendLine("== " + UnityEngine.SceneManagement.SceneManager.GetActiveScene().name + " ==");
            // Labels print in Engine.Objects order, only when they have text, are visible, and are
            // not faded out by their own colour or by any CanvasGroup above them.
            foreach (var label in Engine.Objects.SelectMany(o => o.GetComponents<TextMeshProUGUI>()))
                if (label.text.Length > 0 && Visible(label.gameObject) && label.color.a > 0.01f && Alpha(label.transform) > 0.01f)
                    text.AppendLine(label.name + ": " + Plain(label.text));
            // The pattern grid is drawn before the player grid; a null grid, left by a scene
            // without grids, is skipped.
            foreach (var grid in new[] { Scenes.PatternGrid, Scenes.PlayerGrid })
                if (grid != null && Visible(grid.gameObject) && Alpha(grid.transform) > 0.01f) text.Append(Draw(grid));
            text.AppendLine("buttons: " + string.Join(", ", Clickable().Select(b => Caption(b) == null ? b.name : b.name + " \"" + Caption(b) + "\"")));
            return text.ToString();
        }

        // The grid as the player sees it, turned by its rotation: # lit, . dark, [ ] the arrow tile.
        static string Draw(GridView grid)
        {
            // turns counts clockwise quarter turns. A z angle of 90 (counter-clockwise) gives (360
            // - 90) % 360 / 90 = 3, and 270 gives 1; the final % 4 folds an angle just above 0,
            // whose quotient rounds to 4, back to 0.
            var angle = grid.gridTransform.localRotation.eulerAngles.z;
            int turns = (int)Math.Round((360f - angle) % 360f / 90f) % 4;
            var cells = new string[3, 3];
            for (int i = 0; i < 9; i++)
            {
                int col = i % 3, row = i / 3;
                // Each clockwise quarter turn sends (row, col) to (col, 2 - row): tile 0 at (0, 0)
                // moves to (0, 2), the top-right cell.
                for (int t = 0; t < turns; t++) { var c = col; col = 2 - row; row = c; }
                var tile = grid.tileViews[i];
                // A tile counts as lit when its highlight object is active itself, whatever its
                // parents' state.
                var mark = tile.highlightedImage.gameObject.activeSelf ? "#" : ".";
                cells[row, col] = tile.arrowImage.gameObject.activeSelf ? "[" + mark + "]" : " " + mark + " ";
            }
            var text = new StringBuilder(grid.name + (turns == 0 ? "" : " (turned " + turns * 90 + "° clockwise)") + ":\n");
            for (int row = 0; row < 3; row++) text.AppendLine("  " + cells[row, 0] + cells[row, 1] + cells[row, 2]);
            return text.ToString();
        }

        IEnumerable<Button> Clickable()
        {
            // A button must have click listeners, be interactable, be visible and be reachable by
            // Engine.Reachable; ToList makes one snapshot per call.
            return Engine.Objects.SelectMany(o => o.GetComponents<Button>())
                .Where(b => b.onClick.ListenerCount > 0 && b.IsInteractable() && Visible(b.gameObject) && Engine.Reachable(b.gameObject))
                .ToList();
        }

        static string Caption(Button button)
        {
            // The first TextMeshProUGUI on the button or its children gives the caption; with
            // none, or empty text, null makes callers fall back to the object name.
            var label = button.GetComponentInChildren<TextMeshProUGUI>();
            return label != null && label.text.Length > 0 ? Plain(label.text) : null;
        }

        // On screen: active, not scaled away, its centre within the screen.
        static bool Visible(GameObject go)
        {
            // Any object or ancestor scaled below 0.01 on either axis counts as hidden, so a view
            // shrunk to nothing is not offered.
            if (!go.activeInHierarchy) return false;
            for (var t = go.transform; t != null; t = t.parent)
                if (Math.Abs(t.localScale.x) < 0.01f || Math.Abs(t.localScale.y) < 0.01f) return false;
            var position = go.transform.position;
            // One unit of slack is allowed: |x| up to 376 and |y| up to 668 count as on screen.
            return Math.Abs(position.x) <= Widgets.Width / 2 + 1 && Math.Abs(position.y) <= Widgets.Height / 2 + 1;
        }

        static float Alpha(Transform t)
        {
            // Alphas of every CanvasGroup from the object up to the root are multiplied: groups at
            // 0.5 and 0.5 give 0.25.
            float alpha = 1f;
            for (; t != null; t = t.parent)
                foreach (var group in t.gameObject.GetComponents<CanvasGroup>()) alpha *= group.alpha;
            return alpha;
        }

        /// <summary>
        /// Rich-text tags are stripped and line breaks become " / ", so each label prints on one
        /// line.
        /// </summary>
        static string Plain(string text) { return Regex.Replace(text, "<[^>]*>", "").Replace("\n", " / "); }
    }
}
