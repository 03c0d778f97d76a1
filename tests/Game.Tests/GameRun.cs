using System;
using System.Collections;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Runtime.Loader;
using Xunit;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

/// <summary>One start of the game as the Player makes it, against the game server stand-in started in-process on a
/// free port. Each start loads the engine, the game and the Player afresh (their own load context), as a new process
/// would, so no static state passes from one start to the next; the test talks to it through the Player's commands.</summary>
public sealed class GameRun : IDisposable
{
    public readonly GameServer.Server Server;
    readonly string folder = Path.Combine(Path.GetTempPath(), "game-tests-" + Guid.NewGuid().ToString("N"));
    static readonly string ResourcesRoot = Path.Combine(AppContext.BaseDirectory, "Resources");
    static readonly string[] Loaded = { "Engine", "Game", "Player" };
    Assembly engine;
    MethodInfo execute;
    public string PrefsFile;

    sealed class StartContext : AssemblyLoadContext
    {
        protected override Assembly Load(AssemblyName name)
        {
            return Loaded.Contains(name.Name) ? LoadFromAssemblyPath(Path.Combine(AppContext.BaseDirectory, name.Name + ".dll")) : null;
        }
    }

    public GameRun(bool startServer = true)
    {
        Server = new GameServer.Server(ResourcesRoot);
        int port = startServer ? Server.Start(0) : FreePort();
        Directory.CreateDirectory(folder);
        File.WriteAllText(Path.Combine(folder, "ServerList.txt"),
            "[" + string.Join(",", Enumerable.Repeat("\"http://127.0.0.1:" + port + "/\"", 8)) + "]");
        PrefsFile = Path.Combine(folder, "PlayerPrefs.json");
    }

    static int FreePort()
    {
        var probe = new System.Net.Sockets.TcpListener(System.Net.IPAddress.Loopback, 0);
        probe.Start();
        int port = ((System.Net.IPEndPoint)probe.LocalEndpoint).Port;
        probe.Stop();
        return port;
    }

    /// <summary>Starts the game from nothing on tsSignIn, as a new start of the Player does.</summary>
    public void Start()
    {
        var context = new StartContext();
        engine = context.LoadFromAssemblyName(new AssemblyName("Engine"));
        engine.GetType("UnityEngine.Resources").GetField("Root").SetValue(null, folder + Path.PathSeparator + ResourcesRoot);
        engine.GetType("UnityEngine.PlayerPrefs").GetField("FilePath").SetValue(null, PrefsFile);
        Type host = context.LoadFromAssemblyName(new AssemblyName("Player")).GetType("Player.Host");
        execute = host.GetMethod("Execute");
        host.GetMethod("Start").Invoke(null, null);
    }

    /// <summary>Starts a player who has done every tutorial and returns the home screen, for the jobs behind it.</summary>
    public string StartHome()
    {
        Server.Seed["player"]["playerinfo"]["player_teaching_main"] = (1 << 9) - 1;
        Start();
        return Do("show");
    }

    /// <summary>Runs one of the Player's commands and returns what it printed.</summary>
    public string Do(string command)
    {
        var output = new StringWriter();
        execute.Invoke(null, new object[] { command, output });
        return output.ToString();
    }

    /// <summary>The exceptions that the game threw and the loop logged, as Unity's console would show them.</summary>
    public IList Exceptions { get { return (IList)engine.GetType("UnityEngine.Debug").GetField("Exceptions").GetValue(null); } }

    public void Dispose()
    {
        Server.Stop();
        try { Directory.Delete(folder, true); } catch (IOException) { }
    }
}
