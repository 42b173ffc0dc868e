using System.IO;
using System.Linq;
using System.Text.Json.Nodes;
using Xunit;

// The lobby's own panels (issue 6): profile, avatar, bag and skins, fatigue and shop, share, ad, tips, settings, sign-in, tasks.
public class LobbyPanelTests
{
    const string Lobby = "Canvas/Main/LobbyInfoPanel";

    static int Count(Proc p, string text) => p.Lines.Count(l => l.Contains(text));

    [Fact]
    public void BagShowsOwnedSkinsAfterAnUnownedFirstOneAsOwnedAndEquipsThem()
    {
        using var server = Flows.Server(Flows.User("s1", "Sky", 2).Replace("\"skinCode\":1,\"skins\":[1]", "\"skinCode\":2,\"skins\":[2,3]"));
        using var p = Flows.Login(server, "s1");
        p.Send("click " + Lobby + "/BtnPanel/BagBtn");
        var skin = p.WaitShow("Canvas/Main/BagPanel/Image/Grid/3", 10, "look <UI/Main/Bag/skinImg/3/look>");
        Assert.DoesNotContain("buy", skin);
        Assert.DoesNotContain("grey", skin);
        p.Send("click Canvas/Main/BagPanel/Image/Grid/3");
        p.WaitShow(Lobby + "/ImageEffect", 10, "skinImg/3/look_big");
    }

    [Fact]
    public void ProfileAvatarBagShopShareAndAd()
    {
        using var server = new ServerProc();
        using var p = new PlayerProc(server);
        Flows.Register(p, "Alice", head: 2);

        // Profile card, copy id, then another avatar: changeHead, the lobby head, and chat type 8 to each friend pin.
        p.Send("click " + Lobby + "/headImg/headBg");
        var card = p.WaitShow("Canvas/Main/UserInfoPanel", 10, "name \"Alice\"", "integral \"0\"", "id \"ID:");
        p.Send("click Canvas/Main/UserInfoPanel/Content/copy");
        p.WaitShow("Canvas/Main/TipPanel", 5, "复制成功");
        p.WaitForLine("CopyTextToClipboard(" + card.Split("id \"ID:")[1].Split('"')[0] + ")", 5);
        p.Send("click Canvas/Main/UserInfoPanel/Content/head");
        p.Send("click Canvas/Main/HeadEditPanel/Bg/Grid/3");
        p.WaitShow(Lobby + "/headImg", 10, "headImg <UI/Main/Head/3>");
        server.WaitForLine("{\"messageType\":8,\"messageContent\":{\"headImg\":3}}", 10);
        Assert.DoesNotContain("HeadEditPanel", p.Show("Canvas/Main"));
        p.Send("click Canvas/Main/UserInfoPanel/Mask");
        p.WaitShow("Canvas/Main", 5, "LobbyInfoPanel");
        Assert.DoesNotContain("UserInfoPanel", p.Show("Canvas/Main"));

        // Bag: buy skin 2 (200 of 300 square), equip it, then skin 4 (1000) is too dear: the fatigue panel opens.
        p.Send("click " + Lobby + "/BtnPanel/BagBtn");
        p.WaitShow("Canvas/Main/BagPanel", 10, "buy <UI/Main/Bag/200buy>");
        p.Send("click Canvas/Main/BagPanel/Image/Grid/2/buy");
        p.Send("click Canvas/Main/ConfirmPanel/Bg/okBtn");
        p.WaitShow(Lobby + "/fatigueBg", 10, "Text \"100\"");
        Assert.DoesNotContain("200buy", p.Show("Canvas/Main/BagPanel"));
        p.Send("click Canvas/Main/BagPanel/Image/Grid/2");
        p.WaitShow(Lobby + "/ImageEffect", 10, "skinImg/2/look_big");
        p.Send("click Canvas/Main/BagPanel/Image/Grid/4/buy");
        p.Send("click Canvas/Main/ConfirmPanel/Bg/okBtn");
        var screen = p.WaitShow("Canvas/Main", 10, "GetFatiguePanel");
        Assert.DoesNotContain("BagPanel", screen);
        Assert.Contains("Text \"100\"", p.Show(Lobby + "/fatigueBg"));

        // The fatigue panel's ad button: ready, plays to the end, and the header asks the server again.
        p.WaitShow("Canvas/Main/GetFatiguePanel", 5, "adBtn [btn]");
        int infos = Count(server, "user/getUserInfo");
        p.Send("click Canvas/Main/GetFatiguePanel/Bg/adBtn");
        p.WaitForLine("[Ads] rewardedVideo -> Finished", 10);
        server.WaitForLine("user/getUserInfo", 5);
        for (int i = 0; i < 50 && Count(server, "user/getUserInfo") == infos; i++) System.Threading.Thread.Sleep(100);
        Assert.True(Count(server, "user/getUserInfo") > infos);

        // Its shop button opens the scene's shop panel; the lobby mask hides it again.
        p.Send("click Canvas/Main/GetFatiguePanel/Bg/shopBtn");
        screen = p.WaitShow("Canvas/Main", 5, "Mask [btn]");
        Assert.Contains("  ShopPanel", screen.Split('\n').Last());
        Assert.DoesNotContain("GetFatiguePanel", screen);
        p.Send("wait 0.3");
        p.Send("click Canvas/Main/Mask");
        p.WaitShow("Canvas/Main", 5, "ShopPanel (scale 0)");

        // The "+" opens the fatigue panel again; its mask closes it.
        p.Send("click " + Lobby + "/fatigueBg/fatigue/Button");
        p.WaitShow("Canvas/Main", 5, "GetFatiguePanel");
        p.Send("click Canvas/Main/GetFatiguePanel/Mask");
        for (int i = 0; i < 20 && p.Show("Canvas/Main").Contains("GetFatiguePanel"); i++) System.Threading.Thread.Sleep(100);
        Assert.DoesNotContain("GetFatiguePanel", p.Show("Canvas/Main"));

        // Share: the share service gets the invitation with the user id.
        p.Send("click " + Lobby + "/ShareBtn");
        p.WaitForLine("[Share] ", 5);
        p.WaitShow("Canvas/Main/TipPanel", 5, "分享成功");
    }

