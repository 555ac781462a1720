// The program's start. It plays the engine's part: loads the scene, runs the frames and turns
// typed commands into touches, keys, mouse moves and button clicks.
using System;
using System.Globalization;
using System.IO;
using System.Linq;
using UnityEngine;

public static class Program
{
    public static void Main()
    {
        Host.Start();
        string line;
        while ((line = Console.ReadLine()) != null && Host.Execute(line, Console.Out)) { }
        PlayerPrefs.Save();
    }
}

public static class Host
{
    public const string Help = @"commands (each is followed by one frame of 1/60 s):
  frames N               run N frames
  click NAME             click a button (a disabled or hidden one sends nothing)
  key NAME down|up       press or release a key: A, D, LeftArrow, RightArrow, Space, Escape
  mouse DX DY            move the mouse by DX, DY for one frame
  touch ID X Y PHASE     a finger at screen point X, Y: Began, Moved, Stationary, Ended or Canceled
  move NAME X Y          put an object at X, Y
  break NAME             break the joint on an object
  pause on|off           the phone pauses or resumes the app
  show                   the game state, the open panel, its labels and buttons
  help, quit";

    public static void Start() => Engine.Run(Scene.Build);

    static float F(string s) => float.Parse(s, CultureInfo.InvariantCulture);

    static GameObject Named(string name) => Engine.Find(name) ?? throw new ArgumentException("no object named " + name);

    /// <summary>Carries out one command line; false once the program should quit.</summary>
    public static bool Execute(string line, TextWriter output)
    {
        string[] w = line.Split(new[] { ' ', '\t' }, StringSplitOptions.RemoveEmptyEntries);
        if (w.Length == 0) return true;
        try
        {
            switch (w[0])
            {
                case "quit":
                    return false;
                case "help":
                    output.WriteLine(Help);
                    return true;
                case "frames":
                    for (int i = int.Parse(w[1]); i > 0; i--) Engine.Frame();
                    return true;
                case "click":
                    if (!Named(w[1]).GetComponent<UIButton>().Click()) output.WriteLine(w[1] + " is disabled or hidden");
                    break;
                case "key":
                    Input.SetKey((KeyCode)Enum.Parse(typeof(KeyCode), w[1], true), w[2] == "down");
                    break;
                case "mouse":
                    Input.MoveMouse(F(w[1]), F(w[2]));
                    break;
                case "touch":
                    Input.SetTouch(int.Parse(w[1]), new Vector2(F(w[2]), F(w[3])), (TouchPhase)Enum.Parse(typeof(TouchPhase), w[4], true));
                    break;
                case "move":
                    Named(w[1]).transform.position = new Vector3(F(w[2]), F(w[3]), 0);
                    break;
                case "break":
                    Engine.BreakJoint(Named(w[1]).GetComponent<Joint>());
                    break;
                case "pause":
                    Engine.SendToAll("OnApplicationPause", w[1] == "on");
                    break;
                case "show":
                    Show(output);
                    break;
                default:
                    output.WriteLine("unknown command " + w[0] + "; help lists them");
                    return true;
            }
        }
        catch (Exception e) when (e is ArgumentException || e is IndexOutOfRangeException || e is FormatException || e is NullReferenceException)
        {
            output.WriteLine("cannot do '" + line.Trim() + "': " + e.Message);
            return true;
        }
        Engine.Frame();
        return true;
    }

    static void Show(TextWriter output)
    {
        output.WriteLine("state: " + SingletonMonoBehaviour<GameMgr>.Instance.state);
        output.WriteLine("panel: " + string.Join(", ", UnityEngine.Object.FindObjectsOfType<GUIPanel>().Select(p => p.name)));
        foreach (UILabel label in UnityEngine.Object.FindObjectsOfType<UILabel>())
            output.WriteLine(label.name + ": " + label.text.Replace("\n", " / "));
        output.WriteLine("buttons: " + string.Join(" ", UnityEngine.Object.FindObjectsOfType<UIButton>().Select(b => b.name + (b.isEnabled ? "" : "(disabled)"))));
    }
}
