/*
 * Runs the startup loading screen. Enter registers numbered loading tasks and asks the server for
 * notices over HTTP. The notices are shown one at a time as pop-ups. Update fills the progress bar
 * only once loading and noticeOver are both true, and then requests the Login state. The flags are
 * shared among Enter, the HTTP callback and the pop-up click handlers, so the bar waits until
 * every notice has been closed or the request has failed.
 */
using ExitGames.Client.Photon.Chat;
using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.UI;
using UnityEngine.Experimental.PlayerLoop;
using LitJson;
using BestHTTP;
using System;
using System.Collections.Generic;
using DG.Tweening;

public class GameEnterState : IGameState
{
    /// <summary>
    /// Signature of a loading task. Returning true means the task is done, and Update moves on to
    /// the next key.
    /// </summary>
    public delegate bool Callback();

    private GameStateType stateTo;
    /// <summary>
    /// One-based key of the next task to run in processEvent.
    /// </summary>
    private int processTaskNow = 1;
    private Image progress;
    private Dictionary<int, Callback> processEvent;
    private bool loading;
    private int processTaskCount;

    private List<NoticeMsg> noticeList;
    /// <summary>
    /// Becomes true when the request fails, when no notices come back, or when the last pop-up is
    /// closed.
    /// </summary>
    private bool noticeOver;

    private System.DateTime start_time;

    public GameEnterState()
    {

    }
    public void Enter()
    {
        SetStateTo(GameStateType.Free);

        loading = false;
        processEvent = new Dictionary<int, Callback>();

        processEvent.Add(1, new Callback(loadingTask1));
        processEvent.Add(2, new Callback(loadingTask2));

        processTaskCount = processEvent.Count;
        processTaskNow = 1;
        progress = GameMethod.CanvasMain.Find("FillBg/Fill").GetComponent<Image>(); 

        noticeOver = false;
        start_time = DateTime.Now;
        Singleton<HttpHelper>.Instance.getNotices((HTTPRequest request, HTTPResponse response) =>
        {
            // A failed request or an empty list sets noticeOver at once, so loading does not wait
            // on notices that will never appear.
            if (response != null && response.IsSuccess)
            {
                System.DateTime end_time = System.DateTime.Now;
                System.TimeSpan ts = end_time.Subtract(start_time);
                Debug.Log("响应时间:公告查询:" + ts.TotalMilliseconds);
                Debug.Log("result:" + response.DataAsText);
                noticeList = JsonMapper.ToObject<List<NoticeMsg>>(response.DataAsText);
                if (noticeList != null && noticeList.Count > 0)
                {
                    noticeOver = false;

                    NoticePop(0);
                }
                else
                {
                    noticeOver = true;
                }
            }
            else
            {
                noticeOver = true;
            }
        });
        loading = true;
    }

    public void NoticePop(int index)
    {
        GameObject noticePanel = GameMethod.creatMainPanel("Prefab/Notice/NoticePanel");
        noticePanel.transform.SetAsLastSibling();
        noticePanel.transform.Find("notice").localScale = Vector3.zero;
        noticePanel.transform.Find("notice").DOScale(new Vector3(1f, 1f), 0.2f).SetEase(Ease.OutQuad);
        noticePanel.transform.Find("notice/Title").GetComponent<Text>().text = noticeList[index].title;
        // Turns literal backslash escapes in the text into a real newline and a real ideographic
        // space (U+3000) before the text is shown.
        noticeList[index].content = noticeList[index].content.Replace("\\n", "\n");
        noticeList[index].content = noticeList[index].content.Replace("\\u3000", "\u3000");
        noticePanel.transform.Find("notice/ScrollRect/Content").GetComponent<Text>().text =  noticeList[index].content;

        // Clicking the notice or clicking the mask does the same thing. Either one destroys this
        // pop-up and opens the notice at index + 1, or sets noticeOver after the last notice.
        EventTriggerListener.Get(noticePanel.transform.Find("notice").gameObject).onClick = delegate (GameObject close)
        {
            GameObject.Destroy(noticePanel);

            if (index + 1 < noticeList.Count)
            {
                NoticePop(index + 1);
            }
            else
            {
                noticeOver = true;
            }
        };

        EventTriggerListener.Get(noticePanel.transform.Find("Mask").gameObject).onClick = delegate (GameObject close)
        {
            GameObject.Destroy(noticePanel);
            if (index + 1 < noticeList.Count)
            {
                NoticePop(index + 1);
            }
            else
            {
                noticeOver = true;
            }
        };
    }
    
    public void Exit()
    {
        
    }
    public void FixedUpdate(float fixedDeltaTime)
    {

    }
    public GameStateType GetStateType()
    {
        return GameStateType.GameEnter;
    }
    public void SetStateTo(GameStateType gsType)
    {
        this.stateTo = gsType;
    }
    public GameStateType Update(float fDeltaTime)
    {
        if (loading && noticeOver)
        {
            // Trace from an empty bar with two tasks. The bar gains 0.1 per frame until it passes
            // 0.5, at about 0.6. Task 1 then adds 0.25, to about 0.85. Task 2 pushes
            // processTaskNow to 3, past the count, so the bar is set to 1, and Login is requested
            // on the next frame.
            if (progress.fillAmount >= 1)
            {
                SetStateTo(GameStateType.Login);
            }
            else if (progress.fillAmount <= 0.5f)
            {
                progress.fillAmount += 0.1f;
            }
            else if (processEvent[processTaskNow]())
            {
                processTaskNow++;
                progress.fillAmount = progress.fillAmount + (0.5f / processTaskCount);
                Debug.Log("当前执行到任务:" + processTaskNow);
                if (processTaskNow > processTaskCount)
                {
                    Debug.Log("加载完成");
                    // Forcing the bar to exactly 1 makes sure the full-bar check fires even when
                    // the float steps do not add up to 1.
                    progress.fillAmount = 1;
                }
            }
        }
        return stateTo;
    }

    /// <summary>
    /// Both tasks return true, so each one completes on its first call.
    /// </summary>
    bool loadingTask1()
    {
        return true;
    }
    bool loadingTask2()
    {
        return true;
    }
   
}
