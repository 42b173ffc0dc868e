/*
 * Runs the lobby screen as one game state: Enter finds LobbyInfoPanel, binds its buttons and
 * starts HTTP requests for tips, sign-in data, task data and the reward badge. Update keeps the
 * Photon chat client serviced and reconnected, and returns stateTo as the next state. Match flow
 * is split in two: rankBegin joins or creates a Photon room, matchBegin hides the lobby widgets,
 * and matchCancel leaves the room and shows them again. The three task requests each write to the
 * static TaskInfo and call OpenTaskInfo, which renders nothing until all three have arrived. The
 * friend-invite dialog shares one countdown tween, matchConfirmCountDown, across its show, confirm
 * and cancel methods.
 */
using System;
using UnityEngine;
using DG.Tweening;
using DG.Tweening.Plugins.Options;
using ExitGames.Client.Photon;
using ExitGames.Client.Photon.Chat;
using DG.Tweening.Core;
using System.Collections.Generic;
using UnityEngine.UI;
using UnityEngine.Events;
using Umeng;
using LitJson;
using BestHTTP;
/// <summary>
/// Lobby implementation of IGameState. Most of its state is static data on other classes, such as
/// PlayerInfo, TaskInfo and SignInInfo. The few instance fields only hold UI references, tips and
/// the invite countdown for the current visit.
/// </summary>
public class LobbyState:IGameState
{
    /// <summary>
    /// Update returns this value every frame. Enter resets it to Free. Within this file only the
    /// logout button sets it to anything else (Login).
    /// </summary>
    private GameStateType stateTo;
    /// <summary>
    /// Set by Enter and read by many handlers and HTTP callbacks. Enter must run before any of
    /// them, and Exit destroys the object it points to.
    /// </summary>
    private Transform lobbyInfoPanel;

    /// <summary>
    /// Ranked-mode tips followed by the common tips. Stays null until the getTips response has been
    /// parsed.
    /// </summary>
    private List<string> jidouTipsList;
    /// <summary>
    /// Props-mode tips followed by the common tips. It is built in the same callback as
    /// jidouTipsList, so both are filled at the same moment.
    /// </summary>
    private List<string> propsTipsList;
    /// <summary>
    /// Countdown tween created by matchConfirmForFriend and killed by the invite OK and cancel
    /// paths. It stays null until the first invite dialog has been shown.
    /// </summary>
    private Tweener matchConfirmCountDown;
    /// <summary>
    /// Nothing is set up here. All wiring happens in Enter, so one instance can enter the lobby
    /// more than once.
    /// </summary>
    public LobbyState()
    {
        
    }

    /// <summary>
    /// Runs each time the lobby becomes the active state. It rebinds every lobby button, then
    /// starts the one-time network fetches, each guarded by a static or instance flag.
    /// </summary>
    public void Enter()
    {

        // Cleared first so that a value left over from an earlier visit, such as Login after a
        // logout, is not returned again by the next Update.
        SetStateTo(GameStateType.Free);



        // Every Find below is relative to this panel, so it must exist on CanvasMain by this
        // point.
        lobbyInfoPanel = GameMethod.CanvasMain.Find("LobbyInfoPanel");
        // Task button opens the task panel. See taskOpen for why early taps do nothing.
        EventTriggerListener.Get(lobbyInfoPanel.Find("TaskBtn").gameObject).onClick = taskOpen;
        //newfriend tip
        FriendRankInfo.newFriendTip();
        // Settings, fatigue, share and head buttons each open their own panel. The handlers below
        // are assigned with "=", so calling Enter again replaces them rather than stacking them.
        EventTriggerListener.Get(lobbyInfoPanel.Find("settings").gameObject).onClick = settingsOpen;
        EventTriggerListener.Get(lobbyInfoPanel.Find("fatigueBg/fatigue/Button").gameObject).onClick = fatiguePanelShow;
        EventTriggerListener.Get(lobbyInfoPanel.Find("ShareBtn").gameObject).onClick = shareShow;
        EventTriggerListener.Get(lobbyInfoPanel.Find("headImg/headBg").gameObject).onClick = userInfoOpen;

        // The beginConnect object is always hidden on entry, whatever state it was left in.
        GameObject matchConfirm = lobbyInfoPanel.Find("beginConnect").gameObject;

        matchConfirm.SetActive(false);

        // The shop button's handler is cleared here. The shop is reached through the fatigue
        // panel, whose shop button calls shopOpen(null).
        GameObject shopBtn = lobbyInfoPanel.Find("BtnPanel/ShopBtn").gameObject;
        EventTriggerListener.Get(shopBtn).onClick = null;
        GameObject rankBtn = lobbyInfoPanel.Find("BtnPanel/RankBtn").gameObject;
        // The rank, friend and bag buttons on the bottom bar are bound the same way.
        EventTriggerListener.Get(rankBtn).onClick = rankOpen;
        GameObject friendBtn = lobbyInfoPanel.Find("BtnPanel/FriendBtn").gameObject;
        EventTriggerListener.Get(friendBtn).onClick = friendOpen;
        GameObject bagBtn = lobbyInfoPanel.Find("BtnPanel/BagBtn").gameObject;
        EventTriggerListener.Get(bagBtn).onClick = bagOpen;
        // Sign-in button. The panel can also open by itself from signInInfoCallBack.
        GameObject signInBtn = lobbyInfoPanel.Find("SignInBtn").gameObject;
        EventTriggerListener.Get(signInBtn).onClick = signInOpen;

        RefreshInfo.refresh();

        // The cancel button inside the cancelBtn group calls matchCancel, which only acts while
        // the player is in a Photon room.
        Transform cancelBtn = lobbyInfoPanel.Find("cancelBtn/cancelBtn");
        EventTriggerListener.Get(cancelBtn.gameObject).onClick = matchCancel;

        //loading tween

        // 自旋
        lobbyInfoPanel.Find("cancelBtn/loading/side").DORotate(new Vector3(0, 0, -360), 1, RotateMode.FastBeyond360).SetAutoKill(false).SetEase(Ease.Linear).SetLoops(-1, LoopType.Restart);

        //model 选择
        Transform modelSelect = lobbyInfoPanel.Find("ModelSelect");
        // Shown again because matchBegin hides ModelSelect. Without this, a lobby re-entered after
        // a match could have no mode buttons.
        modelSelect.gameObject.SetActive(true);
        Transform matchT = modelSelect.Find("rank");
        // Ranked mode opens the JidouPanel through rankBegin.
        EventTriggerListener.Get(matchT.Find("rank_btn").gameObject).onClick = rankBegin;

        Transform propsT = modelSelect.Find("props");
        // Props mode goes through propsBegin, which opens the skill UI and possibly the props
        // tutorial.
        EventTriggerListener.Get(propsT.Find("props_btn").gameObject).onClick = propsBegin;

        // The tutorial manager is created only if the current tutorial step is unfinished and no
        // TutorialsMgr exists yet, so re-entering the lobby never adds a second one.
        if (!TutorialsInfo.currentProcessIsDone() && GameMethod.CanvasMain.Find("TutorialsMgr") == null)
        {
            GameMethod.creatMainPanel("Prefab/Tutorials/TutorialsMgr");
        }

        // Sign-in data is fetched once per session, because SignInInfo.initInfo is static and
        // signInInfoCallBack sets it. Nothing is fetched on first login. The callback may open the
        // sign-in panel by itself.
        if (!SignInInfo.initInfo && !PlayerInfo.FirstLogin)
        {
            HttpHelper.Instance.getSignInInfo(PlayerInfo.UserInfo.pin, signInInfoCallBack);

        }

        // Same one-time guard for tasks, using TaskInfo.initInfo. OpenTaskInfo sets that flag only
        // after all three task responses have arrived.
        if (!TaskInfo.initInfo && !PlayerInfo.FirstLogin)
        {
            TaskInit();
        }

        // The tip lists are instance fields. Another Enter on the same instance skips this request
        // once both lists exist, and retries it if the earlier response never came.
        if (jidouTipsList == null || propsTipsList == null)
        {
            HttpHelper.Instance.getTips((request, response) =>
            {
            
                // A null response, which means the request failed, leaves both lists null.
                // matchBegin then keeps the previous hint text.
                if (response == null)
                    return;
                // Each of the three response fields is a single string with tips separated by '-'.
                // For example, "a-b" splits into two tips, "a" and "b".
                TipsInfoResult tipsResult = JsonMapper.ToObject<TipsInfoResult>(response.DataAsText);

                string[] TipsComm = tipsResult.common.Split('-');
                string[] TipsJidou = tipsResult.jidou.Split('-');
                string[] TipsProps = tipsResult.prop.Split('-');

                // Mode-specific tips go first and the common tips are appended to both lists. For
                // example, jidou "a-b", prop "p" and common "c" give jidouTipsList [a, b, c] and
                // propsTipsList [p, c].
                jidouTipsList = new List<string>();
                foreach (var v in TipsJidou)
                {
                    jidouTipsList.Add(v);
                }
                propsTipsList = new List<string>();
                foreach (var v in TipsProps)
                {
                    propsTipsList.Add(v);
                }
                foreach (var v in TipsComm)
                {
                    jidouTipsList.Add(v);
                    propsTipsList.Add(v);
                }
        
            });
        }
     // The server is asked whether a task reward is claimable so the badge shows before any task
     // data is loaded. This is skipped on first login, like the other fetches.
     if (!PlayerInfo.FirstLogin)
     {
         TaskIsReward();
        }

    }

    /// <summary>
    /// Shows or hides the TanhaoTip badge on TaskBtn/Tip from the server's result flag. A null
    /// response leaves the badge as it was.
    /// </summary>
    public void TaskIsReward()
    {
       
        HttpHelper.Instance.getIsReward( (req, res) =>
           {
              if (res != null)
              {
                  DayTaskRewardResult result = JsonMapper.ToObject<DayTaskRewardResult>(res.DataAsText);
                  if (result.result)
                  {
                      lobbyInfoPanel.Find("TaskBtn/Tip").GetComponent<TanhaoTip>().show();
                  }
                  else //无可领取任务取消红点
                  {

                      lobbyInfoPanel.Find("TaskBtn/Tip").GetComponent<TanhaoTip>().hidden();
                  }
              }
           });
    }

    /// <summary>
    /// Sends the three task requests in parallel. Responses can arrive in any order, and each one
    /// stores its data and calls OpenTaskInfo. The panel is filled only when the third has arrived.
    /// </summary>
    public void TaskInit()
    {
        if (!TaskInfo.initInfo)
        {
            requestDayTask();
            requestWeekTask();
            requestGrowthTask();

        }
    }



