// The host: what Unity does for the game on a device. It builds the first scene, runs frames in real
// time and turns typed lines on stdin into a player's touches (see Usage).
using System;
using System.Collections.Concurrent;
using System.Diagnostics;
using System.Globalization;
using System.Text;
using System.Threading;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;

public static class Program
{
    private const string Usage =
        "usage: Host [DATA_FOLDER]   (env CONFIG_URL, default http://127.0.0.1:10080/; env HOST_DATA)\n" +
        "commands: click PATH | down PATH | up PATH | drag PATH X Y | type PATH TEXT | slide PATH VALUE |\n" +
        "          touch PATH PATH | untouch PATH PATH | wait SECONDS | show | pause | resume | quit";

    private static readonly ConcurrentQueue<string> lines = new ConcurrentQueue<string>();
    private static readonly Stopwatch clock = Stopwatch.StartNew();
    private static double waitUntil;
    private static bool quit;

    public static int Main(string[] args)
    {
        if (args.Length > 1 || (args.Length == 1 && args[0].StartsWith("-")))
        {
            Console.Error.WriteLine(Usage);
            return 2;
        }
        // The game must never call the shipped address: a run always takes the local server's.
        if (Environment.GetEnvironmentVariable("CONFIG_URL") == null)
        {
            Environment.SetEnvironmentVariable("CONFIG_URL", "http://127.0.0.1:10080/");
        }
        string data = args.Length == 1 ? args[0] : Environment.GetEnvironmentVariable("HOST_DATA");
        if (data != null)
        {
            UnityHost.DataFolder = data;
        }
        Console.OutputEncoding = Encoding.UTF8;

        HostScenes.Register();
        HostScenes.BuildFirstScene();
        new Thread(ReadInput) { IsBackground = true }.Start();

        const double step = 1.0 / 60;
        double last = clock.Elapsed.TotalSeconds;
        while (!quit)
        {
            double now = clock.Elapsed.TotalSeconds;
            UnityHost.Frame((float)Math.Min(Math.Max(now - last, step), 0.1));
            last = now;
            // One command a frame, as a player's touches come in frames.
            if (clock.Elapsed.TotalSeconds >= waitUntil && lines.TryDequeue(out string line))
            {
                Execute(line);
            }
            double sleep = now + step - clock.Elapsed.TotalSeconds;
            if (sleep > 0)
            {
                Thread.Sleep(TimeSpan.FromSeconds(sleep));
            }
        }
        return 0;
    }

    private static void ReadInput()
    {
        string line;
        while ((line = Console.In.ReadLine()) != null)
        {
            lines.Enqueue(line.Trim());
        }
    }

    /// <summary>
    /// Runs one command on the frame thread. A bad command prints why and changes nothing.
    /// </summary>
    private static void Execute(string line)
    {
        try
        {
            Command(line);
        }
        catch (Exception e) when (e is IndexOutOfRangeException || e is FormatException || e is ArgumentException)
        {
            Console.WriteLine($"? {line}: {e.Message}");
        }
        catch (Exception e)
        {
            // Thrown by the game's handler: logged, and the game goes on, as in Unity.
            Console.Error.WriteLine(e);
        }
    }

    /// <summary>
    /// Runs one command now; a bad one throws (tests use this to act as the player).
    /// </summary>
    public static void Command(string line)
    {
        string[] words = line.Split(' ', 3, StringSplitOptions.RemoveEmptyEntries);
        if (words.Length == 0 || words[0].StartsWith("#"))
        {
            return;
        }
        switch (words[0])
        {
            case "click":
                Click(Find(words, 1));
                break;
            case "down":
                Pointer<IPointerEnterHandler>(Find(words, 1), (h, e) => h.OnPointerEnter(e));
                Pointer<IPointerDownHandler>(Find(words, 1), (h, e) => h.OnPointerDown(e));
                break;
            case "up":
                Pointer<IPointerUpHandler>(Find(words, 1), (h, e) => h.OnPointerUp(e));
                Pointer<IPointerExitHandler>(Find(words, 1), (h, e) => h.OnPointerExit(e));
                break;
            case "drag":
                string[] xy = words[2].Split(' ');
                Vector2 position = new Vector2(Number(xy[0]), Number(xy[1]));
                Pointer<IDragHandler>(Find(words, 1), (h, e) => h.OnDrag(e), position);
                break;
            case "type":
                Find(words, 1).GetComponent<InputField>().text = words.Length > 2 ? words[2] : "";
                break;
            case "slide":
                Find(words, 1).GetComponent<Slider>().value = Number(words[2]);
                break;
            case "touch":
            case "untouch":
                string[] pair = line.Split(' ', StringSplitOptions.RemoveEmptyEntries);
                UnityHost.Contact(Find(pair, 1), Find(pair, 2), words[0] == "touch");
                break;
            case "wait":
                waitUntil = clock.Elapsed.TotalSeconds + Number(words[1]);
                break;
            case "show":
                Show();
                break;
            case "pause":
            case "resume":
                // The app loses or regains the focus.
                UnityHost.Pause(words[0] == "pause");
                break;
            case "quit":
                UnityHost.Quit();
                quit = true;
                break;
            default:
                Console.WriteLine("? " + Usage);
                break;
        }
    }

