using System;
using System.IO;
using System.Linq;
using UnityEngine;
using Xunit;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

/// <summary>One run of the game as the Player starts it, against the game server stand-in started in-process on a
/// free port: a fresh engine, its own PlayerPrefs file and a server list pointing at that port.</summary>
public sealed class GameRun : IDisposable
{
    public readonly GameServer.Server Server;
    readonly string folder = Path.Combine(Path.GetTempPath(), "game-tests-" + Guid.NewGuid().ToString("N"));
    readonly string defaultRoot = Path.Combine(AppContext.BaseDirectory, "Resources");

    public GameRun(GameServer.Server server = null, bool startServer = true)
    {
        Server = server ?? new GameServer.Server(defaultRoot);
        int port = startServer ? Server.Start(0) : FreePort();
        Directory.CreateDirectory(folder);
        File.WriteAllText(Path.Combine(folder, "ServerList.txt"),
            "[" + string.Join(",", new string[8].Select(_ => "\"http://127.0.0.1:" + port + "/\"")) + "]");
        Resources.Root = folder + Path.PathSeparator + defaultRoot;
        PlayerPrefs.FilePath = Path.Combine(folder, "PlayerPrefs.json");
    }

    static int FreePort()
    {
        var probe = new System.Net.Sockets.TcpListener(System.Net.IPAddress.Loopback, 0);
        probe.Start();
        int port = ((System.Net.IPEndPoint)probe.LocalEndpoint).Port;
        probe.Stop();
        return port;
    }

    /// <summary>Starts the game from nothing, as a new start of the Player does.</summary>
    public void Start()
    {
        EngineHost.Reset();
        Debug.Exceptions.Clear();
        Player.Host.Start();
    }

    public string Do(string command)
    {
        var output = new StringWriter();
        Player.Host.Execute(command, output);
        return output.ToString();
    }

    public void Dispose()
    {
        Server.Stop();
        EngineHost.Reset();
        Resources.Root = defaultRoot;
        try { Directory.Delete(folder, true); } catch (IOException) { }
    }
}
