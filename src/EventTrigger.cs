/*
 * Holds analytics event names and forwards events to Umeng.Analytics.Event, with or without string
 * attributes and an integer value. The name fields are public static and not readonly, so any code
 * can reassign them.
 */
using UnityEngine;
using System.Collections.Generic;
/// <summary>
/// 统计事件
/// </summary>
public class EventTrigger
{
    /// <summary>
    /// Each name field holds its own name as its text, so passing EventTrigger.Login sends the
    /// event key "Login".
    /// </summary>
    public static string Login = "Login";

    public static string Register = "Register";
    public static string RegisterSuccess = "RegisterSuccess";

    public static string Bag = "Bag";

    public static string FriendList = "FriendList";
    public static string GameBegin = "GameBegin";
    public static string GameEnd = "GameEnd";
    public static string ModeEnter = "ModeEnter";
    public static string RankList = "RankList";

    public static string ShareShow = "ShareShow";

    public static string Shop = "Shop";
    public static string ShowAd = "ShowAd";

    public static string TaskOpen = "TaskOpen";
    public static string TaskReward = "TaskReward";

    public static string Tutorials = "Tutorials";

    public static string UserInfoOpen = "UserInfoOpen";

    public static string BuySkin = "BuySkin";
    public static string BuySquare = "BuySquare";
    public static string ChangeSkin = "ChangeSkin";


    /// <summary>
    /// 统计事件,并附带参数
    /// </summary>
    /// <param name="key">对象名</param>
    /// <param name="attrs">对象参数</param>
    public static void trigger(string key, Dictionary<string, string> attrs)
    {
        Umeng.Analytics.Event(key, attrs);
    }

    /// <summary>
    /// 统计事件，并附带参数和变量
    /// </summary>
    /// <param name="key">对象名</param>
    /// <param name="attrs">事件参数</param>
    /// <param name="value">事件变量</param>
    public static void trigger(string key, Dictionary<string, string> attrs, int value)
    {
        // The int goes to Umeng unchanged as the event's numeric value, next to the attributes.
        Umeng.Analytics.Event(key, attrs, value);
    }

    /// <summary>
    /// 统计事件
    /// </summary>
    public static void trigger(string key)
    {
        Umeng.Analytics.Event(key);
    }
}
