/*
 * Picks the lobby scene when the first argument is "lobby" and the game scene otherwise, runs one
 * frame, then hands each console line to Run until input ends or the host reports a quit. Run
 * splits a line into a command word and its rest. Click, key and press each act and then run
 * exactly one frame, so their effect is processed before the next line is read. Press and Show
 * look only at objects active in the hierarchy.
 */
using System;
using System.Globalization;
using System.Linq;
using StandIn;
using TMPro;
using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// The host's part: loads a scene, runs its frames at 60 a second and turns typed lines into input.
/// </summary>
public static class Program
{
    public static int Main(string[] args)
    {
        if (args.Length > 0 && args[0] == "lobby")
        {
            Scenes.Lobby();
        }
        else
        {
            Scenes.Game();
        }
        Host.Frame();

        string line;
        // QuitRequested is tested before ReadLine, so no further line is read once a command has
        // asked to quit. A null line means the input has ended.
        while (!Host.QuitRequested && (line = Console.ReadLine()) != null)
        {
            Run(line);
        }
        if (!Host.QuitRequested)
        {
            Application.Quit();
        }
        return 0;
    }

    /// <summary>One command: wait S, click X Y, key NAME, press NAME or show.</summary>
    public static void Run(string line)
    {
        // A line splits into at most two parts, so "click 120 45" gives "click" and "120 45". A
        // blank line gives no words, and a line starting with # is skipped; neither is echoed.
        string[] words = line.Trim().Split(new[] { ' ' }, 2, StringSplitOptions.RemoveEmptyEntries);
        if (words.Length == 0 || words[0].StartsWith("#"))
        {
            return;
        }
        Host.Print("> " + line.Trim());
        string rest = words.Length > 1 ? words[1] : "";
        switch (words[0])
        {
            case "wait":
                Host.Run(float.Parse(rest, CultureInfo.InvariantCulture));
                break;
            case "click":
                // The rest is split on single spaces, so "120 45" gives x 120 and y 45. The
                // invariant culture makes the dot the decimal mark on every machine.
                float[] xy = rest.Split(' ').Select(w => float.Parse(w, CultureInfo.InvariantCulture)).ToArray();
                Host.Click(xy[0], xy[1]);
                Host.Frame();
                break;
            case "key":
                Host.Key((KeyCode)Enum.Parse(typeof(KeyCode), rest, true));
                Host.Frame();
                break;
            case "press":
                Press(rest);
                Host.Frame();
                break;
            case "show":
                Show();
                break;
            default:
                Host.Print("Unknown command " + words[0] + "; use wait, click, key, press or show");
                break;
        }
    }

    private static void Press(string name)
    {
        // Takes the first active object of that name that carries a Button, so a button on an
        // inactive panel is reported as not on the screen.
        Button button = Host.SceneObjects().Where(g => g.activeInHierarchy && g.name == name)
            .Select(g => g.GetComponent<Button>()).FirstOrDefault(b => b != null);
        if (button == null)
        {
            Host.Print("No button " + name + " on the screen");
        }
        else if (!button.interactable)
        {
            Host.Print("Button " + name + " is locked");
        }
        else
        {
            button.onClick.Invoke();
        }
    }

    private static void Show()
    {
        foreach (GameObject go in Host.SceneObjects().Where(g => g.activeInHierarchy))
        {
            var animator = go.GetComponent<Animator>();
            var tmp = go.GetComponent<TextMeshProUGUI>();
            var text = go.GetComponent<Text>();
            var button = go.GetComponent<Button>();
            var collider = go.GetComponent<Collider>();
            var renderer = go.GetComponent<Renderer>();
            if (animator != null)
            {
                Host.Print("state " + animator.CurrentStateName);
            }
            if (tmp != null || text != null)
            {
                Host.Print("text " + go.name + ": " + (tmp != null ? tmp.text : text.text));
            }
            if (button != null)
            {
                Host.Print("button " + go.name + (button.interactable ? "" : " locked"));
            }
            if ((collider != null && collider.enabled) || (renderer != null && renderer.enabled))
            {
                Vector3 p = go.transform.position, f = go.transform.forward;
                var sprite = (renderer as SpriteRenderer)?.sprite;
                // The heading is in degrees, measured from +z toward +x. A forward of (1,0,0)
                // gives 90, and (-1,0,0) gives Atan2 -90, which the +360 and % 360 turn into 270.
                Host.Print(string.Format(CultureInfo.InvariantCulture, "object {0} at {1:0.0} {2:0.0} heading {3:0}{4}", go.name, p.x, p.z,
                    (Math.Atan2(f.x, f.z) * 180 / Math.PI + 360) % 360, sprite != null ? " showing " + sprite.name : ""));
            }
        }
    }
}
