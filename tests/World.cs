// Test helpers: the server stand-in on its loopback port, the game started as the host starts it, and a
// second player (Bot) talking to the server over the game's own wire format.
using System;
using System.Collections.Concurrent;
using System.Collections.Generic;
using System.Diagnostics;
using System.IO;
using System.Net.Sockets;
using System.Reflection;
using System.Runtime.CompilerServices;
using System.Threading;
using DG.Tweening;
using ETModel;
using UnityEngine;
using Xunit;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

public static class World
{
    // The shipped config's ports; TEST_PORT / TEST_HTTP move a run elsewhere (its config copy says so).
    public static readonly int Port = int.Parse(Environment.GetEnvironmentVariable("TEST_PORT") ?? "10002");
    public static readonly int HttpPort = int.Parse(Environment.GetEnvironmentVariable("TEST_HTTP") ?? "10080");
    private static Process server;
    public static readonly ConcurrentQueue<string> ServerLines = new ConcurrentQueue<string>();

    public static string Root => Path.GetDirectoryName(Path.GetDirectoryName(Source()));

    private static string Source([CallerFilePath] string path = "")
    {
        return path;
    }

    /// <summary>
    /// Starts the server stand-in once for the whole run (shipped config ports), as README's start does.
    /// </summary>
    public static void StartServer()
    {
        if (server == null)
        {
            server = StartServer(Port, HttpPort, 2);
        }
    }

    /// <summary>
    /// A server stand-in of its own on the given ports; the config it serves names its port.
    /// </summary>
    public static Process StartServer(int port, int http, int roomSize)
    {
        string config = Path.Combine(Root, "config");
        if (port != 10002)
        {
            string copy = Path.Combine(Path.GetTempPath(), "game-tests", "config" + port);
            foreach (string f in Directory.GetFiles(config, "*", SearchOption.AllDirectories))
            {
                string to = Path.Combine(copy, Path.GetRelativePath(config, f));
                Directory.CreateDirectory(Path.GetDirectoryName(to));
                File.WriteAllText(to, File.ReadAllText(f).Replace("127.0.0.1:10002", "127.0.0.1:" + port));
            }
            config = copy;
        }
        var info = new ProcessStartInfo("dotnet")
        {
            RedirectStandardInput = true,
            RedirectStandardOutput = true,
            UseShellExecute = false,
        };
        string dll = Path.Combine(AppContext.BaseDirectory, "Server.dll");
        foreach (string arg in new[] { dll, "--port", port + "", "--http", http + "", "--config", config, "--room-size", roomSize + "" })
        {
            info.ArgumentList.Add(arg);
        }
        Process started = Process.Start(info);
        AppDomain.CurrentDomain.ProcessExit += (s, e) => started.Kill();
        var ready = new ManualResetEventSlim();
        new Thread(() =>
        {
            string line;
            while ((line = started.StandardOutput.ReadLine()) != null)
            {
                ServerLines.Enqueue(line);
                if (line.StartsWith("listening"))
                {
                    ready.Set();
                }
            }
        }) { IsBackground = true }.Start();
        Assert.True(ready.Wait(30000), "server stand-in did not start");
        return started;
    }

    public static void ServerCommand(string line)
    {
        server.StandardInput.WriteLine(line);
    }

    /// <summary>
    /// A fresh engine world with its own PlayerPrefs folder; the previous game's connection is closed.
    /// </summary>
    public static void Reset()
    {
        Game.Close();
        UnityHost.Reset();
        DOTween.KillAll(false);
        UnityHost.DataFolder = Path.Combine(Path.GetTempPath(), "game-tests", Guid.NewGuid().ToString("N"));
        // The start runs once per process on a device; each test starts it again.
        typeof(AdMgrHelper).GetField("hasInit", BindingFlags.NonPublic | BindingFlags.Static).SetValue(null, false);
        GlobalData.isConnect = false;
        MapConfigMgr.ResetMap();
        typeof(MapConfigMgr).GetField("completedProgress", BindingFlags.NonPublic | BindingFlags.Static).SetValue(null, 0);
        MapConfigMgr.isCompleteAllLevels = false;
        while (ServerLines.TryDequeue(out _))
        {
        }
    }

