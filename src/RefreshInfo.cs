/*
 * Fills the lobby info panel from the cached player data, then asks the server for fresh user data
 * and repaints the panel from the reply. refresh looks up the panel's Text, Image and Transform
 * parts and stores them in static fields. getUserInfo, the request callback, writes to those same
 * fields, so refresh must run before any reply arrives. On a reply it replaces
 * PlayerInfo.UserInfo, shows a reward tip when the square count rose, lights the streak stars and,
 * if the score changed, sends the new score to pinned friends over the chat client.
 */
using BestHTTP;
using LitJson;
using UnityEngine;
using UnityEngine.UI;
using System.Collections.Generic;

/// <summary>
/// 用户个人信息
/// </summary>
public static class RefreshInfo
{
    private static Transform lobbyInfoPanel;

    //昵称
    private static Text nickName;

    //体力
    private static Text fatigue;

    //积分
    private static Text integral;

    //头像
    private static Image headImg;

    //装备皮肤
    private static Image equipImg;

    //连胜
    private static Transform liansheng;

    //UI刷新
    public static void refresh()
    {
        // The panel and its parts are looked up again on every call, so they follow the current
        // CanvasMain.
        lobbyInfoPanel = GameMethod.CanvasMain.Find("LobbyInfoPanel");
        nickName = lobbyInfoPanel.Find("headImg/nameBg/Text").GetComponent<Text>();
        fatigue = lobbyInfoPanel.Find("fatigueBg/fatigue/Text").GetComponent<Text>();
        integral = lobbyInfoPanel.Find("headImg/integral").GetComponent<Text>();
        headImg = lobbyInfoPanel.Find("headImg").GetComponent<Image>();
        equipImg = lobbyInfoPanel.Find("ImageEffect/Logo_Lobby").GetComponent<Image>();
        liansheng = lobbyInfoPanel.Find("liansheng");
        //设置基础信息

        nickName.text = PlayerInfo.UserInfo.nickName;
        // The sprite paths are built from headImg and skinCode, and ResourceUtil caches them by
        // that path.
        headImg.sprite = ResourceUtil.getSprite("UI/Main/Head/" + PlayerInfo.UserInfo.headImg);
        equipImg.sprite = ResourceUtil.getSprite("UI/Main/Bag/skinImg/" + PlayerInfo.UserInfo.skinCode + "/look_big");
        integral.text = PlayerInfo.UserInfo.integral + "";
        fatigue.text = PlayerInfo.UserInfo.square + "";

        //基础信息无法实时更新
        Singleton<HttpHelper>.Instance.requestByUri("user/getUserInfo", getUserInfo);

    }
    //请求用户信息
    public static void getUserInfo(HTTPRequest request, HTTPResponse response)
    {
        // A null response leaves both the panel and PlayerInfo unchanged.
        if (response != null)
        {
            UserInfo detailUserInfo = JsonMapper.ToObject<UserInfo>(response.DataAsText);
            //记录方块
            int recordSquare = PlayerInfo.UserInfo.square;
            //积分
            int recordIntegral = PlayerInfo.UserInfo.integral;
            //玩家数据
            PlayerInfo.UserInfo = detailUserInfo;
            //设置基础信息
            nickName.text = PlayerInfo.UserInfo.nickName;
            headImg.sprite = ResourceUtil.getSprite("UI/Main/Head/" + PlayerInfo.UserInfo.headImg);
            equipImg.sprite = ResourceUtil.getSprite("UI/Main/Bag/skinImg/" + PlayerInfo.UserInfo.skinCode + "/look_big");
            integral.text = PlayerInfo.UserInfo.integral + "";
            //方块数量有变化
            if (PlayerInfo.UserInfo.square - recordSquare > 0 && recordSquare >= 0)
            {
                //提示
                TipHelper.rewardTip(PlayerInfo.UserInfo.square - recordSquare);
            }
            else
            {
                // This branch runs when the count fell, stayed the same, or the old count was
                // negative. For example, old 10 and new 15 calls rewardTip(5) and leaves the text
                // here untouched, while old 15 and new 10 sets the text to 10.
                fatigue.text = detailUserInfo.square + "";
            }

            //刷新连胜星星
            for (int i = 1; i <= 3; i++)
            {
                // Star i (xing_1 to xing_3) turns white when liansheng is at least i and grey
                // otherwise. With liansheng 2, stars 1 and 2 light up; any value of 3 or more
                // lights all three.
                Transform xtrans = liansheng.Find("xing_" + i);
                if (PlayerInfo.UserInfo.liansheng >= i)
                {
                    xtrans.GetComponent<Image>().color = new Color(1, 1, 1);
                }
                else
                {
                    xtrans.GetComponent<Image>().color = new Color(0.28f, 0.28f, 0.28f);
                }
            }

            //积分有变化
            if (recordIntegral != PlayerInfo.UserInfo.integral)
            {
                string[] pins = FriendRankInfo.getPinsFriend();
                // A null or empty pinned list sends nothing.
                if (pins != null && pins.Length > 0)
                {
                    foreach (string person in pins)
                    {
                        ChatMessage message = new ChatMessage();
                        message.messageType = (int)ChatMessageType.update_integral;
                        Dictionary<string, object> dict = new Dictionary<string, object>();
                        dict.Add("integral", PlayerInfo.UserInfo.integral);
                        message.messageContent = dict;
                        // Each pinned friend gets one private update_integral message, sent as
                        // JSON, whose content holds the new score under "integral".
                        GameMethod.getChatServerScript.chatClient.SendPrivateMessage(person, JsonMapper.ToJson(message), false);
                    }
                }
            }
        }
    }
}
