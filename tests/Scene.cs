// What every test starts from: an empty engine, its own persistent data folder, the example's
// scene built and its first frames run, as the start does.
using System;
using System.IO;
using Example;
using UnityEngine;
using Xunit;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

public abstract class SceneTest : IDisposable
{
    protected readonly string DataPath = Path.Combine(Path.GetTempPath(), "app-test-" + Guid.NewGuid().ToString("N"));
    readonly StringWriter output = new StringWriter();
    readonly TextWriter console = Console.Out;

    protected SceneTest()
    {
        Directory.CreateDirectory(DataPath);
        Environment.SetEnvironmentVariable("PERSISTENT_DATA_PATH", DataPath);
        Console.SetOut(output);
        Engine.Reset();
    }

    /// <summary>Builds the scene as the start does (API_SERVER as given), and runs its first frames.</summary>
    protected void Start(string server = null)
    {
        Environment.SetEnvironmentVariable("API_SERVER", server);
        Host.Start();
    }

    protected static void Do(params string[] lines) { foreach (string line in lines) Host.Execute(line); }
    protected static string Screen() { return Host.ScreenText(); }
    protected string Output { get { return output.ToString(); } }
    protected static GameObject Named(string name) { return Host.Named(name); }

    public virtual void Dispose()
    {
        Engine.Reset();
        Console.SetOut(console);
        Environment.SetEnvironmentVariable("API_SERVER", null);
        try { Directory.Delete(DataPath, true); } catch (IOException) { }
    }
}
