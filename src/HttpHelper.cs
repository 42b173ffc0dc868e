/*
 * Builds and sends BestHTTP requests to the game backend, one method per endpoint. Almost every
 * endpoint goes through getRequest, which uses host plus uri as given in TEST_MODE, or otherwise
 * swaps the domain for an IP from HttpDnsUtil and keeps the domain in the Host header. Most
 * endpoints POST form fields that include the current player's pin from PlayerInfo.UserInfo, so
 * that profile must be set before they are called. Responses go to the caller's callback, except
 * for the two tutorial methods.
 */
using System;
using UnityEngine;
using BestHTTP;
using LitJson;
using System.Text;

/**
 * 网络请求管理
 */
public class HttpHelper : Singleton<HttpHelper>
{
    /// <summary>
    /// These static hosts also feed HttpDnsUtil.init; noticeHost and downLoadUrl copy them when the
    /// singleton is constructed, so later edits to these fields do not reach those URLs.
    /// </summary>
    public static string baseHost = "app.sample-service.example";
    public static string baseNoticeHost = "notice.sample-service.example";
    public static string baseDownLoadHost = "update.sample-service.example";
    public string noticeHost = "https://" + baseNoticeHost + "/";
    public string downLoadUrl = "https://" + baseDownLoadHost + "/";

    /// <summary>
    /// Written out in full rather than built from baseHost, so editing baseHost alone leaves this
    /// URL unchanged.
    /// </summary>
    public string host = "https://app.sample-service.example/";

    /// <summary>
    /// When true, getRequest skips the DNS lookup and the Host header, and always sets the JSON
    /// Content-Type.
    /// </summary>
    public static bool TEST_MODE = false;

    public string getVersionUrl()
    {
        return downLoadUrl;
    }

    /// <summary>
    /// The requestUrl overloads bypass getRequest, so no IP substitution happens here.
    /// </summary>
    public void requestUrl(string url, OnRequestFinishedDelegate callBack)
    {
        HTTPRequest req = new HTTPRequest(new Uri(url), HTTPMethods.Get, callBack);
        req.SetHeader("Content-Type", "application/json; charset=UTF-8");
        req.Send();
    }

    /// <summary>
    /// An explicit Host header lets a URL written with an IP still name the intended domain.
    /// </summary>
    public void requestUrl(string url, string host, OnRequestFinishedDelegate callBack)
    {
        HTTPRequest req = new HTTPRequest(new Uri(url), HTTPMethods.Get, callBack);
        req.SetHeader("Content-Type", "application/json; charset=UTF-8");
        req.SetHeader("Host",host);
        req.Send();
    }

    /// <summary>
    /// Sends without a callback, so the response is never observed.
    /// </summary>
    public void requestUrl(string url)
    {
        HTTPRequest req = new HTTPRequest(new Uri(url), HTTPMethods.Get);
        req.SetHeader("Content-Type", "application/json; charset=UTF-8");
        req.Send();
    }

    public HTTPRequest getRequest(string host, string uri, HTTPMethods method, OnRequestFinishedDelegate callBack)
    {
        // Defaults jsonType to true, so the JSON Content-Type is set.
        return getRequest(host, uri, method, callBack, true);
    }

    public HTTPRequest getRequest(string host, string uri, HTTPMethods method, OnRequestFinishedDelegate callBack, bool jsonType)
    {
        HTTPRequest req = null;
        if (TEST_MODE)
        {
            string url = host + uri;
            if (callBack == null)
            {
                // A null callback selects the constructor without one, so callers such as
                // putTutorialProcess get a request with no response handler.
                req = new HTTPRequest(new Uri(url), method);
            }
            else
            {
                req = new HTTPRequest(new Uri(url), method, callBack);
            }
            req.SetHeader("Content-Type", "application/json; charset=UTF-8");
        }
        else
        {
            // domain 和 解析之后的ip
            Uri hostUri = new Uri(host);
            // Uri.Host yields only the domain, without scheme, port or path, which is what the DNS
            // lookup and the Host header need.
            string domain = hostUri.Host;
            // On a failed lookup this returns the domain itself, so the Replace below leaves the
            // URL as it was.
            string ip = HttpDnsUtil.GetInstance().getIpByHost(domain);

            string url = host + uri;
            // 如果httpDns没连接上的话
            if (ip != null && !"".Equals(ip)) {
                url = host.Replace(domain,ip) + uri;
            }

            if (callBack == null)
            {
                req = new HTTPRequest(new Uri(url), method);
            }
            else
            {
                req = new HTTPRequest(new Uri(url), method, callBack);
            }
            // jsonType false leaves Content-Type unset, as requestVerifyPay needs, since it sends
            // a raw body instead of form fields.
            if (jsonType) {
                req.SetHeader("Content-Type", "application/json; charset=UTF-8");
            }
            // Keeps the original domain visible to the server while the connection itself goes to
            // the resolved IP.
            req.SetHeader("Host",domain);
        }
        return req;
    }

