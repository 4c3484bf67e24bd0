// The console host: `dotnet run --project example [first scene]`, then one command a line on the input.
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Text;
using UnityEngine;

/// <summary>
/// Reads commands from standard input a line at a time, splits them into words and hands each to
/// Host, echoing the line first. The loop ends at the end of input, on quit, or once the engine
/// reports a quit request. A word that fails to parse as a number prints the command list and the
/// session goes on.
/// </summary>
public static class Program
{
    const string Help = "commands: tap NAME [N] | drag X1 Y1 X2 Y2 | click X Y | hit A B | key NAME | away | wait SECONDS | look | quit"
        + " (quote names with spaces: hit \"Square 0\" Sol)";

    public static void Main(string[] args)
    {
        Engine.PrefsFile = "game.prefs";
        Host.Start(args.Length > 0 ? args[0] : "SceneMenu");
        Engine.Step(); // the scene's first frame (its Start calls) before the first command
        string line;
        while (!Engine.QuitRequested && (line = Console.ReadLine()) != null)
        {
            List<string> w = Split(line);
            // Blank or all-space lines give no words and are neither echoed nor run.
            if (w.Count == 0) continue;
            Console.WriteLine("> " + line.Trim());
            try
            {
                // Run's false comes only from quit; a quit requested by the game is reported here
                // and then ends the loop through the while condition.
                if (!Run(w)) break;
                if (Engine.QuitRequested) Console.WriteLine("(the game quit)");
            }
            catch (FormatException)
            {
                Console.WriteLine(Help);
            }
        }
    }

    // Runs one command; false to stop.
    static bool Run(List<string> w)
    {
        string c = w[0].ToLowerInvariant();
        if (c == "quit") return false;
        // A third word is read as nth; a command with the wrong word count falls through to the
        // help line.
        if (c == "tap" && w.Count >= 2) Host.Tap(w[1], w.Count > 2 ? int.Parse(w[2]) : 1);
        else if (c == "drag" && w.Count == 5) Host.Drag(F(w[1]), F(w[2]), F(w[3]), F(w[4]));
        else if (c == "click" && w.Count == 3) Host.Click(F(w[1]), F(w[2]));
        else if (c == "hit" && w.Count == 3) Host.Hit(w[1], w[2]);
        else if (c == "key" && w.Count == 2) Host.Key(w[1]);
        else if (c == "away") Host.Away();
        else if (c == "wait" && w.Count == 2) Host.Wait(F(w[1]));
        else if (c == "look") Console.Write(Host.Look());
        else Console.WriteLine(Help);
        return true;
    }

    /// <summary>
    /// The invariant culture makes the dot the decimal separator on any machine: "1.5" parses,
    /// "1,5" throws.
    /// </summary>
    static float F(string s) { return float.Parse(s, CultureInfo.InvariantCulture); }

    // Words split on spaces; a double-quoted part is one word.
    static List<string> Split(string line)
    {
        List<string> words = new List<string>();
        StringBuilder cur = new StringBuilder();
        // any marks that a word has begun, so a quoted empty pair still yields an empty word while
        // runs of spaces add nothing; hit "Square 0" Sol gives hit, Square 0 and Sol.
        bool quoted = false, any = false;
        foreach (char ch in line)
        {
            if (ch == '"') { quoted = !quoted; any = true; }
            else if (char.IsWhiteSpace(ch) && !quoted)
            {
                if (any) words.Add(cur.ToString());
                cur.Clear();
                any = false;
            }
            else { cur.Append(ch); any = true; }
        }
        if (any) words.Add(cur.ToString());
        return words;
    }
}
