using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Text.Json.Nodes;
using System.Text.RegularExpressions;
using System.Threading;
using Xunit;

// Props mode: the skills panel, then two players' props matches with their skills.
public class PropsTests
{
    const string Panel = "Canvas/Main/PropPanel/Bg";
    const string Game = "Canvas/Game/Game";
    static readonly string[] Colors = { "red", "yellow", "blue", "green" };

    [Fact]
    public void SkillsPanelShowsDemoSwapsAndCancels()
    {
        using var server = new ServerProc();
        using var p = new PlayerProc(server);
        Flows.Register(p, "Pia");
        p.Send("click Canvas/Main/LobbyInfoPanel/ModelSelect/props/props_btn");
        // New players carry smoke, shield and passive attack, own 3, 4 and 52, and see the rest locked.
        var screen = p.WaitShow(Panel, 10, "MatchBtn");
        Assert.Matches("FirstSkill\\s+Image <UI/Main/Skill/smoke>(.|\\n)+ThirdSkill\\s+Image <UI/Main/Skill/passive_attack>", screen);
        Assert.Matches("Grid\\s+3\\s(.|\\n)+\\s52\\s(.|\\n)+\\s55\\s", screen);
        p.Send("click " + Panel + "/ScrollRect/Content/Grid/3/Content/Image");
        p.Send("click " + Panel + "/ScrollRect/Content/PopItem/Content/InfoBtn");
        p.WaitShow("Canvas/Main/PropDetailPanel", 5, "NameText", "Demo\n      clock_reset(Clone)");
        // The demo loop shows the reset clocks after 2.2 s.
        p.WaitShow("Canvas/Main/PropDetailPanel/Bg/Demo", 5, "clock_reset_buff");
        p.Send("click Canvas/Main/PropDetailPanel/CloseBtn");
        p.Send("click " + Panel + "/ScrollRect/Content/PopItem/Content/UseBtn");
        p.WaitShow(Panel, 5, "ChangeSkillTip", "ChooseSkill <UI/Main/Skill/clock_reset>");
        p.Send("click " + Panel + "/FightSkillBg/FirstSkill/Image");
        screen = p.WaitShow(Panel + "/FightSkillBg/FirstSkill", 5, "clock_reset");
        // The old slot skill goes back among the owned ones; the locked ones stay.
        Assert.Matches("Grid\\s+1\\s(.|\\n)+\\s55\\s", p.Show(Panel));
        Assert.DoesNotContain("Canvas/Main/PropDetailPanel", p.Show("Canvas/Main"));
        server.WaitForLine("skill/changeSkill pin=");
        // A pending swap is cancelled by a tap on the background: nothing is sent.
        p.Send("click " + Panel + "/ScrollRect/Content/Grid/4/Content/Image");
        p.Send("click " + Panel + "/ScrollRect/Content/PopItem/Content/UseBtn");
        p.WaitShow(Panel, 5, "ChooseSkill <UI/Main/Skill/clock_invalid>");
        p.Send("click " + Panel);
        screen = p.WaitShow(Panel, 5, "ScrollRect");
        Assert.DoesNotContain("ChooseSkill", screen);
        Thread.Sleep(1000);
        Assert.Single(server.Lines, l => l.Contains("skill/changeSkill"));
    }

    [Fact]
    public void PropsPlayersAreMatchedAndPlayOnTheClock()
    {
        using var server = new ServerProc();
        using var a = new PlayerProc(server);
        using var b = new PlayerProc(server);
        Flows.Register(a, "Ann");
        Flows.Register(b, "Ben");
        Match(a);
        Match(b);
        // The random match looks for a room of the props mode ("modle"); the first player opened one, the second joins it.
        server.WaitForLine("{modle=Props} plugin PropsFightPlugin");
        server.WaitForLine("joined random room " + Regex.Match(server.Output, "created room (\\w+) \\{modle=Props").Groups[1].Value);
        b.WaitShow("Canvas/Ready", 10, "\"Ann\"", "\"Ben\"");
        a.WaitShow(Game + "/2D/Time", 20, "center \"2:2");
        Assert.Contains("center \"2:", b.WaitShow(Game + "/2D/Time", 10, "center"));
    }

