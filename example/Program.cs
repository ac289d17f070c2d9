/*
 * Drives the game without a display, from the console. It sets the data folder and an optional
 * server address from the arguments, instantiates the Main prefab, runs one second of frames and
 * prints the active object tree. Each line read from stdin then becomes a command. Click, type,
 * back and end are followed by another second of frames, while print, wait, quit and unknown words
 * skip that step. The loop stops at end of input, on quit, or once Engine.QuitRequested is set.
 */
using System;
using System.IO;
using System.Linq;
using System.Threading;
using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// The host: loads Main, runs frames and takes commands from stdin (click, type, back, wait,
/// print, end, quit).
/// </summary>
public static class Program
{
    const float FrameTime = 1 / 30f;

    public static void Main(string[] args)
    {
        Application.persistentDataPath = Path.GetFullPath(Option(args, "--data") ?? "example-data");
        // The folder must exist before anything opens a file under it, and that can happen as soon
        // as Main is loaded.
        Directory.CreateDirectory(Application.persistentDataPath);
        string server = Option(args, "--server");
        if (server != null)
        {
            // Set before Main is instantiated, so code that reads Constants.ServerUrl at startup
            // already sees the override.
            Constants.ServerUrl = server;
        }

        GameObject.Instantiate(Resources.Load<GameObject>("Main"));
        Run(1);
        Print();

        string line;
        while (!Engine.QuitRequested && (line = Console.ReadLine()) != null)
        {
            // The line splits into at most three parts so that type keeps the spaces in its text:
            // "type Name hello world" gives Name and "hello world".
            string[] parts = line.Trim().Split(' ', 3, StringSplitOptions.RemoveEmptyEntries);
            if (parts.Length == 0)
            {
                continue;
            }

            Console.WriteLine("> " + line.Trim());
            string arg = parts.Length > 1 ? parts[1] : "";
            switch (parts[0])
            {
                case "quit":
                    return;
                case "print":
                    Print();
                    continue;
                case "wait":
                    Run(float.Parse(arg, System.Globalization.CultureInfo.InvariantCulture));
                    continue;
                case "click":
                    var target = Find(arg);
                    // Click can refuse an object that was found; that case is reported as ignored,
                    // unlike a name that matched nothing.
                    if (target == null || !Engine.Click(target.gameObject))
                    {
                        Console.WriteLine(target == null ? "not found: " + arg : "ignored");
                    }
                    break;
                case "type":
                    var input = Find(arg)?.GetComponent<InputField>();
                    if (input == null)
                    {
                        Console.WriteLine("no input field: " + arg);
                    }
                    else
                    {
                        // "type Name" with no text clears the field.
                        input.text = parts.Length > 2 ? parts[2] : "";
                    }
                    break;
                case "back":
                    Engine.KeyUp(KeyCode.Escape);
                    break;
                case "end":
                    if (PlayController.Instance == null)
                    {
                        Console.WriteLine("ignored");
                    }
                    else
                    {
                        // Any argument other than win, including none, ends the game as a loss.
                        PlayController.Instance.EndGame(arg == "win");
                    }
                    break;
                default:
                    Console.WriteLine("commands: click NAME, type NAME TEXT, back, wait N, print, end win|lose, quit");
                    continue;
            }
            // One second of frames lets the command take effect before the next line is read.
            Run(1);
        }
    }

    static string Option(string[] args, string name)
    {
        int i = Array.IndexOf(args, name);
        // A flag given last, with no value after it, counts as absent.
        return i >= 0 && i + 1 < args.Length ? args[i + 1] : null;
    }

    /// <summary>
    /// Sleeps a little per frame so replies from the server can arrive.
    /// </summary>
    static void Run(float seconds)
    {
        // Each step advances FrameTime of game time, so "wait 2" runs about 60 frames however long
        // they really take; the 5 ms sleep is the only real time spent.
        for (float t = 0; t < seconds && !Engine.QuitRequested; t += FrameTime)
        {
            Engine.Frame(FrameTime);
            Thread.Sleep(5);
        }
    }

    /// <summary>
    /// A name, or a path "Parent/Child" from the first object of that parent's name that holds it.
    /// </summary>
    static Transform Find(string path)
    {
        string[] parts = path.Split('/', 2);
        // Candidates come in FindObjectsOfType order, so when several objects share the name, the
        // first that has the child wins; the child part may hold further slashes, since
        // Transform.Find takes nested paths.
        return GameObject.FindObjectsOfType<Transform>().Where(x => x.name == parts[0])
            .Select(x => parts.Length > 1 ? x.Find(parts[1]) : x).FirstOrDefault(x => x != null);
    }

    static void Print()
    {
        // Inactive children, and everything under them, are left out below.
        foreach (var root in GameObject.FindObjectsOfType<Transform>().Where(x => x.parent == null))
        {
            Print(root, 0);
        }
    }

    static void Print(Transform transform, int depth)
    {
        var text = transform.GetComponent<Text>();
        // Indents two spaces per depth level; a Text component's content follows the name after a
        // colon.
        Console.WriteLine(new string(' ', depth * 2) + transform.name + (text != null ? ": " + text.text : ""));
        foreach (Transform child in transform)
        {
            if (child.gameObject.activeSelf)
            {
                Print(child, depth + 1);
            }
        }
    }
}
