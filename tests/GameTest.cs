/*
 * Shared harness for the game tests, run one at a time. A loopback web server receives every
 * request the game makes, because the static constructor points the proxy variables at it and the
 * data folder at a per-process temp path. Each test's constructor deletes the saved prefs,
 * captures console output, starts the host and waits for the web setting. Helpers run host
 * commands, find objects and components, read private fields and call private methods. They also
 * run the built program as a child process with its own proxy and data folder.
 */
using System;
using System.Diagnostics;
using System.IO;
using System.Net;
using System.Net.Sockets;
using System.Reflection;
using System.Text;
using System.Threading;
using UnityEngine;

[assembly: Xunit.CollectionBehavior(DisableTestParallelization = true)]

/// <summary>A small web server on this machine, the game's HTTP_PROXY: it answers Answer, 404 for
/// /missing, echoes a posted body for /echo and never answers /hang.</summary>
public class WebServer
{
    public readonly int Port;
    public string Answer = "1";

    public WebServer()
    {
        // Port 0 lets the system choose a free port, which is read back once listening has
        // started.
        var listener = new TcpListener(IPAddress.Loopback, 0);
        listener.Start();
        Port = ((IPEndPoint)listener.LocalEndpoint).Port;
        // Each connection gets its own background thread, so a slow /hang reply holds up no other
        // request and no thread keeps the test process alive.
        new Thread(() => { while (true) { TcpClient c = listener.AcceptTcpClient(); new Thread(() => Serve(c)) { IsBackground = true }.Start(); } }) { IsBackground = true }.Start();
    }

    void Serve(TcpClient client)
    {
        using (client)
        {
            NetworkStream stream = client.GetStream();
            var reader = new StreamReader(stream);
            // Reads the request line, then headers up to the blank line, keeping only
            // Content-Length.
            string request = reader.ReadLine(), line;
            int length = 0;
            while (!string.IsNullOrEmpty(line = reader.ReadLine()))
                if (line.StartsWith("Content-Length:", StringComparison.OrdinalIgnoreCase)) length = int.Parse(line.Substring(15));
            var body = new char[length];
            // Read can return fewer characters than asked for, so the loop continues until the
            // whole body is in.
            for (int read = 0; read < length;) read += reader.Read(body, read, length - read);
            // A /hang request is answered only after five seconds, well past the one-second
            // timeout WebTests sets.
            if (request.Contains("/hang")) Thread.Sleep(5000);
            string status = request.Contains("/missing") ? "404 Not Found" : "200 OK";
            string text = request.Contains("/echo") ? new string(body) : status == "200 OK" ? Answer : "";
            // Content-Length counts UTF-8 bytes of the body, and the connection is closed after
            // each reply.
            stream.Write(Encoding.UTF8.GetBytes("HTTP/1.1 " + status + "\r\nContent-Length: " + Encoding.UTF8.GetByteCount(text) + "\r\nConnection: close\r\n\r\n" + text));
        }
    }
}

/// <summary>Each test starts the program in this process, as Main does, on a fresh save.</summary>
public abstract class GameTest
{
    /// <summary>
    /// Static, so all tests in this process share one server and one port.
    /// </summary>
    protected static readonly WebServer Web = new WebServer();
    /// <summary>
    /// The process id keeps test runs in separate processes from sharing one save folder.
    /// </summary>
    protected static readonly string DataPath = Path.Combine(Path.GetTempPath(), "tankgame-tests-" + Environment.ProcessId);
    protected readonly StringWriter Output = new StringWriter();
    const BindingFlags Any = BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic;

    // Every request of the game goes to this machine's server, whatever proxy the machine names.
    static readonly string[] ProxyNames = { "http_proxy", "HTTP_PROXY" }, NoProxyNames = { "no_proxy", "NO_PROXY" };

    static GameTest()
    {
        // Both spellings are set, and the no-proxy variables cleared, so every request reaches the
        // test server.
        foreach (string name in ProxyNames) Environment.SetEnvironmentVariable(name, "http://127.0.0.1:" + Web.Port);
        foreach (string name in NoProxyNames) Environment.SetEnvironmentVariable(name, null);
        Environment.SetEnvironmentVariable("TANK_GAME_DATA", DataPath);
    }

    protected GameTest()
    {
        Directory.CreateDirectory(DataPath);
        // Deleting the prefs file gives each test a fresh save before the host starts.
        File.Delete(Path.Combine(DataPath, "PlayerPrefs.txt"));
        // Console output is redirected so tests can search what the game logged.
        Console.SetOut(Output);
        Host.Start();
        // The web setting is asked for once a process: let the first scene have its answer.
        for (int i = 0; i < 300 && SettingFromWebMgrBase<SettingFromWebMgr>.state == WebSettingLoadState.Loading; i++) Engine.Frame();
    }

    protected void Do(params string[] commands)
    {
        foreach (string c in commands) Host.Execute(c, Output);
    }

    protected static GameObject Find(string name) => Engine.Find(name);
    protected static T Get<T>(string name) => Engine.Find(name).GetComponent<T>();
    protected static string Text(string label) => Get<UILabel>(label).text;
    protected static GameState State => SingletonMonoBehaviour<GameMgr>.Instance.state;
    protected static float X(string name) => Find(name).transform.position.x;

    protected static object Field(object target, string name)
    {
        // Walks up the base types with DeclaredOnly, which also finds private fields declared in a
        // base class.
        for (Type t = target.GetType(); ; t = t.BaseType)
            if (t.GetField(name, Any | BindingFlags.DeclaredOnly) is FieldInfo f) return f.GetValue(target);
    }

    protected static object Call(object target, string method, params object[] args) => target.GetType().GetMethod(method, Any).Invoke(target, args);

    /// <summary>Runs the built program in its own process on a fresh save, with the given proxy.</summary>
    protected static string RunProgram(string input, string proxy)
    {
        // Starts the assembly that contains Host under dotnet, with piped input and output.
        var start = new ProcessStartInfo("dotnet", "\"" + typeof(Host).Assembly.Location + "\"")
        {
            RedirectStandardInput = true,
            RedirectStandardOutput = true,
            UseShellExecute = false,
        };
        foreach (string name in ProxyNames) start.Environment[name] = proxy;
        foreach (string name in NoProxyNames) start.Environment.Remove(name);
        // A new GUID folder per run, so every child process starts on an empty save.
        start.Environment["TANK_GAME_DATA"] = Path.Combine(DataPath, Guid.NewGuid().ToString());
        using (Process p = Process.Start(start))
        {
            p.StandardInput.Write(input);
            // Closing input marks the end of the command list; output is read to the end before
            // waiting, so a full pipe cannot block the child.
            p.StandardInput.Close();
            string output = p.StandardOutput.ReadToEnd();
            p.WaitForExit();
            return output;
        }
    }
}
