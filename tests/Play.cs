using System;
using System.IO;
using System.Linq;
using UnityEngine;
using Xunit;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

// Starts the game as example/ does, in a fresh working directory, and drives it with its commands.
public abstract class Play : IDisposable
{
    readonly TextWriter console = Console.Out;
    readonly StringWriter output = new StringWriter();

    readonly string dir = Directory.CreateTempSubdirectory().FullName;

    protected Play()
    {
        Directory.SetCurrentDirectory(dir);
        Console.SetOut(output);
        Player.Start();
    }

    public void Dispose()
    {
        Console.SetOut(console);
        File.Delete(Custom);
        Directory.SetCurrentDirectory(AppContext.BaseDirectory);
        Directory.Delete(dir, true);
    }

    // What the game printed while it ran the commands.
    protected string Run(params string[] commands)
    {
        int from = output.GetStringBuilder().Length;
        foreach (string c in commands) Player.Run(c);
        return output.GetStringBuilder().ToString(from, output.GetStringBuilder().Length - from);
    }

    protected string Output => output.ToString();
    protected string Line(string start) => Run("show").Split('\n').FirstOrDefault(l => l.StartsWith(start));
    protected string Buttons => Line("buttons: ");
    protected string Board => string.Join("\n", Run("show").Split('\n').Where(l => l.StartsWith("| ")).Select(l => l.Substring(2)));
    protected static int Pref(string key) => PlayerPrefs.GetInt(key);

    protected static readonly string[] Solution1 = { "tap Up", "tap Right", "tap Right", "tap Down", "tap Left", "tap Left" };
    protected const string Board1 = "#######\n#     #\n#.@$  #\n#######";

    // Plays stage 1 from the title with the given moves and waits for the end panel.
    protected string Stage1(params string[] moves) => Run(new[] { "tap Play", "tap Stage 1" }.Concat(moves).Append("wait 5").ToArray());

    static string Custom => Path.Combine(AppContext.BaseDirectory, "Resources/mapdata/mapdata1001.json");

    // A stage of the test's own, read as stage index 1000.
    protected static void WriteMap(string solution, params string[] rows) =>
        File.WriteAllText(Custom, "{\"map\":[\"" + string.Join("\",\"", rows) + "\"],\"solution\":\"" + solution + "\"}");
}