    /// <summary>
    /// Recomputes the badge from cached task data. A task counts as claimable when it is not
    /// finished and finishTimes &gt;= totalTimes, so 3/3 unfinished counts while 2/3 does not. This
    /// method can only hide the badge and never shows it; showing comes from TaskIsReward.
    /// </summary>
    public void TaskIsRewardLocal()
    {
        bool isReward = false;
        //本地判断是否有可领取任务
        //日常任务
        if (TaskInfo.dayTaskInfo != null && TaskInfo.dayTaskInfo.finished == false && TaskInfo.dayTaskInfo.finishTimes >= TaskInfo.dayTaskInfo.totalTimes)
        {
            isReward = true;
        }
        //周常任务
        if (TaskInfo.weekTaskInfo != null && TaskInfo.weekTaskInfo.finished == false && TaskInfo.weekTaskInfo.finishTimes >= TaskInfo.weekTaskInfo.totalTimes)
        {
            isReward = true;
        }
        //成长任务
        if (TaskInfo.growthTask != null)
        {
            // growthTask is checked for null, but its three sub-tasks are read directly, so the
            // response must include all three.
            if (TaskInfo.growthTask.taskFirst.finished == false && TaskInfo.growthTask.taskFirst.finishTimes >= TaskInfo.growthTask.taskFirst.totalTimes)
            {
                isReward = true;
            }
            if (TaskInfo.growthTask.taskSecond.finished == false && TaskInfo.growthTask.taskSecond.finishTimes >= TaskInfo.growthTask.taskSecond.totalTimes)
            {
                isReward = true;
            }
            if (TaskInfo.growthTask.taskThird.finished == false && TaskInfo.growthTask.taskThird.finishTimes >= TaskInfo.growthTask.taskThird.totalTimes)
            {
                isReward = true;
            }
        }
        // The badge is hidden only when none of the five tasks is claimable.
        if (!isReward)
        {
            //隐藏提示
            lobbyInfoPanel.Find("TaskBtn/Tip").GetComponent<TanhaoTip>().hidden();
        }
      
    }


    /// <summary>
    /// Stores the daily task in TaskInfo and sets initDayTask, then re-renders and re-checks the
    /// badge. The reward handlers also call this after a claim to reload fresh state.
    /// </summary>
    private void requestDayTask()
    {
        //获取日常任务
        HttpHelper.Instance.getDayTaskInfo(PlayerInfo.UserInfo.pin, (request, response) =>
        {
            if (response != null)
            {
                // LitJson maps the response JSON onto PeriodTaskInfoResult by field name.
                PeriodTaskInfoResult dayTaskInfo = JsonMapper.ToObject<PeriodTaskInfoResult>(response.DataAsText);
                TaskInfo.dayTaskInfo = dayTaskInfo;
                TaskInfo.initDayTask = true;
                OpenTaskInfo();
                TaskIsRewardLocal();
            }
        });
    }

    /// <summary>
    /// Weekly counterpart of requestDayTask. It uses the same result type and the same
    /// render-and-badge follow-up.
    /// </summary>
    private void requestWeekTask()
    {
        //获取周常任务
        HttpHelper.Instance.getWeekTaskInfo(PlayerInfo.UserInfo.pin, (request, response) =>
        {
            if (response != null)
            {
                PeriodTaskInfoResult weekTaskInfo = JsonMapper.ToObject<PeriodTaskInfoResult>(response.DataAsText);
                TaskInfo.weekTaskInfo = weekTaskInfo;
                TaskInfo.initWeekTask = true;
                OpenTaskInfo();
                TaskIsRewardLocal();
            }
        });
    }

    /// <summary>
    /// Growth counterpart. One response holds three sub-tasks, taskFirst, taskSecond and taskThird,
    /// which OpenTaskInfo renders as three rows.
    /// </summary>
    private void requestGrowthTask()
    {
        //获取成长任务
        HttpHelper.Instance.getGrowthTaskInfo(PlayerInfo.UserInfo.pin, (request, response) =>
         {
             if (response != null)
             {
                 GrowthTaskResult growthTaskInfo = JsonMapper.ToObject<GrowthTaskResult>(response.DataAsText);
                 TaskInfo.growthTask = growthTaskInfo;
                 TaskInfo.initGrowthTask = true;
                 OpenTaskInfo();
                 TaskIsRewardLocal();
             }
         });

    }


