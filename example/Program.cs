// The start: does Unity's part for the game's scenes. It registers the scenes, loads the first,
// then reads one command a line from standard input until the input ends (see README.md).
// Option --taptap starts the TapTap build (device sign-in) instead of the Google Play one.
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using System.Reflection;
using System.Threading;
using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// Every command returns to Main before the next line is read, so the effects of one command (a
/// click, a typed text) are in place when the next one runs.
/// </summary>
public static class Program
{
    public static void Main(string[] args)
    {
        // Invariant culture makes float.Parse and int.Parse in Commands read "1.5" with a dot
        // whatever the machine's locale. The same holds for Convert.ChangeType in Click and the
        // positions that Show prints.
        CultureInfo.DefaultThreadCurrentCulture = CultureInfo.InvariantCulture;
        // Scenes must be registered before the first scene loads, because loading a scene runs the
        // builder registered under its name.
        Scenes.Register(args.Contains("--taptap"));
        Host.LoadFirstScene();
        string line;
        // ReadLine returns null only at the end of input, which ends the program. Blank lines and
        // lines starting with # are skipped. Each command is echoed with "> " first, so its output
        // follows its own line.
        while ((line = Console.ReadLine()) != null)
        {
            line = line.Trim();
            if (line.Length > 0 && !line.StartsWith("#"))
            {
                Console.WriteLine("> " + line);
                Commands.Run(line);
            }
        }
    }
}

public static class Commands
{
    public static void Run(string line)
    {
        // Runs of spaces give no empty words, so w[0] is always the command word. A missing
        // argument such as "click Hero" raises IndexOutOfRangeException, which the catch below
        // reports.
        string[] w = line.Split(' ', StringSplitOptions.RemoveEmptyEntries);
        try
        {
            switch (w[0])
            {
                case "frames":
                    // The count is reparsed each pass. Each frame sleeps 16 ms, so "frames 60"
                    // takes roughly a second of real time.
                    for (int i = 0; i < int.Parse(w[1]); i++)
                    {
                        Host.Frame();
                        Thread.Sleep(16);
                    }
                    break;
                case "click":
                    // All words after the method name are rejoined with single spaces into one
                    // argument. With only three words the argument is null.
                    Click(Find(w[1]), w[2], w.Length > 3 ? string.Join(" ", w.Skip(3)) : null);
                    break;
                case "mouse":
                    Host.MouseDown(Find(w[1]));
                    Host.MouseUp(Find(w[1]));
                    Host.Frame();
                    break;
                case "touch":
                    // Every word after "touch" is parsed as a float into one array, and one frame
                    // then lets scripts see the touches.
                    Host.SetTouches(w.Skip(1).Select(float.Parse).ToArray());
                    Host.Frame();
                    break;
                case "key":
                    // Escape is pressed whatever words follow "key".
                    Host.PressKey(KeyCode.Escape);
                    Host.Frame();
                    break;
                case "type":
                    // Sets the field's text directly and advances no frame.
                    Find(w[1]).GetComponent<InputField>().text = string.Join(" ", w.Skip(2));
                    break;
                case "drag":
                    Host.EndDrag(Find(w[1]), float.Parse(w[2]));
                    break;
                case "hit":
                    if (!Host.Collide(Find(w[1]), Find(w[2])))
                    {
                        Console.WriteLine("no contact");
                    }
                    break;
                case "enter":
                    if (!Host.Trigger(Find(w[1]), Find(w[2])))
                    {
                        Console.WriteLine("no contact");
                    }
                    break;
                case "move":
                    Transform t = Find(w[1]).transform;
                    // Only x and y come from the command; z is kept, so an object's depth order is
                    // unchanged.
                    t.position = new Vector3(float.Parse(w[2]), float.Parse(w[3]), t.position.z);
                    break;
                case "show":
                    Console.WriteLine("scene " + Host.ActiveScene);
                    // With a path, that one object's subtree is printed with Platforms expanded.
                    // Without one, each active root is printed and the platform list is collapsed.
                    foreach (GameObject go in w.Length > 1 ? new[] { Find(w[1]) } : Host.Roots.Where(r => r.activeSelf))
                    {
                        Show(go, "", w.Length == 1);
                    }
                    break;
                case "prefs":
                    foreach (var pair in PlayerPrefs.All.OrderBy(p => p.Key, StringComparer.Ordinal))
                    {
                        // Each stored value is printed without its first two characters, and keys
                        // are sorted ordinally so the listing is stable.
                        Console.WriteLine(pair.Key + " = " + pair.Value.Substring(2));
                    }
                    break;
                default:
                    Console.WriteLine("unknown command: " + w[0]);
                    break;
            }
        }
        catch (Exception e) when (e is PathException || e is FormatException || e is IndexOutOfRangeException)
        {
            Console.WriteLine("bad command: " + e.Message);
        }
    }

