using System.Collections.Generic;
using System.Linq;
using System.Net.Http;
using System.Text.RegularExpressions;
using Xunit;

// Rank lists and friends between two players on one server (issue 7).
public class FriendTests
{
    /// <summary>
    /// Paths below the friend panel; rows of Grid are named "Friend-&lt;pin&gt;" or
    /// "Apply-&lt;pin&gt;", which every helper here builds on.
    /// </summary>
    const string Bg2 = "Canvas/Main/FriendPanel/Content/Bg1/Bg2";
    const string Grid = Bg2 + "/ScrollIntegralRect/Grid";

    /// <summary>Two new players in the lobby: Alice and Bobby, with Bobby's user id (from his profile card) and both pins.</summary>
    static (PlayerProc a, PlayerProc b, string bId, string aPin, string bPin) Two(ServerProc server)
    {
        var a = new PlayerProc(server);
        var b = new PlayerProc(server);
        Flows.Register(a, "Alice");
        Flows.Register(b, "Bobby");
        b.Send("click Canvas/Main/LobbyInfoPanel/headImg/headBg");
        // The card shows the id after "ID:"; \w+ stops at the first character that is not a
        // letter, digit or underscore.
        string bId = Regex.Match(b.WaitShow("Canvas/Main/UserInfoPanel", 10, "ID:"), "ID:(\\w+)").Groups[1].Value;
        // Closes the card so Bobby is back in the lobby before the friend flows click there.
        b.Send("click Canvas/Main/UserInfoPanel/Mask");
        // Read after both have registered; each player's own row is in his friend grid.
        return (a, b, bId, SelfPin(a), SelfPin(b));
    }

    /// <summary>
    /// A fresh player's only friend row is his own, so the first "Friend-" match is his own pin.
    /// </summary>
    static string SelfPin(PlayerProc p) => Regex.Match(p.WaitShow(Grid, 10, "Friend-"), "Friend-(\\w+)").Groups[1].Value;

    /// <summary>The player searches the user id and asks for friendship from the card.</summary>
    static void Apply(PlayerProc p, string userId)
    {
        p.Send("click Canvas/Main/LobbyInfoPanel/BtnPanel/FriendBtn");
        p.Send("type " + Bg2 + "/SearchNameInput " + userId);
        p.Send("click " + Bg2 + "/AddBtn");
        // The add button exists only once the searched card is shown; clicking earlier would hit
        // nothing.
        p.WaitShow("Canvas/Main/PersonalInfoPanel", 10, "AddBtn");
        p.Send("click Canvas/Main/PersonalInfoPanel/Content/bg/AddBtn");
    }

    static void Befriend(PlayerProc a, PlayerProc b, string bId, string aPin, string bPin)
    {
        Apply(a, bId);
        // AgreeBtn lives in the request row, so Bobby must see that row before the click.
        b.WaitShow(Grid, 10, "Apply-" + aPin);
        b.Send("click " + Grid + "/Apply-" + aPin + "/AgreeBtn");
        // Both sides are awaited, so callers can go on with either list already updated.
        b.WaitShow(Grid, 10, "Friend-" + aPin);
        a.WaitShow(Grid, 10, "Friend-" + bPin);
    }

    /// <summary>The text of one row of a list screen (from its name line to the next row).</summary>
    static string Row(string screen, string name)
    {
        var lines = screen.Split('\n');
        // Prefix match on the trimmed line, first hit wins: "1" also matches a line "12", so the
        // row order decides.
        int i = System.Array.FindIndex(lines, l => l.Trim().StartsWith(name));
        // An absent row gives "", so Contains checks on it fail and DoesNotContain checks pass.
        if (i < 0) return "";
        int indent = lines[i].Length - lines[i].TrimStart().Length;
        // Lines indented deeper than the name line belong to the row; the first line at its indent
        // or less ends it.
        var row = lines.Skip(i + 1).TakeWhile(l => l.Length - l.TrimStart().Length > indent);
        return string.Join("\n", new[] { lines[i] }.Concat(row));
    }

