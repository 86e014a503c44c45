/*
 * Starts the local game server with the ports and data from settings, builds the scene, and then
 * runs a real-time frame loop that takes at most one standard-input line per frame. A reader
 * thread queues the lines, and each one goes to Commands.Run. Run drives touches, widget taps and
 * typing, gyroscope turns, native messages, panel pushes and QR sightings. It returns how long to
 * hold back the next line while frames keep running. Find, Touch, Turn, Aim and Show are public
 * helpers built on the engine's lookups and input.
 */
using System;
using System.Collections.Concurrent;
using System.Linq;
using System.Text;
using System.Threading;
using UnityEngine;

/// <summary>
/// The start: runs the server stand-in, builds the main scene and plays frames in real time,
/// turning each line read from standard input into a touch, a tap on a widget or a native message.
/// </summary>
public static class Program
{
    public static void Main(string[] args)
    {
        Console.OutputEncoding = Encoding.UTF8;
        Stubs.Settings settings = Stubs.Settings.Current;
        Stubs.Server.GameServer server = Stubs.Server.GameServer.Start(settings.httpPort, settings.socketPort, settings.serverData);
        server.offeredVersion = settings.offeredVersion;
        MainScene.Build();

        // Reading runs on its own thread because Console.ReadLine blocks. CompleteAdding at end of
        // input lets the loop see IsCompleted and stop, and IsBackground keeps this thread from
        // holding the process open.
        var lines = new BlockingCollection<string>();
        new Thread(() =>
        {
            for (string line; (line = Console.ReadLine()) != null;) lines.Add(line);
            lines.CompleteAdding();
        }) { IsBackground = true }.Start();

        // resume is the time before which no new command is taken; last is the previous frame's
        // time, used for the frame delta.
        DateTime last = DateTime.Now, resume = DateTime.Now;
        while (!Application.Quitting)
        {
            // A command's wait only delays the next command; frames keep being played meanwhile.
            if (DateTime.Now >= resume && lines.TryTake(out string line))
            {
                float wait = 0;
                // As the Unity player does, an exception in the client's code is logged and play goes on.
                try { wait = Commands.Run(line); } catch (Exception e) { Debug.LogError("Exception: " + e); }
                resume = DateTime.Now.AddSeconds(wait);
            }
            else if (lines.IsCompleted && DateTime.Now >= resume) break;
            DateTime now = DateTime.Now;
            // The delta is measured wall-clock time, not a fixed step, so a slow command shows up
            // as one long frame.
            EngineLoop.Frame((float)(now - last).TotalSeconds);
            last = now;
            // Sleeping 16 ms per pass limits the loop to roughly 60 frames a second.
            Thread.Sleep(16);
        }
        server.Stop();
    }
}

/// <summary>The host's commands (README): what the user's fingers and the phone do.</summary>
public static class Commands
{
    /// <summary>Runs one command line; returns the seconds to let pass before the next.</summary>
    public static float Run(string line)
    {
        // Splits into at most three words: the command, its first argument and the remainder. For
        // example, "type Name hello world" gives ["type", "Name", "hello world"]. Blank lines and
        // lines starting with # do nothing.
        string[] w = line.Trim().Split(new[] { ' ' }, 3, StringSplitOptions.RemoveEmptyEntries);
        if (w.Length == 0 || w[0].StartsWith("#")) return 0;
        // rest is everything after the command word, for arguments that may contain spaces, such
        // as a path or a QR text.
        string rest = line.Trim().Substring(w[0].Length).Trim();
        switch (w[0])
        {
            case "click": if (!UICamera.Click(Find(rest))) Console.WriteLine("click: nothing to tap at " + rest); break;
            case "type":
                {
                    // A missing name makes w[1] throw, and Main logs the exception. An object with
                    // an input field gets its value set; otherwise its label's text is set.
                    GameObject go = Find(w[1]);
                    string text = w.Length > 2 ? w[2] : "";
                    if (go == null) { Console.WriteLine("type: no " + w[1]); break; }
                    UIInput input = go.GetComponent<UIInput>();
                    if (input != null) input.value = text; else go.GetComponent<UILabel>().text = text;
                    break;
                }
            case "send":
                {
                    // "send Object Method arg" delivers the message at once, not queued like the
                    // replies that Native.Post hands to the loop.
                    string[] s = rest.Split(new[] { ' ' }, 3);
                    Stubs.Native.Send(s[0], s[1], s.Length > 2 ? s[2] : "");
                    break;
                }
            case "push": UIManager.Instance.PushPanel((UIPanelType)Enum.Parse(typeof(UIPanelType), rest)); break;
            case "key": Input.PressKey(KeyCode.Escape); break;
            // w[2] holds the remainder, so only its first token is the pitch. For example, "turn
            // 90 -10" faces the camera toward +x, tilted 10 degrees up.
            case "turn": Turn(Number(w[1]), Number(w[2].Split(' ')[0])); break;
            case "aim": Aim(Find(rest)); break;
            case "touch":
                {
                    string[] s = rest.Split(' ');
                    // Any word other than "down" releases.
                    Touch(s[0] == "down", new Vector3(Number(s[1]), Number(s[2]), 0));
                    break;
                }
            case "tap":
                {
                    GameObject go = Find(rest);
                    if (go == null) { Console.WriteLine("tap: no " + rest); break; }
                    // The press is at the object's screen point through the main camera. The
                    // release is queued with EngineLoop.Post, so it does not happen in the same
                    // call as the press.
                    Vector3 p = Camera.main.WorldToScreenPoint(go.transform.position);
                    Touch(true, p);
                    EngineLoop.Post(() => Touch(false, p));
                    break;
                }
            // Every active AR camera behaviour is handed the QR text through See.
            case "qr": foreach (EasyAR.ARCameraBaseBehaviour c in UnityEngine.Object.FindObjectsOfType<EasyAR.ARCameraBaseBehaviour>()) c.See(rest); break;
            // For example, "wait 1.5" returns 1.5, and Main holds back the next command that long.
            case "wait": return Number(rest);
            case "show": Console.WriteLine(Show()); break;
            case "quit": Application.Quitting = true; break;
            default: Console.WriteLine("unknown command: " + w[0]); break;
        }
        return 0;
    }