    /// <summary>
    /// Does nothing until all three init flags are set. Each request callback calls this, so the
    /// TaskPanel is created and shown as soon as the third response arrives, including during the
    /// first fetch started by Enter. After that, every later response re-renders the rows.
    /// </summary>
    public void OpenTaskInfo()
    {
        if (TaskInfo.initDayTask && TaskInfo.initWeekTask && TaskInfo.initGrowthTask)
        {
            // Marking initInfo here stops Enter from fetching again and lets taskOpen start
            // working.
            TaskInfo.initInfo = true;


            Transform panel = null;
            // An existing panel is reused and its rows are overwritten in place, with no opening
            // animation.
            if ((GameMethod.CanvasMain.Find("TaskPanel")) != null)
            {
                panel = GameMethod.CanvasMain.Find("TaskPanel/Content");
            }
            else
            {
                // A new panel goes to the top of the sibling order and its Content pops from scale
                // zero to one over 0.2 seconds.
                GameObject TaskPanel = GameMethod.creatMainPanel("Prefab/Task/TaskPanel");
                TaskPanel.transform.SetAsLastSibling();
                panel = TaskPanel.transform.Find("Content");

                panel.localScale = Vector3.zero;
                panel.DOScale(new Vector3(1f, 1f, 1f), 0.2f).SetEase(Ease.OutQuad);
            }


            //day task
            Transform day = panel.Find("Day");
            // Each row shows a description, a progress fill and a "finish/total" label. For
            // example, 2 of 5 gives a fill of 0.4 and the text "2/5".
            day.Find("Bg/Desc").GetComponent<Text>().text = TaskInfo.dayTaskInfo.taskContent;
            day.Find("Bg/Process").GetComponent<Image>().fillAmount = (float)TaskInfo.dayTaskInfo.finishTimes / (float)TaskInfo.dayTaskInfo.totalTimes;
            day.Find("Bg/RewardNum").GetComponent<Text>().text = TaskInfo.dayTaskInfo.reward + "";
            day.Find("Bg/ProcessText").GetComponent<Text>().text = TaskInfo.dayTaskInfo.finishTimes + "/" + TaskInfo.dayTaskInfo.totalTimes;
            // Three display states: already claimed (the finish sprite, with the progress text
            // hidden), claimable (finishTimes >= totalTimes, which shows GetReward) and in
            // progress (UnFinished).
            if (TaskInfo.dayTaskInfo.finished)
            {
                day.Find("RewardBg").gameObject.SetActive(false);
                day.Find("Bg/Finished").gameObject.SetActive(true);
                day.Find("Bg/GetReward").gameObject.SetActive(false);
                day.Find("Bg/UnFinished").gameObject.SetActive(false);
                day.Find("Bg").GetComponent<Image>().sprite = Resources.Load<Sprite>("UI/Main/Task/period_bg_finish");
                day.Find("Bg/ProcessText").gameObject.SetActive(false);
            }
            else
            {
              
                if (TaskInfo.dayTaskInfo.finishTimes >= TaskInfo.dayTaskInfo.totalTimes)// can get reward
                {
                    day.Find("RewardBg").gameObject.SetActive(true);
                    day.Find("Bg/Finished").gameObject.SetActive(false);
                    day.Find("Bg/GetReward").gameObject.SetActive(true);
                    // The handler first clears itself, so a second tap before the reply cannot
                    // send a second claim.
                    EventTriggerListener.Get(day.Find("Bg/GetReward").gameObject).onClick = delegate (GameObject go)
                    {
                        EventTriggerListener.Get(day.Find("Bg/GetReward").gameObject).onClick = null;
 
                        // On any non-null reply, the button swaps to Finished whatever result
                        // says. Only a true result sets the received flag and refreshes player
                        // info. The finish effect then runs, and its callback reloads the day
                        // task, which re-renders this row through OpenTaskInfo.
                        HttpHelper.Instance.receiveTaskReward(PlayerInfo.UserInfo.pin, (request, response) =>
                        {
                            if (response != null)
                            {
                                day.Find("Bg/GetReward").gameObject.SetActive(false);
                                day.Find("Bg/Finished").gameObject.SetActive(true);
                                DayTaskRewardResult result = JsonMapper.ToObject<DayTaskRewardResult>(response.DataAsText);

                                if (result.result)
                                {
                                    DayTaskInfo.receive = true;

                                    RefreshInfo.refresh();
                                }
                                day.Find("Bg/Finished").GetComponent<FinishTaskEffect>().finishEffect(() =>
                                {
                                    requestDayTask();

                                });
                            }
                        });
                        // This event fires at tap time, before the server replies. Only the daily
                        // row's handler raises it; the weekly and growth handlers below do not.
                        EventTrigger.trigger(EventTrigger.TaskReward);
                    };
                    day.Find("Bg/UnFinished").gameObject.SetActive(false);
                    day.Find("Bg/ProcessText").gameObject.SetActive(true);
                }
                else
                {
                    // In-progress state: only UnFinished and the progress text stay visible.
                    day.Find("RewardBg").gameObject.SetActive(false);
                    day.Find("Bg/Finished").gameObject.SetActive(false);
                    day.Find("Bg/GetReward").gameObject.SetActive(false);
                    day.Find("Bg/UnFinished").gameObject.SetActive(true);
                    day.Find("Bg/ProcessText").gameObject.SetActive(true);
                }
            }


            //week task
            Transform week = panel.Find("Week");
            // The weekly row repeats the daily logic on TaskInfo.weekTaskInfo.
            week.Find("Bg/Desc").GetComponent<Text>().text = TaskInfo.weekTaskInfo.taskContent;
            week.Find("Bg/Process").GetComponent<Image>().fillAmount = (float)TaskInfo.weekTaskInfo.finishTimes / (float)TaskInfo.weekTaskInfo.totalTimes;
            week.Find("Bg/RewardNum").GetComponent<Text>().text = TaskInfo.weekTaskInfo.reward + "";
            week.Find("Bg/ProcessText").GetComponent<Text>().text = TaskInfo.weekTaskInfo.finishTimes + "/" + TaskInfo.weekTaskInfo.totalTimes;
            if (TaskInfo.weekTaskInfo.finished)
            {
                week.Find("RewardBg").gameObject.SetActive(false);
                week.Find("Bg/Finished").gameObject.SetActive(true);
                week.Find("Bg/GetReward").gameObject.SetActive(false);
                week.Find("Bg/UnFinished").gameObject.SetActive(false);
                week.Find("Bg").GetComponent<Image>().sprite = Resources.Load<Sprite>("UI/Main/Task/period_bg_finish");
                week.Find("Bg/ProcessText").gameObject.SetActive(false);
            }
            else
            {
                if (TaskInfo.weekTaskInfo.finishTimes >= TaskInfo.weekTaskInfo.totalTimes)// can get reward
                {
                    week.Find("RewardBg").gameObject.SetActive(true);
                    week.Find("Bg/Finished").gameObject.SetActive(false);
                    week.Find("Bg/GetReward").gameObject.SetActive(true);
                    // Claims through receiveWeekTaskReward, then reloads the weekly task after the
                    // finish effect.
                    EventTriggerListener.Get(week.Find("Bg/GetReward").gameObject).onClick = delegate (GameObject go)
                    {
                        EventTriggerListener.Get(week.Find("Bg/GetReward").gameObject).onClick = null;

                        HttpHelper.Instance.receiveWeekTaskReward(PlayerInfo.UserInfo.pin, (request, response) =>
                        {
                            if (response != null)
                            {
                                week.Find("Bg/GetReward").gameObject.SetActive(false);
                                week.Find("Bg/Finished").gameObject.SetActive(true);
                                DayTaskRewardResult result = JsonMapper.ToObject<DayTaskRewardResult>(response.DataAsText);

                                if (result.result)
                                {
                                    DayTaskInfo.receive = true;

                                    RefreshInfo.refresh();
                                }
                                week.Find("Bg/Finished").GetComponent<FinishTaskEffect>().finishEffect(() =>
                                {
                                    requestWeekTask();
                                });
                            }
                        });
                    };

                   
                   
                    week.Find("Bg/UnFinished").gameObject.SetActive(false);
                    week.Find("Bg/ProcessText").gameObject.SetActive(true);
                }
                else
                {
                    week.Find("RewardBg").gameObject.SetActive(false);
                    week.Find("Bg/Finished").gameObject.SetActive(false);
                    week.Find("Bg/GetReward").gameObject.SetActive(false);
                    week.Find("Bg/UnFinished").gameObject.SetActive(true);
                    week.Find("Bg/ProcessText").gameObject.SetActive(true);
                }
            }

            //growth 1
            Transform firstGrowth = panel.Find("Growth/First");
            // The first growth row uses the same three states, with the growth finish sprite.
            firstGrowth.Find("Bg/Desc").GetComponent<Text>().text = TaskInfo.growthTask.taskFirst.taskContent;
            firstGrowth.Find("Bg/Process").GetComponent<Image>().fillAmount = (float)TaskInfo.growthTask.taskFirst.finishTimes / (float)TaskInfo.growthTask.taskFirst.totalTimes;
            firstGrowth.Find("Bg/RewardNum").GetComponent<Text>().text = TaskInfo.growthTask.taskFirst.reward + "";
            firstGrowth.Find("Bg/ProcessText").GetComponent<Text>().text = TaskInfo.growthTask.taskFirst.finishTimes + "/" + TaskInfo.growthTask.taskFirst.totalTimes;

            if (TaskInfo.growthTask.taskFirst.finished)
            {
                firstGrowth.Find("RewardBg").gameObject.SetActive(false);
                firstGrowth.Find("Bg/Finished").gameObject.SetActive(true);
                firstGrowth.Find("Bg/GetReward").gameObject.SetActive(false);
                firstGrowth.Find("Bg/UnFinished").gameObject.SetActive(false);
                firstGrowth.Find("Bg").GetComponent<Image>().sprite = Resources.Load<Sprite>("UI/Main/Task/growth_bg_finish");
                firstGrowth.Find("Bg/ProcessText").gameObject.SetActive(false);
            }
            else // no finished
            {
                if (TaskInfo.growthTask.taskFirst.finishTimes >= TaskInfo.growthTask.taskFirst.totalTimes)// can get reward
                {
                    firstGrowth.Find("RewardBg").gameObject.SetActive(true);
                    firstGrowth.Find("Bg/Finished").gameObject.SetActive(false);
                    firstGrowth.Find("Bg/GetReward").gameObject.SetActive(true);
                    EventTriggerListener.Get(firstGrowth.Find("Bg/GetReward").gameObject).onClick = delegate (GameObject go)
                    {
                        EventTriggerListener.Get(firstGrowth.Find("Bg/GetReward").gameObject).onClick = null;

                        // The number passed to receiveGrowthTaskReward picks the growth sub-task:
                        // 1, 2 or 3 for the first, second and third rows. After each claim, all
                        // growth data is reloaded.
                        HttpHelper.Instance.receiveGrowthTaskReward(PlayerInfo.UserInfo.pin, 1, (request, response) =>
                        {
                            if (response != null)
                            {
                                firstGrowth.Find("Bg/GetReward").gameObject.SetActive(false);
                                firstGrowth.Find("Bg/Finished").gameObject.SetActive(true);
                                DayTaskRewardResult result = JsonMapper.ToObject<DayTaskRewardResult>(response.DataAsText);

                                if (result.result)
                                {
                                    DayTaskInfo.receive = true;

                                    RefreshInfo.refresh();
                                }
                                firstGrowth.Find("Bg/Finished").GetComponent<FinishTaskEffect>().finishEffect(() =>
                                {
                                    requestGrowthTask();
                                });
                            }
                        });
                    };
                  
                    firstGrowth.Find("Bg/UnFinished").gameObject.SetActive(false);
                    firstGrowth.Find("Bg/ProcessText").gameObject.SetActive(true);
                }
                else
                {
                    firstGrowth.Find("RewardBg").gameObject.SetActive(false);
                    firstGrowth.Find("Bg/Finished").gameObject.SetActive(false);
                    firstGrowth.Find("Bg/GetReward").gameObject.SetActive(false);
                    firstGrowth.Find("Bg/UnFinished").gameObject.SetActive(true);
                    firstGrowth.Find("Bg/ProcessText").gameObject.SetActive(true);
                }
            }

            //growth 2
            Transform secondGrowth = panel.Find("Growth/Second");
            // The second growth row is identical to the first apart from index 2.
            secondGrowth.Find("Bg/Desc").GetComponent<Text>().text = TaskInfo.growthTask.taskSecond.taskContent;
            secondGrowth.Find("Bg/Process").GetComponent<Image>().fillAmount = (float)TaskInfo.growthTask.taskSecond.finishTimes / (float)TaskInfo.growthTask.taskSecond.totalTimes;
            secondGrowth.Find("Bg/RewardNum").GetComponent<Text>().text = TaskInfo.growthTask.taskSecond.reward + "";
            secondGrowth.Find("Bg/ProcessText").GetComponent<Text>().text = TaskInfo.growthTask.taskSecond.finishTimes + "/" + TaskInfo.growthTask.taskSecond.totalTimes;

            if (TaskInfo.growthTask.taskSecond.finished)
            {
                secondGrowth.Find("RewardBg").gameObject.SetActive(false);
                secondGrowth.Find("Bg/Finished").gameObject.SetActive(true);
                secondGrowth.Find("Bg/GetReward").gameObject.SetActive(false);
                secondGrowth.Find("Bg/UnFinished").gameObject.SetActive(false);
                secondGrowth.Find("Bg").GetComponent<Image>().sprite = Resources.Load<Sprite>("UI/Main/Task/growth_bg_finish");
                secondGrowth.Find("Bg/ProcessText").gameObject.SetActive(false);
            }
            else // no finished
            {

                if (TaskInfo.growthTask.taskSecond.finishTimes >= TaskInfo.growthTask.taskSecond.totalTimes)// can get reward
                {
                    secondGrowth.Find("RewardBg").gameObject.SetActive(true);
                    secondGrowth.Find("Bg/Finished").gameObject.SetActive(false);
                    secondGrowth.Find("Bg/GetReward").gameObject.SetActive(true);
                    EventTriggerListener.Get(secondGrowth.Find("Bg/GetReward").gameObject).onClick = delegate (GameObject go)
                    {
                        EventTriggerListener.Get(secondGrowth.Find("Bg/GetReward").gameObject).onClick = null;

                        HttpHelper.Instance.receiveGrowthTaskReward(PlayerInfo.UserInfo.pin, 2, (request, response) =>
                        {
                            if (response != null)
                            {
                                secondGrowth.Find("Bg/GetReward").gameObject.SetActive(false);
                                secondGrowth.Find("Bg/Finished").gameObject.SetActive(true);
                                DayTaskRewardResult result = JsonMapper.ToObject<DayTaskRewardResult>(response.DataAsText);

                                if (result.result)
                                {
                                    DayTaskInfo.receive = true;

                                    RefreshInfo.refresh();
                                }
                                secondGrowth.Find("Bg/Finished").GetComponent<FinishTaskEffect>().finishEffect(() =>
                                {
                                    requestGrowthTask();
                                });
                            }
                        });
                    };
                  
                    secondGrowth.Find("Bg/UnFinished").gameObject.SetActive(false);
                    secondGrowth.Find("Bg/ProcessText").gameObject.SetActive(true);
                }
                else
                {
                    secondGrowth.Find("RewardBg").gameObject.SetActive(false);
                    secondGrowth.Find("Bg/Finished").gameObject.SetActive(false);
                    secondGrowth.Find("Bg/GetReward").gameObject.SetActive(false);
                    secondGrowth.Find("Bg/UnFinished").gameObject.SetActive(true);
                    secondGrowth.Find("Bg/ProcessText").gameObject.SetActive(true);
                }
            }


            //growth 3
            Transform thirdGrowth = panel.Find("Growth/Third");
            // The third growth task measures its progress from beginIntegral instead of from zero.
            thirdGrowth.Find("Bg/Desc").GetComponent<Text>().text = TaskInfo.growthTask.taskThird.taskContent;
            float process = 0.0f;
            // Progress is (finish - begin) / (total - begin), and only when finish exceeds begin;
            // otherwise the bar stays empty. For example, begin 100, total 300 and finish 200 give
            // 100/200 = 0.5. The label still shows the raw "200/300".
            if (TaskInfo.growthTask.taskThird.finishTimes > TaskInfo.growthTask.taskThird.beginIntegral)
            {
                float left = TaskInfo.growthTask.taskThird.finishTimes - TaskInfo.growthTask.taskThird.beginIntegral;
                float right = TaskInfo.growthTask.taskThird.totalTimes - TaskInfo.growthTask.taskThird.beginIntegral;
                process = left / right;
            }

            thirdGrowth.Find("Bg/Process").GetComponent<Image>().fillAmount = process;
            thirdGrowth.Find("Bg/RewardNum").GetComponent<Text>().text = TaskInfo.growthTask.taskThird.reward + "";
            thirdGrowth.Find("Bg/ProcessText").GetComponent<Text>().text = TaskInfo.growthTask.taskThird.finishTimes + "/" + TaskInfo.growthTask.taskThird.totalTimes;

            if (TaskInfo.growthTask.taskThird.finished)
            {
                thirdGrowth.Find("RewardBg").gameObject.SetActive(false);
                thirdGrowth.Find("Bg/Finished").gameObject.SetActive(true);
                thirdGrowth.Find("Bg/GetReward").gameObject.SetActive(false);
                thirdGrowth.Find("Bg/UnFinished").gameObject.SetActive(false);
                thirdGrowth.Find("Bg").GetComponent<Image>().sprite = Resources.Load<Sprite>("UI/Main/Task/growth_bg_finish");
                thirdGrowth.Find("Bg/ProcessText").gameObject.SetActive(false);
            }
            else // no finished
            {
                if (TaskInfo.growthTask.taskThird.finishTimes >= TaskInfo.growthTask.taskThird.totalTimes)// can get reward
                {
                    thirdGrowth.Find("RewardBg").gameObject.SetActive(true);
                    thirdGrowth.Find("Bg/Finished").gameObject.SetActive(false);
                    thirdGrowth.Find("Bg/GetReward").gameObject.SetActive(true);
                    EventTriggerListener.Get(thirdGrowth.Find("Bg/GetReward").gameObject).onClick = delegate (GameObject go)
                    {
                        EventTriggerListener.Get(thirdGrowth.Find("Bg/GetReward").gameObject).onClick = null;

                        // Index 3 claims the third growth task. The rest of the handler matches
                        // the other growth rows.
                        HttpHelper.Instance.receiveGrowthTaskReward(PlayerInfo.UserInfo.pin, 3, (request, response) =>
                        {
                            if (response != null)
                            {
                                thirdGrowth.Find("Bg/GetReward").gameObject.SetActive(false);
                                thirdGrowth.Find("Bg/Finished").gameObject.SetActive(true);
                                DayTaskRewardResult result = JsonMapper.ToObject<DayTaskRewardResult>(response.DataAsText);

                                if (result.result)
                                {
                                    DayTaskInfo.receive = true;

                                    RefreshInfo.refresh();
                                }
                                thirdGrowth.Find("Bg/Finished").GetComponent<FinishTaskEffect>().finishEffect(() =>
                                {
                                    requestGrowthTask();
                                });
                            }
                        });
                    };
                   
                    thirdGrowth.Find("Bg/UnFinished").gameObject.SetActive(false);
                    thirdGrowth.Find("Bg/ProcessText").gameObject.SetActive(true);
                }
                else
                {
                    thirdGrowth.Find("RewardBg").gameObject.SetActive(false);
                    thirdGrowth.Find("Bg/Finished").gameObject.SetActive(false);
                    thirdGrowth.Find("Bg/GetReward").gameObject.SetActive(false);
                    thirdGrowth.Find("Bg/UnFinished").gameObject.SetActive(true);
                    thirdGrowth.Find("Bg/ProcessText").gameObject.SetActive(true);
                }
            }

        }
    }