    [Fact]
    public void SettingsAndLogout()
    {
        using var server = new ServerProc();
        using var p = new PlayerProc(server);
        Flows.Register(p, "Carol");

        // Settings: sound and music off, kept in PlayerPrefs; the mask closes the panel.
        p.Send("click " + Lobby + "/settings");
        p.WaitShow("Canvas/Main/SettingsPanel", 5, "audio_open", "music_open");
        p.Send("click Canvas/Main/SettingsPanel/bg/VoiceBtn");
        p.Send("click Canvas/Main/SettingsPanel/bg/MusicBtn");
        p.WaitShow("Canvas/Main/SettingsPanel", 5, "audio_close", "music_close");
        p.WaitShow(null, 5, "main_background loop (muted)");
        p.Send("click Canvas/Main/SettingsPanel/bg/ContactBtn");
        p.WaitShow("Canvas/Main", 5, "ContactPanel");
        p.Send("click Canvas/Main/ContactPanel/Mask");
        p.Send("click Canvas/Main/Mask");
        p.WaitShow("Canvas/Main", 5, "LobbyInfoPanel");
        Assert.DoesNotContain("SettingsPanel", p.Show("Canvas/Main"));
        Assert.DoesNotContain("ContactPanel", p.Show("Canvas/Main"));

        // Reopened, the panel reads PlayerPrefs; logout drops the saved account and returns to the login panel.
        p.Send("click " + Lobby + "/settings");
        p.WaitShow("Canvas/Main/SettingsPanel", 5, "audio_close", "music_close");
        p.Send("click Canvas/Main/SettingsPanel/bg/LogoutBtn");
        p.WaitShow("Canvas/Main", 10, "touristLoginBtn");
        Assert.DoesNotContain("LobbyInfoPanel", p.Show("Canvas/Main"));
        p.Quit();
        using var again = new PlayerProc(server, p.DataDir);
        again.WaitShow("Canvas/Main", 30, "touristLoginBtn");
    }