    /// <summary>
    /// Invariant culture makes "1.5" parse with a dot whatever the machine's locale; text that is
    /// not a number throws, and Main logs it.
    /// </summary>
    static float Number(string s) { return float.Parse(s, System.Globalization.CultureInfo.InvariantCulture); }

    /// <summary>A bare name is the newest active object of that name; a path starts at a root.</summary>
    public static GameObject Find(string nameOrPath) { return GameObject.Find(nameOrPath); }

    public static void Touch(bool down, Vector3 screen)
    {
        UICamera.pointerOnWidget = false;
        if (down) Input.Press(screen); else Input.Release(screen);
    }

    /// <summary>Sets the gyroscope so that GyroCtrl turns the camera to this yaw and pitch.</summary>
    public static void Turn(float yaw, float pitch)
    {
        // Inverts GyroCtrl's mapping. GyroCtrl negates z and w back and premultiplies by Euler(90,
        // 0, 0), which cancels the inverse here. So at its next Update the camera's local rotation
        // is exactly Euler(pitch, yaw, 0); for example, "turn 90 0" faces +x.
        Quaternion q = Quaternion.Inverse(Quaternion.Euler(90f, 0f, 0f)) * Quaternion.Euler(pitch, yaw, 0f);
        Input.gyro.attitude = new Quaternion(q.x, q.y, -q.z, -q.w);
    }

    public static void Aim(GameObject target)
    {
        Vector3 d = target.transform.position - Camera.main.transform.position;
        // Yaw comes from the horizontal direction, and pitch from the height over the horizontal
        // distance. Pitch is negated because a positive rotation about x looks down in Unity. For
        // example, d = (0, 1, 1) gives yaw 0 and pitch -45, looking 45 degrees up. A null target
        // throws.
        Turn(Mathf.Atan2(d.x, d.z) * Mathf.Rad2Deg, -Mathf.Atan2(d.y, new Vector2(d.x, d.z).magnitude) * Mathf.Rad2Deg);
    }

    /// <summary>Each active object under UI Root with what it shows.</summary>
    public static string Show()
    {
        var sb = new StringBuilder();
        GameObject root = GameObject.Find("UI Root");
        if (root != null) Describe(root.transform, 0, sb);
        return sb.ToString();
    }
    static void Describe(Transform t, int depth, StringBuilder sb)
    {
        // An inactive object hides its whole subtree, just as activeInHierarchy does for its
        // children.
        if (!t.gameObject.activeInHierarchy) return;
        GameObject g = t.gameObject;
        string info = "";
        // Each detail is added only when it tells something: a non-empty text or sprite name, a
        // texture's size, an input's value (even empty), a disabled collider, or alpha below 1
        // with at most two decimals (0.333 prints 0.33).
        UILabel label = g.GetComponents<UILabel>().FirstOrDefault(); if (label != null && label.text != "") info += " \"" + label.text + "\"";
        UISprite sprite = g.GetComponents<UISprite>().FirstOrDefault(); if (sprite != null && sprite.spriteName != "") info += " sprite=" + sprite.spriteName;
        UITexture tex = g.GetComponents<UITexture>().FirstOrDefault(); if (tex != null && tex.mainTexture != null) info += " texture=" + tex.mainTexture.width + "x" + tex.mainTexture.height;
        UIInput input = g.GetComponents<UIInput>().FirstOrDefault(); if (input != null) info += " input=" + input.value;
        Collider c = g.GetComponents<Collider>().FirstOrDefault(); if (c != null && !c.enabled) info += " (collider off)";
        UIRect rect = g.GetComponents<UIRect>().FirstOrDefault(); if (rect != null && rect.alpha < 1) info += " alpha=" + rect.alpha.ToString("0.##");
        // Two spaces of indent per depth. For example, a child of UI Root whose label reads OK
        // prints as two spaces, its name, then "OK".
        sb.Append(' ', depth * 2).Append(g.name).Append(info).Append('\n');
        foreach (Transform ch in t) Describe(ch, depth + 1, sb);
    }
}