    /// <summary>
    /// Tears down the lobby: destroys the lobby panel and any open MatchConfirm dialog, then the
    /// panels that DeleteOtherUI covers.
    /// </summary>
    public void Exit()
    {
        UnityEngine.Object.Destroy(lobbyInfoPanel.gameObject);
        Transform matchConfirm = GameMethod.CanvasMain.Find("MatchConfirm");
        if (matchConfirm != null)
        {
            UnityEngine.Object.Destroy(matchConfirm.gameObject);
        }
        DeleteOtherUI();
    }

    /// <summary>
    /// The lobby needs no fixed-step work.
    /// </summary>
    public void FixedUpdate(float fixedDeltaTime)
    {

    }

    /// <summary>
    /// Identifies this state to the state manager. matchCancel compares states by this kind of
    /// value.
    /// </summary>
    public GameStateType GetStateType()
    {
        return GameStateType.Lobby;
    }

    public void SetStateTo(GameStateType gsType)
    {
        this.stateTo = gsType;
    }
    /// <summary>
    /// Runs every frame. When Photon is disconnected it asks the state manager to switch to
    /// EnterLobby. Otherwise it calls the chat client's Service so chat traffic is processed.
    /// </summary>
    public GameStateType Update(float fDeltaTime)
    {
        if (!PhotonNetwork.connected)
        {
            Singleton<GameStateManager>.Instance.ChangeGameStateTo(GameStateType.EnterLobby);
        }
        else
        {
            if (GameMethod.getChatServerScript.chatClient != null)
            {
                GameMethod.getChatServerScript.chatClient.Service();
            }

        }
        // This runs every frame regardless of the branch above, so a missing or dropped chat
        // connection is retried each frame until its state leaves Disconnected.
        if (GameMethod.getChatServerScript.chatClient == null || GameMethod.getChatServerScript.chatClient.State == ChatState.Disconnected)
        {
            GameMethod.getChatServerScript.Connect();
        }



        // Normally Free. After logout this is Login, which asks for a state change.
        return stateTo;
    }

    /// <summary>
    /// Creates at most one shared Mask at sibling index 3. Panels opened afterwards call
    /// SetAsLastSibling, so they draw above it. Tapping the mask closes the panels DeleteOtherUI
    /// knows about, and then the mask itself.
    /// </summary>
    private void SetMask()
    {
        if (GameMethod.CanvasMain.Find("Mask") == null)
        {
            GameObject obj = GameMethod.creatMainPanel("Prefab/Common/Mask");
            obj.transform.SetSiblingIndex(3);  //Mask in fourth index
            obj.transform.GetComponent<Button>().onClick.AddListener(delegate ()
            {
                DeleteOtherUI();
                UnityEngine.Object.Destroy(obj);
            });
        }
    }

    /// <summary>
    /// Closes the lobby's overlay panels if they are present. Each Find is checked first, so a
    /// missing panel is skipped.
    /// </summary>
    public void DeleteOtherUI()
    {

        if (GameMethod.CanvasMain.Find("SettingsPanel") != null)
        {
            UnityEngine.Object.Destroy(GameMethod.CanvasMain.Find("SettingsPanel").gameObject);
        }

        if (GameMethod.CanvasMain.Find("RankPanel") != null)
        {
            UnityEngine.Object.Destroy(GameMethod.CanvasMain.Find("RankPanel").gameObject);
        }
        if (GameMethod.CanvasMain.Find("BagPanel") != null)
        {
            UnityEngine.Object.Destroy(GameMethod.CanvasMain.Find("BagPanel").gameObject);
        }

        if (GameMethod.CanvasMain.Find("Mask") != null)
        {
            UnityEngine.Object.Destroy(GameMethod.CanvasMain.Find("Mask").gameObject);
        }
        //shop panel
        if (GameMethod.CanvasMain.Find("ShopPanel") != null)
        {
            // ShopPanel is hidden by scaling it to zero instead of being destroyed, because
            // shopPanel only finds and rescales an existing ShopPanel and never creates one.
            GameMethod.CanvasMain.Find("ShopPanel").localScale = Vector3.zero;
        }

        if (GameMethod.CanvasMain.Find("HeadEditPanel") != null)
        {
            UnityEngine.Object.Destroy(GameMethod.CanvasMain.Find("HeadEditPanel").gameObject);
        }

        if (GameMethod.CanvasMain.Find("UserInfoPanel") != null)
        {
            UnityEngine.Object.Destroy(GameMethod.CanvasMain.Find("UserInfoPanel").gameObject);
        }
    }

    /// <summary>
    /// Rewrites the header's integral and square texts from PlayerInfo.UserInfo. Buying a skin
    /// calls this after the server returns the new square balance.
    /// </summary>
    private void RefreshUserInfo()
    {
        lobbyInfoPanel.Find("headImg/integral").GetComponent<Text>().text = PlayerInfo.UserInfo.integral + "";//积分
        lobbyInfoPanel.Find("fatigueBg/fatigue/Text").GetComponent<Text>().text = PlayerInfo.UserInfo.square + "";
    }


    /// <summary>
    /// Shared button-tap sound, played through the SFX channel, so the settings SFX switch mutes
    /// it.
    /// </summary>
    private void tapAudio()
    {
        AudioManagerSingleton.instance.PlaySound(AudioManagerSingleton.AudioClipName.btn_tap, AudioManagerSingleton.AudioType.SFX, false, 0.7f);
    }


    /// <summary>
    /// Switches the lobby into its waiting-for-match look. rankBegin calls it after JoinRandomRoom
    /// returns true. matchCancel undoes the same set of changes.
    /// </summary>
    public void matchBegin(int modelType)
    {


        // The returned sound id is stored in a static field so code outside this method can refer
        // to the match music.
        MainScript.matchBackgRoundSoundId = AudioManagerSingleton.instance.PlaySound(AudioManagerSingleton.AudioClipName.match, AudioManagerSingleton.AudioType.MUSIC, false, 1f);

        // The chat status becomes LFG while searching. matchCancel sets it to Offline.
        GameMethod.getChatServerScript.chatClient.SetOnlineStatus(ChatUserStatus.LFG);

        Transform modelSelect = GameMethod.CanvasMain.Find("LobbyInfoPanel/ModelSelect");
        modelSelect.gameObject.SetActive(false);
        Transform btnPanel = GameMethod.CanvasMain.Find("LobbyInfoPanel/BtnPanel");
        btnPanel.gameObject.SetActive(false);

        Transform imageEffect = GameMethod.CanvasMain.Find("LobbyInfoPanel/ImageEffect");

        // ImageEffect grows to 1.2 with an elastic ease, and the cancel group pops from scale zero
        // to one.
        imageEffect.DOScale(new Vector3(1.2f, 1.2f, 1.2f), 0.2f).SetEase(Ease.OutElastic);

        Transform cancelBtn = GameMethod.CanvasMain.Find("LobbyInfoPanel/cancelBtn");
        cancelBtn.localScale = Vector3.zero;

        cancelBtn.DOScale(new Vector3(1f, 1f, 1f), 0.2f).SetEase(Ease.OutElastic);
        cancelBtn.gameObject.SetActive(true);

        // modelType 1 picks a random ranked tip and 2 a random props tip. Random.Range with an int
        // upper bound excludes the upper value, so the index stays within the list. Any other
        // modelType, or tips that have not arrived, leaves the previous hint text.
        if (modelType == 1 && jidouTipsList != null)
            cancelBtn.Find("hint").GetComponent<Text>().text = "小提示:" + jidouTipsList[UnityEngine.Random.Range(0, jidouTipsList.Count)];
        else if (modelType == 2 && propsTipsList != null)
            cancelBtn.Find("hint").GetComponent<Text>().text = "小提示:" + propsTipsList[UnityEngine.Random.Range(0, propsTipsList.Count)];

        // The header widgets and the task button are hidden while matching. matchCancel makes
        // exactly these visible again.
        Transform head = GameMethod.CanvasMain.Find("LobbyInfoPanel/headImg");
        head.gameObject.SetActive(false);
        Transform shareBtn = GameMethod.CanvasMain.Find("LobbyInfoPanel/ShareBtn");
        shareBtn.gameObject.SetActive(false);
        Transform signIn = GameMethod.CanvasMain.Find("LobbyInfoPanel/SignInBtn");
        signIn.gameObject.SetActive(false);
        Transform setting = GameMethod.CanvasMain.Find("LobbyInfoPanel/settings");
        setting.gameObject.SetActive(false);
        Transform fatigue = GameMethod.CanvasMain.Find("LobbyInfoPanel/fatigueBg");
        fatigue.gameObject.SetActive(false);
        Transform liansheng = GameMethod.CanvasMain.Find("LobbyInfoPanel/liansheng");
        liansheng.gameObject.SetActive(false);
        //Transform task panel
        Transform taskBtn = GameMethod.CanvasMain.Find("LobbyInfoPanel/TaskBtn");
        taskBtn.gameObject.SetActive(false);
    }

    /// <summary>
    /// Only acts while in a Photon room and while the current state is not Fighting; a tap at any
    /// other time does nothing. It leaves the room, sets the chat status to Offline and reverses
    /// each change matchBegin made.
    /// </summary>
    public void matchCancel(GameObject go)
    {
        // The state is read from the manager rather than from this instance, because the lobby's
        // buttons can still receive taps when another state is current.
        GameStateType state = Singleton<GameStateManager>.Instance.GetCurState().GetStateType();
        if (PhotonNetwork.inRoom && state != GameStateType.Fighting)
        {
            tapAudio();
            PhotonNetwork.LeaveRoom();
            GameMethod.getChatServerScript.chatClient.SetOnlineStatus(ChatUserStatus.Offline);

            Transform modelSelect = GameMethod.CanvasMain.Find("LobbyInfoPanel/ModelSelect");

            modelSelect.gameObject.SetActive(true);
            Transform btnPanel = GameMethod.CanvasMain.Find("LobbyInfoPanel/BtnPanel");
            btnPanel.gameObject.SetActive(true);

            Transform imageEffect = GameMethod.CanvasMain.Find("LobbyInfoPanel/ImageEffect");

            // ImageEffect is set straight back to scale one without a tween.
            imageEffect.localScale = Vector3.one;

            Transform cancelBtn = GameMethod.CanvasMain.Find("LobbyInfoPanel/cancelBtn");
            cancelBtn.gameObject.SetActive(false);

            Transform head = GameMethod.CanvasMain.Find("LobbyInfoPanel/headImg");
            head.gameObject.SetActive(true);
            Transform shareBtn = GameMethod.CanvasMain.Find("LobbyInfoPanel/ShareBtn");
            shareBtn.gameObject.SetActive(true);
            Transform signIn = GameMethod.CanvasMain.Find("LobbyInfoPanel/SignInBtn");
            signIn.gameObject.SetActive(true);
            Transform setting = GameMethod.CanvasMain.Find("LobbyInfoPanel/settings");
            setting.gameObject.SetActive(true);
            Transform fatigue = GameMethod.CanvasMain.Find("LobbyInfoPanel/fatigueBg");
            fatigue.gameObject.SetActive(true);
            Transform liansheng = GameMethod.CanvasMain.Find("LobbyInfoPanel/liansheng");
            liansheng.gameObject.SetActive(true);
            //Transform task panel
            Transform taskBtn = GameMethod.CanvasMain.Find("LobbyInfoPanel/TaskBtn");
            taskBtn.gameObject.SetActive(true);
        }

    }