    /// <summary>Polls `show PATH` until the text is gone from it.</summary>
    static void WaitGone(PlayerProc p, string path, string text)
    {
        var until = System.DateTime.Now.AddSeconds(10);
        while (p.Show(path).Contains(text) && System.DateTime.Now < until) System.Threading.Thread.Sleep(200);
        // After the loop gives up the text may still be there, and this fails with the last
        // screen.
        Assert.DoesNotContain(text, p.Show(path));
    }

    [Fact]
    public void RankPanelListsByIntegralPagesOnEndDragAndFriendTabListsFriends()
    {
        using var server = new ServerProc();
        string reply = "";
        // Twelve users come straight from the server, so Alice is the 13th; reply keeps User12's
        // answer.
        for (int i = 1; i <= 12; i++)
            reply = server.Post("user/register", "deviceId", "rank-dev-" + i, "nickName", "User" + i, "headImg", "1", "country", "1");
        using var a = new PlayerProc(server);
        Flows.Register(a, "Alice");
        string alicePin = SelfPin(a);
        a.Send("click Canvas/Main/LobbyInfoPanel/BtnPanel/RankBtn");
        string all = "Canvas/Main/RankPanel/Content/AllRank/ScrollRect";
        var screen = a.WaitShow("Canvas/Main/RankPanel", 10, "Rank \"13\"", "NickName \"User10\"");
        Assert.Contains("Rank \"13\"", Row(screen, "MyInfo"));
        // Alice, 13th, is not on the first page.
        Assert.DoesNotContain("NickName \"Alice\"", a.Show(all));

        // An upward or a short drag at the top of the fresh list asks for nothing; a drag to the end asks for page 2.
        a.Send("drag " + all + " 0 -300");
        a.Send("drag " + all + " 0 100");
        a.Send("wait 1");
        // The wait and a Show give any request from the drags time to reach the server log before
        // it is checked.
        a.Show();
        Assert.DoesNotContain(server.Lines, l => l.Contains("rank/allList") && l.Contains("pageNum=2"));
        a.Send("drag " + all + " 0 1000");
        screen = a.WaitShow(all, 10, "NickName \"Alice\"");
        Assert.Contains("Rank \"13\"", Row(screen, "13"));
        // A further drag to the end after page 2 must not ask for a third page.
        a.Send("drag " + all + " 0 1000");
        a.Send("wait 1");
        a.Show();
        Assert.Contains(server.Lines, l => l.Contains("rank/allList") && l.Contains("pageNum=2"));
        Assert.DoesNotContain(server.Lines, l => l.Contains("pageNum=3"));

        // The friend tab asks for the friend ranking: Alice and her friend User12, who has won a match, rank 1 first.
        string friendPin = Regex.Match(reply, "\"pin\":\"(\\w+)\"").Groups[1].Value;
        server.Post("friend/apply", "pin", alicePin, "applyFriendPin", friendPin);
        server.Post("friend/approve", "pin", friendPin, "applyFriendPin", alicePin, "approve", "1");
        // One win gives User12 an integral of 10, so he ranks 1 above Alice.
        server.Post("test/recordMatch", "winnerPin", friendPin, "loserPin", alicePin);
        a.Send("click Canvas/Main/RankPanel/Content/Tabs/Friend");
        server.WaitForLine("rank/list", 10);
        screen = a.WaitShow("Canvas/Main/RankPanel/Content/FriendRank", 10, "NickName \"Alice\"", "NickName \"User12\"");
        // The closing quote keeps "User12" from matching "User1".
        Assert.DoesNotContain("NickName \"User1\"", screen);
        Assert.Contains("Integral \"10\"", Row(screen, "1"));
        Assert.True(screen.IndexOf("Rank \"1\"") < screen.IndexOf("Rank \"2\""));
        // Switching to the friend tab hides the all-ranks list.
        Assert.DoesNotContain("AllRank", a.Show("Canvas/Main/RankPanel/Content"));
    }