    /// <summary>
    /// Thrown only by Find, so the catch in Run can tell a bad path from other failures.
    /// </summary>
    class PathException : Exception
    {
        public PathException(string message) : base(message)
        {
        }
    }

    // A path of names; its first name is looked for among all active objects, the rest among
    // children. NAME#N picks the Nth (from 0) object of that name.
    public static GameObject Find(string path)
    {
        // found stays null only while the first name is resolved; after each name it holds exactly
        // the one picked object.
        IEnumerable<GameObject> found = null;
        foreach (string part in path.Split('/'))
        {
            string[] pick = part.Split('#');
            // The first name searches every active object under every root in depth-first order.
            // Later names search only direct children of the previous pick, including inactive
            // ones.
            IEnumerable<GameObject> candidates = found == null
                ? Host.Roots.SelectMany(r => Tree(r, true))
                : found.SelectMany(go => Enumerable.Range(0, go.transform.childCount).Select(i => go.transform.GetChild(i).gameObject));
            List<GameObject> named = candidates.Where(go => go.name == pick[0]).ToList();
            // Without #N the first match is taken. For example, "Background#1" picks the second
            // active object named Background in search order.
            int n = pick.Length > 1 ? int.Parse(pick[1]) : 0;
            if (n >= named.Count)
            {
                throw new PathException("no object " + path);
            }
            found = new[] { named[n] };
        }
        return found.First();
    }

    /// <summary>
    /// Yields the object before its children, depth first. With activeOnly, an object inactive in
    /// the hierarchy is skipped together with its whole subtree.
    /// </summary>
    static IEnumerable<GameObject> Tree(GameObject go, bool activeOnly)
    {
        if (activeOnly && !go.activeInHierarchy)
        {
            yield break;
        }
        yield return go;
        for (int i = 0; i < go.transform.childCount; i++)
        {
            foreach (GameObject child in Tree(go.transform.GetChild(i).gameObject, activeOnly))
            {
                yield return child;
            }
        }
    }

    // Calls a public method of a script on the object, as a UI button would.
    static void Click(GameObject go, string method, string arg)
    {
        // Scripts are tried in component order, and the first one with a public instance method of
        // that name is the only one called.
        foreach (MonoBehaviour script in go.GetComponents<MonoBehaviour>())
        {
            MethodInfo m = script.GetType().GetMethod(method, BindingFlags.Public | BindingFlags.Instance);
            if (m != null)
            {
                // Every parameter receives the same argument string, converted to the parameter's
                // type. A method with one int parameter called as "click X M 3" gets 3; a method
                // without parameters gets an empty array.
                object[] args = m.GetParameters().Select(p => Convert.ChangeType(arg, p.ParameterType, CultureInfo.InvariantCulture)).ToArray();
                try
                {
                    m.Invoke(script, args);
                }
                catch (TargetInvocationException e)
                {
                    // An exception thrown inside the called method is printed, not rethrown, so
                    // the script keeps running.
                    Console.WriteLine("error: " + e.InnerException);
                }
                return;
            }
        }
        Console.WriteLine("no method " + method + " on " + go.name);
    }

    static void Show(GameObject go, string indent, bool collapse)
    {
        // An object that is itself inactive is left out along with its children, so only what is
        // switched on gets printed.
        if (!go.activeSelf)
        {
            return;
        }
        List<string> parts = new List<string> { indent + go.name };
        Text text = go.GetComponent<Text>();
        if (text != null && text.text != "")
        {
            parts.Add("\"" + text.text.Replace("\n", " ") + "\"");
        }
        // Image is checked first and SpriteRenderer second, so UI objects and world objects both
        // show their sprite name.
        Sprite sprite = go.GetComponent<Image>()?.sprite ?? go.GetComponent<SpriteRenderer>()?.sprite;
        if (sprite != null)
        {
            parts.Add("[" + sprite.name + "]");
        }
        Animation anim = go.GetComponent<Animation>();
        if (anim != null && anim.isPlaying)
        {
            parts.Add("(playing)");
        }
        // Positions are printed only for platforms, the hero and the camera, the objects whose
        // place matters while a run is in progress.
        if (go.name.StartsWith("Platform") || go.name == "Hero" || go.name == "Main Camera")
        {
            parts.Add(go.transform.position.ToString());
        }
        Console.WriteLine(string.Join(" ", parts));
        // Collapsing applies at every depth, so a Platforms object anywhere in a printed tree is
        // summarised as a count.
        if (go.name == "Platforms" && collapse)
        {
            Console.WriteLine("  (" + go.transform.childCount + " platforms: show Platforms to list them)");
            return;
        }
        for (int i = 0; i < go.transform.childCount; i++)
        {
            Show(go.transform.GetChild(i).gameObject, indent + "  ", collapse);
        }
    }
}
