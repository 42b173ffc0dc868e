using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Net.Http;
using System.Text.RegularExpressions;
using System.Threading;
using Xunit;

// Issue 11: the friend match. Alice and Bob are friends (friend/apply + friend/approve) and both in the lobby; Alice opens
// the ranked mode panel, its PK-a-friend item opens the friend list, and she invites Bob from a tab of it.
public class FriendMatchTests : IDisposable
{
    /// <summary>
    /// Lists ends with a slash so that a tab name or button name can be appended to it to make a
    /// full path.
    /// </summary>
    const string Confirm = "Canvas/Main/MatchConfirm";
    const string Board = "Canvas/Game/Game/3D";
    const string Lists = "Canvas/Main/FriendPanel/Content/Bg1/Bg2/";
    readonly ServerProc server;
    readonly PlayerProc alice;
    readonly PlayerProc bob;

    public FriendMatchTests()
    {
        server = Flows.Server(Flows.User("a1", "Alice", 4), Flows.User("b2", "Bob", 5));
        // Alice applies and Bob approves before either logs in, so both friend lists already hold
        // the other player when they open.
        server.Post("friend/apply", "pin", "pina1", "applyFriendPin", "pinb2");
        Assert.Contains("\"success\":true", server.Post("friend/approve", "pin", "pinb2", "applyFriendPin", "pina1", "approve", "1"));
        alice = Flows.Login(server, "a1");
        bob = Flows.Login(server, "b2");
    }

    public void Dispose()
    {
        alice.Dispose();
        bob.Dispose();
        server.Dispose();
    }

    /// <summary>Alice: ranked mode panel, PK a friend, then Bob's Invite in the rank tab or the online tab.</summary>
    void Invite(bool onlineTab)
    {
        // Alice invites only after her list shows Bob online, so his row has caught up with his
        // login.
        WaitStatus(alice, "pinb2", "status_online");
        alice.Send("click Canvas/Main/LobbyInfoPanel/ModelSelect/rank/rank_btn");
        alice.WaitShow("Canvas/Main", 5, "JidouPanel");
        alice.Send("click Canvas/Main/JidouPanel/Bg/FriendPk");
        string rect = onlineTab ? "ScrollOnlineRect" : "ScrollIntegralRect";
        // The online tab is reached through its sort button; the rank tab needs no click.
        if (onlineTab)
        {
            alice.Send("click " + Lists + "SortOnlineBtn");
        }
        alice.WaitShow(Lists + rect + "/Grid/Friend-pinb2", 5, "Invite [btn]");
        alice.Send("click " + Lists + rect + "/Grid/Friend-pinb2/Invite");
    }

    /// <summary>Waits for the Status image of the friend's row on the player's friend list (either tab).</summary>
    static void WaitStatus(PlayerProc player, string pin, string status)
    {
        var until = DateTime.Now.AddSeconds(15);
        while (true)
        {
            string lists = player.Show(Lists);
            // The trailing newline keeps a pin from matching a longer pin that starts with it.
            int row = lists.IndexOf("Friend-" + pin + "\n");
            int at = row < 0 ? -1 : lists.IndexOf("Status <", row);
            // Only the image name inside the angle brackets is checked, so a status word elsewhere
            // in the dump cannot match.
            if (at >= 0 && lists.Substring(at, lists.IndexOf('>', at) - at).Contains(status)) return;
            Assert.True(DateTime.Now < until, "no " + status + " for " + pin + " in:\n" + lists);
            Thread.Sleep(200);
        }
    }

    /// <summary>The taken seats of Bob's board and the first thing on each (e.g. play2_fangkuai_red).</summary>
    static Dictionary<string, string> Taken(PlayerProc player)
    {
        var taken = new Dictionary<string, string>();
        string[] lines = player.Show(Board + "/play2").Split('\n');
        // Each seat line needs the line after it, so the loop stops one short of the end.
        for (int i = 0; i + 1 < lines.Length; i++)
        {
            var m = Regex.Match(lines[i], @"^(\s*)play2-([A-F][1-8])$");
            // A seat counts as taken only when the next line is indented exactly two spaces
            // deeper, which makes it the seat's child.
            if (m.Success && lines[i + 1].StartsWith(m.Groups[1].Value + "  "))
            {
                taken[m.Groups[2].Value] = lines[i + 1].Trim().Split(' ')[0];
            }
        }
        return taken;
    }

    static void WaitGone(PlayerProc player, string path, double seconds)
    {
        var until = DateTime.Now.AddSeconds(seconds);
        while (!player.Show(path).StartsWith("no active object"))
        {
            Assert.True(DateTime.Now < until, path + " is still shown");
            Thread.Sleep(200);
        }
    }