    /**
     * 登陆
     */
    public void requestLogin(string loginAccount, LoginType type, String uri, OnRequestFinishedDelegate callBack)
    {
        // The login path comes from the caller, so one method serves several login routes.
        HTTPRequest req = getRequest(host, uri, HTTPMethods.Post, callBack);
        req.AddField("deviceId", loginAccount);
        req.AddField("deviceMode", SystemInfo.deviceModel);
        // The enum is sent as its integer value in string form.
        req.AddField("loginType", (int)type + "");

        req.Send();
    }


    /**
     * 注册
     */
    public void requestRegister(LoginType type, string nickName, string headImg, string country, bool exists, OnRequestFinishedDelegate callBack)
    {
        // Unlike requestLogin, the device ID is read here from Unity rather than passed in by the
        // caller.
        string loginAccount = SystemInfo.deviceUniqueIdentifier;

        HTTPRequest req = getRequest(host, "user/register", HTTPMethods.Post, callBack);
        req.AddField("deviceId", loginAccount);
        req.AddField("nickName", nickName);
        req.AddField("headImg", headImg);
        req.AddField("country", country);
        req.AddField("deviceMode", SystemInfo.deviceModel);

        req.AddField("registerType", (int)type + "");
        // Concatenating a bool gives "True" or "False" with a capital letter.
        req.AddField("exists", exists + "");
        req.Send();
    }

    public void requestByUri(String uri, OnRequestFinishedDelegate callBack)
    {
        HTTPRequest req = getRequest(host, uri, HTTPMethods.Post, callBack);
        // Posts only the pin, to whatever path the caller supplies.
        req.AddField("pin", PlayerInfo.UserInfo.pin);
        req.Send();
    }

    public void requestVerifyPay(PayReceipt receipt, OnRequestFinishedDelegate callBack)
    {
        // jsonType false is passed because the body is raw JSON bytes, not form fields.
        HTTPRequest req = getRequest(host, "pay/verify", HTTPMethods.Post, callBack, false);
        // Overwrites the receipt's Pin with the current player's pin before it is serialised.
        receipt.Pin = PlayerInfo.UserInfo.pin;
        req.RawData = Encoding.UTF8.GetBytes(JsonMapper.ToJson(receipt));
        req.Send();
    }

    /**
     * 批量查询用户信息
     */
    public void getUserInfos(string pins, OnRequestFinishedDelegate callBack)
    {
        HTTPRequest req = getRequest(host, "user/getUserInfos", HTTPMethods.Post, callBack);
        // The pins string is sent unchanged, so its separator format is set by the caller.
        req.AddField("pins", pins);
        req.Send();
    }

    /**
     * 查找 玩家信息
     */
    public void getUserInfo(string pin, OnRequestFinishedDelegate callBack)
    {
        HTTPRequest req = getRequest(host, "user/getUserInfo", HTTPMethods.Post, callBack);
        req.AddField("pin", pin);
        req.Send();
    }

    public void updateNickName(string nickName, OnRequestFinishedDelegate callBack)
    {
        HTTPRequest req = getRequest(host, "user/updateNickName", HTTPMethods.Post, callBack);
        req.AddField("pin", PlayerInfo.UserInfo.pin);
        req.AddField("nickName", nickName);
        req.Send();
    }

    /**
     * 领取 在线奖励
     */
    public void reward(OnRequestFinishedDelegate callBack)
    {
        HTTPRequest req = getRequest(host, "user/rewardPlayerResult", HTTPMethods.Post, callBack);
        req.AddField("pin", PlayerInfo.UserInfo.pin);
        req.Send();
    }

    //商店买装扮
    public void buySkin(string code, OnRequestFinishedDelegate callBack)
    {
        HTTPRequest req = getRequest(host, "user/buySkin", HTTPMethods.Post, callBack);
        req.AddField("code", code);
        req.AddField("pin", PlayerInfo.UserInfo.pin);
        req.Send();
    }

