// The host: does Unity's part for the game and no more. It starts the program (scenes 0 -> 1 -> 2),
// runs frames, delivers the player's input and prints what the screen shows. Tests drive it through
// the same methods the command lines call.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Runtime.CompilerServices;
using System.Text;
using PathologicalGames;
using UnityEngine;

public sealed class Host : IDisposable
{
    /// <summary>Errors, exceptions and failed asserts the game logged ("Exception: message").</summary>
    public readonly List<string> Errors = new List<string>();
    /// <summary>Where command results and `show` go.</summary>
    readonly TextWriter Out;
    /// <summary>Simulated seconds run after every command except show, wait and quit.</summary>
    public float Settle = 2f;

    static Host current;
    bool quit;
    /// <summary>The last toast seen since the last show, as show prints it.</summary>
    List<string> toast;

    /// <summary>A fresh start of the app with its data folder (prefs, save, server state) and random seed.</summary>
    public Host(string dataDir = "data", int seed = 0, TextWriter output = null)
    {
        if (current != null) current.Dispose();
        current = this;
        Out = output ?? Console.Out;
        ResetGameStatics();
        PoolManager.Reset();
        JalreTo.StandIn.Reset();
        Engine.Reset(dataDir, seed);
        Application.logMessageReceived += OnLog;
        Scenes.Register();
        Engine.LoadLevel(0);
        Engine.Step();
    }

    public void Dispose()
    {
        Application.logMessageReceived -= OnLog;
        if (current == this) current = null;
    }

    public bool QuitRequested { get { return quit || Engine.QuitRequested; } }

    /// <summary>Runs one command line.</summary>
    public void Execute(string line)
    {
        line = (line ?? "").Trim();
        if (line.Length == 0 || line.StartsWith("#")) return;
        int space = line.IndexOf(' ');
        string cmd = space < 0 ? line : line.Substring(0, space);
        string rest = space < 0 ? "" : line.Substring(space + 1).Trim();
        string[] args = rest.Split(new[] { ' ' }, StringSplitOptions.RemoveEmptyEntries);
        float f1, f2;
        switch (cmd)
        {
            case "press": if (rest.Length > 0) Press(rest); else Usage("press NAME|PATH"); break;
            case "tap": if (rest.Length > 0) Tap(rest); else Usage("tap NAME|PATH"); break;
            case "type": Type(rest); break;
            case "back": Back(); break;
            case "wait": if (args.Length == 1 && Number(args[0], out f1)) Wait(f1); else Usage("wait SECONDS"); break;
            case "network": if (rest == "on" || rest == "off") Network(rest == "on"); else Usage("network on|off"); break;
            case "focus": if (rest == "on" || rest == "off") Focus(rest == "on"); else Usage("focus off|on"); break;
            case "drag":
                if (args.Length == 3 && Number(args[1], out f1) && Number(args[2], out f2)) Drag(args[0], f1, f2);
                else Usage("drag PATH DX DY");
                break;
            case "show": Show(rest.Length > 0 ? rest : null); break;
            case "quit": Quit(); break;
            default: Out.WriteLine("unknown command: " + cmd + " (press, tap, type, back, wait, network, focus, drag, show, quit)"); break;
        }
    }

    // ---- commands ----

    /// <summary>Presses the first tk2dButton of that name or path that a player could press now.</summary>
    public bool Press(string target)
    {
        List<GameObject> found = Candidates(target, go => Comp<tk2dButton>(go) != null);
        if (found.Count == 0) { Out.WriteLine("press: no button " + target); return false; }
        string why = null;
        foreach (GameObject go in found)
        {
            tk2dButton button = Comp<tk2dButton>(go);
            string w = WhyNot(button);
            if (w == null)
            {
                button.Press();
                Run(Settle);
                return true;
            }
            if (why == null) why = w;
        }
        Out.WriteLine("press: " + target + " is " + why);
        return false;
    }

    /// <summary>A touch at the object's screen point (its first collider's centre, else its position).</summary>
    public bool Tap(string target)
    {
        GameObject go = Candidates(target, g => true).FirstOrDefault(g => g.activeInHierarchy);
        if (go == null) { Out.WriteLine("tap: no active object " + target); return false; }
        BoxCollider box = FirstCollider(go.transform);
        Vector3 world = box != null ? box.transform.TransformPoint(box.center) : go.transform.position;
        Vector3 screen = Camera.main.WorldToScreenPoint(world);
        Engine.Touch(new Vector2(screen.x, screen.y));
        Run(Settle);
        return true;
    }

    /// <summary>Finishes the open on-screen keyboard with text.</summary>
    public bool Type(string text)
    {
        if (!Engine.KeyboardOpen) { Out.WriteLine("type: no keyboard is open"); return false; }
        Engine.Type(text);
        Run(Settle);
        return true;
    }

