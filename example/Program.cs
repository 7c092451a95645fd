// The engine's player: starts the game, runs frames and turns typed commands into input, physics events and a screen print.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Linq;
using System.Reflection;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;

public static class Commands
{
    static float Step { get { return Application.targetFrameRate > 0 ? 1f / Application.targetFrameRate : 0.02f; } }

    /// <summary>
    /// Forgets everything, keeps progress under dataPath, makes the prefabs and loads "_main".
    /// </summary>
    public static void Start(string dataPath)
    {
        Host.Reset(dataPath);
        Host.SetLayer("Default", 0);
        Host.SetLayer("Terrain", 8);
        Scenes.Register();
        Host.LoadFirstScene("_main");
    }

    /// <summary>
    /// Runs one typed command, printing to output; false when the program should end.
    /// </summary>
    public static bool Run(string line, TextWriter output)
    {
        string[] a = line.Split(' ', StringSplitOptions.RemoveEmptyEntries);
        if (a.Length == 0 || a[0].StartsWith("#"))
        {
            return true;
        }
        string arg = string.Join(" ", a.Skip(1));
        try
        {
            switch (a[0])
            {
                case "quit":
                    return false;
                case "frames":
                    Frames(int.Parse(arg));
                    break;
                case "click":
                    var button = Named(arg).Select(g => g.GetComponent<Button>()).FirstOrDefault(b => b != null);
                    if (Missing(button, arg, output)) break;
                    button.onClick.Invoke();
                    Frames(1);
                    break;
                case "press":
                case "release":
                    var target = Named(arg).FirstOrDefault();
                    if (Missing(target, arg, output)) break;
                    foreach (var h in target.GetComponents<IPointerDownHandler>().Where(h => a[0] == "press")) h.OnPointerDown(new PointerEventData());
                    foreach (var h in target.GetComponents<IPointerUpHandler>().Where(h => a[0] == "release")) h.OnPointerUp(new PointerEventData());
                    Frames(1);
                    break;
                case "key":
                    var key = (KeyCode)Enum.Parse(typeof(KeyCode), arg);
                    Host.SetKey(key, true);
                    Frames(1);
                    Host.SetKey(key, false);
                    Frames(1);
                    break;
                case "axis":
                    Host.SetAxis("Horizontal", Num(arg));
                    break;
                case "swipe":
                    Host.SetTouches(new Touch { position = new Vector2(640, 360), phase = TouchPhase.Began });
                    Frames(1);
                    Host.SetTouches(new Touch { position = new Vector2(arg == "left" ? 340 : 940, 360), phase = TouchPhase.Ended });
                    Frames(1);
                    Host.SetTouches();
                    break;
                case "move":
                case "touch":
                case "hit":
                    var car = Car();
                    if (Missing(car, "car", output)) break;
                    if (a[0] == "move")
                    {
                        var d = new Vector2(Num(a[1]), a.Length > 2 ? Num(a[2]) : 0);
                        car.position = car.position + (Vector3)d;
                        car.GetComponent<Rigidbody2D>().velocity = d / Step;
                        foreach (var w in car.GetComponentsInChildren<WheelHandler>())
                        {
                            // Rolling wheels: degrees per second for the distance travelled.
                            w.GetComponent<Rigidbody2D>().angularVelocity = -d.x / Step / w.GetComponent<CircleCollider2D>().radius * 57.29578f;
                        }
                    }
                    else if (a[0] == "touch")
                    {
                        var trigger = Nearest(Named(arg, true), car.position);
                        if (Missing(trigger, arg, output)) break;
                        if (trigger.GetComponent<CameraTrigger>() != null)
                        {
                            // The camera's triggers react to the road passing through them.
                            var road = Nearest(Roads(), trigger.transform.position).GetComponent<Collider2D>();
                            trigger.SendMessage("OnTriggerEnter2D", road);
                            trigger.SendMessage("OnTriggerExit2D", road);
                        }
                        else
                        {
                            trigger.SendMessage("OnTriggerEnter2D", car.GetComponent<Collider2D>());
                        }
                    }
                    else
                    {
                        var hit = new Collision2D { gameObject = Nearest(Roads(), car.position), relativeVelocity = new Vector2(0, Num(arg)) };
                        car.gameObject.SendMessage("OnCollisionEnter2D", hit);
                        foreach (var w in car.GetComponentsInChildren<WheelHandler>())
                        {
                            w.gameObject.SendMessage("OnCollisionEnter2D", hit);
                            w.gameObject.SendMessage("OnCollisionStay2D", hit);
                        }
                    }
                    Frames(1);
                    break;
                case "suspend":
                    Host.SendToAll("OnApplicationPause", true);
                    Frames(1);
                    break;
                case "screen":
                    foreach (var g in All(true))
                    {
                        var text = g.GetComponent<Text>();
                        if (text != null) output.WriteLine(g.name + ": " + text.text);
                        if (g.GetComponent<Button>() != null) output.WriteLine("[" + g.name + "]");
                    }
                    foreach (string label in Host.Labels) output.WriteLine("gui: " + label);
                    break;
                case "inspect":
                    var obj = All(false).FirstOrDefault(g => g.name == arg);
                    if (Missing(obj, arg, output)) break;
                    output.WriteLine(obj.name + ": " + (obj.activeInHierarchy ? "active" : "inactive") + (obj.activeSelf ? "" : " (self off)") + ", tag " + obj.tag + ", layer " + obj.layer);
                    foreach (var c in obj.GetComponents<Component>())
                    {
                        output.WriteLine("  " + c.GetType().Name);
                        if (c is Transform tr) output.WriteLine("    position = " + tr.position);
                        foreach (var f in c.GetType().GetFields(BindingFlags.Public | BindingFlags.Instance)) output.WriteLine("    " + f.Name + " = " + Show(f.GetValue(c), 0));
                    }
                    break;
                default:
                    output.WriteLine("unknown command: " + line.Trim());
                    break;
            }
        }
        catch (Exception e)
        {
            output.WriteLine("error: " + e.Message);
        }
        return !Host.QuitCalled;
    }