    /// <summary>
    /// Records a mode-enter event, then opens the ranked panel. An existing JidouPanel is reused,
    /// so its two button handlers are simply reassigned.
    /// </summary>
    public void rankBegin(GameObject go)
    {
        Dictionary<string, string> eventDict = new Dictionary<string, string>();
        eventDict.Add("模式", "激斗");
        EventTrigger.trigger(EventTrigger.ModeEnter, eventDict);

        Transform jidouPanel = GameMethod.CanvasMain.Find("JidouPanel");
        if (jidouPanel == null)
        {
            jidouPanel = GameMethod.creatMainPanel("Prefab/Jidou/JidouPanel", Vector3.zero, Vector3.zero).transform;
        }
        // Scales the panel to one over 0.2 seconds. This is how it is revealed.
        jidouPanel.DOScale(Vector3.one, 0.2f).SetEase(Ease.OutQuad);

        //click 激斗
        EventTriggerListener.Get(jidouPanel.Find("Bg/MatchBtn").gameObject).onClick = delegate (GameObject obj)
        {
            // Random matchmaking only matches rooms whose "modle" equals the Ranking name and
            // whose "roomLevel" equals the player's danGrading. The second argument to
            // JoinRandomRoom is the expected maximum of 2 players.
            Hashtable expectedRoomProperties = new Hashtable();
            expectedRoomProperties.Add("modle", EGameModel.Ranking.ToString());
            expectedRoomProperties.Add("roomLevel", PlayerInfo.UserInfo.danGrading);
            // gameModel is set before the join attempt, so it is already Ranking even when the
            // attempt fails.
            GameMethod.getPhotonServerScript.gameModel = EGameModel.Ranking;
            bool joinResult = PhotonNetwork.JoinRandomRoom(expectedRoomProperties, 2);
            // JoinRandomRoom returns true when the operation was sent. Only then does the lobby
            // switch to matching and close the panel.
            if (joinResult)
            {
                matchBegin(1);
                UnityEngine.Object.Destroy(jidouPanel.gameObject);
            }

            // The GameBegin event fires whether or not the join was sent.
            EventTrigger.trigger(EventTrigger.GameBegin, eventDict);
        };

        //click 练习
        EventTriggerListener.Get(jidouPanel.Find("Bg/ParticeBtn").gameObject).onClick = delegate (GameObject obj)
        {

            // Practice goes through a confirm dialog, which pops from zero to full scale on top of
            // everything.
            GameObject confirm = GameMethod.creatMainPanel("Prefab/Common/ConfirmPanel");
            confirm.transform.SetAsLastSibling();
            confirm.transform.Find("Bg/Text").GetComponent<Text>().text = "您想进行练习模式对战吗？(注：您不会获得任何奖励)";
            confirm.transform.Find("Bg").localScale = Vector3.zero;
            confirm.transform.Find("Bg").DOScale(Vector3.one, 0.2f).SetEase(Ease.OutQuad);
            confirm.transform.Find("Bg/okBtn").GetComponent<Button>().onClick.AddListener(delegate ()
            {
                // begin match

                RoomOptions options = new RoomOptions()
                {
                    MaxPlayers = 1,
                    PlayerTtl = -1,
                    EmptyRoomTtl = 10000,
                    IsVisible = false,
                    Plugins = new string[1] { "RankingFightPlugin" }
                };
                // The practice room allows one player, is invisible to matchmaking and runs the
                // room plugin named above. Photon reads PlayerTtl -1 as no time limit and
                // EmptyRoomTtl in milliseconds (10000 is 10 seconds). CreateRoom with a null name
                // lets the server assign one. The isPractice property marks the room, and no
                // roomLevel is set.
                Hashtable isPractice = new Hashtable();
                isPractice.Add("isPractice", true);
                options.CustomRoomProperties = isPractice;
                //练习模式房间等级无要求
                PhotonNetwork.CreateRoom(null, options, null);
                // Both panels are destroyed right after CreateRoom is sent, without waiting for
                // the result. matchBegin is not called on this path.
                UnityEngine.Object.Destroy(confirm.gameObject);
                UnityEngine.Object.Destroy(jidouPanel.gameObject);
            });
            confirm.transform.Find("Bg/cancelBtn").GetComponent<Button>().onClick.AddListener(delegate ()
            {
                UnityEngine.Object.Destroy(confirm.gameObject);
            });

        };
    }

    /// <summary>
    /// Records the props mode-enter event and opens the skill UI through SkillUtil. No room is
    /// joined here.
    /// </summary>
    public void propsBegin(GameObject go)
    {
        Dictionary<string, string> eventDict = new Dictionary<string, string>();
        eventDict.Add("模式", "道具");
        EventTrigger.trigger(EventTrigger.ModeEnter, eventDict);
        SkillUtil.Open();
        // The props tutorial starts only if it has not finished and no TutorialsMgr exists.
        // setPropBegin runs before the manager is created.
        if (!TutorialsInfo.isPropOver() && GameMethod.CanvasMain.Find("TutorialsMgr") == null)
        {
            TutorialsInfo.setPropBegin();
            GameMethod.creatMainPanel("Prefab/Tutorials/TutorialsMgr");
        }
    }

    /// <summary>
    /// Builds a fresh UserInfoPanel from PlayerInfo.UserInfo. Its Mask calls DeleteOtherUI, whose
    /// list includes UserInfoPanel, so tapping outside closes it.
    /// </summary>
    public void userInfoOpen(GameObject go)
    {
        EventTrigger.trigger(EventTrigger.UserInfoOpen);
        tapAudio();
        GameObject obj = GameMethod.creatMainPanel("Prefab/UserInfo/UserInfoPanel");
        obj.transform.SetAsLastSibling();
        obj.transform.Find("Mask").transform.GetComponent<Button>().onClick.AddListener(delegate ()
        {
            DeleteOtherUI();

        });

        Transform content = obj.transform.Find("Content");
        content.localScale = Vector3.zero;
        content.DOScale(new Vector3(1f, 1f, 1f), 0.2f).SetEase(Ease.OutQuad);

        //set content
        content.Find("head").GetComponent<Image>().sprite = ResourceUtil.getSprite("UI/Main/Head/" + PlayerInfo.UserInfo.headImg);

        content.Find("name").GetComponent<Text>().text = PlayerInfo.UserInfo.nickName;
        content.Find("integral").GetComponent<Text>().text = PlayerInfo.UserInfo.integral + "";
        content.Find("id").GetComponent<Text>().text = "ID:" + PlayerInfo.UserInfo.userId;
        content.Find("country").GetComponent<Image>().sprite = ResourceUtil.getSprite("UI/Main/Country/" + PlayerInfo.UserInfo.country);

        // Copies the user id to the clipboard and shows a toast.
        EventTriggerListener.Get(content.Find("copy").gameObject).onClick = delegate (GameObject c)
        {
            tapAudio();
            DORSALIO_Clipboard.CopyToClipboard(PlayerInfo.UserInfo.userId);
            TipHelper.msgTip("复制成功");
        };

        EventTriggerListener.Get(content.Find("head").gameObject).onClick = headOpen;
    }

    /// <summary>
    /// Builds an avatar picker. Each grid child is named after a head number, and the child
    /// matching the current headImg is marked. Tapping another child sends changeHead and closes
    /// the picker at once.
    /// </summary>
    public void headOpen(GameObject go)
    {
        tapAudio();
        //create panel
        GameObject obj = GameMethod.creatMainPanel("Prefab/Head/HeadEditPanel", new Vector3(0, 0, -100), Vector3.one);
        obj.transform.Find("Bg").DOScale(new Vector3(1, 1), 0.2f).SetEase(Ease.OutQuad);
        obj.transform.SetAsLastSibling();
        EventTriggerListener.Get(obj.transform.Find("Mask").gameObject).onClick = delegate (GameObject c)
        {
            UnityEngine.Object.Destroy(obj);
        };

        // Child names must be the head numbers: they are compared with headImg, used to build the
        // "Bg/Grid/<headImg>/Choose" path, and parsed with int.Parse on success.
        for (int i = 0; i < obj.transform.Find("Bg/Grid").childCount; i++)
        {
            Transform head = obj.transform.Find("Bg/Grid").GetChild(i);
            // Copied into a local before the closure so each handler keeps its own child's name.
            string str = head.name;
            if (str.Equals(PlayerInfo.UserInfo.headImg + ""))
            {
                head.Find("Choose").gameObject.SetActive(true);
            }

            EventTriggerListener.Get(head.gameObject).onClick = delegate (GameObject c)
            {
                tapAudio();
                // Tapping the avatar already in use does nothing, and the picker stays open.
                if (str.Equals(PlayerInfo.UserInfo.headImg + ""))
                {
                    //is choose
                    return;
                }
                //hide old choose
                obj.transform.Find("Bg/Grid/" + PlayerInfo.UserInfo.headImg + "/Choose").gameObject.SetActive(false);
                //request
                HttpHelper.Instance.changeHead(str, (request, response) =>
                {
                    if (response != null)
                    {
                        // The server replies with the plain text "1" on success. Trim removes
                        // surrounding whitespace or a newline before the comparison.
                        if ("1".Equals(response.DataAsText.Trim()))
                        {
                            // On success the new head is stored and shown in the lobby header and,
                            // if UserInfoPanel is open, in its head image too.
                            PlayerInfo.UserInfo.headImg = int.Parse(str);
                            lobbyInfoPanel.Find("headImg").GetComponent<Image>().sprite = ResourceUtil.getSprite("UI/Main/Head/" + str);
                            if (GameMethod.CanvasMain.Find("UserInfoPanel") != null)
                                GameMethod.CanvasMain.Find("UserInfoPanel").Find("Content").Find("head").GetComponent<Image>().sprite = ResourceUtil.getSprite("UI/Main/Head/" + str);

                            //新换头像，通知好友
                            string[] pins = FriendRankInfo.getPinsFriend();
                            //发消息通知
                            if (pins != null && pins.Length > 0)
                            {

                                foreach (string friendPin in pins)
                                {
                                    ChatMessage chatMessage = new ChatMessage();
                                    chatMessage.messageType = ChatMessageType.update_head;
                                    Dictionary<string, object> content = new Dictionary<string, object>();
                                    content.Add("headImg", PlayerInfo.UserInfo.headImg);
                                    chatMessage.messageContent = content;


                                    GameMethod.getChatServerScript.chatClient.SendPrivateMessage(friendPin, JsonMapper.ToJson(chatMessage), false);
                                }

                            }
       
                        }
                    }

               });
                // The picker is destroyed right after the request is sent. The callback only
                // touches lobbyInfoPanel and UserInfoPanel, not the picker.
                UnityEngine.Object.Destroy(obj);
            };
        }
    }


