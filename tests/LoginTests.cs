/*
 * Tests starting, logging in and logging out against CompanyServer, which refuses every licence
 * check, so a login ends on the refusal. The tests check what is saved in PlayerPrefs, what the
 * server received in AuthBody and Requests, and what the Screen shows. The last two tests check
 * RestClient's rejections and that Promise callbacks run without waiting.
 */
using System;
using System.IO;
using System.Linq;
using Proyecto26;
using RSG;
using UnityEngine;
using UnityEngine.UI;
using Xunit;

public class LoginTests : SceneTest
{
    int Auths() { return Server.Requests.Count(r => r == "POST /api/auth"); }

    /// <summary>
    /// The state after one refused licence check: a single auth request, the licence error shown,
    /// the login panel open and the loader hidden.
    /// </summary>
    void AssertRefused()
    {
        Assert.Equal(1, Auths());
        Assert.Contains("errorLogin: Error de licencia", Screen());
        Assert.True(Named("loginPanel").activeSelf);
        Assert.False(Named("loaderPanel").activeSelf);
    }

    [Fact]
    public void StartTakesTheLogoFromTheServerCachesItAndFollowsConfig()
    {
        // These static Config values outlive the test, so the finally block puts back the values
        // the other tests expect.
        Config.FLOOR_COLOR = "#FF0000";
        Config.CATALOG_ENABLED = false;
        Config.MODE3D_ENABLED = true;
        try
        {
            StartWithServer();
            Assert.Equal(128, Named("logo").GetComponent<Image>().sprite.texture.width);
            Assert.True(File.Exists(Path.Combine(DataPath, "empresa_logo.png")));
            // FLOOR_COLOR "#FF0000" must reach the boundaries material as Color.red.
            Assert.Equal(Color.red, Named("boundaries").GetComponent<MeshRenderer>().material.color);
            Assert.Equal(Config.getHexColor(Config.GRID_COLOR), Named("grid").GetComponent<MeshRenderer>().material.color);
            Assert.Contains("Appname: " + Config.APP_NAME, Screen());
            Assert.False(Named("catalogButton").activeSelf);
            Assert.True(Named("button3DMode").activeSelf);

            // Starting again against the same server must take the logo from the cached
            // empresa_logo.png. Requests keeps counting across the reset, so only one logo
            // download may appear in it.
            Engine.Reset();
            Start(Server.BaseUrl);
            Assert.Equal(128, Named("logo").GetComponent<Image>().sprite.texture.width);
            Assert.Single(Server.Requests, "GET /assets/logo.png");
        }
        finally
        {
            Config.FLOOR_COLOR = "#434343";
            Config.CATALOG_ENABLED = true;
            Config.MODE3D_ENABLED = false;
        }
    }

    [Fact]
    public void LoginSavesAndSendsTheCredentialsAndShowsTheRefusal()
    {
        PlayerPrefs.SetString("lang", "Spanish");
        StartWithServer();
        Do("type input_email A@b.co", "type input_password secret", "call UIController LoginController.login");
        Assert.Equal("a@b.co", PlayerPrefs.GetString("user_email"));
        Assert.Equal("secret", PlayerPrefs.GetString("user_password"));
        Assert.Contains("\"email\":\"a@b.co\"", Server.AuthBody);
        Assert.Contains(LoginController.ComputeHash("secret"), Server.AuthBody);
        AssertRefused();
    }

    [Theory]
    [InlineData("a@b.co", "abc")]
    [InlineData("ab.co", "secret")]
    public void NotValidLoginDataSendsNothing(string email, string password)
    {
        PlayerPrefs.SetString("lang", "Spanish");
        StartWithServer();
        Do("type input_email " + email, "type input_password " + password, "call UIController LoginController.login");
        Assert.Contains("errorLogin: Datos de acceso no válidos", Screen());
        Assert.False(PlayerPrefs.HasKey("user_email"));
        Assert.Equal(0, Auths());
        Assert.False(Named("loaderPanel").activeSelf);
    }

    [Fact]
    public void StartWithSavedCredentialsChecksThemAgain()
    {
        PlayerPrefs.SetString("lang", "Spanish");
        PlayerPrefs.SetString("user_email", "a@b.co");
        PlayerPrefs.SetString("user_password", "secret");
        // Saved credentials are checked at start without any typing.
        StartWithServer();
        Assert.Contains("\"email\":\"a@b.co\"", Server.AuthBody);
        AssertRefused();
    }

    [Fact]
    public void LogoutForgetsTheCredentialsAndShowsTheLoginPanel()
    {
        BehindLicence();
        // The credentials are set after getting past the licence, so their removal by logout can
        // be seen.
        PlayerPrefs.SetString("user_email", "a@b.co");
        PlayerPrefs.SetString("user_password", "secret");
        Do("call UIController LoginController.logout");
        Assert.False(PlayerPrefs.HasKey("user_email"));
        Assert.False(PlayerPrefs.HasKey("user_password"));
        Assert.True(Named("loginPanel").activeSelf);
    }

    [Fact]
    public void RestClientRejectsRefusalsAndFailedConnectionsWithTheReason()
    {
        StartWithServer();
        string refused = null, failed = null;
        // The asserts follow with no waiting, so both requests must settle before Request returns.
        // A 401 rejects with a message containing "401", and a port with no listener rejects with
        // one containing "failed".
        RestClient.Request(new RequestHelper { Uri = Server.BaseUrl + "/api/auth", Method = "POST", BodyString = "{}" })
            .Then(r => { refused = "resolved"; }).Catch(e => refused = e.Message);
        RestClient.Request(new RequestHelper { Uri = "http://127.0.0.1:" + CompanyServer.FreePort() + "/api/auth", Method = "POST" })
            .Then(r => { failed = "resolved"; }).Catch(e => failed = e.Message);
        Assert.Contains("401", refused);
        Assert.Contains("failed", failed);
    }

    [Fact]
    public void RejectionsReachCatchAndLateHandlersRun()
    {
        var pending = new Promise<int>();
        Exception caught = null, late = null;
        pending.Then(v => { }).Catch(e => caught = e);
        var error = new Exception("refused");
        pending.Reject(error);
        // A handler attached after the rejection still runs, with the same exception.
        pending.Then(v => { }).Catch(e => late = e);
        Assert.Same(error, caught);
        Assert.Same(error, late);

        int seen = 0;
        // Then on an already resolved promise runs at once, so seen is 3 before the assert.
        Promise<int>.Resolved(3).Then(v => { seen = v; });
        Assert.Equal(3, seen);
    }
}
