/*
 * Walks the tutorial with a player client and checks the mask it draws, the steps the server
 * stores and the tutorial rooms it opens. WalkToTutorialRoom takes a freshly registered player
 * from step 1 through the ranked Match, so a later PlayerProc on the same folder resumes at step
 * 3. Such restarts reach the lobby without registering again, which is how saved progress is
 * checked here. The last test clicks through the ranked panel's demo items and the friend button.
 */
using Xunit;

// The tutorials (Prefab/Tutorials/TutorialsMgr) and the ranked panel's demos, walked by clicks.
public class TutorialTests
{
    const string Mgr = "Canvas/Main/TutorialsMgr";
    const string RankBtn = "Canvas/Main/LobbyInfoPanel/ModelSelect/rank/rank_btn";

    /// <summary>A new user's tutorial from step 1 to its match, which opens the hidden tutorial room.</summary>
    internal static void WalkToTutorialRoom(ServerProc server, PlayerProc player)
    {
        // Mask hole names the one object the mask leaves open, and "Steps" followed by a number is
        // the current step.
        player.WaitShow(Mgr, 10, "Mask hole=" + RankBtn, "Steps\n    1");
        player.Send("click " + RankBtn);
        player.WaitShow(Mgr, 10, "Mask hole=Canvas/Main/JidouPanel/Bg/MatchBtn", "Steps\n    2");
        // The server stores each step, so step 2 must be logged before the Match click and step 3
        // once the room has opened.
        server.WaitForLine("tutorialsStep=2", 10);
        player.Send("click Canvas/Main/JidouPanel/Bg/MatchBtn");
        // The match opens a ranking room flagged isTutorial, not a normal one.
        server.WaitForLine("{isTutorial=True} plugin RankingFightPlugin", 10);
        server.WaitForLine("tutorialsStep=3", 10);
    }

    [Fact]
    public void AStoredStepThatIsNotThereStartsTheTutorialAtStepOne()
    {
        var (server, player) = PracticeTests.LoggedIn("4", "");
        using var s = server;
        using var p = player;
        p.WaitShow(Mgr, 10, "Mask hole=" + RankBtn, "Steps\n    1");
    }

    [Fact]
    public void QuitMidTutorialResumesAtTheSavedStepAndEndsOnce()
    {
        using var server = new ServerProc();
        string dir = Paths.NewFolder("player");
        using (var player = new PlayerProc(server, dir))
        {
            Flows.Register(player, "tutor2");
            WalkToTutorialRoom(server, player);
            player.Quit();
        }
        // Back in the lobby, the tutorial goes on at step 3; its next button ends it as "init".
        using (var player = new PlayerProc(server, dir))
        {
            Flows.WaitLobby(player);
            // After a restart the mask opens only step 3's own next button.
            player.WaitShow(Mgr, 10, "Mask hole=Canvas/Main/TutorialsMgr/Steps/3/next", "Steps\n    3\n      next");
            player.Send("click " + Mgr + "/Steps/3/next");
            server.WaitForLine("tutorialsStatus=init", 10);
            player.Quit();
        }
        using (var player = new PlayerProc(server, dir))
        {
            Flows.WaitLobby(player);
            player.Send("wait 1");
            // Once the tutorial has ended, TutorialsMgr stays inactive on later runs.
            Assert.Contains("no active object", player.Show(Mgr));
            player.Quit();
        }
    }

    [Fact]
    public void FirstPropsPanelVisitWalksThePropsTutorialToItsRoom()
    {
        using var server = new ServerProc();
        string dir = Paths.NewFolder("player");
        using (var player = new PlayerProc(server, dir))
        {
            Flows.Register(player, "tutor3");
            WalkToTutorialRoom(server, player);
            player.Quit();
        }
        using (var player = new PlayerProc(server, dir))
        {
            Flows.WaitLobby(player);
            player.WaitShow(Mgr, 10, "Steps/3/next");
            player.Send("click " + Mgr + "/Steps/3/next");
            server.WaitForLine("tutorialsStatus=init", 10);
            player.Send("click Canvas/Main/LobbyInfoPanel/ModelSelect/props/props_btn");
            // With step 3 ended, opening the props panel starts step 7 at sub-step 1, masked to
            // the props MatchBtn.
            player.WaitShow(Mgr, 10, "Mask hole=Canvas/Main/PropPanel/Bg/MatchBtn", "Steps\n    7\n      1");
            player.Send("click Canvas/Main/PropPanel/Bg/MatchBtn");
            server.WaitForLine("{isTutorial=True} plugin PropsFightPlugin", 10);
            // Matching opens a props tutorial room and stores step 7-2.
            server.WaitForLine("tutorialsStep=7-2", 10);
            player.Quit();
        }
    }

    [Fact]
    public void RankedPanelDemoItemsPlayTheirLoops()
    {
        using var server = new ServerProc();
        using var player = new PlayerProc(server);
        Flows.Register(player, "demo1");
        player.Send("click " + RankBtn);
        const string bg = "Canvas/Main/JidouPanel/Bg";
        // Each item loads Prefab/Demo/<name>; the shown child is one its loop turns on.
        foreach (var (item, effect) in new[] { ("Ball", "qiu_baozha_green"), ("Boom", "zhadan_baozha"), ("freezeFangKuai", "D5"), ("AttackSkill", "chuansongmen_blue") })
        {
            player.Send("click " + bg + "/" + item);
            // Each click must change the title, load that item's clone into Demo, and show its
            // effect child.
            player.WaitShow(bg, 10, "Title \"" + item + "\"", "Demo\n    " + item + "(Clone)", effect);
        }
        // The loop clears and plays again.
        player.WaitShow(bg + "/Demo", 5, "A3\n      B4");
        player.WaitShow(bg + "/Demo", 5, "chuansongmen_blue");

        // PK-a-friend opens the friend list and switches back to its linked demo.
        player.Send("click " + bg + "/Ball");
        player.WaitShow(bg, 10, "Ball(Clone)");
        player.Send("click " + bg + "/FriendPk");
        player.WaitShow(bg, 10, "Title \"AttackSkill\"", "AttackSkill(Clone)");
        // The friend list opening is seen only through the analytics event logged by the player
        // client.
        player.WaitForLine("[Umeng] Event FriendList");
        player.Quit();
    }
}
