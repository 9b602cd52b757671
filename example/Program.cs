// The start: plays the Unity player's part. It registers the two scenes (Scenes.cs) as build
// indexes 1 and 2, loads 1, runs frames, turns the commands typed on standard input into taps and
// key presses, and prints the screen as text.
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using Spine.Unity;
using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.UI;

public static class Player
{
    /// <summary>
    /// Set to 1 or 2 by the registered scene builders. Show prints the menu view for 1 and the
    /// board for any other value.
    /// </summary>
    public static int scene;

    public static void Main()
    {
        // Builds the first scene, then runs each input line until input ends or the game quits.
        Start();
        string line;
        while (!Application.quit && (line = Console.ReadLine()) != null) Run(line);
    }

    public static void Start()
    {
        // Clears the engine before registering, so build index 1 builds the menu and 2 a stage.
        // After the load, one second of frames runs before any command is read.
        Engine.Reset();
        Engine.Register(1, () => { scene = 1; Scenes.Menu(); });
        Engine.Register(2, () => { scene = 2; Scenes.Stage(); });
        SceneManager.LoadSceneAsync(1);
        Wait(1);
    }

    public static void Wait(float seconds)
    {
        // Runs 30 frames per second asked, rounded: "wait 0.5" runs 15 frames and "wait 0.01"
        // none. A quit ends the loop early.
        for (int i = 0; i < Math.Round(seconds * 30) && !Application.quit; i++) Engine.Frame();
    }

    public static void Run(string line)
    {
        string[] w = line.Split(' ', StringSplitOptions.RemoveEmptyEntries);
        // The last word is a count for three-word commands and for "back N". "tap Music 2" picks
        // the second Music button and "back 3" presses Escape three times. "cell 2 3" also parses
        // a count, which it then ignores.
        int n = w.Length > 2 || w.Length == 2 && w[0] == "back" ? int.Parse(w[^1]) : 1;
        switch (w.FirstOrDefault())
        {
            // A blank line splits into no words, so FirstOrDefault gives null and nothing runs.
            case null: break;
            case "tap": Tap(Find(w[1], n), true, true); Wait(1); break;
            // hold and release split a tap, so the arrows and Undo can stay pressed across waits.
            case "hold": Tap(Find(w[1], n), true, false); break;
            case "release": Tap(Find(w[1], n), false, true); break;
            case "cell": Cell(int.Parse(w[1]), int.Parse(w[2])); Wait(1); break;
            case "back":
                // A frame after each Escape, so each press falls in its own frame.
                for (int i = 0; i < n; i++) { Input.Press(KeyCode.Escape); Engine.Frame(); }
                Wait(1);
                break;
            // Invariant culture reads "0.5" as a half whatever the machine's locale.
            case "wait": Wait(float.Parse(w[1], CultureInfo.InvariantCulture)); break;
            case "show": Show(); break;
            default: Console.WriteLine("unknown command: " + line); break;
        }
    }

    static Button Find(string name, int n)
    {
        // n counts from 1 over objects of that name that carry a Button, in walk order. Too few
        // gives null, which is reported here and makes Tap do nothing.
        Button b = Engine.Walk().Where(g => g.name == name).Select(g => g.GetComponent<Button>()).Where(x => x != null).ElementAtOrDefault(n - 1);
        if (b == null) Console.WriteLine("no button " + name + (n > 1 ? " " + n : ""));
        return b;
    }

    // A tap reaches a button that is active, interactable, takes raycasts with its image and lies
    // above every open full-screen panel.
    static Func<Button, bool> Tappable(List<GameObject> order)
    {
        // Index of the last Blocker in walk order, or -1 when there is none, which lets every
        // button pass the order test.
        int last = order.FindLastIndex(g => g.GetComponent<Blocker>() != null);
        return b => b.enabled && b.interactable && (b.GetComponent<Image>() == null || b.GetComponent<Image>().raycastTarget) && order.IndexOf(b.gameObject) > last;
    }

    static void Tap(Button b, bool press, bool release)
    {
        if (b == null) return;
        // Decided before acting. A refused press runs neither down nor up. A release alone always
        // runs up, so a held arrow is let go even if a panel opened meanwhile, but it clicks only
        // when tappable.
        bool ok = Tappable(Engine.Walk().ToList())(b);
        Press p = b.GetComponent<Press>();
        if (press && !ok) { Console.WriteLine(b.gameObject.name + " can't be tapped now"); return; }
        if (press) p?.down();
        if (release) p?.up();
        if (release && ok) b.onClick.Invoke();
    }

