/*
 * Tests that follow the client from its version check through the notices, tourist login or
 * registration, auto-login and the replay of saved receipts. Each test starts a server before its
 * player, and writes files into the server's or player's data folder before the process that reads
 * them starts. Results are checked in the player's UI dumps and log lines, the server's request
 * log, and the JSON files both sides keep. RegisteredDevice produces a player folder holding a
 * registered account, and later tests start a second player on that folder.
 */
using System.Collections.Generic;
using System.IO;
using System.Linq;
using Xunit;

// Issue 4: from the version check through the notices, tourist login and registration, auto-login and the receipt replay.
public class LoginTests
{
    [Fact]
    public void OtherVersionDownloadsTheUpdateAndHandsItToTheInstaller()
    {
        // The server reports a version other than the client's, which sends the start down the
        // update path.
        using var server = new ServerProc(env: new Dictionary<string, string> { ["GAME_VERSION"] = "9.9.9" });
        using var player = new PlayerProc(server);
        player.WaitShow("Canvas/Main/UpdateTipText", 20, "更新中..");
        player.WaitShow("Canvas/Main", 20, "更新完成..100%", "fill=1");
        string apk = Path.Combine(player.DataDir, "persistent", "update", "square.apk");
        player.WaitForLine("currentActivity.install(new java.io.File(\"" + apk + "\"))");
        // The downloaded file must be 256 × 1024 = 262144 bytes, the whole download.
        Assert.Equal(256 * 1024, new FileInfo(apk).Length);
        Assert.Contains(server.Lines, l => l.Contains("/download_token"));
        // One second later the text still reads complete and GameEnter was never entered, so the
        // update stops the normal start.
        player.Send("wait 1");
        Assert.Contains("更新完成..100%", player.Show("Canvas/Main/UpdateTipText"));
        Assert.DoesNotContain("enter GameEnter", player.Output);
    }

    [Fact]
    public void NoticesShowOneAfterAnotherThenTheLoginPanel()
    {
        string data = Paths.NewFolder("server");
        // In C# "\\\\n" becomes \\n in the JSON, which decodes to a backslash followed by n. That
        // is the literal "\n" the panel is expected to show below.
        File.WriteAllText(Path.Combine(data, "notices.json"),
            "[{\"title\":\"停服维护\",\"content\":\"今晚维护\\\\n两小时\"},{\"title\":\"新赛季\",\"content\":\"排位赛开启\"}]");
        using var server = new ServerProc(data);
        using var player = new PlayerProc(server);
        // Same version: the check passes on to the notices.
        var screen = player.WaitShow("Canvas/Main/NoticePanel", 20, "Title \"停服维护\"", "今晚维护\\n两小时");
        player.WaitForLine("GameStateManager: enter GameEnter");
        // GameEnter has been entered, but the fill stays at 0 while a notice is open.
        Assert.Contains("fill=0", player.Show("Canvas/Main/FillBg"));
        // Clicking the notice moves on to the next one. The mask below closes the panel, and the
        // login panel then shows a full fill.
        player.Send("click Canvas/Main/NoticePanel/notice");
        screen = player.WaitShow("Canvas/Main/NoticePanel", 5, "Title \"新赛季\"", "排位赛开启");
        Assert.DoesNotContain("停服维护", screen);
        player.Send("click Canvas/Main/NoticePanel/Mask");
        screen = player.WaitShow("Canvas/Main", 10, "touristLoginBtn", "Fill <fill=1>");
        Assert.DoesNotContain("NoticePanel", screen);
    }