    //背包换装扮
    public void takeSkin(string code, OnRequestFinishedDelegate callBack)
    {
        HTTPRequest req = getRequest(host, "user/takeSkin", HTTPMethods.Post, callBack);
        req.AddField("code", code + "");
        req.AddField("pin", PlayerInfo.UserInfo.pin);
        req.Send();
    }

    //背包换头像
    public void changeHead(string head, OnRequestFinishedDelegate callBack)
    {
        HTTPRequest req = getRequest(host, "user/changeHead", HTTPMethods.Post, callBack);
        req.AddField("headNum", head);
        req.AddField("pin", PlayerInfo.UserInfo.pin);
        req.Send();

    }

    public void getNotices(OnRequestFinishedDelegate callBack)
    {
        // Uses noticeHost instead of host and sends no fields, not even the pin.
        HTTPRequest req = getRequest(noticeHost, "notice/get", HTTPMethods.Post, callBack);
        req.Send();
    }

    /**
     * 好友列表
     */
    public void getFriendRankList(int pageNum, OnRequestFinishedDelegate callBack)
    {
        HTTPRequest req = getRequest(host, "rank/list", HTTPMethods.Post, callBack);
        req.AddField("pin", PlayerInfo.UserInfo.pin);
        // pageNum is sent as a decimal string, for example 1 becomes "1".
        req.AddField("pageNum", pageNum + "");
        req.Send();
    }

    /**
     * 所有玩家列表
     */
    public void getAllRankList(int pageNum, OnRequestFinishedDelegate callBack)
    {
        HTTPRequest req = getRequest(host, "rank/allList", HTTPMethods.Post, callBack);
        req.AddField("pin", PlayerInfo.UserInfo.pin);
        req.AddField("pageNum", pageNum + "");
        req.Send();
    }

    public void requestFriendList(OnRequestFinishedDelegate callBack)
    {
        HTTPRequest req = getRequest(host, "friend/list", HTTPMethods.Post, callBack);
        req.AddField("pin", PlayerInfo.UserInfo.pin);
        req.Send();
    }

    public void requestFriendApply(string applyPin, FriendApprove approve, OnRequestFinishedDelegate callBack)
    {
        HTTPRequest req = getRequest(host, "friend/approve", HTTPMethods.Post, callBack);
        req.AddField("pin", PlayerInfo.UserInfo.pin);
        req.AddField("applyFriendPin", applyPin);
        // The approve enum is sent as its integer value.
        req.AddField("approve", (int)approve + "");
        req.Send();
    }

    public void requestFriendDelete(string deletePin, OnRequestFinishedDelegate callBack)
    {
        HTTPRequest req = getRequest(host, "friend/delete", HTTPMethods.Post, callBack);
        req.AddField("pin", PlayerInfo.UserInfo.pin);
        req.AddField("deletePin", deletePin);
        req.Send();
    }

    public void requestFriendSearch(string userId, OnRequestFinishedDelegate callBack)
    {
        HTTPRequest req = getRequest(host, "friend/find", HTTPMethods.Post, callBack);
        // Searches by userId alone; no pin is attached.
        req.AddField("userId", userId);
        req.Send();
    }

    public void requestFriendAdd(string applyPin, OnRequestFinishedDelegate callBack)
    {
        HTTPRequest req = getRequest(host, "friend/apply", HTTPMethods.Post, callBack);
        req.AddField("pin", PlayerInfo.UserInfo.pin);
        req.AddField("applyFriendPin", applyPin);
        req.Send();
    }


    /**
	* 签到信息
	*/
    public void getSignInInfo(string pin, OnRequestFinishedDelegate callBack)
    {
        // Takes the pin as an argument rather than reading PlayerInfo, so any player's check-in
        // info can be queried.
        HTTPRequest req = getRequest(host, "user/checkinInfo", HTTPMethods.Post, callBack);
        req.AddField("pin", pin);
        req.Send();
    }

    /**
     * 执行 签到
     */
    public void doSignIn(string pin, OnRequestFinishedDelegate callBack)
    {
        HTTPRequest req = getRequest(host, "user/checkin", HTTPMethods.Post, callBack);
        req.AddField("pin", pin);
        req.Send();
    }