    /// <summary>
    /// The start: the host's first scene, config downloaded from the server stand-in, logged in, home page up.
    /// </summary>
    public static void Boot(int httpPort = 0)
    {
        if (httpPort == 0)
        {
            StartServer();
        }
        Reset();
        Environment.SetEnvironmentVariable("CONFIG_URL", $"http://127.0.0.1:{(httpPort == 0 ? HttpPort : httpPort)}/");
        HostScenes.BuildFirstScene();
        Assert.True(Until(() => GlobalData.isConnect && Active("UIManager/UIHomePage")), "home page did not open");
    }

    /// <summary>
    /// Runs frames in real time (the server answers meanwhile) until done, at most the given seconds.
    /// </summary>
    public static bool Until(Func<bool> done, float seconds = 10)
    {
        return UnityHost.RunUntil(done, seconds, 1f / 60, true);
    }

    /// <summary>
    /// A typed host command, as a player's touch: click, down, up, drag, type, slide, touch, untouch.
    /// </summary>
    public static void Do(string command)
    {
        Program.Command(command);
    }

    public static string Screen()
    {
        return Program.Screen();
    }

    /// <summary>
    /// The player presses Start (the shop pops up first and is closed), the bot asks to match too, and both
    /// enter one room; the game is on the Ready map when this returns.
    /// </summary>
    public static void EnterRoom(Bot bot, string bundle = "0")
    {
        StartMatching();
        bot.Call<G2C_StartMatch>(new C2G_StartMatch { Bundle = new GamerBundle { Name = bundle } });
        bot.Wait<Actor_GamerEnterRoom_Ntt>();
        Assert.True(Until(() => GameController.Instance.allActors.Count == 2 && UnityEngine.SceneManagement.SceneManager.GetActiveScene().name == "M_0"));
    }

    /// <summary>
    /// Start on the home page: the shop pops up first, is closed, and the match counter runs.
    /// </summary>
    public static void StartMatching()
    {
        Do("click UIManager/UIHomePage/StartMatch");
        Do("click UIManager/Shop/Btn_Close");
        Assert.True(Until(() => Find("UIManager/UIHomePage/MatchText").GetComponent<UnityEngine.UI.Text>().text != ""));
    }

    public static GameObject Find(string path)
    {
        return Program.Find(path);
    }

    public static bool Active(string path)
    {
        try
        {
            return Find(path).activeInHierarchy;
        }
        catch (ArgumentException)
        {
            return false;
        }
    }
}

/// <summary>
/// Another player on the same server: logs in and sends and receives the protocol's messages itself.
/// </summary>
public sealed class Bot : IDisposable
{
    private readonly TcpClient tcp = new TcpClient();
    private readonly NetworkStream stream;
    private readonly List<object> inbox = new List<object>();
    private int rpcId;
    public readonly long UserID;

    public Bot(int port = 0)
    {
        tcp.Connect("127.0.0.1", port == 0 ? World.Port : port);
        stream = tcp.GetStream();
        new Thread(() =>
        {
            try
            {
                object message;
                while ((message = Packet.Read(stream)) != null)
                {
                    lock (inbox)
                    {
                        inbox.Add(message);
                    }
                }
            }
            catch (IOException)
            {
            }
        }) { IsBackground = true }.Start();
        UserID = Call<G2C_Login>(new C2G_Login()).UserID;
    }

    public void Send(IMessage message)
    {
        byte[] frame = Packet.Encode(message);
        stream.Write(frame, 0, frame.Length);
    }

    public T Call<T>(IRequest request) where T : class, IResponse
    {
        request.RpcId = ++rpcId;
        Send(request);
        return Wait<T>(r => r.RpcId == request.RpcId);
    }

    /// <summary>
    /// Takes the first message of type T (matching, when given) received, running the game's frames while
    /// it waits.
    /// </summary>
    public T Wait<T>(Func<T, bool> match = null, float seconds = 10) where T : class
    {
        T found = null;
        World.Until(() =>
        {
            lock (inbox)
            {
                int i = inbox.FindIndex(m => m is T t && (match == null || match(t)));
                if (i >= 0)
                {
                    found = (T)inbox[i];
                    inbox.RemoveAt(i);
                }
            }
            return found != null;
        }, seconds);
        Assert.True(found != null, "bot got no " + typeof(T).Name);
        return found;
    }

    public void Dispose()
    {
        tcp.Close();
    }
}