    [Fact]
    public void AnInviteFromTheRankTabShowsTheFriendTheConfirmPanelWithACountdown()
    {
        Invite(false);
        server.WaitForLine("pina1 created room pina1-InviteRoom-pinb2 {isFriend=True, invitePin=pinb2} plugin RankingFightPlugin");
        // Bob's own seat on the left, the inviter's on the right already marked ok; his OK and Cancel; ten seconds.
        bob.WaitShow(Confirm, 10, "time \"10\"", "ok\n  Confirm\n    ok\n  Cancle");
        // Seeing 8 after 10 shows that the countdown is running.
        bob.WaitShow(Confirm, 5, "time \"8\"");
        string inviter = alice.WaitShow(Confirm, 5, "ok\n  right", "Confirm\n    wait");
        Assert.DoesNotContain("Cancle", inviter);
        WaitStatus(alice, "pinb2", "status_fighting");
    }

    [Fact]
    public void OkPutsBothIntoTheFriendMatchWhichIsPlayedToTheEndWithoutScore()
    {
        Invite(true);
        bob.WaitShow(Confirm, 10, "Confirm\n    ok");
        bob.Send("click " + Confirm + "/Confirm/ok");
        server.WaitForLine("chat: pinb2 -> pina1: {\"messageType\":2");
        server.WaitForLine("pinb2 joined room pina1-InviteRoom-pinb2");
        foreach (var p in new[] { alice, bob })
        {
            p.WaitShow("Canvas/Ready(Clone)", 20, "vs_blue <UI/Main/Head/4>", "text \"Alice\"", "vs_red <UI/Main/Head/5>", "text \"Bob\"");
        }
        bob.WaitShow(Board, 20, "Pack2");
        // Bob fills his board, blocks away from their colour and bombs away from blocks, so that little clears.
        var until = DateTime.Now.AddSeconds(150);
        while (!bob.Show("Canvas/Game").Contains("GameOver"))
        {
            Assert.True(DateTime.Now < until, "no game over");
            var taken = Taken(bob);
            string pack = bob.Show(Board + "/Pack2/Pack");
            // A null colour means no coloured block was found in the pack, and it is then placed
            // like a bomb.
            string color = new[] { "red", "yellow", "blue", "green" }.FirstOrDefault(c => pack.Contains("_" + c));
            // Among the 48 seats (A1 to F8), this takes the free seat with the fewest matching
            // taken neighbours. It is null on a full board, and then nothing is clicked.
            string free = "ABCDEF".SelectMany(r => "12345678".Select(c => r.ToString() + c)).Where(k => !taken.ContainsKey(k))
                .OrderBy(k => RankedMatchTests.Neighbours(k, color == null).Count(n => taken.TryGetValue(n, out var v) && (color == null || v.EndsWith("_" + color))))
                .FirstOrDefault();
            if (free != null)
            {
                bob.Send("click " + Board + "/play2/" + free + "/BaseSeat(Clone)/BaseSeat");
            }
            Thread.Sleep(1100);
        }
        server.WaitForLine("match in room pina1-InviteRoom-pinb2 won by pina1");
        // In a friend match both players end with score 0, and the lobby points stay 0.
        alice.WaitShow("Canvas/Game/GameOver", 10, "win", "score0");
        bob.WaitShow("Canvas/Game/GameOver", 10, "lose", "score0");
        foreach (var p in new[] { alice, bob })
        {
            p.WaitShow("Canvas/Game/GameOver", 10, "no_additional");
            p.Send("click Canvas/Game/GameOver/no_additional/leaveBtn");
            p.WaitShow("Canvas/Main/LobbyInfoPanel/headImg", 15, "integral \"0\"");
        }
    }

    [Fact]
    public void CancelTellsTheInviterAndBothAreOnlineInTheLobby()
    {
        Invite(false);
        bob.WaitShow(Confirm, 10, "Cancle");
        bob.Send("click " + Confirm + "/Cancle");
        server.WaitForLine("chat: pinb2 -> pina1: {\"messageType\":3");
        WaitGone(bob, Confirm, 5);
        alice.WaitShow(Confirm + "/Fail", 5, "Confirm");
        alice.Send("click " + Confirm + "/Fail/Confirm");
        WaitGone(alice, Confirm, 5);
        server.WaitForLine("pina1 left room pina1-InviteRoom-pinb2");
        WaitStatus(alice, "pinb2", "status_online");
        WaitStatus(bob, "pina1", "status_online");
        alice.WaitShow("Canvas/Main", 5, "LobbyInfoPanel");
    }

    [Fact]
    public void NoAnswerClosesBothPanelsAfterTenSecondsAndLeavesTheRoom()
    {
        Invite(true);
        bob.WaitShow(Confirm, 10, "time \"10\"");
        WaitStatus(alice, "pinb2", "status_fighting");
        // Thirteen seconds covers the ten-second countdown plus some slack. Alice's panel must
        // then close within three seconds of Bob's.
        WaitGone(bob, Confirm, 13);
        WaitGone(alice, Confirm, 3);
        server.WaitForLine("pina1 left room pina1-InviteRoom-pinb2");
        server.WaitForLine("room pina1-InviteRoom-pinb2 closed");
        WaitStatus(alice, "pinb2", "status_online");
        WaitStatus(bob, "pina1", "status_online");
    }
}