    /**
     * 游戏 领奖 “登录有礼”
     */
    public void getIsReward(OnRequestFinishedDelegate callBack)
    {
        HTTPRequest req = getRequest(host, "user/getIsReward", HTTPMethods.Post, callBack);
        req.AddField("pin", PlayerInfo.UserInfo.pin);
        req.Send();
    }

    /**
	 * 高光任务
	 */
    public void getDayTaskInfo(string pin, OnRequestFinishedDelegate callBack)
    {
        // The task methods below also take the pin as an argument, like the check-in methods.
        HTTPRequest req = getRequest(host, "user/dayTaskMatchGames", HTTPMethods.Post, callBack);
        req.AddField("pin", pin);
        req.Send();
    }

    public void receiveTaskReward(string pin, OnRequestFinishedDelegate callBack)
    {
        HTTPRequest req = getRequest(host, "user/dayTaskMatchGamesReward", HTTPMethods.Post, callBack);
        req.AddField("pin", pin);
        req.Send();
    }

    /**
	 * 周冠军 任务
	 */
    public void getWeekTaskInfo(string pin, OnRequestFinishedDelegate callBack)
    {
        HTTPRequest req = getRequest(host, "user/weekTask", HTTPMethods.Post, callBack);
        req.AddField("pin", pin);
        req.Send();
    }

    public void receiveWeekTaskReward(string pin, OnRequestFinishedDelegate callBack)
    {
        HTTPRequest req = getRequest(host, "user/weekTaskReward", HTTPMethods.Post, callBack);
        req.AddField("pin", pin);
        req.Send();
    }

    /**
	 * 新手福利 任务
	 */
    public void getGrowthTaskInfo(string pin, OnRequestFinishedDelegate callBack)
    {
        HTTPRequest req = getRequest(host, "user/growthTask", HTTPMethods.Post, callBack);
        req.AddField("pin", pin);
        req.Send();
    }

    public void receiveGrowthTaskReward(string pin, int growthTaskType, OnRequestFinishedDelegate callBack)
    {
        HTTPRequest req = getRequest(host, "user/growthTaskReward", HTTPMethods.Post, callBack);
        req.AddField("pin", pin);
        // The task type is sent as a decimal string.
        req.AddField("growthTaskType", growthTaskType + "");
        req.Send();
    }

    public void getSkillInfo(OnRequestFinishedDelegate callBack)
    {
        HTTPRequest req = getRequest(host, "skill/mySkillInfo", HTTPMethods.Post, callBack);
        req.AddField("pin", PlayerInfo.UserInfo.pin);
        req.Send();
    }

    public void getTutorialProcess() {
        // The response is handled here: a non-null response is parsed into TutorialProcessResult
        // and passed to TutorialsInfo.Init, and a null response is ignored.
        HTTPRequest req = getRequest(host, "tutorial/getProcessByPin", HTTPMethods.Post, (request , res)=>{
            if (res != null) {
                TutorialProcessResult result = JsonMapper.ToObject<TutorialProcessResult> (res.DataAsText);
                TutorialsInfo.Init(result);
            }
        });
        req.AddField("pin", PlayerInfo.UserInfo.pin);
        req.Send();
    }

    public void putTutorialProcess(string tutorialsStep,string tutorialsStatus) {
        // With a null callback the outcome of the update is never observed.
        HTTPRequest req = getRequest (host, "tutorial/updateProcess", HTTPMethods.Post ,null);

        req.AddField ("pin", PlayerInfo.UserInfo.pin);
        // Null arguments leave their field out, so step and status can be updated one at a time.
        if (tutorialsStep != null) {
            req.AddField ("tutorialsStep", tutorialsStep);
        }
        if (tutorialsStatus != null) {
            req.AddField ("tutorialsStatus", tutorialsStatus);
        }

        req.Send ();
    }

    public void changeSkillInfo(int skillPos, int skillId, OnRequestFinishedDelegate callBack)
    {
        HTTPRequest req = getRequest(host, "skill/changeSkill", HTTPMethods.Post, callBack);
        req.AddField("pin", PlayerInfo.UserInfo.pin);
        // Slot position and skill ID are sent as decimal strings.
        req.AddField("skillPos", skillPos + "");
        req.AddField("skillId",  skillId + "");
        req.Send();
    }


    public void getTips(OnRequestFinishedDelegate callBack)
    {
        // Sends no fields, so the request carries no player identity.
        HTTPRequest req = getRequest(host, "tip/tips", HTTPMethods.Post, callBack);
        req.Send();
    }
}