    private static float Number(string text)
    {
        return float.Parse(text, CultureInfo.InvariantCulture);
    }

    /// <summary>
    /// A GameObject by its path from a scene root ("Root/Child/..."), active or not; an active one is
    /// preferred when several match.
    /// </summary>
    private static GameObject Find(string[] words, int index)
    {
        return Find(words[index]);
    }

    public static GameObject Find(string path)
    {
        int slash = path.IndexOf('/');
        string rootName = slash < 0 ? path : path.Substring(0, slash);
        GameObject found = null;
        foreach (GameObject root in UnityHost.Roots())
        {
            if (root == null || root.name != rootName)
            {
                continue;
            }
            Transform t = slash < 0 ? root.transform : root.transform.Find(path.Substring(slash + 1));
            if (t != null && (found == null || (!found.activeInHierarchy && t.gameObject.activeInHierarchy)))
            {
                found = t.gameObject;
            }
        }
        if (found == null)
        {
            throw new ArgumentException("no object " + path);
        }
        return found;
    }

    private static void Click(GameObject target)
    {
        if (!target.activeInHierarchy)
        {
            throw new ArgumentException("not active");
        }
        Button button = target.GetComponent<Button>();
        if (button != null)
        {
            if (!button.interactable)
            {
                throw new ArgumentException("not interactable");
            }
            button.onClick.Invoke();
            return;
        }
        Pointer<IPointerClickHandler>(target, (h, e) => h.OnPointerClick(e));
    }

    /// <summary>
    /// Delivers one pointer event to every handler on the object, at the object's position unless
    /// given (screen-space UI: positions are pixels).
    /// </summary>
    private static void Pointer<T>(GameObject target, Action<T, PointerEventData> call, Vector2? position = null)
    {
        if (!target.activeInHierarchy)
        {
            throw new ArgumentException("not active");
        }
        PointerEventData e = new PointerEventData();
        e.position = position ?? (Vector2)target.transform.position;
        foreach (T handler in target.GetComponents<T>())
        {
            call(handler, e);
        }
    }

    /// <summary>
    /// The screen: each active panel (a BaseUI under the UIManager) and each active, non-empty Text, by
    /// path.
    /// </summary>
    private static void Show()
    {
        Console.Write(Screen());
        Console.WriteLine("--");
    }

    public static string Screen()
    {
        StringBuilder screen = new StringBuilder();
        foreach (GameObject root in UnityHost.Roots())
        {
            if (root != null && root.activeInHierarchy)
            {
                Show(root.transform, root.name, screen);
            }
        }
        return screen.ToString();
    }

    private static void Show(Transform t, string path, StringBuilder screen)
    {
        if (t.parent != null && t.parent.GetComponent<UIManager>() != null && t.GetComponent<BaseUI>() != null)
        {
            // Panels fill the screen from its centre; one moved away is off the screen (UILevelSwitch).
            if (t.localPosition.x != 0 || t.localPosition.y != 0)
            {
                return;
            }
            screen.AppendLine("[" + path + "]");
        }
        Text text = t.GetComponent<Text>();
        if (text != null && !string.IsNullOrEmpty(text.text))
        {
            screen.AppendLine("  " + path + ": " + text.text.Replace("\n", " "));
        }
        for (int i = 0; i < t.childCount; i++)
        {
            Transform child = t.GetChild(i);
            if (child.gameObject.activeSelf)
            {
                Show(child, path + "/" + child.name, screen);
            }
        }
    }
}
