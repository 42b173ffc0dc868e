/*
 * Checks the build's version against a remote version.json. When the two differ, it downloads a
 * replacement APK, shows its progress and hands the file to the installer; when they match, it
 * moves on to GameEnter. Enter finds the tip text and progress fill, starts the looping logo
 * tweens and sets the next state to Free. Update is called each frame: it starts requestVersion
 * whenever isDone is false, polls the download, and returns stateTo to the state machine. The HTTP
 * callbacks reach Update only through isDone, beginDownLoad, downloadWWW and stateTo.
 */
using System;
using System.IO;
using BestHTTP;
using DG.Tweening;
using LitJson;
using UnityEngine;
using UnityEngine.UI;

public class CheckVersionState : IGameState
{

    private const string AppId = "YOUR_FIR_APP_ID";

    /// <summary>
    /// Starts false, and start_time starts at DateTime.MinValue, so the first Update sends a
    /// request at once; it stays true while a request is pending or after a success, and the
    /// callbacks set it back to false on failure.
    /// </summary>
    private bool isDone;

    private GameStateType stateTo;

    private WWW versionRemoteWWW;
    private WWW downloadWWW;

    private Text text;
    private Image fill;

    /// <summary>
    /// The token callback sets this only after assigning downloadWWW; Update reads downloadWWW only
    /// while this is true.
    /// </summary>
    private bool beginDownLoad;

    private GameObject logoPanel;


    /// <summary>
    /// Set when a request starts outside test mode; it is read both to log the response time and to
    /// space out retries.
    /// </summary>
    private DateTime start_time;


    public void Enter()
    {
        Debug.Log("checkVersionstate");
        SetStateTo(GameStateType.Free);
        text = GameMethod.CanvasMain.Find("UpdateTipText").GetComponent<Text>();
        text.text = "检查版本...";
        fill = GameMethod.CanvasMain.Find("FillBg/Fill").GetComponent<Image>();
        logoPanel = GameMethod.creatMainPanel("Prefab/Logo/LogoPanel");
        logoPanel.GetComponent<RectTransform>().DOAnchorPosY(60, 3).SetEase(Ease.InOutQuad).SetLoops(-1, LoopType.Yoyo).SetAutoKill(false);
        Transform effect = logoPanel.transform.Find("effect");

        effect.DORotate(new Vector3(0, 0, 360), 5, RotateMode.FastBeyond360).SetEase(Ease.Linear).SetLoops(-1, LoopType.Restart).SetAutoKill(false);
        beginDownLoad = false;
    }

    private void requestVersion()
    {
        string url = Singleton<HttpHelper>.Instance.getVersionUrl();

        Uri myUrl = new Uri(url);
        string host = myUrl.Host;

        if (!HttpHelper.TEST_MODE) {
            start_time = System.DateTime.Now;
            // A null or empty lookup result keeps the name in the URL; otherwise the name is
            // swapped for the IP, while host still holds the name to send with the request.
            string ip = HttpDnsUtil.GetInstance().getIpByHost(host);

            if (ip != null && !string.Empty.Equals(ip))
            {
                url=url.Replace(host, ip);
            }
        }

        // The 14-digit timestamp changes every second, so a cached copy of version.json is not
        // reused.
        Singleton<HttpHelper>.Instance.requestUrl(url + "version.json?v=" + System.DateTime.Now.ToString("yyyyMMddHHmmss"), host , (request, response) =>
        {
            if (response != null) {
                TimeSpan elapsed = DateTime.Now.Subtract(start_time);

                Debug.Log("响应时间:版本查询:" + elapsed.TotalMilliseconds + "url:" + url);

                VersionMsg versionMsg = JsonMapper.ToObject<VersionMsg>(response.DataAsText);


                // Any difference, not just a newer remote version, starts the download.
                if (!CurrentBundleVersion.version.Equals(versionMsg.version))
                {

                    Singleton<HttpHelper>.Instance.requestUrl("http://api.fir.im/apps/YOUR_FIR_APP_ID/download_token?api_token=YOUR_FIR_API_TOKEN", (req, res) =>
                    {
                        if (res != null)
                        {
                            DownLoadTokenMsg msg = JsonMapper.ToObject<DownLoadTokenMsg>(res.DataAsText);

                            // The download begins when the object is constructed; Update polls its
                            // progress each frame.
                            downloadWWW = new WWW("https://download.fir.im/apps/YOUR_FIR_APP_ID/install?download_token=" + msg.download_token);


                            beginDownLoad = true;
                        }
                        else
                        {
                            // No token: Update checks the version again.
                            isDone = false;
                        }
                    });
                }
                else
                {
                    text.text = "检查完成!";
                    SetStateTo(GameStateType.GameEnter);
                }
            }
            else
            {
                // No answer: Update asks again.
                isDone = false;
            }
        });
    }

    public void Exit()
    {
        text.text = string.Empty;
    }

    public void FixedUpdate(float fixedDeltaTime)
    {
    }

    public GameStateType GetStateType()
    {
        return GameStateType.CheckVersion;
    }


    public void SetStateTo(GameStateType gsType)
    {
        stateTo = gsType;
    }

    
    /// <summary>
    /// Returns Free until the matching-version callback sets GameEnter.
    /// </summary>
    public GameStateType Update(float fDeltaTime)
    {

        // A check that failed is asked again a second after the last one began.
        if (!isDone && DateTime.Now.Subtract(start_time).TotalSeconds >= 1)
        {
            isDone = true;
            requestVersion();
        }


        if (beginDownLoad)
        {
            // This is the download's own isDone, not the field of the same name.
            if (downloadWWW.isDone)
            {
                string path = Util.DataPath;
                string localUrl = path + "square.apk";
                // The whole DataPath folder is deleted recursively and then recreated, so
                // afterwards it holds only the new APK.
                if (Directory.Exists(path))
                {
                    Directory.Delete(path, true);
                }
                Directory.CreateDirectory(path);
                File.WriteAllBytes(localUrl, downloadWWW.bytes);



                text.text = "更新完成..100%";
                fill.fillAmount = 1;

                // Cleared before installing, so the next frame neither writes the file again nor
                // reads downloadWWW.
                beginDownLoad = false;

                //执行APK安装
                APKInstall.GetInstance().installAPP(localUrl);
            }
            else
            {
                // Progress runs from 0 to 1 and is truncated, so 0.437 shows "43%"; integer
                // division turns 5,500,000 bytes into 5371 KB and then 5 MB.
                string percent = (int)(downloadWWW.progress * 100) + "%";
                text.text = "更新中.. " + percent + "  " + downloadWWW.bytesDownloaded / 1024 / 1024 + "MB ";

                fill.fillAmount = downloadWWW.progress;
            }

        }
        return stateTo;
    }

   




}
