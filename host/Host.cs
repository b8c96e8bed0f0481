// Does Unity's part: starts the game, then plays one command a line from standard input as touches, button presses and frames.
using System;
using System.Globalization;
using System.IO;
using System.Linq;
using UnityEngine;
using UnityEngine.UI;

public static class Host {
    /// <summary>
    /// Each line's output is written as is: Do ends any message with its own newline and gives an
    /// empty string when a command prints nothing.
    /// </summary>
    static void Main() {
        Start();
        string line;
        while ((line = Console.ReadLine()) != null) {
            Console.Write(Do(line));
        }
    }

    /// <summary>
    /// Reset must come before Register and the load. LoadLevel only names the next level, and this
    /// Frame call loads it at the frame's end, so Intro is built and started when Start returns.
    /// </summary>
    public static void Start() {
        Engine.Reset();
        Levels.Register();
        Application.LoadLevel("Intro");
        Engine.Frame();
    }

    // Plays one command and gives what it prints.
    public static string Do(string line) {
        // Extra spaces are dropped. An empty line has no first word, and a missing argument or a
        // word that is not a number throws; both fall through to the unknown-command reply, as
        // does a first word that matches no case.
        string[] words = line.Split(' ', StringSplitOptions.RemoveEmptyEntries);
        try {
            switch (words[0]) {
                case "tap":
                    return Touch(int.Parse(words[1]), Number(words[2]), Number(words[3]), null);
                case "drag":
                    // The words after the fourth are dx, dy and seconds: "drag 1 0 -3 50 0 0.5"
                    // moves player 1's finger 50 pixels right and holds it there for 25 frames.
                    return Touch(int.Parse(words[1]), Number(words[2]), Number(words[3]), words.Skip(4).Select(Number).ToArray());
                case "press":
                    return Press(words[1], words[2]);
                case "wait":
                    Wait(Number(words[1]));
                    return "";
                case "look":
                    return Look();
            }
        }
        catch (Exception e) when (e is FormatException || e is IndexOutOfRangeException) { }
        return "unknown command: " + line + "\n";
    }

    /// <summary>
    /// Invariant culture makes a dot the decimal mark whatever the machine's locale.
    /// </summary>
    static float Number(string word) { return float.Parse(word, CultureInfo.InvariantCulture); }

    /// <summary>
    /// The frame count is the seconds divided by the frame time, rounded: with 0.02 s frames, 1
    /// second runs 50 frames.
    /// </summary>
    static void Wait(float seconds) {
        for (int i = 0; i < Math.Round(seconds / Time.deltaTime); i++) {
            Engine.Frame();
        }
    }

    static void Frame(int player, TouchPhase phase, Vector2 position) {
        // The touch carries the player number as its finger id and lasts one frame. The array is
        // emptied afterwards, so later frames see no touch unless another call sets one.
        Engine.touches = new[] { new UnityEngine.Touch { fingerId = player, phase = phase, position = position } };
        Engine.Frame();
        Engine.touches = new UnityEngine.Touch[0];
    }

    // The finger goes down where the player's camera shows (x, y); a drag (dx, dy, seconds) moves it that many pixels and holds it.
    static string Touch(int player, float x, float y, float[] drag) {
        MainCharacter character = player == 1 ? MainCharacter.player1 : player == 2 ? MainCharacter.player2 : null;
        if (character == null) {
            return "player " + player + " has no view here\n";
        }
        Camera view = character.GetCamera();
        Vector2 down = view.WorldToScreenPoint(new Vector3(x, y, 0));
        Rect r = view.rect;
        // The screen point must lie in the camera's viewport, with the upper edges left out. On a
        // 768-pixel-high screen, player 2's top-half view takes y from 384 up to, but not
        // including, 768.
        if (down.x < r.xMin * Screen.width || down.x >= r.xMax * Screen.width || down.y < r.yMin * Screen.height || down.y >= r.yMax * Screen.height) {
            return "(" + x + ", " + y + ") is outside player " + player + "'s view\n";
        }
        // A tap spans two frames, Began then Ended at the same point; a drag adds a Moved frame
        // and the held Stationary frames between them.
        Frame(player, TouchPhase.Began, down);
        Vector2 up = down;
        if (drag != null) {
            up = new Vector2(down.x + drag[0], down.y + drag[1]);
            Frame(player, TouchPhase.Moved, up);
            for (int i = 0; i < Math.Round(drag[2] / Time.deltaTime); i++) {
                Frame(player, TouchPhase.Stationary, up);
            }
        }
        Frame(player, TouchPhase.Ended, up);
        return "";
    }

    // A UI button: its listener is called on the root object, then a frame runs.
    static string Press(string name, string method) {
        // The leading slash limits the search to root objects.
        GameObject target = GameObject.Find("/" + name);
        if (target == null) {
            return "no " + name + " here\n";
        }
        target.SendMessage(method, null, SendMessageOptions.RequireReceiver);
        Engine.Frame();
        return "";
    }

    /// <summary>
    /// Names run from the root down, joined by slashes, as in Player1/Camera.
    /// </summary>
    static string Path(Component c) {
        string path = c.gameObject.name;
        for (Transform t = c.transform.parent; t != null; t = t.parent) {
            path = t.gameObject.name + "/" + path;
        }
        return path;
    }

    static string Look() {
        StringWriter screen = new StringWriter(CultureInfo.InvariantCulture);
        screen.WriteLine("level " + Engine.level);
        foreach (SpriteRenderer r in UnityEngine.Object.FindObjectsOfType(typeof(SpriteRenderer))) {
            if (r.enabled) {
                screen.WriteLine(Path(r) + " at " + r.transform.position + " " + r.GetComponent<Animator>() + " " + r.color);
            }
        }
        foreach (CanvasRenderer c in UnityEngine.Object.FindObjectsOfType(typeof(CanvasRenderer))) {
            screen.WriteLine(Path(c) + " at " + c.transform.localPosition);
        }
        foreach (CanvasGroup g in UnityEngine.Object.FindObjectsOfType(typeof(CanvasGroup))) {
            // The alpha is formatted by the invariant-culture writer.
            screen.WriteLine(Path(g) + " alpha {0}", g.alpha);
        }
        foreach (Text t in UnityEngine.Object.FindObjectsOfType(typeof(Text))) {
            screen.WriteLine(Path(t) + " text " + t.text);
        }
        foreach (Image i in UnityEngine.Object.FindObjectsOfType(typeof(Image))) {
            screen.WriteLine(Path(i) + " image " + (i.sprite == null ? "none" : i.sprite.name));
        }
        return screen.ToString();
    }
}
