// The start: does Unity's part for the game's scripts. It registers the scenes Loading and Gameplay, loads
// Loading, runs frames and takes the typed commands of README.md, one a line.
using System;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Linq;
using System.Reflection;
using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.UI;

public class Game
{
    public static void Main()
    {
        var game = new Game();
        Console.Write(game.Capture(game.StartUp));
        for (string line; (line = Console.ReadLine()) != null;) Console.Write(game.Run(line));
    }

    public Game()
    {
        CultureInfo.CurrentCulture = CultureInfo.InvariantCulture;
        EngineLoop.Reset();
        SceneManager.Register("Loading", Scenes.Loading);
        SceneManager.Register("Gameplay", Scenes.Gameplay);
        SceneManager.LoadScene("Loading");
        EngineLoop.Frame();
    }

    // Runs frames until Gameplay is open and has run its first frame.
    public void StartUp()
    {
        for (int i = 0; i < 500 && SceneManager.activeScene != "Gameplay"; i++) EngineLoop.Frame();
        EngineLoop.Frame();
    }

    // Runs one command and returns what it printed.
    public string Run(string line) => Capture(() => Command(line.Split(' ', StringSplitOptions.RemoveEmptyEntries)));

    string Capture(Action action)
    {
        TextWriter console = Console.Out;
        var output = new StringWriter();
        Console.SetOut(output);
        try { action(); }
        finally { Console.SetOut(console); }
        return output.ToString();
    }

    static void Command(string[] w)
    {
        if (w.Length == 0) return;
        switch (w[0])
        {
            case "card": GameplayController.instance.addCard(int.Parse(w[1]), w[2]); Frames(1); break;
            case "drag": Drag(new Vector3(F(w[1]), F(w[2]), 0), new Vector3(F(w[3]), F(w[4]), 0)); break;
            case "enemy": UnityEngine.Object.Instantiate(Scenes.enemy, new Vector3(F(w[1]), F(w[2]), 0), Quaternion.identity); Frames(1); break;
            case "call": Call(Find(w[1]), w[2], w.Skip(3).ToArray()); Frames(1); break;
            case "key": Input.SetKey(Enum.Parse<KeyCode>(w[1])); Frames(1); break;
            case "pause": EngineLoop.ApplicationPause(true); break;
            case "resume": EngineLoop.ApplicationPause(false); break;
            case "wait": Frames((int)Math.Round(F(w[1]) / EngineLoop.frameTime)); break;
            case "show":
                foreach (GameObject g in w.Length > 1 ? new[] { Find(w[1]) } : EngineLoop.Roots.Where(g => g.activeSelf))
                    if (g != null) Show(g, "");
                break;
            default: Console.WriteLine("unknown command " + w[0]); break;
        }
    }

    static GameObject Find(string name)
    {
        GameObject g = GameObject.Find(name);
        if (g == null) Console.WriteLine("no active object " + name);
        return g;
    }

    static float F(string s) => float.Parse(s, CultureInfo.InvariantCulture);

    static void Frames(int n)
    {
        for (int i = 0; i < n; i++) EngineLoop.Frame();
    }

    // Press at a, move over four frames, release at b.
    static void Drag(Vector3 a, Vector3 b)
    {
        for (int i = 0; i <= 5; i++)
        {
            Input.SetMouse(a + (b - a) * (i / 5f), i < 5);
            EngineLoop.Frame();
        }
    }

    // What a button's onClick does: the public method of that name and argument count on a script of the object.
    static void Call(GameObject target, string method, string[] args)
    {
        if (target == null) return;
        foreach (MonoBehaviour script in target.GetComponents<MonoBehaviour>())
            foreach (MethodInfo m in script.GetType().GetMethods().Where(m => m.Name == method && m.GetParameters().Length == args.Length))
            {
                try { m.Invoke(script, m.GetParameters().Select((p, i) => Argument(p.ParameterType, args[i])).ToArray()); }
                catch (TargetInvocationException e) { EngineLoop.Report(e.InnerException); }
                return;
            }
        Console.WriteLine("no method " + method + " with " + args.Length + " arguments on " + target.name);
    }

    // Object arguments name an active object; a list is comma-separated.
    static object Argument(Type type, string s)
    {
        if (type == typeof(GameObject)) return GameObject.Find(s);
        if (typeof(Component).IsAssignableFrom(type)) return GameObject.Find(s).GetComponent(type);
        if (type == typeof(List<string>)) return s.Split(',').ToList();
        return Convert.ChangeType(s, type, CultureInfo.InvariantCulture);
    }

    // An active object and its active children: name, position, text and fill amount.
    static void Show(GameObject g, string indent)
    {
        Vector3 p = g.transform.position;
        string line = indent + g.name + " (" + p.x.ToString("0.##") + ", " + p.y.ToString("0.##") + ")";
        Text text = g.GetComponent<Text>();
        Image image = g.GetComponent<Image>();
        if (text != null) line += " \"" + text.text + "\"";
        if (image != null) line += " fill " + image.fillAmount.ToString("0.##");
        Console.WriteLine(line);
        foreach (Transform child in g.transform)
            if (child.gameObject.activeSelf) Show(child.gameObject, indent + "  ");
    }
}
