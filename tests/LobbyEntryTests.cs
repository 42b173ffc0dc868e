/*
 * End-to-end tests that start a server process and player processes, drive the player with text
 * commands and check its UI dumps, its log lines and the server's log. A player is always given
 * its server, and optionally a data folder, so reusing a folder restarts the same device and its
 * saved account. WaitStatus polls the friend panel, Pin reads pins from the server's users.json,
 * and Count and WaitCount count matching log lines. ServerAgain restarts a stopped server on its
 * old ports and data folder, so a waiting player can reconnect to it.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Net.Http;
using System.Threading;
using Xunit;

// Issue 5: into the lobby over PUN and Chat, losing and finding the server again, and friends' presence.
public class LobbyEntryTests
{
    [Fact]
    public void LobbyShowsTheUsersDataFromTheServer()
    {
        // A user already on the server, with this device's id.
        string data = Paths.NewFolder("server");
        // The deviceId here matches the device-id.txt written below, which is how the tourist
        // login finds Bob's record.
        File.WriteAllText(Path.Combine(data, "users.json"), "[{\"pin\":\"pin-bob\",\"userId\":\"100001\",\"nickName\":\"Bob\",\"headImg\":3,"
            + "\"integral\":120,\"square\":456,\"country\":2,\"skinCode\":2,\"liansheng\":2,\"deviceId\":\"dev-bob\",\"skins\":[1,2],"
            + "\"firstSkill\":1,\"secondSkill\":2,\"thirdSkill\":51,\"skills\":[1,2,51]}]");
        string dir = Paths.NewFolder("player");
        File.WriteAllText(Path.Combine(dir, "device-id.txt"), "dev-bob");
        using var server = new ServerProc(data);
        using var player = new PlayerProc(server, dir);
        player.WaitShow("Canvas/Main", 30, "touristLoginBtn");
        player.Send("click Canvas/Main/LoginPanel/touristLoginBtn");
        Flows.WaitLobby(player);
        var lobby = player.WaitShow("Canvas/Main/LobbyInfoPanel", 5, "ModelSelect");
        Assert.Contains("headImg <UI/Main/Head/3>", lobby);
        Assert.Contains("Text \"Bob\"", lobby);
        Assert.Contains("integral \"120\"", lobby);
        Assert.Contains("Text \"456\"", lobby);
        // skinCode 2 selects the large image of skin 2.
        Assert.Contains("Logo_Lobby <UI/Main/Bag/skinImg/2/look_big>", lobby);
        // liansheng 2 lights stars up to xing_2. The newline right after xing_2 proves that line
        // carries no tag, while xing_3 is tagged grey.
        Assert.Contains("xing_2\n", lobby);
        Assert.Contains("xing_3 <grey>", lobby);
        // The server logs the PUN and Chat connections by pin, so both lines prove the lobby
        // opened both sessions.
        Assert.Contains("[photon] pin-bob connected", server.Output);
        Assert.Contains("[photon] chat: pin-bob connected", server.Output);
    }

    [Fact]
    public void LostServerSendsTheGameBackToEnterLobbyUntilItReturns()
    {
        // This is not in a using, because it is disposed partway through to cut the player off
        // while the player keeps its ports.
        var server = new ServerProc();
        using var player = new PlayerProc(server);
        Flows.Register(player, "Lou");
        server.Dispose();
        // The first entry gives one EnterLobby line and the loss gives the second. "enter
        // EnterLobby" does not contain "enter Lobby", so this count and the Lobby count never
        // overlap.
        WaitCount(player, "GameStateManager: enter EnterLobby", 2);
        player.WaitShow("Canvas/Main/LobbyInfoPanel", 5, "beginConnect");
        Thread.Sleep(2000);
        // After two seconds with no server, the Lobby count is still the one from the first entry.
        Assert.Equal(1, Count(player, "GameStateManager: enter Lobby"));
        Assert.Contains("cannot connect to the server", player.Output);

        // Lou's account survives in the data folder, so the reconnect can reach the lobby again
        // with Lou's name.
        using var again = new ServerAgain(server);
        WaitCount(player, "GameStateManager: enter Lobby", 2, 30);
        player.WaitShow("Canvas/Main/LobbyInfoPanel", 10, "ModelSelect", "Text \"Lou\"");
    }

    [Fact]
    public void FriendsSeeEachOtherOnlineAndOfflineAfterQuitting()
    {
        using var server = new ServerProc();
        string annDir, benDir;
        // Each player is disposed after quitting, but its DataDir is kept so it can be started
        // again as the same device.
        using (var a = new PlayerProc(server)) { Flows.Register(a, "Ann"); a.Quit(); annDir = a.DataDir; }
        using (var b = new PlayerProc(server)) { Flows.Register(b, "Ben"); b.Quit(); benDir = b.DataDir; }
        string ann = Pin(server, "Ann"), ben = Pin(server, "Ben");
        // The friendship is made over HTTP, without the UI. The approve reply must carry the
        // success text, or the presence checks would have no friend rows.
        server.Post("friend/apply", "pin", ann, "applyFriendPin", ben);
        Assert.Contains("添加好友成功", server.Post("friend/approve", "pin", ben, "applyFriendPin", ann, "approve", "1"));

        using var ann2 = new PlayerProc(server, annDir);
        using var ben2 = new PlayerProc(server, benDir);
        Flows.WaitLobby(ann2);
        Flows.WaitLobby(ben2);
        WaitStatus(ann2, ben, "status_online");
        WaitStatus(ben2, ann, "status_online");
        // Ben's quit must turn his row in Ann's list offline within WaitStatus's 15 seconds.
        ben2.Quit();
        WaitStatus(ann2, ben, "status_offline");
    }

    // The friend row "Friend-<pin>" of the friend list and its Status image.
    static void WaitStatus(PlayerProc player, string pin, string status)
    {
        var until = DateTime.Now.AddSeconds(15);
        string screen;
        while (true)
        {
            // This finds Ann's view of the row, then the first "Status <" after it, and compares
            // only the tag up to the next '>'. For example, "Status <status_online>" yields
            // "Status <status_online", which contains status_online.
            screen = player.Show("Canvas/Main/FriendPanel");
            int row = screen.IndexOf("Friend-" + pin);
            int at = row < 0 ? -1 : screen.IndexOf("Status <", row);
            if (at >= 0 && screen.Substring(at, screen.IndexOf('>', at) - at).Contains(status)) return;
            // Assert.Fail throws, which ends the loop once the 15 seconds are up.
            if (DateTime.Now > until) Assert.Fail("no " + status + " for " + pin + " in:\n" + screen);
            Thread.Sleep(200);
        }
    }

    static string Pin(ServerProc server, string name)
    {
        // First throws if no user has this nickname.
        var users = System.Text.Json.JsonDocument.Parse(File.ReadAllText(Path.Combine(server.DataDir, "users.json"))).RootElement;
        return users.EnumerateArray().First(u => u.GetProperty("nickName").GetString() == name).GetProperty("pin").GetString();
    }

    /// <summary>
    /// This counts lines, not occurrences, so a line holding the text twice counts once.
    /// </summary>
    static int Count(Proc p, string text) => p.Lines.Count(l => l.Contains(text));

    static void WaitCount(Proc p, string text, int count, double seconds = 20)
    {
        var until = DateTime.Now.AddSeconds(seconds);
        while (Count(p, text) < count)
        {
            if (DateTime.Now > until) Assert.Fail(count + " lines with \"" + text + "\" expected in:\n" + p.Tail());
            Thread.Sleep(100);
        }
    }

    /// <summary>The server stand-in started again on the ports and data folder of one that was stopped.</summary>
    class ServerAgain : Proc
    {
        public ServerAgain(ServerProc old)
        {
            // The empty environment dictionary passes no extra variables.
            Start(Paths.Built("GameServer.dll"), "--port " + old.HttpPort + " --photon-port " + old.PhotonPort + " --data \"" + old.DataDir + "\"",
                new Dictionary<string, string>());
            // The constructor returns only once HTTP is listening, so the caller's waits start
            // against a live server.
            WaitForLine("[Server] HTTP on");
        }
    }
}