    /// <summary>
    /// Adds the shared mask and plays the tap sound. The button bounces back from 1.1 (From
    /// animates toward the current scale), and RankPanel is created only when that bounce
    /// completes. A null go skips the panel entirely.
    /// </summary>
    public void rankOpen(GameObject go)
    {
        EventTrigger.trigger(EventTrigger.RankList);
        SetMask();
        tapAudio();
        if (go != null)
        {

            go.transform.DOScale(new Vector3(1.1f, 1.1f), 0.13f).SetEase(Ease.OutElastic).From().OnComplete(() =>
            {
                GameObject rankPanel = GameMethod.creatMainPanel("Prefab/Rank/RankPanel", new Vector3(0, 0, -100), Vector3.zero);
                rankPanel.transform.SetAsLastSibling();
                rankPanel.transform.DOScale(new Vector3(1f, 1f), 0.2f).SetEase(Ease.OutQuad);
            });
        }

    }

    /// <summary>
    /// Opens the friend view through FriendRankInfo. No mask is added here.
    /// </summary>
    public void friendOpen(GameObject go)
    {
        tapAudio();
        FriendRankInfo.show();

    }

    /// <summary>
    /// With a button, the panel opens after the 0.13-second bounce. With null, as from the fatigue
    /// panel, it opens at once.
    /// </summary>
    public void shopOpen(GameObject go)
    {
        EventTrigger.trigger(EventTrigger.Shop);
        SetMask();
        tapAudio();
        if (go != null)
        {

            go.transform.DOScale(new Vector3(1.1f, 1.1f), 0.13f).SetEase(Ease.OutElastic).From().OnComplete(() =>
            {
                shopPanel();
            });
        }
        else
        {
            shopPanel();
        }
    }

    /// <summary>
    /// ShopPanel must already exist on CanvasMain. It is scaled up to 1.2 and moved to the top.
    /// DeleteOtherUI hides it again by scaling it to zero.
    /// </summary>
    private void shopPanel()
    {
        Transform shopPanel = GameMethod.CanvasMain.Find("ShopPanel");
        shopPanel.DOScale(new Vector3(1.2f, 1.2f), 0.2f).SetEase(Ease.OutQuad);
        shopPanel.SetAsLastSibling();
    }

    /// <summary>
    /// go must be non-null because it is animated at once. Each open builds a new BagPanel, and
    /// DeleteOtherUI destroys it again. The first list entry reuses the template Item and every
    /// later entry clones it.
    /// </summary>
    public void bagOpen(GameObject go)
    {
        EventTrigger.trigger(EventTrigger.Bag);
        go.transform.DOScale(new Vector3(1.1f, 1.1f), 0.13f).SetEase(Ease.OutElastic).From();
        SetMask();
        tapAudio();
        GameObject bagPanel = GameMethod.creatMainPanel("Prefab/Bag/BagPanel", new Vector3(0, 0, -100), Vector3.zero);
        bagPanel.transform.SetAsLastSibling();
        bagPanel.transform.DOScale(new Vector3(1.1f, 1.1f), 0.2f).SetEase(Ease.OutQuad);
        ScrollRect scroll = bagPanel.transform.Find("Image").GetComponent<ScrollRect>();
        // Scrolling is enabled only for more than two entries. For example, 3 skins scroll and 2
        // do not.
        if (PlayerInfo.UserBagList.Count > 2)
        {
            scroll.enabled = true;
        }
        else
        {
            scroll.enabled = false;
        }
        Transform pSkinT = bagPanel.transform.Find("Image/Grid/Item");
        for (int i = 0; i < PlayerInfo.UserBagList.Count; i++)
        {
            UserBag bag = PlayerInfo.UserBagList[i];
            Transform skin = null;
            if (i == 0)
            {
                skin = pSkinT;
            }
            else
            {
                // Clones copy the template after the first entry was already configured, so every
                // field below is set explicitly for each entry.
                skin = UnityEngine.Object.Instantiate(pSkinT, bagPanel.transform.Find("Image/Grid"));
            }
            skin.gameObject.SetActive(true);
            // The object's name becomes the goodCode. setTakeSkin later sends this name to the
            // server and parses it back with int.Parse.
            skin.name = bag.goodCode + "";
            skin.Find("skinBg").GetComponent<Image>().sprite = ResourceUtil.getSprite("UI/Main/Bag/skinImg/" + bag.goodCode + "/bg");
            skin.Find("look").GetComponent<Image>().sprite = ResourceUtil.getSprite("UI/Main/Bag/skinImg/" + bag.goodCode + "/look");
            skin.Find("Title").GetComponent<Image>().sprite = ResourceUtil.getSprite("UI/Main/Bag/skinImg/" + bag.goodCode + "/title");

            // The look image bobs between its current y and 15 every 3 seconds, looping forever
            // (-1 loops, Yoyo). SetAutoKill(false) keeps the tween alive between loops.
            skin.Find("look").DOLocalMove(new Vector3(skin.Find("look").localPosition.x, 15.0f), 3f).SetAutoKill(false).SetLoops(-1, LoopType.Yoyo);

            if (!bag.has)
            {
                skin.Find("Bg").GetComponent<Image>().sprite = ResourceUtil.getSprite("UI/Main/Bag/none_bg");
                Image discount = skin.Find("discount").GetComponent<Image>();
                Image buy = skin.Find("buy").GetComponent<Image>();

                buy.gameObject.SetActive(true);
                // The buy badge is a sprite whose file name is the price, as in
                // "UI/Main/Bag/<price>buy". A discountPrice above zero takes precedence and also
                // shows the discount marker, so a sprite is needed for each price value used.
                if (bag.discountPrice > 0)
                {
                    discount.gameObject.SetActive(true);
                    buy.sprite = ResourceUtil.getSprite("UI/Main/Bag/" + bag.discountPrice + "buy");
                }
                else
                {
                    discount.gameObject.SetActive(false);
                    buy.sprite = ResourceUtil.getSprite("UI/Main/Bag/" + bag.price + "buy");
                }

            }
            else
            {

                // A clone starts as a copy of the first item, which may be unowned: the buy badge,
                // discount and grey go.
                skin.Find("buy").gameObject.SetActive(false);
                skin.Find("discount").gameObject.SetActive(false);
                skin.Find("look").GetComponent<Image>().color = new Color(1f, 1f, 1f, 1f);
                skin.Find("skinBg").GetComponent<Image>().color = new Color(1f, 1f, 1f, 1f);

                skin.Find("Bg").GetComponent<Image>().sprite = ResourceUtil.getSprite("UI/Main/Bag/have_bg");

            }
            // isTake == 1 marks the equipped skin with both the isTake and choose markers.
            if (bag.isTake == 1)
            {
                skin.Find("isTake").gameObject.SetActive(true);
                skin.Find("choose").gameObject.SetActive(true);
            }
            else
            {
                skin.Find("isTake").gameObject.SetActive(false);
                skin.Find("choose").gameObject.SetActive(false);
            }

            // Unowned skins are greyed to 0.55 and get a buy handler. Owned skins get the equip
            // handler instead.
            if (!bag.has)
            {
                skin.Find("buy").gameObject.SetActive(true);
                //sprite color gray
                skin.Find("look").GetComponent<Image>().color = new Color(0.55f, 0.55f, 0.55f, 1f);
                skin.Find("skinBg").GetComponent<Image>().color = new Color(0.55f, 0.55f, 0.55f, 1f);
                EventTriggerListener.Get(skin.Find("buy").gameObject).onClick = delegate (GameObject goObj)
                {
                    EventTrigger.trigger(EventTrigger.BuySkin);
                    tapAudio();
                    //open buy panel
                    GameObject confirm = GameMethod.creatMainPanel("Prefab/Common/ConfirmPanel");
                    confirm.transform.SetAsLastSibling();
                    confirm.transform.Find("Bg").localScale = Vector3.zero;
                    confirm.transform.Find("Bg").DOScale(Vector3.one, 0.2f).SetEase(Ease.OutQuad);
                    confirm.transform.Find("Bg/okBtn").GetComponent<Button>().onClick.AddListener(delegate ()
                    {
                        //请求购买
                        GA.Buy(bag.goodCode + "", 1, ((bag.discountPrice > 0) ? bag.discountPrice : bag.price));

                        HttpHelper.Instance.buySkin(bag.goodCode + "", (request, response) =>
                        {
                            if (response != null)
                            {
                                BuySkinResult result = JsonMapper.ToObject<BuySkinResult>(response.DataAsText);
                                // On success the new square balance is stored and shown, and the
                                // cached bag entry becomes owned. The greyed images fade back to
                                // white over 0.5 seconds. The skin also gets the equip handler,
                                // because it was set up as unowned and had none.
                                if (result.result)
                                {
                                    PlayerInfo.UserInfo.square = result.leftSquare;
                                    RefreshUserInfo();
                                    bag.has = true;
                                    skin.Find("buy").gameObject.SetActive(false);
                                    skin.Find("look").GetComponent<Image>().DOColor(new Color(1f, 1f, 1f, 1f), 0.5f).SetEase(Ease.InBounce);
                                    skin.Find("skinBg").GetComponent<Image>().DOColor(new Color(1f, 1f, 1f, 1f), 0.5f).SetEase(Ease.InBounce);
                                    skin.Find("discount").gameObject.SetActive(false);

                                    skin.Find("Bg").GetComponent<Image>().sprite = ResourceUtil.getSprite("UI/Main/Bag/have_bg");
                                    UnityEngine.Object.Destroy(confirm.gameObject);
                                    setTakeSkin(skin.gameObject);

                                }
                                else
                                {
                                    // A failed purchase closes the dialog and all overlays, then
                                    // opens the fatigue panel, which leads to the shop.
                                    UnityEngine.Object.Destroy(confirm.gameObject);
                                    DeleteOtherUI();
                                    fatiguePanelShow(null);
                                }
                            }
                        });

                    });
                    confirm.transform.Find("Bg/cancelBtn").GetComponent<Button>().onClick.AddListener(delegate ()
                    {
                        tapAudio();
                        UnityEngine.Object.Destroy(confirm.gameObject);
                    });
                };
            }
            else
            {
                setTakeSkin(skin.gameObject);


            }
        }
    }

