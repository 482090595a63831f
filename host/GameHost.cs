// The start: does the engine's part. It registers the scene and prefab builders, boots the first
// scene, runs the frame loop, and carries out the lines typed on standard input.
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using System.Reflection;
using System.Text;
using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.UI;
using Object = UnityEngine.Object;

public static class GameHost
{
    public static float FrameStep = float.TryParse(Environment.GetEnvironmentVariable("GAME_FRAME_STEP"), NumberStyles.Float, CultureInfo.InvariantCulture, out var step) ? step : 1f / 30f;

    // Boots the game afresh; a save folder given here replaces the GAME_SAVE_DIR setting.
    public static void Start(string saveFolder = null)
    {
        Engine.Reset();
        if (saveFolder != null) PlayerPrefs.Folder = saveFolder;
        Scenes.Register();
        Prefabs.Register();
        CloudFunctions.FunctionServer.Start(typeof(ItemType));
        SceneManager.LoadScene("Boot");
    }

    public static void Wait(float seconds)
    {
        int frames = Math.Max(1, (int)Math.Round(seconds / FrameStep));
        for (int i = 0; i < frames && !Application.isQuitting; i++) Engine.Step(FrameStep);
    }

    // Finds the live component of that type, the newest first.
    public static T Find<T>() where T : Component => (T)Find(typeof(T).Name);

    // "Type#n" names the n-th live component of that type (from 0, in the order they were made).
    public static Component Find(string typeName)
    {
        var parts = typeName.Split('#');
        var all = Object.FindObjectsOfType(typeof(Component)).Cast<Component>().Where(c => c.GetType().Name == parts[0]).ToList();
        if (parts.Length == 1) return all.LastOrDefault();
        int index = int.Parse(parts[1], CultureInfo.InvariantCulture);
        return index < all.Count ? all[index] : null;
    }

    // An active overlay marked as catching the pointer, over the component (a child of its object,
    // drawn over it): a tap or drag there doesn't reach the component.
    private static bool Blocked(Component target)
    {
        var blocker = target.GetComponentsInChildren<RaycastBlocker>().FirstOrDefault(b => b.transform.parent == target.transform);
        if (blocker != null) Debug.Log("[input] " + target.GetType().Name + " is covered by " + blocker.name);
        return blocker != null;
    }

    // Calls a handler on the live component, as the prefab's button would; arguments are converted
    // to the handler's parameter types.
    public static object Tap(string typeName, string method, params string[] args)
    {
        var target = Find(typeName) ?? throw new InvalidOperationException("No live " + typeName + " on screen");
        var m = target.GetType().GetMethods(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic)
            .FirstOrDefault(x => x.Name == method && x.GetParameters().Length == args.Length)
            ?? throw new InvalidOperationException(typeName + " has no handler " + method + " taking " + args.Length + " argument(s)");
        if (Blocked(target))
        {
            Wait(FrameStep);
            return null;
        }
        var values = m.GetParameters().Select((p, i) => Convert(args[i], p.ParameterType)).ToArray();
        object result;
        try { result = m.Invoke(target, values); }
        catch (TargetInvocationException e) { Debug.LogException(e.InnerException); result = null; }
        Engine.FlushDestroy();
        Wait(FrameStep);
        return result;
    }

    private static object Convert(string value, Type type)
    {
        if (type.IsEnum) return Enum.Parse(type, value, true);
        return System.Convert.ChangeType(value, type, CultureInfo.InvariantCulture);
    }

