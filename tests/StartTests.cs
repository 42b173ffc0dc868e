/*
 * Checks start-up without a live server: the version check screen holds until a server answers,
 * and the debug overlay shows and clears its log.
 */
using Xunit;

public class StartTests
{
    [Fact]
    public void WithoutServerTheVersionCheckScreenStaysUntilTheServerAnswers()
    {
        var server = new ServerProc();
        // Disposed at once, the server no longer answers the player's version check.
        server.Dispose();
        using var player = new PlayerProc(server);
        var screen = player.WaitShow("Canvas", 20, "LogoPanel", "检查版本...");
        player.Send("wait 1");
        Assert.Contains("检查版本...", player.Show("Canvas/Main/UpdateTipText"));
        // The check is asked again until the server answers, then the game goes on to the login panel.
        using var again = new Restarted(server);
        player.WaitShow("Canvas/Main", 20, "touristLoginBtn");
        player.Quit();
    }

    [Fact]
    public void DebugOverlayShowsAndClearsTheLog()
    {
        // No server is given, since the overlay test needs none.
        using var player = new PlayerProc((ServerProc)null);
        player.WaitShow(null, 20, "GUI:");
        player.Send("click GUI/show");
        var screen = player.WaitShow(null, 5, "checkVersionstate");
        player.Send("click GUI/clear");
        screen = player.WaitShow(null, 5, "GUI:");
        Assert.DoesNotContain("checkVersionstate", screen);
    }
}