    [Theory]
    [InlineData("1,2,5", "6,8,9")]
    [InlineData("3,4,7", "1,2,5")]
    public void ActiveSkillsWork(string skills1, string skills2)
    {
        var (server, a, b) = Matched(skills1, skills2);
        using var ps = server;
        using var pa = a;
        using var pb = b;
        SkillReady(a, 1);
        if (skills1.StartsWith("1,"))
        {
            // Smoke covers the rival's board, shield and critical strike wait on the user's.
            for (int i = 1; i <= 3; i++) Skill(a, i);
            Assert.Contains("Text \"2\"", a.WaitShow(Game + "/2D/Skill/Props/1", 5, "icon_black"));
            b.WaitShow(Game + "/3D/center2", 5, "smoke");
            b.WaitShow(Game + "/3D/center1", 5, "shield_1", "critical_strike_1");
            // Aggregation merges two same-colour neighbours; the chaos skills recolour around a cell.
            PlaceUntil(b, "play2", 20, () => Pair(b.Show(Game + "/3D/play2")) != null);
            SkillReady(b, 1);
            Skill(b, 1);
            b.Send("click " + Seat("play2", Pair(b.Show(Game + "/3D/play2"))));
            a.WaitShow(Game + "/3D/play2", 5, "play2_o_fangkuai_", "Text \"2\"");
            Skill(b, 2);
            b.Send("click " + Seat("play2", "F1"));
            a.WaitShow(Game + "/3D/play2/F1", 5, "chaos_fangkuai_");
            Skill(b, 3);
            b.Send("click " + Seat("play1", "C4"));
            a.WaitShow(Game + "/3D/play1/C4", 5, "chaos_fangkuai_more");
        }
        else
        {
            // a attacks b; clock reset starts b's clocks again, chaos orientation bends b's shots.
            PlaceUntil(a, "play1", 25, () => b.Show(Game + "/3D/play2").Contains("play2_clock_"));
            Skill(a, 1);
            b.WaitShow(Game + "/3D/play2", 5, "clock_reset_buff");
            Skill(a, 3);
            a.WaitShow(Game + "/3D/center2", 5, "chaos_orientation");
            // b's next three shots go to a neighbour seat; the mark goes when they are spent.
            PlaceUntil(b, "play2", 6, () => !a.Show(Game + "/3D/center2").Contains("chaos_orientation"));
            // b attacks a; clock invalid turns a's clocks into blocks at once.
            PlaceUntil(b, "play2", 25, () => a.Show(Game + "/3D/play1").Contains("play1_clock_"));
            Skill(a, 2);
            b.WaitShow(Game + "/3D/play1", 5, "clock_invalid");
        }
    }

    [Fact]
    public void PassiveSkillsFireWhenAttacked()
    {
        var (server, a, b) = Matched("1,51,53", "1,52,3");
        using var ps = server;
        using var pa = a;
        using var pb = b;
        // The passives arm after the opening cooldown; then b attacks a, and a answers by itself. Each effect shows for 2 s,
        // so b's board is watched all along.
        SkillReady(a, 1);
        var seen = new HashSet<string>();
        PlaceUntil(b, "play2", 30, () => Saw(b, seen).Contains("passive_attack_2") && seen.Contains("passive_disturb"));
        // b's own attacks and a's passive attack leave b's passive shield unused.
        Thread.Sleep(1500);
        Assert.DoesNotContain(server.Lines, l => l.Contains("play2 uses skill 52"));
        // a attacks b; b's passive shield takes the clocks off a second later.
        PlaceUntil(a, "play1", 30, () => Saw(b, seen).Contains("passive_shied"));
    }

    /// <summary>Adds the passive skills' effects that p's screen shows on play2 now to seen.</summary>
    static HashSet<string> Saw(PlayerProc p, HashSet<string> seen)
    {
        string screen = p.Show(Game + "/3D/play2");
        seen.UnionWith(new[] { "passive_attack_2", "passive_disturb", "passive_shied" }.Where(screen.Contains));
        return seen;
    }

    [Fact]
    public void TimeUpStartsDoomAndTheMatchEnds()
    {
        var (server, a, b) = Matched("1,54,2", "1,55,3", "12");
        using var ps = server;
        using var pa = a;
        using var pb = b;
        a.WaitShow(Game + "/2D/Time", 30, "jianglin");
        b.WaitShow(Game + "/3D", 10, "doom_attack");
        // The doom blocks fill the boards: a's remove clears a row, b's resurgence half its board, then a loses.
        b.WaitShow(Game + "/3D/play1", 40, "passive_remove");
        a.WaitShow(Game + "/3D/center2", 40, "passive_resurgence");
        a.WaitShow("Canvas/Game/GameOver", 40, "lose");
        b.WaitShow("Canvas/Game/GameOver", 5, "win");
        foreach (var p in new[] { a, b })
        {
            string over = p.WaitShow("Canvas/Game/GameOver", 10, "leaveBtn");
            p.Send("click Canvas/Game/GameOver/" + (over.Contains("yes_additional") ? "yes_additional" : "no_additional") + "/leaveBtn");
            p.WaitShow("Canvas", 20, "LobbyInfoPanel");
            Assert.Equal(2, p.Lines.Count(l => l.Contains("enter Lobby")));
        }
        server.WaitForLine("props match in room");
    }

    static void Match(PlayerProc p)
    {
        p.Send("click Canvas/Main/LobbyInfoPanel/ModelSelect/props/props_btn");
        p.WaitShow(Panel, 10, "MatchBtn");
        p.Send("click " + Panel + "/MatchBtn");
        p.Send("wait 1");
    }

