/*
 * Runs the login screen as a game state. Enter sets the pending transition to Free and shows the
 * logo. It then either logs in again with the saved account or shows a panel whose tourist button
 * logs in with the device ID. LoginResponse stores the account on success, and on a first login it
 * opens registration. Otherwise it loads the player data, shrinks the panels and sets EnterLobby,
 * which Update returns from then on. The panel fields and the account and type of the request in
 * flight are shared by these callbacks.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
using DG.Tweening;
using BestHTTP;
using PI = PlayerInfo;

public class LoginState : IGameState
{

    /// <summary>
    /// Returned by every Update. It stays Free while waiting and becomes EnterLobby after a
    /// successful login or registration.
    /// </summary>
    GameStateType stateTo;
    /// <summary>
    /// Stays null on the auto-login path until a failure creates the fallback panel, so every use
    /// checks it.
    /// </summary>
    GameObject loginPanel;
    GameObject logoPanel;
    /// <summary>
    /// Guards the device login button against repeat taps while a request is in flight. It is
    /// cleared at the end of LoginResponse, whatever the answer.
    /// </summary>
    bool isLoging = false;
    /// <summary>
    /// loginAccount and loginType describe the request in flight. They are saved to PlayerPrefs
    /// only after the server reports success.
    /// </summary>
    string loginAccount = null;
    LoginType loginType;

    public LoginState()
    {

    }

    public void Enter()
    {
        // Sets the transition to Free first, so Update keeps this state until a response changes
        // it.
        SetStateTo(GameStateType.Free);
        Umeng.Analytics.Start();
        Umeng.Analytics.SetLogEnabled(false);

        if (GameMethod.CanvasMain.Find("LobbyInfoPanel") != null)
        {
            GameObject.Destroy(GameMethod.CanvasMain.Find("LobbyInfoPanel").gameObject);
        }

        if (GameMethod.AdsGameObj == null)
        {
            GameMethod.createAdsGameObj("Prefab/Common/UnityAdsHelper");
        }

        // A LogoPanel already on the canvas is reused as found. Only a newly created panel gets
        // the looping tweens: it bobs to Y 60 over 3 s and back, and its effect child turns once
        // every 5 s.
        if (!GameMethod.CanvasMain.Find("LogoPanel"))
        {
            logoPanel = GameMethod.creatMainPanel("Prefab/Logo/LogoPanel");
            logoPanel.GetComponent<RectTransform>().DOAnchorPosY(60, 3).SetEase(Ease.InOutQuad).SetAutoKill(false).SetLoops(-1, LoopType.Yoyo);
            Transform effect = logoPanel.transform.Find("effect");
            effect.DORotate(new Vector3(0, 0, 360), 5, RotateMode.FastBeyond360).SetEase(Ease.Linear).SetAutoKill(false).SetLoops(-1, LoopType.Restart);
        }
        else
        {
            logoPanel = GameMethod.CanvasMain.Find("LogoPanel").gameObject;
        }

        string loginAccountPlayer = PlayerPrefs.GetString("loginAccount");
        int loginTypePlayer = PlayerPrefs.GetInt("loginType");
        // A nonzero saved loginType, which LoginResponse writes on success, sends the saved
        // credentials straight to the server with no panel shown.
        if (loginAccountPlayer != null && loginTypePlayer != 0)
        {
            loginAccount = PlayerPrefs.GetString("loginAccount");
            loginType = (LoginType)PlayerPrefs.GetInt("loginType");
            HttpHelper.Instance.requestLogin(loginAccount, loginType, "user/login", LoginResponse);
        }
        else
        {
            loginPanel = GameMethod.creatMainPanel("Prefab/Login/LoginPanel");
            Button TouristLoginBtn = loginPanel.transform.Find("touristLoginBtn").GetComponent<Button>();
            Button AccountLoginBtn = loginPanel.transform.Find("accountLoginBtn").GetComponent<Button>();
            loginPanel.transform.SetAsLastSibling();
            // The tourist button is the only login button given a handler here.
            isLoging = false;
            EventTriggerListener.Get(TouristLoginBtn.gameObject).onClick = TouristLogin;
        }

    }

    /// <summary>
    /// Removes what the success path only scaled to zero. On the auto-login path loginPanel may be
    /// null.
    /// </summary>
    public void Exit()
    {
        if (logoPanel != null)
            GameObject.Destroy(logoPanel);
        if (loginPanel != null)
            GameObject.Destroy(loginPanel);
        if (GameMethod.CanvasMain.Find("FillBg") != null)
        {
            GameObject.Destroy(GameMethod.CanvasMain.Find("FillBg").gameObject);
        }
    }
    public void FixedUpdate(float fixedDeltaTime)
    {

    }

    /// <summary>
    /// 获取当前状态类型标志(使用枚举做标志，可用int扩展)  
    /// </summary>
    /// <returns></returns>
    public GameStateType GetStateType()
    {
        return GameStateType.Login;
    }

    /// <summary>
    /// 状态转换方式标记。标记下一个状态  
    /// </summary>
    /// <param name="gsType"></param>
    public void SetStateTo(GameStateType gsType)
    {
        stateTo = gsType;
    }

    /// <summary>
    /// 帧更新。
    /// </summary>
    public GameStateType Update(float fDeltaTime)
    {
        return stateTo;
    }

    /// <summary>
    /// The isLoging flag drops repeat taps until LoginResponse clears it. The device's unique
    /// identifier becomes the account name.
    /// </summary>
    public void TouristLogin(GameObject go)
    {
        if (isLoging)
            return;
        isLoging = true;
        loginAccount = SystemInfo.deviceUniqueIdentifier;
        loginType = LoginType.DEVICE;
        HttpHelper.Instance.requestLogin(loginAccount, loginType, "user/login", LoginResponse);
    }

    public void LoginResponse(HTTPRequest request, HTTPResponse response)
    {
        Debug.Log("LoginResponse success！~");

        LoginMsgInfo loginInfo = null;
        // A null response means no answer. Parsing is skipped and loginInfo stays null, which
        // triggers the fallback below.
        if (response != null)
        {
            loginInfo = LitJson.JsonMapper.ToObject<LoginMsgInfo>(response.DataAsText);
            if (!loginInfo.success)
            {
                TipHelper.msgTip(loginInfo.msg);
            }
            else
            {
                // Saving before branching means a first-time user who quits during registration
                // auto-logs in on the next Enter.
                PlayerPrefs.SetString("loginAccount", loginAccount);
                PlayerPrefs.SetInt("loginType", (int)loginType);
                // First login opens registration with the server's exists flag; both branches pass
                // the same value. stateTo stays Free until registration succeeds.
                if (loginInfo.firstLogin)
                {
                    PI.FirstLogin = true;
                    if (loginInfo.exists)
                    {
                        register(loginInfo.exists);
                    }
                    else
                    {
                        register(false);
                    }
                }
                else
                {
                    // The normal path records the sign-in, installs the user and bag data and
                    // rechecks stored purchase receipts.
                    EventTrigger.trigger(EventTrigger.Login);
                    Umeng.GA.ProfileSignIn(loginInfo.userInfo.pin, "JIDOU");
                    PI.UserInfo = loginInfo.userInfo;
                    PI.UserBagList = loginInfo.bagList;
                    UnitySingleton<MainScript>.Instance.startCor(PayReceiptPersisUtil.CheckReceipt());
                    if (loginPanel != null)
                    {
                        loginPanel.transform.DOScale(Vector3.zero, 0.2f).SetEase(Ease.InQuad);
                    }
                    // logoPanel is used without a check because Enter always assigns it.
                    logoPanel.transform.DOScale(Vector3.zero, 0.2f).SetEase(Ease.InQuad);
                    if (GameMethod.CanvasMain.Find("FillBg") != null)
                    {
                        GameMethod.CanvasMain.Find("FillBg").DOScale(Vector3.zero, 0.2f).SetEase(Ease.InQuad);
                    }
                    // The next Update returns EnterLobby. The friend list, skill info, tutorial
                    // progress and first rank page are requested afterwards, and their callbacks
                    // are not awaited.
                    SetStateTo(GameStateType.EnterLobby);
                    HttpHelper.Instance.requestFriendList((req, res) =>
                    {
                        if (res != null)
                        {
                            FriendShipMsg friendShipMsg = LitJson.JsonMapper.ToObject<FriendShipMsg>(res.DataAsText);
                            FriendRankInfo.Init(friendShipMsg);
                        }
                    });

                    HttpHelper.Instance.getSkillInfo((req, res) =>
                       {
                           if (res != null)
                           {
                               UserSkillInfoMsg userSkillInfoMsg = LitJson.JsonMapper.ToObject<UserSkillInfoMsg>(res.DataAsText);
                               PI.UserSkillInfo = new UserSkillInfo(userSkillInfoMsg);
                           }
                       });

                    HttpHelper.Instance.getTutorialProcess();

                    HttpHelper.Instance.getAllRankList(1, requestCallBack);
                }
            }

        }
        // This runs for every response, null and first-login ones included, so the tourist button
        // works again.
        isLoging = false;
        // A saved account that fails to log in, or gets no answer, falls back to the login panel.
        if ((loginInfo == null || !loginInfo.success) && loginPanel == null)
        {
            // Once the fallback panel is set, a later failure reuses it instead of creating
            // another.
            loginPanel = GameMethod.creatMainPanel("Prefab/Login/LoginPanel");
            EventTriggerListener.Get(loginPanel.transform.Find("touristLoginBtn").gameObject).onClick = TouristLogin;
        }
    }

    /// <summary>
    /// Builds the registration form and wires its controls. Head icons act as a single choice and a
    /// toggle pair opens and closes the country list. Submit validates the head, name and country,
    /// then posts them with exists. The analytics dictionary dic is shared by every submit and
    /// response. A failure updates the progress entry and adds the reason. A success clears the
    /// reason before resending, so repeated attempts never add duplicate keys.
    /// </summary>
    public void register(bool exists)
    {
        Dictionary<string, string> dic = new Dictionary<string, string>();
        dic.Add("注册进度", "注册进入");
        EventTrigger.trigger(EventTrigger.Register, dic);
        GameObject registerPanel = GameMethod.creatMainPanel("Prefab/Register/RegisterPanel");
        registerPanel.transform.SetAsLastSibling();
        //选择头像
        var head = registerPanel.transform.Find("head");
        for (int i = 0; i < head.childCount; i++)
        {
            var headChild = head.GetChild(i);
            // Clicking a head shows its Choose marker and hides the others. Children with the same
            // name as the clicked one are skipped, not hidden.
            EventTriggerListener.Get(headChild.gameObject).onClick = (GameObject go) =>
            {
                go.transform.Find("Choose").gameObject.SetActive(true);
                for (int k = 0; k < head.childCount; k++)
                {
                    if (head.GetChild(k).name == go.name)
                    {
                        continue;
                    }
                    else
                    {
                        head.GetChild(k).Find("Choose").gameObject.SetActive(false);
                    }
                }
            };
        }
        //选择国家
        var country = registerPanel.transform.Find("country");
        var select_down = country.Find("select_down");
        var select_up = country.Find("select_up");
        var select_country = country.Find("ScrollRect");
        var showCountry = country.Find("country");


        // select_down closes the list: it hides the ScrollRect, shows the chosen flag and shows
        // select_up in its place. select_up reverses all four.
        EventTriggerListener.Get(select_down.gameObject).onClick = (GameObject go) =>
        {
            select_down.gameObject.SetActive(false);
            select_up.gameObject.SetActive(true);
            select_country.gameObject.SetActive(false);
            showCountry.gameObject.SetActive(true);
        };

        EventTriggerListener.Get(select_up.gameObject).onClick = (GameObject go) =>
        {
            select_down.gameObject.SetActive(true);
            select_up.gameObject.SetActive(false);
            select_country.gameObject.SetActive(true);
            showCountry.gameObject.SetActive(false);
        };
        // The lambdas below and the submit handler capture this variable, so a country pick is
        // seen at submit. It starts as "1".
        string countryCode = "1";
        for (int i = 0; i < select_country.Find("Grid").childCount; i++)
        {
            // Declared inside the loop, so each listener captures its own item. Picking item "86"
            // loads sprite UI/Main/Country/86, closes the list and sets countryCode to "86".
            Transform item = select_country.Find("Grid").GetChild(i);
            item.Find("bg").GetComponent<Button>().onClick.AddListener(() =>
            {
                showCountry.GetComponent<Image>().sprite = Resources.Load("UI/Main/Country/" + item.name, typeof(Sprite)) as Sprite;
                select_down.gameObject.SetActive(false);
                select_up.gameObject.SetActive(true);
                select_country.gameObject.SetActive(false);
                showCountry.gameObject.SetActive(true);
                countryCode = item.name;
            });
        }



        //提交按钮
        EventTriggerListener.Get(registerPanel.transform.Find("submit").gameObject).onClick = (GameObject go) =>
        {
            //属性设置 
            string headImage = string.Empty;
            // The head image is the name of the first child whose Choose marker is active.
            for (int i = 0; i < head.childCount; i++)
            {
                if (head.GetChild(i).Find("Choose").gameObject.GetActive())
                {
                    headImage = head.GetChild(i).gameObject.name;
                    break;
                }
            }
            if (headImage == string.Empty)
            {
                TipHelper.msgTip("请选择头像");
                return;
            }
            string name = registerPanel.transform.Find("name").Find("Text").GetComponent<Text>().text;
            // Lengths 2 to 10 are accepted: a 1-character or 11-character name is rejected.
            if (name == null || name == string.Empty || name.Length < 2 || name.Length > 10)
            {
                TipHelper.msgTip("输入的昵称长度请在2-10位");
                return;
            }
            if (countryCode == string.Empty)
            {
                TipHelper.msgTip("请选择国家");
                return;
            }
            //提交到接口
            HttpHelper.Instance.requestRegister(LoginType.DEVICE, name, headImage, countryCode, exists, (HTTPRequest request, HTTPResponse response) =>
            {
                if (response != null)
                {
                    RegisterInfoOutMsg registerInfo = LitJson.JsonMapper.ToObject<RegisterInfoOutMsg>(response.DataAsText);
                    if (registerInfo != null)
                    {
                        // On failure the form stays open; the message is shown and the failure and
                        // its reason are reported.
                        if (!registerInfo.success)
                        {
                            TipHelper.msgTip(registerInfo.msg);
                            if (dic.ContainsKey("注册进度"))
                            {
                                dic["注册进度"] = "注册失败"; //注册失败次数
                            }
                            else
                            {
                                dic.Add("注册进度", "注册失败"); //注册失败次数
                            }
                            if (dic.ContainsKey("失败原因"))
                            {
                                dic["失败原因"] = registerInfo.msg; //失败原因
                            }
                            else
                            {
                                dic.Add("失败原因", registerInfo.msg); //失败原因
                            }
                            EventTrigger.trigger(EventTrigger.Register, dic);
                            return;
                        }
                        else
                        {
                            dic.Remove("失败原因");
                            if (dic.ContainsKey("注册进度"))
                            {
                                dic["注册进度"] = "注册成功"; //注册成功次数
                            }
                            else
                            {
                                dic.Add("注册进度", "注册成功"); //注册成功次数
                            }
                            EventTrigger.trigger(EventTrigger.Register, dic);
                            EventTrigger.trigger(EventTrigger.Login);
                            // SetActive(false) hides the panel at once, because Destroy only takes
                            // effect at the end of the frame.
                            if (GameMethod.CanvasMain.Find("RegisterPanel") != null)
                            {
                                GameMethod.CanvasMain.Find("RegisterPanel").gameObject.SetActive(false);
                                GameObject.Destroy(GameMethod.CanvasMain.Find("RegisterPanel").gameObject);
                            }
                            // Nothing is written to PlayerPrefs here. The account was saved when
                            // LoginResponse succeeded.
                            PI.UserInfo = registerInfo.userInfo;
                            PI.UserBagList = registerInfo.bagList;
                            if (loginPanel != null)
                            {
                                loginPanel.transform.DOScale(Vector3.zero, 0.2f).SetEase(Ease.InQuad);
                            }
                            logoPanel.transform.DOScale(Vector3.zero, 0.2f).SetEase(Ease.InQuad);
                            if (GameMethod.CanvasMain.Find("FillBg") != null)
                            {
                                GameMethod.CanvasMain.Find("FillBg").DOScale(Vector3.zero, 0.2f).SetEase(Ease.InQuad);
                            }
                            SetStateTo(GameStateType.EnterLobby);
                            HttpHelper.Instance.requestFriendList((req, res) =>
                            {
                                if (res != null)
                                {
                                    FriendShipMsg friendShipMsg = LitJson.JsonMapper.ToObject<FriendShipMsg>(res.DataAsText);
                                    FriendRankInfo.Init(friendShipMsg);
                                }
                            });
                            HttpHelper.Instance.getSkillInfo((req, res) =>
                           {
                               if (res != null)
                               {
                                   UserSkillInfoMsg userSkillInfoMsg = LitJson.JsonMapper.ToObject<UserSkillInfoMsg>(res.DataAsText);
                                   PI.UserSkillInfo = new UserSkillInfo(userSkillInfoMsg);
                               }
                           });
                            HttpHelper.Instance.getTutorialProcess();
                            HttpHelper.Instance.getAllRankList(1, requestCallBack);
                        }
                    }
                }
            });
            // This runs right after the request is sent, before any response arrives.
            Debug.Log("-----headImage=" + headImage + "----name=" + name + "----countryCode=" + countryCode);
        };
    }

    /// <summary>
    /// Caches the first rank page. A null response leaves any earlier cache in place.
    /// </summary>
    public void requestCallBack(HTTPRequest request, HTTPResponse response)
    {
        if (response != null)
        {
            RankInfoResult rankInforResult = LitJson.JsonMapper.ToObject<RankInfoResult>(response.DataAsText);
            RankInfoFirstPage.cache = rankInforResult;
        }
    }
}