    static void Frames(int n)
    {
        for (int i = 0; i < n && !Host.QuitCalled; i++) Host.Frame(Step);
    }

    static float Num(string s)
    {
        return float.Parse(s, CultureInfo.InvariantCulture);
    }

    static bool Missing(object o, string name, TextWriter output)
    {
        bool missing = o == null || (o is UnityEngine.Object u && !u);
        if (missing) output.WriteLine("not found: " + name);
        return missing;
    }

    // The player's car: what the camera follows.
    static Transform Car()
    {
        var cam = GameObject.Find("CamController");
        return cam == null ? null : cam.GetComponent<CameraFixed>().target;
    }

    static IEnumerable<GameObject> Roads()
    {
        return All(true).Where(g => g.tag == "road");
    }

    static GameObject Nearest(IEnumerable<GameObject> objects, Vector3 p)
    {
        return objects.OrderBy(g => (g.transform.position - p).magnitude).FirstOrDefault();
    }

    // Active objects of that name (clones too when asked), scene order.
    static List<GameObject> Named(string name, bool clones = false)
    {
        return All(true).Where(g => g.name == name || (clones && g.name == name + "(Clone)")).ToList();
    }

    static IEnumerable<GameObject> Walk(GameObject g, bool activeOnly)
    {
        if (activeOnly && !g.activeInHierarchy) yield break;
        yield return g;
        for (int i = 0; i < g.transform.childCount; i++)
        {
            foreach (var c in Walk(g.transform.GetChild(i).gameObject, activeOnly)) yield return c;
        }
    }

    /// <summary>
    /// Every object of the loaded scenes, depth first in creation order.
    /// </summary>
    public static List<GameObject> All(bool activeOnly)
    {
        return Host.Roots.SelectMany(r => Walk(r, activeOnly)).ToList();
    }

    // A field value, briefly: objects by name, lists by length and first elements, plain classes by their fields.
    static string Show(object v, int depth)
    {
        switch (v)
        {
            case null:
                return "null";
            case string s:
                return "\"" + s + "\"";
            case GameObject g:
                return g ? g.name : "null";
            case Component c:
                return c ? c.name : "null";
            case IEnumerable e:
                var items = e.Cast<object>().ToList();
                return "[" + items.Count + "]" + string.Concat(items.Take(8).Select(x => " " + Show(x, depth + 1))) + (items.Count > 8 ? " ..." : "");
        }
        Type t = v.GetType();
        if (depth < 2 && !t.IsPrimitive && !t.IsEnum && (!t.IsValueType || t.GetMethod("ToString", Type.EmptyTypes).DeclaringType == typeof(ValueType)))
        {
            return "{" + string.Join(", ", t.GetFields(BindingFlags.Public | BindingFlags.Instance).Select(f => f.Name + "=" + Show(f.GetValue(v), depth + 1))) + "}";
        }
        return Convert.ToString(v, CultureInfo.InvariantCulture);
    }
}

public static class Program
{
    public static void Main(string[] args)
    {
        Commands.Start(args.Length > 0 ? args[0] : Path.Combine(Environment.GetFolderPath(Environment.SpecialFolder.LocalApplicationData), "driving-game"));
        string line;
        while ((line = Console.ReadLine()) != null && Commands.Run(line, Console.Out))
        {
        }
    }
}
