// What every test starts from: an empty engine, its own persistent data folder, the example's
// scene built and its first frames run, as the start does.
using System;
using System.IO;
using System.Net.Http;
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

    protected CompanyServer Server;

    /// <summary>Starts the company's server stand-in on a free loopback port and the scene against it.</summary>
    protected void StartWithServer()
    {
        Server = new CompanyServer(CompanyServer.FreePort());
        Server.Start();
        Start(Server.BaseUrl);
    }

    /// <summary>
    /// Starts with the server and begins behind the licence check, which the server stand-in
    /// always refuses: loads the catalogue itself and hands the two lists to MainController as
    /// LoginController does after a good answer.
    /// </summary>
    protected MainController BehindLicence()
    {
        StartWithServer();
        var main = Named("UIController").GetComponent<MainController>();
        using (var http = new HttpClient())
        {
            string data = SimpleJSON.JSON.Parse(http.GetStringAsync(Server.BaseUrl + "/api/app_data/1").Result)["data"].ToString();
            main.main_navigation_list = JsonUtility.FromJson<ListaNavegacion>(data);
            main.main_product_list = JsonUtility.FromJson<ListaElementos>(data);
        }
        PlayerPrefs.SetInt("id_empresa", 1);
        Named("loginPanel").SetActive(false);
        return main;
    }

    // Opens CATALOGUE (btn_1), then its category btn_<id>: 2 Outdoor, 3 Chairs.
    protected static void Category(string id) { Do("call UIController MainController.loadMenu 0", "click btn_1", "click btn_" + id); }

    protected static void Do(params string[] lines) { foreach (string line in lines) Host.Execute(line); }
    protected static string Screen() { return Host.ScreenText(); }
    protected string Output { get { return output.ToString(); } }
    protected static GameObject Named(string name) { return Host.Named(name); }

    public virtual void Dispose()
    {
        Engine.Reset();
        Server?.Dispose();
        Console.SetOut(console);
        Environment.SetEnvironmentVariable("API_SERVER", null);
        try { Directory.Delete(DataPath, true); } catch (IOException) { }
    }
}