    [Fact]
    public void TouristLoginRegistersANewUserAndLoadsTheirData()
    {
        using var server = new ServerProc();
        using var player = new PlayerProc(server);
        player.WaitShow("Canvas/Main", 30, "touristLoginBtn");
        // No notices on the server: straight on to the login panel.
        Assert.DoesNotContain("NoticePanel", player.Output);
        player.Send("click Canvas/Main/LoginPanel/touristLoginBtn");
        player.WaitShow("Canvas/Main", 10, "RegisterPanel");
        player.Send("click Canvas/Main/RegisterPanel/head/3");
        player.Send("click Canvas/Main/RegisterPanel/country/select_up");
        player.Send("click Canvas/Main/RegisterPanel/country/ScrollRect/Grid/2/bg");
        player.Send("type Canvas/Main/RegisterPanel/name Z");
        player.Send("click Canvas/Main/RegisterPanel/submit");
        // A one-letter name fails the client's 2 to 10 length check. The chosen country 2 stays
        // shown, and no request reaches /user/register.
        player.WaitShow("Canvas/Main", 5, "输入的昵称长度请在2-10位", "country <UI/Main/Country/2>");
        Assert.DoesNotContain(server.Lines, l => l.Contains("/user/register"));

        player.Send("type Canvas/Main/RegisterPanel/name Zoe");
        player.Send("click Canvas/Main/RegisterPanel/submit");
        var lobby = Flows.WaitLobby(player);
        Assert.Contains("Text \"Zoe\"", lobby);
        // The register request carries the head 3 and country 2 picked earlier.
        Assert.Contains(server.Lines, l => l.Contains("/user/register") && l.Contains("nickName=Zoe&headImg=3&country=2"));
        // The server writes users.json with a space after each colon, unlike the compact seeds the
        // tests write.
        Assert.Contains("\"nickName\": \"Zoe\"", File.ReadAllText(Path.Combine(server.DataDir, "users.json")));

        // What arrived after the login: the friend list (own row), the tutorial progress (kept by TutorialsInfo),
        // the first rank page (RankInfoFirstPage.cache, drawn by the rank panel) and the skills (the props panel).
        Assert.Contains("NickName \"Zoe\"", player.Show("Canvas/Main/FriendPanel"));
        // The tutorial step is kept in the player's own playerprefs.json.
        Assert.Contains("\"tutorialsStep\": \"1\"", File.ReadAllText(Path.Combine(player.DataDir, "playerprefs.json")));
        player.Send("click Canvas/Main/LobbyInfoPanel/BtnPanel/RankBtn");
        player.WaitShow("Canvas/Main/RankPanel", 10, "Grid", "NickName \"Zoe\"", "Country <UI/Main/Country/2>");
        player.Send("click Canvas/Main/LobbyInfoPanel/ModelSelect/props/props_btn");
        player.WaitShow("Canvas/Main/PropPanel", 10, "UI/Main/Skill/smoke", "UI/Main/Skill/shield", "UI/Main/Skill/passive_attack");
    }

    /// <summary>The data folder of a player who registered as name and quit.</summary>
    static string RegisteredDevice(ServerProc server, string name)
    {
        // The player process is disposed on return, but its DataDir is kept for the next player.
        using var first = new PlayerProc(server);
        Flows.Register(first, name);
        first.Quit();
        return first.DataDir;
    }

    [Fact]
    public void SavedAccountLogsInWithoutTheLoginPanel()
    {
        using var server = new ServerProc();
        string dir = RegisteredDevice(server, "Ada");
        using var player = new PlayerProc(server, dir);
        var lobby = Flows.WaitLobby(player);
        Assert.Contains("Text \"Ada\"", lobby);
        Assert.DoesNotContain("touristLoginBtn", player.Output);
        // Two logins in all across both sessions, and the second player never shows the login
        // button.
        Assert.Equal(2, server.Lines.Count(l => l.Contains("/user/login")));
    }

    [Fact]
    public void SavedAccountWithoutAnAnswerFallsBackToTheLoginPanel()
    {
        using var server = new ServerProc();
        string dir = RegisteredDevice(server, "Eve");
        // A notice holds the start; the server goes down before the saved account's login is sent.
        File.WriteAllText(Path.Combine(server.DataDir, "notices.json"), "[{\"title\":\"公告\",\"content\":\"维护\"}]");
        using var player = new PlayerProc(server, dir);
        player.WaitShow("Canvas/Main/NoticePanel", 20, "Title \"公告\"");
        // The server is stopped while the notice holds the start. The saved-account login sent
        // after the mask then gets no answer and falls back to the login panel.
        server.Dispose();
        player.Send("click Canvas/Main/NoticePanel/Mask");
        player.WaitShow("Canvas/Main", 20, "touristLoginBtn");
        using var again = new Restarted(server);
        player.Send("click Canvas/Main/LoginPanel/touristLoginBtn");
        Assert.Contains("Text \"Eve\"", Flows.WaitLobby(player));
    }