    [Fact]
    public void FindShowsTheCardAndAnUnknownIdShowsNothing()
    {
        using var server = new ServerProc();
        var (a, b, bId, aPin, bPin) = Two(server);
        using (a) using (b)
        {
            a.Send("click Canvas/Main/LobbyInfoPanel/BtnPanel/FriendBtn");
            a.Send("type " + Bg2 + "/SearchNameInput 999999");
            a.Send("click " + Bg2 + "/AddBtn");
            // The server must have been asked before checking that no card came.
            server.WaitForLine("friend/find userId=999999");
            a.Send("wait 1");
            Assert.DoesNotContain("PersonalInfoPanel", a.Show("Canvas/Main"));
            a.Send("type " + Bg2 + "/SearchNameInput " + bId);
            a.Send("click " + Bg2 + "/AddBtn");
            var card = a.WaitShow("Canvas/Main/PersonalInfoPanel", 10, "name \"Bobby\"", "AddBtn");
            // A new user starts with an integral of 0.
            Assert.Contains("integral \"0\"", card);
        }
    }

    [Fact]
    public void RequestReachesTheOnlinePlayerAsBadgeAndEntry()
    {
        using var server = new ServerProc();
        var (a, b, bId, aPin, bPin) = Two(server);
        using (a) using (b)
        {
            // The badge must be gone first, so the Tip seen later comes from this request.
            WaitGone(b, "Canvas/Main/LobbyInfoPanel/BtnPanel/FriendBtn", "Tip");
            Apply(a, bId);
            server.WaitForLine("friend/apply pin=" + aPin + "&applyFriendPin=" + bPin);
            b.WaitShow("Canvas/Main/LobbyInfoPanel/BtnPanel/FriendBtn", 10, "Tip");
            var entry = Row(b.WaitShow(Grid, 10, "Apply-" + aPin), "Apply-" + aPin);
            Assert.Contains("NickName \"Alice\"", entry);
            Assert.Contains("AgreeBtn", entry);
            // The sender gets the sent message and his card is closed.
            Assert.DoesNotContain("PersonalInfoPanel", a.WaitShow("Canvas/Main", 5, "好友申请已发送"));
        }
    }

    [Fact]
    public void DeclineLeavesNoFriendAndApproveAddsOnBothSidesWithPresence()
    {
        using var server = new ServerProc();
        var (a, b, bId, aPin, bPin) = Two(server);
        using (a) using (b)
        {
            Apply(a, bId);
            b.WaitShow(Grid, 10, "Apply-" + aPin);
            b.Send("click " + Grid + "/Apply-" + aPin + "/DisagreeBtn");
            // approve=2 is the decline; the approval elsewhere sends approve=1.
            server.WaitForLine("approve=2");
            b.Send("wait 1.5");
            var screen = b.Show(Grid);
            Assert.DoesNotContain("Apply-" + aPin, screen);
            Assert.DoesNotContain("Friend-" + aPin, screen);
            WaitGone(b, "Canvas/Main/LobbyInfoPanel/BtnPanel/FriendBtn", "Tip");

            // A declined request does not stop the same pair from becoming friends afterwards.
            Befriend(a, b, bId, aPin, bPin);
            Assert.Contains("bg_online", Row(a.WaitShow(Grid, 10, "bg_online"), "Friend-" + bPin));
            Assert.Contains("NickName \"Alice\"", Row(b.WaitShow(Grid, 10, "bg_online"), "Friend-" + aPin));
        }
    }

    [Fact]
    public void RemoveTakesTheFriendOffBothLists()
    {
        using var server = new ServerProc();
        var (a, b, bId, aPin, bPin) = Two(server);
        using (a) using (b)
        {
            Befriend(a, b, bId, aPin, bPin);
            // Remove buttons appear only after RemoveBtn switches the list into removing.
            Assert.DoesNotContain("Remove", a.Show(Grid));
            a.Send("click " + Bg2 + "/RemoveBtn");
            Assert.Contains("Remove", Row(a.WaitShow(Grid, 5, "Remove"), "Friend-" + bPin));
            a.Send("click " + Grid + "/Friend-" + bPin + "/Remove");
            a.WaitShow("Canvas/Main/AlertPanel", 5, "Bobby");
            a.Send("click Canvas/Main/AlertPanel/Content/Bg/ConfirmBtn");
            server.WaitForLine("friend/delete pin=" + aPin + "&deletePin=" + bPin);
            a.WaitShow("Canvas/Main", 5, "删除好友成功");
            Assert.DoesNotContain("Friend-" + bPin, a.Show(Grid));
            // Bobby's list drops Alice with no action of his.
            WaitGone(b, Grid, "Friend-" + aPin);
        }
    }

