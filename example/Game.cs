/*
 * The start: plays the engine's part. Builds the scenes (Scenes.cs), then reads one command a line
 * from standard input and runs one second of frames after each; end of input quits.
 *   right | left | up | down     that input button released for one frame
 *   drag X1 Y1 X2 Y2             mouse down at one screen point, up at the other (a swipe)
 *   click NAME                   mouse down, then up, over the active object of that name
 *   key ctrl+g | key ctrl+m      those keys held for one frame
 *   leap X Y Z                   the Leap stand-in reports a swipe in that direction
 *   wait SECONDS                 more frames
 *   look                         what the screen shows now
 */
using System;
using System.Globalization;
using System.Linq;
using UnityEngine;

public static class Game
{
    public static void Main()
    {
        Start();
        string line;
        while ((line = Console.ReadLine()) != null) Run(line);
    }

    public static void Start()
    {
        Host.Begin(Scenes.Build, Scenes.Count);
    }

    public static void Frames(float seconds)
    {
        for (int i = 0; i < Math.Round(seconds / Time.fixedDeltaTime); i++) Host.Frame();
    }

    static float Number(string word)
    {
        return float.Parse(word, CultureInfo.InvariantCulture);
    }

    public static void Run(string line)
    {
        var words = line.Trim().Split(new[] { ' ' }, StringSplitOptions.RemoveEmptyEntries);
        if (words.Length == 0) return;
        Console.WriteLine("> " + line.Trim());
        switch (words[0])
        {
            case "right": case "left": case "up": case "down":
                Host.ButtonsUp.Add(char.ToUpper(words[0][0]) + words[0].Substring(1));
                break;
            case "drag":
                Mouse(new Vector3(Number(words[1]), Number(words[2]), 0), new Vector3(Number(words[3]), Number(words[4]), 0));
                break;
            case "click":
                var target = GameObject.FindObjectsOfType<GameObject>().FirstOrDefault(g => g.name == words[1]);
                if (target == null) { Console.WriteLine("nothing named " + words[1]); return; }
                var gui = InputSystem.Instance.GuiCamera;
                var screen = gui.WorldToScreenPoint(target.transform.position);
                if (screen.x < 0 || screen.x > gui.pixelWidth || screen.y < 0 || screen.y > gui.pixelHeight)
                    screen = InputSystem.Instance.camera.WorldToScreenPoint(target.transform.position);
                Mouse(screen, screen);
                break;
            case "key":
                Host.Keys.Add(KeyCode.LeftControl);
                Host.Keys.Add(words[1].EndsWith("g") ? KeyCode.G : KeyCode.M);
                break;
            case "leap":
                Leap.Controller.Swipe(Number(words[1]), Number(words[2]), Number(words[3]));
                break;
            case "wait":
                Frames(Number(words[1]));
                return;
            case "look":
                Look();
                return;
            default:
                Console.WriteLine("unknown command: " + words[0]);
                return;
        }
        Frames(1);
    }

    static void Mouse(Vector3 from, Vector3 to)
    {
        Host.Mouse = from;
        Host.MouseDown = Host.MouseHeld = true;
        Host.Frame();
        Host.Mouse = to;
        Host.Frame();
        Host.MouseHeld = false;
        Host.MouseUp = true;
    }

    public static void Look()
    {
        foreach (var go in GameObject.FindObjectsOfType<GameObject>())
        {
            var line = go.name + " " + go.transform.position;
            var text = go.GetComponent<TextMesh>();
            if (text != null) line += " text \"" + text.text.Replace("\n", " ") + "\"";
            if (go.renderer != null) line += " colour " + go.renderer.material.color;
            var player = go.GetComponent<ClipPlayer>();
            if (player != null && player.State != null) line += " state " + player.State;
            if (go.audio != null && go.audio.isPlaying) line += " sound " + go.audio.clip.name;
            var blur = go.GetComponent<Blur>();
            if (blur != null && blur.enabled) line += " blur " + blur.blurSize;
            Console.WriteLine(line);
        }
        foreach (var drawn in Host.Drawn) Console.WriteLine(drawn);
    }
}