    /// <summary>Two players with these skills (set in the data file of a first server) in a props match.</summary>
    static (ServerProc, PlayerProc, PlayerProc) Matched(string skills1, string skills2, string clockSeconds = null)
    {
        string dirA, dirB, data;
        using (var first = new ServerProc())
        {
            data = first.DataDir;
            using var a = new PlayerProc(first);
            using var b = new PlayerProc(first);
            Flows.Register(a, "Amy");
            Flows.Register(b, "Bob");
            dirA = a.DataDir;
            dirB = b.DataDir;
            a.Quit();
            b.Quit();
            var users = JsonNode.Parse(File.ReadAllText(Path.Combine(first.DataDir, "users.json"))).AsArray();
            foreach (var u in users)
            {
                int[] slots = (u["nickName"].ToString() == "Amy" ? skills1 : skills2).Split(',').Select(int.Parse).ToArray();
                u["skills"] = new JsonArray(1, 2, 3, 4, 5, 6, 7, 8, 9, 51, 52, 53, 54, 55);
                u["firstSkill"] = slots[0];
                u["secondSkill"] = slots[1];
                u["thirdSkill"] = slots[2];
            }
            File.WriteAllText(Path.Combine(data, "users.json"), users.ToJsonString());
        }
        // The second server reads that file (and may shorten the props clock).
        var env = new Dictionary<string, string>();
        if (clockSeconds != null) env["PROPS_CLOCK_SECONDS"] = clockSeconds;
        var server = new ServerProc(data, env);
        var pa = new PlayerProc(server, dirA);
        var pb = new PlayerProc(server, dirB);
        Flows.WaitLobby(pa);
        Flows.WaitLobby(pb);
        Match(pa);
        server.WaitForLine("plugin PropsFightPlugin");
        Match(pb);
        pa.WaitShow(Game + "/2D/Time", 30, "center \"");
        pb.WaitShow(Game + "/2D/Time", 10, "center \"");
        return (server, pa, pb);
    }

    /// <summary>Waits for the end of the slot's cooldown (the opening one is 10 s).</summary>
    static void SkillReady(PlayerProc p, int slot)
    {
        p.WaitShow(Game + "/2D/Skill/Props/" + slot, 30, "cd <fill=0>");
        WaitGone(p, Game + "/2D/Skill/Props/" + slot, "icon_black", 5);
    }

    static void Skill(PlayerProc p, int slot) => p.Send("click " + Game + "/2D/Skill/Props/" + slot);

    static void WaitGone(PlayerProc p, string path, string text, double seconds)
    {
        var until = DateTime.Now.AddSeconds(seconds);
        while (p.Show(path).Contains(text))
        {
            if (DateTime.Now > until) Assert.Fail(text + " stays in:\n" + p.Show(path));
            Thread.Sleep(200);
        }
    }

    static string Seat(string board, string seat) => Game + "/3D/" + board + "/" + seat + "/BaseSeat(Clone)/BaseSeat";

    /// <summary>
    /// Shoots pieces, each block into the row of its colour (red A, yellow B, blue C, green D) and balls and bombs into
    /// row F, until the board or the check holds; three of a colour side by side clear and attack the rival.
    /// </summary>
    static void PlaceUntil(PlayerProc p, string board, int shots, Func<bool> done)
    {
        for (int n = 0; n < shots; n++)
        {
            if (done()) return;
            string screen = p.Show(Game + "/3D/" + board);
            string pack = p.Show(Game + "/3D/Pack" + board[^1] + "/Pack");
            var m = Regex.Match(pack, board + "_fangkuai_(\\w+)");
            string row = m.Success ? "ABCD"[Array.IndexOf(Colors, m.Groups[1].Value)].ToString() : "F";
            string seat = Enumerable.Range(1, 8).Select(c => row + c).FirstOrDefault(s => !Taken(screen, board, s));
            if (seat != null) p.Send("click " + Seat(board, seat));
            for (var next = DateTime.Now.AddMilliseconds(1400); DateTime.Now < next; Thread.Sleep(100))
            {
                if (done()) return;
            }
        }
        Assert.Fail("the board never got there:\n" + p.Show(Game + "/3D/" + board));
    }

    static bool Taken(string screen, string board, string seat) =>
        Regex.IsMatch(screen, board + "-" + seat + "\n\\s+" + board + "_(fangkuai|o_fangkuai|clock)_");

    /// <summary>A seat of a row holding two same-colour blocks side by side, or null.</summary>
    static string Pair(string screen)
    {
        foreach (char row in "ABCD")
            for (int c = 1; c < 8; c++)
                if (Taken(screen, "play2", row + "" + c) && Taken(screen, "play2", row + "" + (c + 1))) return row + "" + c;
        return null;
    }
}