    [Fact]
    public void RefusedDeviceLoginShowsWhyAndCanBeTriedAgain()
    {
        using var server = new ServerProc();
        // A device without an id: the server refuses its login.
        string dir = Paths.NewFolder("player");
        // An empty device id gets the login refused, and the client shows the server's reason.
        File.WriteAllText(Path.Combine(dir, "device-id.txt"), "");
        using var player = new PlayerProc(server, dir);
        player.WaitShow("Canvas/Main", 30, "touristLoginBtn");
        player.Send("click Canvas/Main/LoginPanel/touristLoginBtn");
        player.WaitShow("Canvas/Main", 10, "设备号为空");
        player.Send("click Canvas/Main/LoginPanel/touristLoginBtn");
        player.Send("wait 1");
        player.Show();
        // Two login requests show that the button still sends after a refusal.
        Assert.Equal(2, server.Lines.Count(l => l.Contains("/user/login")));
    }

    [Fact]
    public void LeftReceiptsAreSentAfterLoginKeptWhileUnpaidAndDeletedOncePaid()
    {
        using var server = new ServerProc();
        string dir = RegisteredDevice(server, "Rex");
        // Purchases whose check never finished, saved as PayReceiptPersisUtil.SaveReceipt does: named by their ids.
        string receipts = Path.Combine(dir, "persistent", "ReceiptFile");
        Directory.CreateDirectory(receipts);
        // Both receipts are saved with a null Pin.
        File.WriteAllText(Path.Combine(receipts, "T-2001"), "{\"TransactionID\":\"T-2001\",\"Pin\":null}");
        File.WriteAllText(Path.Combine(receipts, "T-2002"), "{\"TransactionID\":\"T-2002\",\"Pin\":null}");
        // Only T-2002 is marked paid on the server, before the player starts.
        server.Post("test/payVerified", "transactionId", "T-2002");
        // This is the getUserInfo count before the player starts, the baseline for the refresh
        // check at the end.
        int infos = server.Lines.Count(l => l.Contains("user/getUserInfo"));

        using var player = new PlayerProc(server, dir);
        player.WaitForLine("pay result:{\"success\":false}");
        player.WaitForLine("pay result:{\"success\":true}");
        player.Show();
        // This is the pin of the first user in the server's file, Rex, cut out using the file's
        // "key": "value" layout.
        string pin = File.ReadAllText(Path.Combine(server.DataDir, "users.json")).Split("\"pin\": \"")[1].Split('"')[0];
        // The replayed verify has the logged-in user's pin filled in, while the saved file had
        // null.
        Assert.Contains(server.Lines, l => l.Contains("/pay/verify {\"TransactionID\":\"T-2001\",\"Pin\":\"" + pin + "\"}"));
        // The unpaid receipt is kept for a later retry, and the paid one is deleted.
        Assert.True(File.Exists(Path.Combine(receipts, "T-2001")));
        Assert.False(File.Exists(Path.Combine(receipts, "T-2002")));
        // The paid one refreshes the header: the user's data is asked for once more than the lobby's own request.
        var until = System.DateTime.Now.AddSeconds(10);
        while (server.Lines.Count(l => l.Contains("user/getUserInfo")) < infos + 2)
        {
            // Assert.True works as the ten-second timeout, and its message includes the server's
            // log tail.
            Assert.True(System.DateTime.Now < until, "no header refresh after the paid check:\n" + server.Tail());
            System.Threading.Thread.Sleep(100);
        }
    }
}
