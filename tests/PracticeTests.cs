using System;
using System.Collections.Generic;
using System.IO;
using Xunit;

// Practice and tutorial matches (issue 10): one-player rooms where the fight plugin plays the robot's seat (play2).
public class PracticeTests
{
    const string Game = "Canvas/Game/Game";
    const string Over = "Canvas/Game/GameOver";
    const string Mgr = "Canvas/Main/TutorialsMgr";

    /// <summary>A server whose data holds one user with these tutorial fields, and that user logged in to the lobby.</summary>
    internal static (ServerProc, PlayerProc) LoggedIn(string step, string status, string propsClock = null)
    {
        string data = Paths.NewFolder("server");
        File.WriteAllText(Path.Combine(data, "users.json"), "[{\"pin\":\"pinp1\",\"userId\":\"100002\",\"nickName\":\"Pat\",\"headImg\":2,"
            + "\"skinCode\":1,\"skins\":[1],\"firstSkill\":1,\"secondSkill\":2,\"thirdSkill\":51,\"skills\":[1,2,51],\"deviceId\":\"device-p1\","
            + "\"tutorialsStep\":\"" + step + "\",\"tutorialsStatus\":\"" + status + "\"}]");
        var env = new Dictionary<string, string>();
        if (propsClock != null) env["PROPS_CLOCK_SECONDS"] = propsClock;
        var server = new ServerProc(data, env);
        return (server, Flows.Login(server, "p1"));
    }

    /// <summary>The intro names the robot as the rival, then the robot's pieces land on its board.</summary>
    static void RobotPlays(PlayerProc player)
    {
        player.WaitShow("Canvas/Ready(Clone)", 20, "text \"robot\"");
        player.WaitShow(Game + "/3D/play2", 30, "play2_fangkuai_");
    }

    /// <summary>Waits for the result panel, leaves it and returns the lobby screen.</summary>
    static string PlayToTheEnd(PlayerProc player, double seconds, params string[] result)
    {
        string over = player.WaitShow(Over, seconds, result);
        player.Send("click " + Over + "/" + (over.Contains("yes_additional") ? "yes_additional" : "no_additional") + "/leaveBtn");
        player.WaitForLine("GameStateManager: enter Lobby");
        return player.WaitShow("Canvas/Main", 10, "LobbyInfoPanel");
    }

    /// <summary>Opens a mode panel, closes it with its close button, and opens it again.</summary>
    static void CloseAndOpenAgain(PlayerProc player, string button, string panel)
    {
        player.Send("click " + button);
        player.WaitShow("Canvas/Main/" + panel, 10, "CloseBtn");
        player.Send("click Canvas/Main/" + panel + "/CloseBtn");
        player.Send("wait 0.2");
        Assert.DoesNotContain(panel, player.Show("Canvas/Main"));
        player.Send("click " + button);
        player.WaitShow("Canvas/Main/" + panel, 10, "CloseBtn");
    }

    [Fact]
    public void RankedPracticePlaysTheRobotToGameOver()
    {
        var (server, player) = LoggedIn("6-2", "init-prop");
        using var s = server;
        using var p = player;
        CloseAndOpenAgain(p, "Canvas/Main/LobbyInfoPanel/ModelSelect/rank/rank_btn", "JidouPanel");
        p.Send("click Canvas/Main/JidouPanel/Bg/ParticeBtn");
        p.Send("click Canvas/Main/ConfirmPanel/Bg/okBtn");
        server.WaitForLine("{isPractice=True} plugin RankingFightPlugin");
        RobotPlays(p);
        // The robot leaves its board to fill: the player wins, with no score in practice. The fill takes about 90 s, longer
        // when the pieces dealt to the robot clear its blocks.
        string over = p.WaitShow(Over, 240, "win", "score0", "no_additional");
        Assert.DoesNotContain("liansheng", over);
        server.WaitForLine("won by pinp1");
        Assert.Contains("integral \"0\"", PlayToTheEnd(p, 5, "leaveBtn"));
    }

    [Fact]
    public void PropsPracticePlaysTheRobotWithSkillsToGameOver()
    {
        var (server, player) = LoggedIn("6-2", "init-prop", "15");
        using var s = server;
        using var p = player;
        CloseAndOpenAgain(p, "Canvas/Main/LobbyInfoPanel/ModelSelect/props/props_btn", "PropPanel");
        p.WaitShow("Canvas/Main/PropPanel/Bg", 10, "ParticeBtn");
        p.Send("click Canvas/Main/PropPanel/Bg/ParticeBtn");
        p.Send("click Canvas/Main/ConfirmPanel/Bg/okBtn");
        server.WaitForLine("{isPractice=True} plugin PropsFightPlugin");
        RobotPlays(p);
        // Smoke, once the opening cooldown is over, covers the robot's board.
        string skill = Game + "/2D/Skill/Props/1";
        p.WaitShow(skill, 20, "icon_black");
        var until = DateTime.Now.AddSeconds(15);
        while (p.Show(skill).Contains("icon_black")) Assert.True(DateTime.Now < until, "the skill stays locked");
        p.Send("click " + skill);
        server.WaitForLine("skill 1 of play1 done", 5);
        p.WaitShow(Game + "/3D/center2", 5, "smoke");
        // The shortened clock runs out, the doom blocks fill the boards.
        p.WaitShow(Game + "/2D/Time", 30, "jianglin");
        PlayToTheEnd(p, 60, "leaveBtn");
        server.WaitForLine("props match in room");
    }

    [Fact]
    public void FirstRunTutorialMatchShowsTheHintAndTheTutorialEndsAfterIt()
    {
        using var server = new ServerProc();
        using var player = new PlayerProc(server);
        Flows.Register(player, "tutor4");
        TutorialTests.WalkToTutorialRoom(server, player);
        RobotPlays(player);
        player.WaitShow("Canvas/Game", 10, "TutorialHint(Clone)\n    hand");
        PlayToTheEnd(player, 150, "win", "leaveBtn");
        // Back in the lobby the tutorial goes on at its last step, in the same session.
        player.WaitShow(Mgr, 10, "Steps\n    3\n      next");
        player.Send("click " + Mgr + "/Steps/3/next");
        server.WaitForLine("tutorialsStatus=init", 10);
    }

    [Fact]
    public void PropsTutorialMatchEndsAndThePropsTutorialIsOver()
    {
        var (server, player) = LoggedIn("3", "init", "12");
        using var s = server;
        using var p = player;
        p.Send("click Canvas/Main/LobbyInfoPanel/ModelSelect/props/props_btn");
        p.WaitShow(Mgr, 10, "Mask hole=Canvas/Main/PropPanel/Bg/MatchBtn");
        p.Send("click Canvas/Main/PropPanel/Bg/MatchBtn");
        server.WaitForLine("{isTutorial=True} plugin PropsFightPlugin");
        RobotPlays(p);
        // The tutorial match points at the first skill once its opening cooldown is over.
        p.WaitShow(Game + "/2D/Skill/Props/1", 20, "TutorialHint");
        PlayToTheEnd(p, 60, "leaveBtn");
        p.WaitShow(Mgr, 10, "Steps/7/2/next");
        p.Send("click " + Mgr + "/Steps/7/2/next");
        server.WaitForLine("tutorialsStatus=init-prop", 10);
    }
}
