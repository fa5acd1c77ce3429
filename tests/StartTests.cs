/*
 * Starts without a server or saved credentials and checks that the login panel shows the app name
 * and version while both live buttons stay hidden.
 */
using Xunit;

public class StartTests : SceneTest
{
    [Fact]
    public void WithoutSavedCredentialsTheLoginPanelShowsNameAndVersionAndNoLiveView()
    {
        Start();
        string screen = Screen();
        Assert.True(Named("loginPanel").activeSelf);
        Assert.Contains("Appname: " + Config.APP_NAME, screen);
        Assert.Contains("AppVersion: V. " + UnityEngine.Application.version, screen);
        Assert.False(Named("liveBtn1").activeSelf);
        Assert.False(Named("liveBtn2").activeSelf);
    }
}