    [Fact]
    public void SignInTasksAndTipsOnALaterEntry()
    {
        var dir = Paths.NewFolder("server");
        string playerDir;
        using (var server = new ServerProc(dir))
        using (var p = new PlayerProc(server))
        {
            Flows.Register(p, "Dave");
            Assert.DoesNotContain("SignInPanel", p.Show("Canvas/Main"));
            playerDir = p.DataDir;
            p.Quit();
        }
        // Ten matches played: the first growth task is reached, the day task (3 today) is not. Tutorial done.
        var file = Path.Combine(dir, "users.json");
        var users = JsonNode.Parse(File.ReadAllText(file)).AsArray();
        users[0]["totalMatches"] = 10;
        users[0]["tutorialsStep"] = "";
        File.WriteAllText(file, users.ToJsonString());

        using (var server = new ServerProc(dir))
        {
            using (var p = new PlayerProc(server, playerDir))
            {
                Flows.WaitLobby(p);
                // Sign-in opens by itself; signing counts the day (+25 square) and closes it.
                p.WaitShow("Canvas/Main/SignInPanel", 10, "btn", "day_count \"0\"");
                p.Send("click Canvas/Main/SignInPanel/Sign/btn");
                p.WaitShow(Lobby + "/fatigueBg", 10, "Text \"325\"");
                Assert.DoesNotContain("SignInPanel", p.Show("Canvas/Main"));
                p.Send("click " + Lobby + "/SignInBtn");
                var sign = p.WaitShow("Canvas/Main/SignInPanel", 5, "day_count \"1\"");
                Assert.DoesNotMatch("\\n\\s*btn", sign);
                p.Send("click Canvas/Main/SignInPanel/Mask");

                // Tasks: the growth reward is claimable, the day one is not; claiming adds 100 and shows it finished.
                var tasks = p.WaitShow("Canvas/Main/TaskPanel/Content", 10, "ProcessText \"10/10\"", "ProcessText \"0/3\"");
                Assert.DoesNotContain("GetReward", tasks.Split("Week")[0]);
                Assert.DoesNotContain("SignInPanel", p.Show("Canvas/Main"));
                p.Send("click Canvas/Main/TaskPanel/Content/Growth/First/Bg/GetReward");
                p.WaitShow(Lobby + "/fatigueBg", 15, "Text \"425\"");
                Assert.Contains("Finished", p.Show("Canvas/Main/TaskPanel/Content/Growth/First"));
                p.Send("click Canvas/Main/TaskPanel/Mask");
                for (int i = 0; i < 20 && p.Show("Canvas/Main").Contains("TaskPanel"); i++) System.Threading.Thread.Sleep(100);
                Assert.DoesNotContain("TaskPanel", p.Show("Canvas/Main"));

                // Tips: the match view shows one of tip/tips' ranked or common tips.
                p.Send("click " + Lobby + "/ModelSelect/rank/rank_btn");
                p.WaitShow("Canvas/Main", 10, "JidouPanel");
                p.Send("click Canvas/Main/JidouPanel/Bg/MatchBtn");
                var hint = p.WaitShow(Lobby + "/cancelBtn", 10, "小提示:");
                Assert.True(new[] { "排位赛获胜可以获得积分", "倒计时结束会自动发射", "连续消除可以获得连击奖励", "被攻击前尽快消除方块" }.Any(hint.Contains), hint);
                p.Send("click " + Lobby + "/cancelBtn/cancelBtn");
                p.WaitShow(Lobby, 10, "ModelSelect");
                p.Quit();
            }
            // Signed today: no panel by itself on the next entry.
            using var next = new PlayerProc(server, playerDir);
            Flows.WaitLobby(next);
            next.WaitShow("Canvas/Main", 10, "TaskPanel");
            Assert.DoesNotContain("SignInPanel", next.Show("Canvas/Main"));
        }
    }
}