    /// <summary>
    /// Adds an equip handler to a bag entry. Tapping it asks the server to equip the skin named by
    /// the object. On success exactly one cached bag entry has isTake = 1, and the lobby logo
    /// switches to that skin's look_big sprite.
    /// </summary>
    private void setTakeSkin(GameObject obj)
    {
        obj.transform.GetComponent<Button>().onClick.AddListener(delegate ()
        {
            EventTrigger.trigger(EventTrigger.ChangeSkin);
            tapAudio();
            // An active buy badge means the skin is still unowned, so the tap is ignored.
            if (obj.transform.Find("buy").gameObject.activeSelf)
            {
                return;
            }
            HttpHelper.Instance.takeSkin(obj.transform.name, (request, response) =>
            {
                if (response != null)
                {
                    Result result = JsonMapper.ToObject<Result>(response.DataAsText);
                    if (result.result)
                    {
                        //请求成功

                        for (int i = 0; i < PlayerInfo.UserBagList.Count; i++)
                        {
                            UserBag tempbag = PlayerInfo.UserBagList[i];
                            // The object name is parsed as the goodCode. All other entries are set
                            // to isTake = 0, so only the chosen skin is equipped.
                            if (tempbag.goodCode == int.Parse(obj.transform.name))
                            {
                                PlayerInfo.UserBagList[i].isTake = 1;
                            }
                            else
                            {
                                PlayerInfo.UserBagList[i].isTake = 0;
                            }
                        }
                        PlayerInfo.UserInfo.skinCode = int.Parse(obj.transform.name);
                        lobbyInfoPanel.Find("ImageEffect/Logo_Lobby").GetComponent<Image>().sprite = ResourceUtil.getSprite("UI/Main/Bag/skinImg/" + PlayerInfo.UserInfo.skinCode + "/look_big");
                        // Clears the markers on owned siblings, those with no active buy badge,
                        // before marking the chosen one.
                        for (int i = 0; i < obj.transform.parent.childCount; i++)
                        {
                            Transform child = obj.transform.parent.GetChild(i);

                            if (!child.Find("buy").gameObject.activeSelf)
                            {
                                child.Find("isTake").gameObject.SetActive(false);
                                child.Find("choose").gameObject.SetActive(false);
                            }
                        }
                        // The isTake marker fills from zero to full over 0.35 seconds.
                        obj.transform.Find("isTake").GetComponent<Image>().fillAmount = 0.0f;
                        obj.transform.Find("isTake").gameObject.SetActive(true);
                        obj.transform.Find("isTake").GetComponent<Image>().DOFillAmount(1f, 0.35f);
                        obj.transform.Find("choose").gameObject.SetActive(true);

                    }
                }
            });
        });
    }

    /// <summary>
    /// Opens SettingsPanel above the shared mask, then binds contact, logout and the two sound
    /// switches.
    /// </summary>
    public void settingsOpen(GameObject go)
    {
        go.transform.DOScale(new Vector3(0.85f, 0.85f), 0.2f).SetEase(Ease.OutElastic).From();
        SetMask();
        tapAudio();
        GameObject settingPanel = GameMethod.creatMainPanel("Prefab/Settings/SettingsPanel", new Vector3(0, 0, -100), Vector3.zero);
        settingPanel.transform.SetAsLastSibling();
        settingPanel.transform.DOScale(new Vector3(1.2f, 1.2f), 0.2f).SetEase(Ease.OutQuad);
        // The contact panel closes only through its own Mask.
        EventTriggerListener.Get(settingPanel.transform.Find("bg/ContactBtn").gameObject).onClick = delegate (GameObject btn)
        {
            tapAudio();
            GameObject contact = GameMethod.creatMainPanel("Prefab/Settings/ContactPanel");
            contact.transform.Find("Image").localScale = Vector3.zero;
            contact.transform.Find("Image").DOScale(new Vector3(1.2f, 1.2f), 0.2f).SetEase(Ease.OutQuad);
            EventTriggerListener.Get(contact.transform.Find("Mask").gameObject).onClick = delegate (GameObject contactBtn)
            {
                UnityEngine.Object.Destroy(contact);
            };

        };
        // Logout removes the saved login keys and sets stateTo to Login. Update returns that value
        // on the next frame.
        EventTriggerListener.Get(settingPanel.transform.Find("bg/LogoutBtn").gameObject).onClick = delegate (GameObject btn) { PlayerPrefs.DeleteKey("loginAccount"); PlayerPrefs.DeleteKey("loginType"); tapAudio(); SetStateTo(GameStateType.Login); };
        // Both switches are stored in PlayerPrefs as 1 for on and 0 for off, defaulting to on. The
        // stored values are applied to the audio manager each time the panel opens.
        int audio = PlayerPrefs.GetInt("audio", 1);
        int music = PlayerPrefs.GetInt("music", 1);

        Transform voice = settingPanel.transform.Find("bg/VoiceBtn");
        Transform musicBtn = settingPanel.transform.Find("bg/MusicBtn");

        if (audio == 1)
        {
            voice.GetComponent<Image>().sprite = ResourceUtil.getSprite("UI/Main/Settings/audio_open");
            AudioManagerSingleton.instance.UnShutDown(AudioManagerSingleton.AudioType.SFX);
        }
        else
        {
            voice.GetComponent<Image>().sprite = ResourceUtil.getSprite("UI/Main/Settings/audio_close");
            AudioManagerSingleton.instance.ShutDown(AudioManagerSingleton.AudioType.SFX);
        }

        if (music == 1)
        {
            musicBtn.GetComponent<Image>().sprite = ResourceUtil.getSprite("UI/Main/Settings/music_open");
            AudioManagerSingleton.instance.UnShutDown(AudioManagerSingleton.AudioType.MUSIC);
        }
        else
        {
            musicBtn.GetComponent<Image>().sprite = ResourceUtil.getSprite("UI/Main/Settings/music_close");
            AudioManagerSingleton.instance.ShutDown(AudioManagerSingleton.AudioType.MUSIC);
        }

        // The tap sound plays only after SFX is turned back on. Playing it while SFX was shut down
        // would be silent.
        EventTriggerListener.Get(voice.gameObject).onClick = delegate (GameObject btn)
        {
            if (PlayerPrefs.GetInt("audio", 1) == 1)
            {
                PlayerPrefs.SetInt("audio", 0);
                AudioManagerSingleton.instance.ShutDown(AudioManagerSingleton.AudioType.SFX);
                voice.GetComponent<Image>().sprite = ResourceUtil.getSprite("UI/Main/Settings/audio_close");
            }
            else
            {
                PlayerPrefs.SetInt("audio", 1);
                AudioManagerSingleton.instance.UnShutDown(AudioManagerSingleton.AudioType.SFX);
                voice.GetComponent<Image>().sprite = ResourceUtil.getSprite("UI/Main/Settings/audio_open");
                tapAudio();

            }
        };
        // The music switch plays the tap first, because it does not affect the SFX channel that
        // the tap uses.
        EventTriggerListener.Get(musicBtn.gameObject).onClick = delegate (GameObject btn)
        {
            tapAudio();
            if (PlayerPrefs.GetInt("music", 1) == 1)
            {
                PlayerPrefs.SetInt("music", 0);
                AudioManagerSingleton.instance.ShutDown(AudioManagerSingleton.AudioType.MUSIC);
                musicBtn.GetComponent<Image>().sprite = ResourceUtil.getSprite("UI/Main/Settings/music_close");

            }
            else
            {
                PlayerPrefs.SetInt("music", 1);
                AudioManagerSingleton.instance.UnShutDown(AudioManagerSingleton.AudioType.MUSIC);
                musicBtn.GetComponent<Image>().sprite = ResourceUtil.getSprite("UI/Main/Settings/music_open");
            }
        };
    }

    /// <summary>
    /// go is not used, so callers may pass null. The shop button opens the shop straight away and
    /// removes this panel.
    /// </summary>
    public void fatiguePanelShow(GameObject go)
    {
        GameObject fatiguePanel = GameMethod.creatMainPanel("Prefab/Shop/GetFatiguePanel");
        fatiguePanel.transform.Find("Bg").localScale = Vector3.zero;
        fatiguePanel.transform.SetAsLastSibling();
        fatiguePanel.transform.Find("Bg").DOScale(Vector3.one, 0.2f).SetEase(Ease.OutQuad);
        fatiguePanel.transform.Find("Bg/shopBtn").GetComponent<Button>().onClick.AddListener(delegate ()
        {
            shopOpen(null);
            UnityEngine.Object.Destroy(fatiguePanel);
        });
    }

    /// <summary>
    /// go must be non-null for the bounce animation. The share list comes from the share script.
    /// </summary>
    public void shareShow(GameObject go)
    {
        EventTrigger.trigger(EventTrigger.ShareShow);
        go.transform.DOScale(new Vector3(1.1f, 1.1f), 0.2f).SetEase(Ease.OutElastic).From();
        GameMethod.getShareScript.shareList();
    }

    /// <summary>
    /// Builds the friend-match confirm dialog: pin1 is the left side and pin2 the right. An "ok"
    /// mark shows for each side that has already confirmed. The local player gets either a wait
    /// marker or an OK button, depending on which pin is theirs.
    /// </summary>
    public void matchConfirmForFriend(bool isInvite, string pin1, bool user1Confirm, string pin2, bool user2Confirm, bool isCanCancle)
    {
        string pic1 = "1";
        string pic2 = "2";
        Transform matchConfirm = GameMethod.creatMainPanel("Prefab/MatchConfirm/MatchConfirm").transform;


        //update time
        Transform time = matchConfirm.Find("time");
        Transform left = matchConfirm.Find("left");
        Transform right = matchConfirm.Find("right");
        Transform confirm = matchConfirm.Find("Confirm");
        Transform cancle = matchConfirm.Find("Cancle");

        // DOTween tweens sequenceTimeCount from 1 to 1, which has no visible effect, over one
        // second, looped 10 times. Each loop end decrements timeCount, so the label reads 9, 8,
        // and so on down to 0. After the tenth loop the dialog closes itself.
        int timeCount = 10;
        int sequenceTimeCount = 1;
        matchConfirmCountDown = DOTween.To(() => sequenceTimeCount, (x) => sequenceTimeCount = x, sequenceTimeCount, 1).SetLoops(10, LoopType.Restart).OnStepComplete(
                () =>
                {
                    timeCount--;
                    time.GetComponent<Text>().text = timeCount + "";
                }
            ).OnComplete
            (
                () =>
                {
                    // On timeout the dialog is destroyed, the Photon room is left if the player is
                    // in one, and the chat status returns to Online.
                    UnityEngine.Object.Destroy(matchConfirm.gameObject);
                    if (PhotonNetwork.inRoom)
                    {
                        PhotonNetwork.LeaveRoom(false);
                    }
                    GameMethod.getChatServerScript.chatClient.SetOnlineStatus(ChatUserStatus.Online);
                }
            );

        if (user1Confirm)
        {
            left.Find("ok").gameObject.SetActive(true);
        }

        left.Find("headImg").GetComponent<Image>().sprite = Resources.Load<Sprite>("UI/Main/Head/" + pic1);

        if (user2Confirm)
        {
            right.Find("ok").gameObject.SetActive(true);
        }
        right.Find("headImg").GetComponent<Image>().sprite = Resources.Load<Sprite>("UI/Main/Head/" + pic2);

        // If the local pin matches neither pin1 nor pin2, no confirm control is shown at all.
        if (PlayerInfo.UserInfo.pin == pin1)
        {
            if (user1Confirm)
            {
                confirm.Find("wait").gameObject.SetActive(true);
            }
            else
            {
                confirm.Find("ok").gameObject.SetActive(true);
                EventTriggerListener.Get(confirm.Find("ok").gameObject).onClick = matchConfirmForFriendOKClick;
            }
        }
        else if (PlayerInfo.UserInfo.pin == pin2)
        {
            if (user2Confirm)
            {
                confirm.Find("wait").gameObject.SetActive(true);
            }
            else
            {
                confirm.Find("ok").gameObject.SetActive(true);
                EventTriggerListener.Get(confirm.Find("ok").gameObject).onClick = matchConfirmForFriendOKClick;
            }
        }
        // The cancel button appears only when the caller allows it.
        if (isCanCancle)
        {
            cancle.gameObject.SetActive(true);
            EventTriggerListener.Get(cancle.gameObject).onClick = matchConfirmForFriendCancleClick;
        }

    }



