using System;
using System.Globalization;
using System.Linq;
using System.Reflection;
using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.UI;

/// <summary>
/// The host's part: sets the session as the menu would, loads a scene, then reads typed lines:
/// "wait S" steps S simulated seconds, "screen" prints what the screen shows, and
/// "Object.Method args" calls a public method of a component on the named object.
/// </summary>
public static class Program
{
    public static void Main (string[] args)
    {
        int level = Array.IndexOf (args, "--level");
        if (level >= 0) {
            SessionManager.currentLevel = int.Parse (args [level + 1]);
        }
        SessionManager.isFreeMode = args.Contains ("--free");
        SessionManager.isTutorial = args.Contains ("--tutorial");
        Engine.loadScene = Scenes.Load;
        SceneManager.LoadScene (args.Contains ("--menu") ? 1 : 2);
        Engine.Step (0);
        string line;
        while ((line = Console.ReadLine ()) != null) {
            string[] words = line.Split (' ', StringSplitOptions.RemoveEmptyEntries);
            if (words.Length == 0) {
                continue;
            } else if (words [0] == "wait" && words.Length == 2) {
                Engine.Step (double.Parse (words [1], CultureInfo.InvariantCulture));
            } else if (words [0] == "screen") {
                PrintScreen ();
            } else {
                Call (words [0], words.Skip (1).ToArray ());
            }
        }
    }

    /// <summary>
    /// Calls the method on the first object of that name, an active one before an inactive one.
    /// </summary>
    static void Call (string target, string[] args)
    {
        int dot = target.LastIndexOf ('.');
        string objectName = target.Substring (0, Math.Max (dot, 0)), methodName = target.Substring (dot + 1);
        foreach (Component c in UnityEngine.Object.FindObjectsOfType<Component> (true).Where (c => c.name == objectName).OrderBy (c => !c.gameObject.activeInHierarchy)) {
            foreach (MethodInfo m in c.GetType ().GetMethods ().Where (m => m.Name == methodName)) {
                ParameterInfo[] ps = m.GetParameters ();
                // Words beyond the parameters join into a last string parameter.
                if (ps.Length > 0 && ps.Length < args.Length && ps [ps.Length - 1].ParameterType == typeof (string)) {
                    args = args.Take (ps.Length - 1).Append (string.Join (" ", args.Skip (ps.Length - 1))).ToArray ();
                }
                if (ps.Length != args.Length) {
                    continue;
                }
                try {
                    m.Invoke (c, ps.Select ((p, i) => Parse (args [i], p.ParameterType)).ToArray ());
                } catch (Exception e) {
                    Console.WriteLine ("Error: " + (e.InnerException ?? e).Message);
                }
                return;
            }
        }
        Console.WriteLine ("No object " + objectName + " with a method " + methodName + " taking " + args.Length + " argument(s)");
    }

    static object Parse (string word, Type type)
    {
        if (type == typeof (Vector3)) {
            float[] v = word.Split (',').Select (s => float.Parse (s, CultureInfo.InvariantCulture)).ToArray ();
            return new Vector3 (v [0], v [1], v [2]);
        }
        return type.IsEnum ? Enum.Parse (type, word) : Convert.ChangeType (word, type, CultureInfo.InvariantCulture);
    }

    /// <summary>
    /// Each active object's text, image, playing animation clip and playing sound.
    /// </summary>
    static void PrintScreen ()
    {
        foreach (Component c in UnityEngine.Object.FindObjectsOfType<Component> (false)) {
            string shown = null;
            if (c is Text text && text.enabled && text.text != "") {
                shown = "\"" + text.text + "\"";
            } else if (c is Image image && image.enabled) {
                shown = "image " + (image.sprite ? image.sprite.name : "none") + ", fill " + image.fillAmount;
            } else if (c is Animation animation) {
                shown = string.Join (", ", animation.Cast<AnimationState> ().Where (s => s.enabled).Select (s => "plays " + s.name));
            } else if (c is AudioSource audio && audio.isPlaying) {
                shown = "sound playing";
            }
            if (!string.IsNullOrEmpty (shown)) {
                Console.WriteLine (c.name + ": " + shown);
            }
        }
    }
}