    [Fact]
    public void FriendListSortsByIntegralOrOnlineAndShowsBusyAndOffline()
    {
        using var server = new ServerProc();
        var (a, b, bId, aPin, bPin) = Two(server);
        using (a) using (b)
        {
            // Bobby has won a match before the friendship, so he ranks above Alice.
            server.Post("test/recordMatch", "winnerPin", bPin, "loserPin", aPin);
            Befriend(a, b, bId, aPin, bPin);
            var byIntegral = a.WaitShow(Grid, 10, "bg_online");
            // Bobby's 10 puts him above Alice's 0.
            Assert.True(byIntegral.IndexOf("Friend-" + bPin) < byIntegral.IndexOf("Friend-" + aPin));
            Assert.Contains("status_online", Row(byIntegral, "Friend-" + bPin));

            // In a (practice) match Bobby's chat status is Playing: busy.
            b.Send("click Canvas/Main/LobbyInfoPanel/ModelSelect/rank/rank_btn");
            b.WaitShow("Canvas/Main/JidouPanel", 10, "ParticeBtn");
            b.Send("click Canvas/Main/JidouPanel/Bg/ParticeBtn");
            b.WaitShow("Canvas/Main/ConfirmPanel", 5, "okBtn");
            b.Send("click Canvas/Main/ConfirmPanel/Bg/okBtn");
            // A busy friend keeps the online background; only the status image changes.
            Assert.Contains("bg_online", Row(a.WaitShow(Grid, 15, "status_fighting"), "Friend-" + bPin));

            b.Quit();
            a.Send("click " + Bg2 + "/SortOnlineBtn");
            // The online sort shows its own scroll list instead of the integral one.
            var online = a.WaitShow(Bg2 + "/ScrollOnlineRect", 10, "status_offline");
            Assert.DoesNotContain("ScrollIntegralRect", a.Show(Bg2));
            // Online Alice comes before offline Bobby although he has the higher integral.
            Assert.True(online.IndexOf("Friend-" + aPin) < online.IndexOf("Friend-" + bPin));
            Assert.Contains("bg_offline", Row(online, "Friend-" + bPin));
            // The offline row still shows his rank.
            Assert.Contains("Rank \"1\"", Row(online, "Friend-" + bPin));
        }
    }

    [Fact]
    public void IntegralChangeReachesTheOnlineFriend()
    {
        using var server = new ServerProc();
        var (a, b, bId, aPin, bPin) = Two(server);
        using (a) using (b)
        {
            Befriend(a, b, bId, aPin, bPin);
            Assert.Contains("Text \"0\"", Row(a.Show(Grid), "Friend-" + bPin));
            // The match is recorded on the server only; nothing is pushed to the players yet.
            server.Post("test/recordMatch", "winnerPin", bPin, "loserPin", aPin);
            // Signing in refreshes Bobby's header (RefreshInfo), which tells his friends the new integral.
            b.Send("click Canvas/Main/LobbyInfoPanel/SignInBtn");
            b.WaitShow("Canvas/Main/SignInPanel", 5, "btn");
            b.Send("click Canvas/Main/SignInPanel/Sign/btn");
            // Bobby's own header must show 10 before his friend can get it.
            b.WaitShow("Canvas/Main/LobbyInfoPanel/headImg", 10, "integral \"10\"");
            var screen = a.WaitShow(Grid, 10, "Text \"10\"");
            Assert.Contains("Text \"10\"", Row(screen, "Friend-" + bPin));
            // The new integral also moves Bobby above Alice.
            Assert.True(screen.IndexOf("Friend-" + bPin) < screen.IndexOf("Friend-" + aPin));
        }
    }
}