    /// <summary>
    /// Sends an invite_ok private message to the pin stored under "Invite_master" in PlayerPrefs.
    /// The dialog is not changed here.
    /// </summary>
    public void matchConfirmForFriendOKClick(GameObject go)
    {
        ChatMessage chatMessage = new ChatMessage();
        chatMessage.messageType = ChatMessageType.invite_ok;
        bool result = GameMethod.getChatServerScript.chatClient.SendPrivateMessage(
            PlayerPrefs.GetString("Invite_master"), JsonMapper.ToJson(chatMessage), false);
        if (!result)
        {
            return;
        }
    }
    /// <summary>
    /// Applies a confirmation to an open dialog. The inviter (Invite_master) marks the right side
    /// and stops the countdown. The invitee (Invite_slave) marks the left side, hides its controls,
    /// stops the countdown and joins the room named from both pins: pins "a" and "b" give
    /// "a-InviteRoom-b". Both branches need matchConfirmForFriend to have created the countdown
    /// first.
    /// </summary>
    public void matchConfirmForFriendOK()
    {
        string pin1 = PlayerPrefs.GetString("Invite_master");
        string pin2 = PlayerPrefs.GetString("Invite_slave");
        Transform matchConfirm = GameMethod.CanvasMain.Find("MatchConfirm");
        if (matchConfirm != null)
        {
            Transform left = matchConfirm.Find("left");
            Transform right = matchConfirm.Find("right");
            Transform confirm = matchConfirm.Find("Confirm");
            Transform cancle = matchConfirm.Find("Cancle");

            if (PlayerInfo.UserInfo.pin == pin1)
            {
                right.Find("ok").gameObject.SetActive(true);
                matchConfirmCountDown.Kill();
            }
            else if (PlayerInfo.UserInfo.pin == pin2)
            {
                left.Find("ok").gameObject.SetActive(true);
                confirm.Find("ok").gameObject.SetActive(false);
                cancle.gameObject.SetActive(false);
                matchConfirmCountDown.Kill();
                //进去房间
                PhotonNetwork.JoinRoom(pin1 + "-InviteRoom-" + pin2);
            }
        }
    }

    /// <summary>
    /// Sends an invite_cancle private message to the stored Invite_master pin.
    /// </summary>
    public void matchConfirmForFriendCancleClick(GameObject go)
    {
        ChatMessage chatMessage = new ChatMessage();
        chatMessage.messageType = ChatMessageType.invite_cancle;
        bool result = GameMethod.getChatServerScript.chatClient.SendPrivateMessage(
            PlayerPrefs.GetString("Invite_master"), JsonMapper.ToJson(chatMessage), false);
        if (!result)
        {
            return;
        }
    }
    /// <summary>
    /// With isConfirm, the Fail overlay is shown and cleanup waits until its Confirm is tapped: the
    /// countdown stops, the dialog closes, the room is left and the status returns to Online.
    /// Without isConfirm, only the countdown stops and the dialog closes; the room and chat status
    /// are left as they are.
    /// </summary>
    public void matchConfirmForFriendCancle(bool isConfirm)
    {
        Transform matchConfirm = GameMethod.CanvasMain.Find("MatchConfirm");
        if (matchConfirm != null)
        {
            if (isConfirm)
            {
                Transform fail = matchConfirm.Find("Fail");
                fail.gameObject.SetActive(true);
                EventTriggerListener.Get(fail.Find("Confirm").gameObject).onClick = delegate (GameObject go)
                {
                    matchConfirmCountDown.Kill();
                    UnityEngine.Object.Destroy(matchConfirm.gameObject);
                    if (PhotonNetwork.inRoom)
                    {
                        PhotonNetwork.LeaveRoom(false);
                    }
                    GameMethod.getChatServerScript.chatClient.SetOnlineStatus(ChatUserStatus.Online);
                };
            }
            else
            {
                matchConfirmCountDown.Kill();
                UnityEngine.Object.Destroy(matchConfirm.gameObject);
            }
        }
    }


    /// <summary>
    /// go must be non-null for the bounce. The panel itself is built by signInPanelOpen.
    /// </summary>
    public void signInOpen(GameObject go)
    {
        go.transform.DOScale(new Vector3(0.85f, 0.85f), 0.2f).SetEase(Ease.OutElastic).From();
        tapAudio();
        signInPanelOpen();
    }

    /// <summary>
    /// Shows a 15-day check-in track from the cached SignInInfo. The button appears only while
    /// today's check-in is not done and fewer than 15 days are counted.
    /// </summary>
    public void signInPanelOpen()
    {
        GameObject signInPanel = GameMethod.creatMainPanel("Prefab/SignIn/SignInPanel", Vector3.zero, Vector3.one);
        signInPanel.transform.SetAsLastSibling();
        EventTriggerListener.Get(signInPanel.transform.Find("Mask").gameObject).onClick = delegate (GameObject c)
        {
            UnityEngine.Object.Destroy(signInPanel);
        };

        Transform sign = signInPanel.transform.Find("Sign");
        sign.localScale = Vector3.zero;
        sign.DOScale(Vector3.one, 0.2f).SetEase(Ease.OutQuad);

        bool checkined = SignInInfo.checkined;
        int count = SignInInfo.checkinDays;

        if (!checkined && count < 15)
        {
            sign.Find("btn").gameObject.SetActive(true);
            EventTriggerListener.Get(sign.Find("btn").gameObject).onClick = delegate (GameObject c)
            {
                //check in
                HttpHelper.Instance.doSignIn(PlayerInfo.UserInfo.pin, doSignInCallBack);
            };

            // At counts 6, 9 and 14, one short of the 7, 10 and 15 milestones below, the button
            // label is replaced. At other counts the prefab's label stays.
            if (count == 6)
            {
                sign.Find("btn/count").GetComponent<Text>().text = "X50";
            }
            if (count == 9)
            {
                sign.Find("btn/count").GetComponent<Text>().text = "X75";
            }
            if (count == 14)
            {
                sign.Find("btn/count").GetComponent<Text>().text = "X100";
            }
        }
        else
        {
            sign.Find("btn").gameObject.SetActive(false);
        }


        // Progress is count / 15, so 6 days gives 0.4.
        sign.Find("progress").GetComponent<Image>().fillAmount = (float)count / 15;
        sign.Find("day_count").GetComponent<Text>().text = count + "";

        // All three milestone markers are hidden first, then each is shown once the count reaches
        // it: 10 days shows day_7 and day_10.
        sign.Find("day_7").gameObject.SetActive(false);
        sign.Find("day_10").gameObject.SetActive(false);
        sign.Find("day_15").gameObject.SetActive(false);
        if (count >= 7)
            sign.Find("day_7").gameObject.SetActive(true);
        if (count >= 10)
            sign.Find("day_10").gameObject.SetActive(true);
        if (count >= 15)
            sign.Find("day_15").gameObject.SetActive(true);
    }

    /// <summary>
    /// Does nothing until the first full task fetch has set TaskInfo.initInfo. After that it
    /// redraws the cached data at once and re-requests all three tasks, and each reply redraws
    /// again.
    /// </summary>
    public void taskOpen(GameObject go)
    {
        EventTrigger.trigger(EventTrigger.TaskOpen);
        go.transform.DOScale(new Vector3(0.85f, 0.85f), 0.2f).SetEase(Ease.OutElastic).From();
        //refresh

        if (!TaskInfo.initInfo)
        {
            return;
        }
        OpenTaskInfo();
        requestDayTask();
        requestWeekTask();
        requestGrowthTask();

    }

    /// <summary>
    /// Handles the sign-in info fetched in Enter. A true result caches the day count and today's
    /// flag, and opens the panel by itself when a check-in is still available.
    /// </summary>
    public void signInInfoCallBack(HTTPRequest request, HTTPResponse response)
    {
        if (response != null)
        {
            SignInInfoResult result = JsonMapper.ToObject<SignInInfoResult>(response.DataAsText);
            if (result.result)
            {
                SignInInfo.initInfo = true;
                SignInInfo.checkinDays = result.checkinDays;
                SignInInfo.checkined = result.checkined;

                if (!SignInInfo.checkined && SignInInfo.checkinDays < 15)
                {
                    signInPanelOpen();
                }



            }
        }
    }

    /// <summary>
    /// A successful check-in closes SignInPanel, which must still be open, and refreshes player
    /// info. It then caches the new day count and flag for the next time the panel opens.
    /// </summary>
    public void doSignInCallBack(HTTPRequest request, HTTPResponse response)
    {
        if (response != null)
        {
            SignInInfoResult result = JsonMapper.ToObject<SignInInfoResult>(response.DataAsText);
            if (result.result)
            {
                //refresh ui
                UnityEngine.Object.Destroy(GameMethod.CanvasMain.Find("SignInPanel").gameObject);
                RefreshInfo.refresh();

                SignInInfo.checkinDays = result.checkinDays;
                SignInInfo.checkined = result.checkined;
            }


        }
    }
    /// <summary>
    /// Copies a daily task result into the static DayTaskInfo fields. It sets initInfo on any
    /// non-null response, without checking a result flag.
    /// </summary>
    public void dayTaskInfoCallBack(HTTPRequest request, HTTPResponse response)
    {
        if (response != null)
        {
            PeriodTaskInfoResult result = JsonMapper.ToObject<PeriodTaskInfoResult>(response.DataAsText);
            DayTaskInfo.initInfo = true;
            DayTaskInfo.finishCount = result.finishTimes;
            DayTaskInfo.totalCount = result.totalTimes;
            DayTaskInfo.receive = result.finished;
            DayTaskInfo.reward = result.reward;

        }
    }
    /// <summary>
    /// On a successful claim it sets the received flag, refreshes player info and reloads the daily
    /// task. Unlike the inline handlers in OpenTaskInfo, it plays no finish effect.
    /// </summary>
    public void receiveTaskDayRewardCallBack(HTTPRequest request, HTTPResponse response)
    {
        if (response != null)
        {
            DayTaskRewardResult result = JsonMapper.ToObject<DayTaskRewardResult>(response.DataAsText);
            if (result.result)
            {
                DayTaskInfo.receive = true;

                RefreshInfo.refresh();
                requestDayTask();

            }


        }
    }
    /// <summary>
    /// Weekly counterpart. It also sets DayTaskInfo.receive, then reloads the weekly task.
    /// </summary>
    public void receiveTaskWeekRewardCallBack(HTTPRequest request, HTTPResponse response)
    {
        if (response != null)
        {
            DayTaskRewardResult result = JsonMapper.ToObject<DayTaskRewardResult>(response.DataAsText);
            if (result.result)
            {
                DayTaskInfo.receive = true;

                RefreshInfo.refresh();
                requestWeekTask();
            }


        }
    }
    /// <summary>
    /// Growth counterpart. It also sets DayTaskInfo.receive, then reloads all three growth
    /// sub-tasks.
    /// </summary>
    public void receiveTaskGrowthRewardCallBack(HTTPRequest request, HTTPResponse response)
    {
        if (response != null)
        {
            DayTaskRewardResult result = JsonMapper.ToObject<DayTaskRewardResult>(response.DataAsText);
            if (result.result)
            {
                DayTaskInfo.receive = true;

                RefreshInfo.refresh();

                requestGrowthTask();
            }


        }
    }

}