    /// <summary>The Android back key.</summary>
    public void Back()
    {
        Engine.Escape();
        Run(Settle);
    }

    public void Wait(float seconds) { Run(seconds); }

    /// <summary>Runs simulated time. A toast lives about a second, less than a command's settle time,
    /// so the last one seen meanwhile is kept for the next show.</summary>
    void Run(float seconds)
    {
        Engine.Run(seconds, () =>
        {
            Transform t = global::Toast.Toast_Transform;
            if (t != null && t.gameObject.activeInHierarchy) toast = Lines(t, 0, null, true);
        });
    }

    /// <summary>Steps frames until cond holds or maxSeconds passed; whether it held.</summary>
    public bool WaitUntil(Func<bool> cond, float maxSeconds)
    {
        for (float t = 0; t < maxSeconds; t += Time.deltaTime)
        {
            if (cond()) return true;
            Engine.Step();
        }
        return cond();
    }

    /// <summary>SendMessage(method[, arg]) to the object, arg converted to the receiver's parameter type.</summary>
    public bool Send(string path, string method, string arg = null)
    {
        List<GameObject> found = Candidates(path, g => true);
        GameObject go = found.FirstOrDefault(g => g.activeInHierarchy) ?? found.FirstOrDefault();
        if (go == null) { Out.WriteLine("send: no object " + path); return false; }
        if (arg == null) go.SendMessage(method);
        else go.SendMessage(method, Convert(go, method, arg));
        Run(Settle);
        return true;
    }

    public void Network(bool on)
    {
        JalreTo.StandIn.Network = on;
        Run(Settle);
    }

    /// <summary>The player leaves (false) or returns to (true) the app.</summary>
    public void Focus(bool on)
    {
        Engine.Focus(on);
        Run(Settle);
    }

    /// <summary>A finger drag on the swipe list under that object, in the list's units.</summary>
    public bool Drag(string path, float dx, float dy)
    {
        GameObject go = Candidates(path, g => true).FirstOrDefault(g => g.activeInHierarchy);
        SwipeControlXY swipe = go == null ? null : Walk(go.transform).Select(t => Comp<SwipeControlXY>(t.gameObject)).FirstOrDefault(s => s != null);
        if (swipe == null) { Out.WriteLine("drag: no swipe list under " + path); return false; }
        swipe.Drag(new Vector2(dx, dy));
        Run(Settle);
        return true;
    }

    public void Quit() { quit = true; }

    /// <summary>
    /// Prints the active part of the screen: texts in quotes, sprite names in angle brackets,
    /// buttons marked. With no path: the current screen, the settings over a game, an open pop-up
    /// and a toast. Zero-scale (hidden) parts are left out.
    /// </summary>
    public string Show(string path = null)
    {
        var sb = new StringBuilder();
        sb.AppendLine(Header());
        var shown = new List<Transform>();
        var extra = new StringBuilder();
        if (path != null)
        {
            List<GameObject> found = Candidates(path, g => true);
            GameObject go = found.FirstOrDefault(g => g.activeInHierarchy) ?? found.FirstOrDefault();
            if (go == null) sb.AppendLine("(no object " + path + ")");
            else if (!go.activeInHierarchy) sb.AppendLine(go.name + " (inactive)");
            else shown.Add(go.transform);
        }
        else
        {
            GameObject screen = GameVariables.CurrentScene_Obj;
            if (screen != null) shown.Add(screen.transform);
            else shown.AddRange(Engine.Roots.Where(r => r.activeInHierarchy).Select(r => r.transform));
            if (Setting.Setting_Transform != null && Setting.Setting_Transform.gameObject.activeInHierarchy) shown.Add(Setting.Self_Obj.transform);
            if (PopUp.PopUp_Obj != null && PopUp.PopUp_Obj.activeInHierarchy) shown.Add(PopUp.PopUp_Obj.transform);
            if (global::Toast.Toast_Transform != null && global::Toast.Toast_Transform.gameObject.activeInHierarchy) shown.Add(global::Toast.Toast_Transform);
            else if (toast != null) foreach (string l in toast) extra.AppendLine(l);
            toast = null;
        }
        var done = new List<Transform>();
        foreach (Transform t in shown)
        {
            if (done.Any(d => Under(t, d))) continue;
            done.Add(t);
            foreach (string l in Lines(t, 0, null, true)) sb.AppendLine(l);
        }
        sb.Append(extra);
        Out.Write(sb.ToString());
        return sb.ToString();
    }