    // Drags from the component's object to the world point (x, y) and lets go, as a finger would: its
    // enabled drag handlers get the begin, the move and the end, a frame apart.
    public static void Drag(string typeName, float x, float y)
    {
        var target = Find(typeName) ?? throw new InvalidOperationException("No live " + typeName + " on screen");
        if (Blocked(target))
        {
            Wait(FrameStep);
            return;
        }
        var handlers = target.GetComponents<MonoBehaviour>().Where(b => b.isActiveAndEnabled).ToArray();
        var data = new UnityEngine.EventSystems.PointerEventData { position = Input.mousePosition };
        foreach (var h in handlers.OfType<UnityEngine.EventSystems.IBeginDragHandler>()) h.OnBeginDrag(data);
        Wait(FrameStep);
        Input.mousePosition = Camera.main.WorldToScreenPoint(new Vector3(x, y, 0f));
        data.delta = (Vector2)Input.mousePosition - data.position;
        data.position = Input.mousePosition;
        foreach (var h in handlers.OfType<UnityEngine.EventSystems.IDragHandler>()) h.OnDrag(data);
        Wait(FrameStep);
        foreach (var h in handlers.OfType<UnityEngine.EventSystems.IEndDragHandler>()) h.OnEndDrag(data);
        Engine.FlushDestroy();
        Wait(FrameStep);
    }

    // Types the text into the input field, as a player would.
    public static void Type(string typeName, string text)
    {
        var field = Find(typeName) as InputField ?? throw new InvalidOperationException("No live input field " + typeName + " on screen");
        field.text = text;
        Wait(FrameStep);
    }

    // The Android back key.
    public static void Back()
    {
        Input.PressKey(KeyCode.Escape);
        Wait(2 * FrameStep);
    }

    // Runs one typed line; false once the game has quit.
    public static bool Execute(string line)
    {
        var words = line.Trim().Split(' ', StringSplitOptions.RemoveEmptyEntries);
        if (words.Length == 0) return true;
        switch (words[0])
        {
            case "tap":
                var dot = words.Length > 1 ? words[1].LastIndexOf('.') : -1;
                if (dot < 0) throw new ArgumentException("usage: tap Component.Method [args]");
                Tap(words[1].Substring(0, dot), words[1].Substring(dot + 1), words.Skip(2).ToArray());
                break;
            case "drag":
                if (words.Length != 4) throw new ArgumentException("usage: drag Component x y");
                Drag(words[1], float.Parse(words[2], CultureInfo.InvariantCulture), float.Parse(words[3], CultureInfo.InvariantCulture));
                break;
            case "type":
                if (words.Length < 2) throw new ArgumentException("usage: type InputField text...");
                var rest = line.TrimStart().Substring(words[0].Length).TrimStart();
                Type(words[1], rest.Length > words[1].Length ? rest.Substring(words[1].Length + 1) : "");
                break;
            case "back":
                Back();
                break;
            case "wait":
                Wait(words.Length > 1 ? float.Parse(words[1], CultureInfo.InvariantCulture) : 1f);
                break;
            case "quit":
                Application.Quit();
                break;
            default:
                throw new ArgumentException("unknown command '" + words[0] + "' (tap, drag, type, back, wait, quit)");
        }
        return !Application.isQuitting;
    }

    // What the screen shows: the current view, the open dialogs, and the active texts.
    public static string Screen()
    {
        var sb = new StringBuilder();
        var view = SingletonMono<ViewManager>.instance?.CurrentView;
        sb.AppendLine("view: " + (view != null ? view.viewIndex.ToString() : "-"));
        var dialogs = Object.FindObjectsOfType<BaseDialog>().Where(d => d.isActive).Select(d => d.index.ToString());
        sb.AppendLine("dialogs: " + string.Join(", ", dialogs));
        BattlePrefabs.DescribeBattle(sb);
        foreach (var c in Object.FindObjectsOfType(typeof(Component)))
        {
            switch (c)
            {
                case Text t when !string.IsNullOrEmpty(t.text) && t.transform.localScale != Vector3.zero:
                    sb.AppendLine("  " + t.name + ": " + t.text.Replace("\n", " / "));
                    break;
                case InputField f:
                    sb.AppendLine("  [input " + f.name + "] " + f.text);
                    break;
                case Button b:
                    sb.AppendLine("  [button " + b.name + "]" + (b.interactable ? "" : " (off)"));
                    break;
            }
        }
        return sb.ToString();
    }
}

// Marks an overlay of a prefab that catches the pointer, as a raycast-target image over a button does.
public class RaycastBlocker : MonoBehaviour
{
}
