/*
 * Drives two player clients against one server through ranked matches and checks their screens and
 * the server log. The constructor seeds Alice and Bob into a fresh server and logs both in;
 * Dispose closes the players and then the server. StartMatch has Alice open a room before Bob
 * clicks, so his random match finds hers, and returns only when both boards are drawn and the
 * versus intro has gone. Seats turns a board's screen dump into a map from seat to piece names;
 * WaitSeat polls it and the tests compare its values, while Tap and TapBlock click seat objects.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Text.RegularExpressions;
using System.Threading;
using Xunit;

// The ranked match between two players (issue 8). Both users have done the tutorial (seeded in the server's data),
// so the Match button goes to ranked matchmaking.
public class RankedMatchTests : IDisposable
{
    const string Board3D = "Canvas/Game/Game/3D";
    readonly ServerProc server;
    readonly PlayerProc alice;
    readonly PlayerProc bob;

    /// <summary>
    /// Bob's user JSON gets "liansheng":4 by inserting it just ahead of its skinCode key, so the
    /// text from Flows.User must contain that key for the streak to be seeded.
    /// </summary>
    public RankedMatchTests()
    {
        // Bob comes with a win streak of 4, one star lit.
        server = Flows.Server(Flows.User("a1", "Alice", 2), Flows.User("b2", "Bob", 3).Replace("\"skinCode\"", "\"liansheng\":4,\"skinCode\""));
        alice = Flows.Login(server, "a1");
        bob = Flows.Login(server, "b2");
    }

    public void Dispose()
    {
        alice.Dispose();
        bob.Dispose();
        server.Dispose();
    }

    static void ClickMatch(PlayerProc player)
    {
        player.Send("click Canvas/Main/LobbyInfoPanel/ModelSelect/rank/rank_btn");
        // The ranked panel must be showing before its MatchBtn can be clicked, so the wait comes
        // between the two clicks.
        player.WaitShow("Canvas/Main", 5, "JidouPanel");
        player.Send("click Canvas/Main/JidouPanel/Bg/MatchBtn");
    }

    /// <summary>Alice opens the room, Bob joins it; returns when both see the boards (the intro is over).</summary>
    void StartMatch()
    {
        ClickMatch(alice);
        // Bob clicks only after the server logs a created room, so his random match joins Alice's
        // room instead of opening a second one.
        server.WaitForLine("created room");
        ClickMatch(bob);
        foreach (var p in new[] { alice, bob })
        {
            // Pack1, Pack2 and the play1_/play2_ pieces show that both boards are drawn; the
            // Ready(Clone) intro can still be on the canvas, so a further wait of up to 15 s lets
            // it go.
            p.WaitShow(Board3D, 20, "Pack1", "Pack2", "play1_", "play2_");
            WaitGone(p, "Canvas", "Ready(Clone)", 15);
        }
    }

    /// <summary>
    /// Polls every 200 ms and returns at once if the text is already gone; past the deadline the
    /// assert fails the test.
    /// </summary>
    static void WaitGone(PlayerProc player, string path, string text, double seconds)
    {
        var until = DateTime.Now.AddSeconds(seconds);
        while (player.Show(path).Contains(text))
        {
            Assert.True(DateTime.Now < until, text + " is still shown");
            Thread.Sleep(200);
        }
    }

    static void Tap(PlayerProc player, string board, string seat)
    {
        player.Send("click " + Board3D + "/" + board + "/" + seat + "/BaseSeat(Clone)/BaseSeat");
    }

    /// <summary>What each taken seat of the board shows, e.g. "play1_fangkuai_red" or "play1_chuansongmen_blue,play2_clock_red".</summary>
    static Dictionary<string, string> Seats(PlayerProc player, string board)
    {
        // Only seats with at least one child line enter the map, so ContainsKey on a seat means
        // something sits there.
        var seats = new Dictionary<string, string>();
        string seat = null;
        int depth = 0;
        foreach (string line in player.Show(Board3D + "/" + board).Split('\n'))
        {
            // The dump shows nesting by leading spaces, so the count of those spaces is the line's
            // depth.
            int indent = line.Length - line.TrimStart().Length;
            // A seat line is just "play1-A1" or "play2-F8" (rows A to F, columns 1 to 8); it opens
            // that seat and records its depth.
            var m = Regex.Match(line, @"^\s*play[12]-([A-F][1-8])$");
            if (m.Success)
            {
                seat = m.Groups[1].Value;
                depth = indent;
            }
            else if (seat != null && indent == depth + 2)
            {
                // Lines exactly two spaces deeper than the seat are its pieces; each contributes
                // its first word, and several are joined with commas, e.g. a portal and then a
                // clock.
                seats[seat] = (seats.TryGetValue(seat, out var shown) ? shown + "," : "") + line.Trim().Split(' ')[0];
            }
            else if (indent <= depth)
            {
                // A line at or above the seat's depth closes it; lines nested more deeply than the
                // pieces are skipped.
                seat = null;
            }
        }
        return seats;
    }

    /// <summary>Waits until the packed piece is a block (a ball or bomb leaves nothing on the seat), then taps the seat.</summary>
    static void TapBlock(PlayerProc player, string board, string seat)
    {
        // board[4] is the digit of "play1" or "play2", which picks Pack1 or Pack2.
        string pack = Board3D + "/Pack" + board[4] + "/Pack";
        if (!player.Show(pack).Contains(board + "_fangkuai_"))
        {
            // The pack changes as the shot before flies; taps count again once it has landed.
            player.WaitShow(pack, 15, board + "_fangkuai_");
            Thread.Sleep(1300);
        }
        Tap(player, board, seat);
    }

    /// <summary>
    /// Polls Seats every 150 ms until the seat is taken, failing after the given seconds (5 by
    /// default).
    /// </summary>
    static void WaitSeat(PlayerProc player, string board, string seat, double seconds = 5)
    {
        var until = DateTime.Now.AddSeconds(seconds);
        while (!Seats(player, board).ContainsKey(seat))
        {
            Assert.True(DateTime.Now < until, board + " " + seat + " stays empty");
            Thread.Sleep(150);
        }
    }

    static IEnumerable<string> AllSeats()
    {
        // Yields the 48 seat names row by row: A1 to A8, then B1, up to F8.
        return "ABCDEF".SelectMany(r => Enumerable.Range(1, 8).Select(c => r + c.ToString()));
    }

    [Fact]
    public void MatchmakingShowsTheVersusIntroThenTheBoards()
    {
        ClickMatch(alice);
        // The cancelBtn shows that Alice is already waiting in matchmaking before Bob clicks.
        alice.WaitShow("Canvas/Main/LobbyInfoPanel", 10, "cancelBtn");
        ClickMatch(bob);
        foreach (var p in new[] { alice, bob })
        {
            // Both clients must show both heads and names, Alice's head 2 and Bob's head 3 as
            // seeded, together with a "0" text.
            p.WaitShow("Canvas/Ready(Clone)", 20, "vs_blue <UI/Main/Head/2>", "text \"Alice\"", "vs_red <UI/Main/Head/3>", "text \"Bob\"", "text \"0\"");
        }
        foreach (var p in new[] { alice, bob })
        {
            p.WaitShow(Board3D, 20, "Pack1", "play1_", "play2_");
            WaitGone(p, "Canvas", "Ready(Clone)", 15);
        }
        Assert.Contains("joined random room", server.Output);
    }

    [Fact]
    public void ATapShootsThePackedPieceAndTheRivalSeesIt()
    {
        StartMatch();
        // TapBlock makes the shot a block, so a piece stays on A1 for both screens to show.
        TapBlock(alice, "play1", "A1");
        server.WaitForLine("shot play1 A1");
        WaitSeat(bob, "play1", "A1");
        Assert.Contains("play1_fangkuai_", Seats(alice, "play1")["A1"]);
        // A second tap on the taken A1 must not reach the server: a second later the log still
        // holds exactly one shot there.
        Tap(alice, "play1", "A1");
        Thread.Sleep(1000);
        Assert.Single(server.Lines, l => l.Contains("shot play1 A1"));
    }

    [Fact]
    public void ClearsShowAComboAndSendClocksThatTurnIntoBlocks()
    {
        StartMatch();
        // Alice fills her board row by row until a group clears and the attack reaches Bob. The attack must be this shot's:
        // an earlier one's clocks may have turned into blocks already.
        int attacks = 0;
        // Seats are tapped in order, at most all 48; the 1.2 s pause lets each shot land and any
        // clear and attack happen.
        foreach (string seat in AllSeats())
        {
            Tap(alice, "play1", seat);
            Thread.Sleep(1200);
            // The loop stops only when the attack count rose during this shot and the combo number
            // is not empty; otherwise the count is kept, so an older attack is not counted again.
            int now = server.Lines.Count(l => l.Contains("attack on play2"));
            if (now > attacks && !alice.Show("Canvas/Game/Game/2D/Combo").Contains("Num \"\""))
            {
                break;
            }
            attacks = now;
        }
        Assert.DoesNotContain("Num \"\"", alice.Show("Canvas/Game/Game/2D/Combo"));
        bob.WaitShow(Board3D + "/play2", 5, "play2_clock_");
        string seatWithClock = Seats(bob, "play2").First(s => s.Value.Contains("_clock_")).Key;
        // After 7.5 s the clock on that seat must have become one of Bob's blocks.
        Thread.Sleep(7500);
        Assert.Contains("play2_fangkuai_", Seats(bob, "play2")[seatWithClock]);
    }

    [Fact]
    public void APlayerWhoDoesNotShootGetsAnAutoShot()
    {
        StartMatch();
        // Bob never taps, so the server shoots for him within 10 s.
        server.WaitForLine("auto shot play2", 10);
        // The seat is read from the log line, e.g. "auto shot play2 C3" gives C3, and both screens
        // must then show a piece there.
        var seat = Regex.Match(server.Lines.First(l => l.Contains("auto shot play2")), @"play2 ([A-F][1-8])").Groups[1].Value;
        WaitSeat(bob, "play2", seat);
        WaitSeat(alice, "play2", seat);
    }

    [Fact]
    public void AFullBoardEndsTheMatchWithWinAndLosePanelsAndTheNewIntegral()
    {
        StartMatch();
        // Bob puts blocks away from their colour and bombs away from blocks; Alice's clears send him clocks.
        var until = DateTime.Now.AddSeconds(150);
        // Alice taps each seat in order and then each again.
        var aliceSeats = new Queue<string>(AllSeats().Concat(AllSeats()));
        // The GameOver dump reads "no active object" until the panel appears.
        while (bob.Show("Canvas/Game/GameOver").StartsWith("no active object"))
        {
            Assert.True(DateTime.Now < until, "no game over");
            var seats = Seats(bob, "play2");
            string pack = bob.Show(Board3D + "/Pack2/Pack");
            // No colour in the pack means a ball or bomb rather than a block.
            string color = new[] { "red", "yellow", "blue", "green" }.FirstOrDefault(c => pack.Contains("_" + c));
            // For a block Bob picks the free seat with the fewest side neighbours of its colour,
            // so no three line up; for a ball or bomb, the fewest taken seats among all eight
            // around. E.g. with a red block, a seat beside one red scores 1 and loses to a seat
            // with none.
            string free = AllSeats().Where(s => !seats.ContainsKey(s))
                .OrderBy(s => Neighbours(s, color == null).Count(n => seats.TryGetValue(n, out var v) && (color == null || v.EndsWith("_" + color))))
                .FirstOrDefault();
            // A full board leaves no free seat, and Bob skips his tap.
            if (free != null)
            {
                Tap(bob, "play2", free);
            }
            Tap(alice, "play1", aliceSeats.Dequeue());
            Thread.Sleep(1100);
        }
        // pina1 is the id the server logs for Alice, who must win.
        server.WaitForLine("won by pina1");
        var win = alice.WaitShow("Canvas/Game/GameOver", 10, "win", "liansheng", "Star 01");
        Assert.DoesNotContain("lose", win);
        bob.WaitShow("Canvas/Game/GameOver", 10, "lose");
        // Bob's loss takes his lit star off, and only that one.
        Assert.DoesNotContain("Star 02 (scale 0)", bob.WaitShow("Canvas/Game/GameOver/liansheng", 10, "Star 01 (scale 0)"));
        var offer = alice.WaitShow("Canvas/Game/GameOver", 10, "_additional");
        // Either offer panel may appear; Alice takes the ad button when the extra offer shows and
        // otherwise leaves, while Bob leaves either way.
        alice.Send(offer.Contains("yes_additional") ? "click Canvas/Game/GameOver/yes_additional/adBtn" : "click Canvas/Game/GameOver/no_additional/leaveBtn");
        bob.Send(bob.WaitShow("Canvas/Game/GameOver", 10, "_additional").Contains("yes_additional")
            ? "click Canvas/Game/GameOver/yes_additional/leaveBtn" : "click Canvas/Game/GameOver/no_additional/leaveBtn");
        // Back in the lobby the winner's integral reads 10 and the loser's 0.
        alice.WaitShow("Canvas/Main/LobbyInfoPanel/headImg", 15, "integral \"10\"");
        bob.WaitShow("Canvas/Main/LobbyInfoPanel/headImg", 15, "integral \"0\"");
    }

    /// <summary>The seats beside a seat, or with square the eight around it (a bomb's reach); off-board names included.</summary>
    internal static IEnumerable<string> Neighbours(string seat, bool square)
    {
        // Offsets run over a 3 by 3 square; (0,0) is skipped, and without square only the four
        // offsets with one zero pass.
        for (int row = -1; row <= 1; row++)
        {
            for (int column = -1; column <= 1; column++)
            {
                if ((row != 0 || column != 0) && (square || row == 0 || column == 0))
                {
                    // The row letter and column digit move by the offset, so A1 gives off-board
                    // names such as "@1" and "A0", which no taken seat ever matches.
                    yield return (char)(seat[0] + row) + (seat[1] - '0' + column).ToString();
                }
            }
        }
    }

    [Fact]
    public void CancelAloneLeavesTheRoomAndNobodyIsMatchedIntoIt()
    {
        ClickMatch(alice);
        alice.WaitShow("Canvas/Main/LobbyInfoPanel", 10, "cancelBtn");
        alice.Send("click Canvas/Main/LobbyInfoPanel/cancelBtn/cancelBtn");
        var lobby = alice.WaitShow("Canvas/Main/LobbyInfoPanel", 10, "ModelSelect", "BtnPanel");
        Assert.DoesNotContain("cancelBtn", lobby);
        // After the cancel the server must mark Alice inactive; Bob's match then finds no random
        // room and opens its own, so Alice's room was not offered.
        server.WaitForLine("pina1 went inactive");
        ClickMatch(bob);
        server.WaitForLine("pinb2 found no random room");
        server.WaitForLine("pinb2 created room");
    }

    [Fact]
    public void PauseAndResumeRedrawBothBoardsFromThePlugin()
    {
        StartMatch();
        // While Alice is paused she drops the match's events, so Bob's shot reaches her screen only through the refresh.
        alice.Send("pause");
        TapBlock(bob, "play2", "F8");
        server.WaitForLine("shot play2 F8");
        // Two seconds without F8 on Alice's screen show that the paused client dropped the shot's
        // event.
        Thread.Sleep(2000);
        Assert.False(Seats(alice, "play2").ContainsKey("F8"));
        // Only the refresh the server sends on resume brings F8 onto her board.
        alice.Send("resume");
        server.WaitForLine("refresh for pina1");
        WaitSeat(alice, "play2", "F8");
        Assert.Contains("play2_fangkuai_", Seats(alice, "play2")["F8"]);
    }

    [Fact]
    public void ConnectionLostInAMatchShowsTheConnectPanelAndBackGoesToTheLobby()
    {
        StartMatch();
        // Disposing the server drops the connection mid-match, and Alice's Connect panel shows its
        // first text.
        server.Dispose();
        alice.WaitShow("Canvas/Game/Connect", 20, "context1");
        using var again = new Restarted(server);
        // After retry the panel shows its second text, and back leads to the lobby.
        alice.Send("click Canvas/Game/Connect/retry");
        alice.WaitShow("Canvas/Game/Connect", 20, "context2");
        alice.Send("click Canvas/Game/Connect/back");
        Flows.WaitLobby(alice);
    }
}