    string Header()
    {
        GameSave save = GameVariables.gameSave;
        string coins = save == null ? "-" : ((double)save.Currency).ToString("0", CultureInfo.InvariantCulture);
        string gems = save == null ? "-" : ((double)save.Diamond).ToString("0", CultureInfo.InvariantCulture);
        return "level " + Engine.LoadedLevel + "  scene " + GameVariables.CurrentScene + "  coins " + coins + "  gems " + gems;
    }

    List<string> Lines(Transform t, int depth, string parentText, bool root)
    {
        var lines = new List<string>();
        GameObject go = t.gameObject;
        if (!go.activeInHierarchy || (!root && (t.localScale.x == 0 || t.localScale.y == 0))) return lines;
        string text = Text(go);
        // Identical neighbours (a stack of card backs, say) print once, counted.
        var children = new List<string>();
        List<string> last = null;
        int repeat = 0, at = 0;
        foreach (Transform child in t)
        {
            List<string> block = Lines(child, depth + 1, text, false);
            if (block.Count == 0) continue;
            if (last != null && block.SequenceEqual(last)) { repeat++; children[at] = last[0] + " (x" + (repeat + 1) + ")"; continue; }
            last = block; repeat = 0; at = children.Count;
            children.AddRange(block);
        }
        tk2dBaseSprite sprite = Comp<tk2dBaseSprite>(go);
        string spriteName = sprite == null ? null : sprite.CurrentSprite.name;
        tk2dButton button = Comp<tk2dButton>(go);
        if (!string.IsNullOrEmpty(spriteName) || button != null) parentText = null;
        bool copy = text != null && text == parentText;      // an outline or shadow of the parent's text
        bool content = (text != null && !copy) || !string.IsNullOrEmpty(spriteName) || button != null;
        if (!root && !content && children.Count == 0) return lines;
        var line = new StringBuilder(new string(' ', 2 * depth)).Append(go.name);
        if (text != null && !copy) line.Append(" \"").Append(text.Replace("\n", "\\n")).Append('"');
        if (!string.IsNullOrEmpty(spriteName)) line.Append(" <").Append(spriteName).Append('>');
        if (button != null)
        {
            string why = WhyNot(button);
            line.Append(why == null ? " [button]" : " [button, " + why + "]");
        }
        lines.Add(line.ToString());
        lines.AddRange(children);
        return lines;
    }

    static string Text(GameObject go)
    {
        TextMesh mesh = Comp<TextMesh>(go);
        string text = mesh != null ? mesh.text : null;
        tk2dTextMesh tk = Comp<tk2dTextMesh>(go);
        if (string.IsNullOrEmpty(text) && tk != null) text = tk.text;
        return string.IsNullOrEmpty(text) ? null : text;
    }

    /// <summary>Why a player could not press the button now, or null: as in the game, the button needs to be
    /// active, enabled, its collider on, and shown on screen (not scaled to zero, inside the screen).</summary>
    static string WhyNot(tk2dButton button)
    {
        if (!button.gameObject.activeInHierarchy) return "inactive";
        if (!button.enabled) return "disabled";
        BoxCollider box = Comp<BoxCollider>(button.gameObject);
        if (box != null && !box.enabled) return "collider off";
        Vector3 s = button.transform.lossyScale;
        if (s.x == 0 || s.y == 0) return "hidden (scale 0)";
        Vector3 p = Camera.main.WorldToScreenPoint(button.transform.position);
        if (p.x < -2 || p.y < -2 || p.x > UnityEngine.Screen.width + 2 || p.y > UnityEngine.Screen.height + 2) return "off screen";
        return null;
    }

    // ---- finding objects ----

    /// <summary>
    /// Objects matching NAME or a/b/c (the last names of the object's path), optionally "#n" for the n-th
    /// active match. Searched in order: an open pop-up, the current screen, the settings, then every root.
    /// </summary>
    List<GameObject> Candidates(string spec, Func<GameObject, bool> filter)
    {
        int index = 0;
        int hash = spec.LastIndexOf('#');
        if (hash > 0 && int.TryParse(spec.Substring(hash + 1), out index)) spec = spec.Substring(0, hash);
        bool absolute = spec.StartsWith("/");
        string[] parts = spec.Trim('/').Split('/');

        var roots = new List<Transform>();
        if (PopUp.PopUp_Obj != null && PopUp.PopUp_Obj.activeInHierarchy) roots.Add(PopUp.PopUp_Obj.transform);
        if (GameVariables.CurrentScene_Obj != null) roots.Add(GameVariables.CurrentScene_Obj.transform);
        if (Setting.Self_Obj != null) roots.Add(Setting.Self_Obj.transform);
        roots.AddRange(Engine.Roots.Select(r => r.transform));

        var seen = new HashSet<Transform>();
        var found = new List<GameObject>();
        foreach (Transform root in roots)
            foreach (Transform t in Walk(root))
                if (seen.Add(t) && Matches(t, parts, absolute) && filter(t.gameObject)) found.Add(t.gameObject);
        if (index > 0)
        {
            List<GameObject> active = found.Where(g => g.activeInHierarchy).ToList();
            return index <= active.Count ? new List<GameObject> { active[index - 1] } : new List<GameObject>();
        }
        return found;
    }