    static (int x, int y) CellOf(Transform t)
    {
        float size = GameControl.Instance.sizeCaro;
        Vector3 d = t.position - GameControl.Instance.centerMap.position;
        // Offset from the map centre in cell sizes, rounded: with a size of 100, an offset of
        // (200, -100) is cell (2, -1).
        return ((int)Math.Round(d.x / size), (int)Math.Round(d.y / size));
    }

    /// <summary>
    /// Board objects sit one level under a group (Floor, Boxes and so on) whose parent is the map
    /// centre.
    /// </summary>
    static bool OnMap(GameObject g) => g.transform.parent != null && g.transform.parent.parent == GameControl.Instance.centerMap;

    // The top-most thing at that cell that takes raycasts gets the tap.
    static void Cell(int x, int y)
    {
        // The last match in walk order wins. A box has no Button, so tapping its cell is refused.
        GameObject top = Engine.Walk().LastOrDefault(g => OnMap(g) && g.GetComponent<Image>() != null && g.GetComponent<Image>().raycastTarget && CellOf(g.transform) == (x, y));
        if (top?.GetComponent<Button>() is Button b) Tap(b, true, true);
        else Console.WriteLine($"cell {x} {y} can't be tapped now");
    }

    static void Show()
    {
        List<GameObject> order = Engine.Walk().ToList();
        Func<Button, bool> tappable = Tappable(order);
        Console.WriteLine("scene: " + (scene == 1 ? "menu" : "stage"));
        foreach (GameObject g in order)
            if (g.GetComponent<Text>() is Text t && t.enabled && g.name != "Number") Console.WriteLine(g.name + ": " + t.text);
        Console.WriteLine("images: " + string.Join(" ", Scenes.watched.Where(i => i.gameObject.activeInHierarchy)
            .Select(i => i.gameObject.name + "=" + (i.transform.localScale.x < 0.5f ? "-" : i.sprite.name))));
        Console.WriteLine("buttons: " + string.Join(" ", order.Select(g => g.GetComponent<Button>())
            .Where(b => b != null && b.gameObject.name != "Stage" && !b.gameObject.name.EndsWith(")") && tappable(b)).Select(b => b.gameObject.name).Distinct()));
        if (scene == 1)
        {
            Transform stages = PlayGame.Instance.stageTrans;
            List<string> open = new List<string>();
            for (int k = 0; k < stages.childCount; k++)
            {
                // Each icon's child 0 is the Stage object, which holds the Button and StageSetup.
                Transform s = stages.GetChild(k).GetChild(0);
                StageSetup setup = s.GetComponent<StageSetup>();
                // Gives 3:2* for a third stage with two enabled stars, or 3:new while its stars
                // are hidden.
                if (s.GetComponent<Button>().interactable) open.Add(k + 1 + ":" + (setup.stars.activeSelf ? setup.star.Count(i => i.enabled) + "*" : "new"));
            }
            Console.WriteLine("open stages: " + string.Join(" ", open));
            return;
        }
        // The board, drawn from where its objects are.
        Dictionary<(int x, int y), char> cells = new Dictionary<(int, int), char>();
        foreach (GameObject g in order.Where(OnMap))
        {
            // Any other name, such as a mark, is skipped.
            char c = g.name.Replace("(Clone)", "") switch { "wall" => '#', "point" => '.', "box" => '$', "player" => '@', "x" => 'x', "floor0" or "floor1" => ' ', _ => '\0' };
            if (c == '\0') continue;
            (int x, int y) at = CellOf(g.transform);
            cells.TryGetValue(at, out char old);
            // Merges in walk order. Floor never hides what is already there, and a box or player
            // arriving on a target becomes * or +. This needs targets to be walked before boxes
            // and the player, as the map's groups are built.
            cells[at] = c == ' ' && old != '\0' ? old : old == '.' && c == '$' ? '*' : old == '.' && c == '@' ? '+' : c;
        }
        List<(int x, int y)> floor = order.Where(g => g.name.StartsWith("floor")).Select(g => CellOf(g.transform)).ToList();
        // The drawn area is the floor tiles' bounding box. Rows run from the smallest y upward,
        // and trailing spaces are cut.
        int left = floor.Min(f => f.x), width = floor.Max(f => f.x) - left + 1;
        for (int y = floor.Min(f => f.y); y <= floor.Max(f => f.y); y++)
            Console.WriteLine("| " + new string(Enumerable.Range(left, width)
                .Select(x => cells.TryGetValue((x, y), out char c) ? c : ' ').ToArray()).TrimEnd());
        if (GameManager.Instance.skillImage.gameObject.activeSelf) Console.WriteLine("marked: " + CellOf(GameManager.Instance.skillImage.transform));
        // The current animation of the player's Spine skin, its child 0.
        Console.WriteLine("animation: " + GameControl.Instance.character.transform.GetChild(0).GetComponent<SkeletonGraphic>().AnimationState.Name);
    }
}