    static bool Matches(Transform t, string[] parts, bool absolute)
    {
        for (int i = parts.Length - 1; i >= 0; i--, t = t.parent)
            if (t == null || t.name != parts[i]) return false;
        return !absolute || t == null;
    }

    static IEnumerable<Transform> Walk(Transform t)
    {
        yield return t;
        for (int i = 0; i < t.childCount; i++)
            foreach (Transform d in Walk(t.GetChild(i))) yield return d;
    }

    static bool Under(Transform t, Transform ancestor)
    {
        for (; t != null; t = t.parent) if (t == ancestor) return true;
        return false;
    }

    static BoxCollider FirstCollider(Transform t)
    {
        foreach (Transform d in Walk(t))
        {
            BoxCollider box = Comp<BoxCollider>(d.gameObject);
            if (box != null && box.enabled && d.gameObject.activeInHierarchy) return box;
        }
        return null;
    }

    // GetComponent adds missing engine/tk2d components (the unwritten scene would hold them), so the host
    // looks components up without adding any.
    static T Comp<T>(GameObject go) where T : class { return go.GetComponents<T>().FirstOrDefault(); }

    /// <summary>The text of a `send` argument as the receiving method's parameter type.</summary>
    static object Convert(GameObject go, string method, string arg)
    {
        const BindingFlags all = BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic;
        foreach (MonoBehaviour mb in go.GetComponents<MonoBehaviour>())
            foreach (MethodInfo m in mb.GetType().GetMethods(all))
            {
                if (m.Name != method || m.GetParameters().Length == 0) continue;
                Type p = m.GetParameters()[0].ParameterType;
                try
                {
                    if (p == typeof(bool)) return bool.Parse(arg);
                    if (p == typeof(string[])) return arg.Split(',');
                    if (p == typeof(object[])) return arg.Split(',').Cast<object>().ToArray();
                    if (p.IsPrimitive || p == typeof(decimal)) return System.Convert.ChangeType(arg, p, CultureInfo.InvariantCulture);
                }
                catch (FormatException) { }
            }
        return arg;
    }

    // ---- the app's start ----

    /// <summary>
    /// A new Host is a new launch of the app: the game's static fields start over, as in a new process.
    /// Their first values are kept when the first Host starts (collections copied) and put back after.
    /// </summary>
    static void ResetGameStatics()
    {
        const BindingFlags statics = BindingFlags.Static | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly;
        if (initialStatics != null)
        {
            foreach (KeyValuePair<FieldInfo, object> kv in initialStatics) kv.Key.SetValue(null, Copy(kv.Value));
            return;
        }
        initialStatics = new Dictionary<FieldInfo, object>();
        foreach (Type t in typeof(Manager).Assembly.GetTypes())
        {
            if (t.IsDefined(typeof(CompilerGeneratedAttribute), false) || t.ContainsGenericParameters) continue;
            foreach (FieldInfo f in t.GetFields(statics))
                if (!f.IsLiteral && !f.IsInitOnly) initialStatics[f] = Copy(f.GetValue(null));
        }
    }

    static Dictionary<FieldInfo, object> initialStatics;

    static object Copy(object value)
    {
        if (value is Array array) return array.Clone();
        if (value is Hashtable table) return new Hashtable(table);
        if (value is ArrayList list) return new ArrayList(list);
        Type t = value == null ? null : value.GetType();
        if (t != null && t.IsGenericType && t.Namespace == "System.Collections.Generic")
        {
            try { return Activator.CreateInstance(t, value); } catch (MissingMethodException) { }
        }
        return value;
    }

    void OnLog(string condition, string stackTrace, LogType type)
    {
        if (type != LogType.Error && type != LogType.Exception && type != LogType.Assert) return;
        string line = type + ": " + condition;
        Errors.Add(line);
        Console.Error.WriteLine(line);
        if (type == LogType.Exception && !string.IsNullOrEmpty(stackTrace)) Console.Error.WriteLine(stackTrace);
    }

    void Usage(string usage) { Out.WriteLine("usage: " + usage); }

    static bool Number(string s, out float value)
    {
        return float.TryParse(s, NumberStyles.Float, CultureInfo.InvariantCulture, out value);
    }
}
