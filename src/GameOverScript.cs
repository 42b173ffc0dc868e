/*
 * Builds the end-of-match screen. It picks the win, lose or draw panel from the result's sign and
 * scales it in. It then shows the reward offer and animates the win-streak stars. doGameOver must
 * come first because it stores the mode and streak and marks the room as over before playFinish
 * reads them. The streak row lights playLianSheng % 3 stars, adds one star with a sound on a win,
 * and removes the lit stars one by one on a loss. leaveGame returns to the lobby, either directly
 * or after the rewarded ad.
 */
using UnityEngine;
using DG.Tweening;

//比赛结算界面
public class GameOverScript : MonoBehaviour {

    private Transform win;
    private Transform lose;
    private Transform draw;
    private Transform shade;
    private Transform liansheng;

    /// <summary>
    /// Sign decides the panel: above 0 win, below 0 lose, 0 draw.
    /// </summary>
    private int pkResult;
    private Transform showResultPanel;
    private EGameModel gameModel; //游戏模式

    /// <summary>
    /// Streak count used modulo 3, e.g. 5 gives 2 lit stars.
    /// </summary>
    private int playLianSheng; //玩家的连胜数量

    private Transform no_additional; //无万能碎片领取
    private Transform yes_additional; //有万能碎片领取

    public void Start()
    {
        win = this.transform.Find("win");
        lose = this.transform.Find("lose");
        draw = this.transform.Find("draw");
        shade = this.transform.Find("shade");
        liansheng = this.transform.Find("liansheng");
        no_additional = this.transform.Find("no_additional");
        yes_additional = this.transform.Find("yes_additional");

        this.gameObject.SetActive(false);
    }

    public void doGameOver(int result, EGameModel gameModel, int playLianSheng )
    {
        // The room is marked over before anything is shown.
        PhotonNetwork.room.SetGameOver();

        this.gameModel = gameModel;
        this.playLianSheng = playLianSheng;

        this.gameObject.SetActive(true);
        // All three panels are hidden so that only the one playFinish picks ends up visible.
        win.gameObject.SetActive(false);
        lose.gameObject.SetActive(false);
        draw.gameObject.SetActive(false);
       
        this.pkResult = result;

        playFinish();
    }

    //游戏结束
    public void playFinish()
    {
        shade.gameObject.SetActive(true);

        // A draw plays no sound.
        if (this.pkResult > 0)
        {
            showResultPanel = win;
            //胜利
            AudioManagerSingleton.instance.PlaySound(AudioManagerSingleton.AudioClipName.game_win, AudioManagerSingleton.AudioType.SFX, false, 1);
        }
        else if (this.pkResult < 0)
        {
            showResultPanel = lose;
            //失败
            AudioManagerSingleton.instance.PlaySound(AudioManagerSingleton.AudioClipName.game_lose, AudioManagerSingleton.AudioType.SFX, false, 1);
        }
        else
        {
            showResultPanel = draw;
        }

        Transform score = showResultPanel.Find("score");
        // Ranking and Props show the score child; other modes show score0 instead.
        if ( gameModel== EGameModel.Ranking || gameModel == EGameModel.Props)
        {
            score.gameObject.SetActive(true);
        }
        else
        {
            score.gameObject.SetActive(false);
            showResultPanel.Find("score0").gameObject.SetActive(true);
        }
        

        // The panel grows from 0.3 to full size over 0.8 seconds, and the reward row is set up
        // only after it finishes.
        showResultPanel.localScale = new Vector3(0.3f, 0.3f, 0.3f);
        showResultPanel.gameObject.SetActive(true);
        showResultPanel.DOScale(new Vector3(1f, 1f, 1f), 0.8f).SetEase(Ease.InOutBack).OnComplete(delegate ()
        {
            //展示万能碎片数量
            if (gameModel == EGameModel.Ranking || gameModel == EGameModel.Props)
            {

                // Ad readiness is checked up to 10 times within this callback, stopping at the
                // first ready answer; if none is ready, the no-reward row stays shown.
                for (int n = 0; n < 10; n++)
                {
                    bool isAdReady = UnityAdsHelper.IsReady("rewardedVideo");
                    if (isAdReady)
                    {
                        yes_additional.gameObject.SetActive(true);
                        no_additional.gameObject.SetActive(false);
                        break;
                    }
                    else
                    {
                        yes_additional.gameObject.SetActive(false);
                        no_additional.gameObject.SetActive(true);
                    }
                }
            }
            else
            {
                no_additional.gameObject.SetActive(true);
            }
        });

        //排行赛连胜 播放
        if (gameModel == EGameModel.Ranking || gameModel == EGameModel.Props)
        {
            // Stars already earned are set to full size at once, e.g. a streak of 4 lights only
            // Star 01.
            for (int i = 0; i < playLianSheng % 3; i++)
            {
                liansheng.Find("Star 0" + (i + 1)).localScale = new Vector3(2.5f, 2.5f, 2.5f);
            }

            liansheng.localScale = new Vector3(0.5f, 0.5f, 0.5f);
            liansheng.gameObject.SetActive(true);
            // The star row grows from half size after a 0.2 second delay, and the win or loss
            // change plays only once it is in place.
            liansheng.DOScale(new Vector3(1f, 1f, 1f), 0.8f).SetDelay(0.2f).SetEase(Ease.InBack).OnComplete(delegate ()
            {
                if (this.pkResult > 0)
                {
                    //显示连胜的动画
                    liansheng.Find("Star 0" + (playLianSheng % 3 + 1)).DOScale(new Vector3(2.5f, 2.5f, 2.5f), 0.6f).SetEase(Ease.InBack);

                    //播放连胜的文字
                    if (playLianSheng == 0) //连胜后直接计算当前胜利玩家的连胜数量
                    {
                        AudioManagerSingleton.instance.PlaySound(AudioManagerSingleton.AudioClipName.game_add_xingxing_1, AudioManagerSingleton.AudioType.SFX, false, 1); 
                        showResultPanel.Find("no_liansheng").gameObject.SetActive(true);
                    }
                    else if (playLianSheng == 1)
                    {
                        AudioManagerSingleton.instance.PlaySound(AudioManagerSingleton.AudioClipName.game_add_xingxing_2, AudioManagerSingleton.AudioType.SFX, false, 1);
                        showResultPanel.Find("no_liansheng").gameObject.SetActive(true);
                    }
                    else if (playLianSheng == 2)
                    {
                        AudioManagerSingleton.instance.PlaySound(AudioManagerSingleton.AudioClipName.game_add_xingxing_3, AudioManagerSingleton.AudioType.SFX, false, 1);
                        showResultPanel.Find("yes_liansheng").gameObject.SetActive(true);
                    }

                }
                else if (this.pkResult < 0 && playLianSheng % 3 > 0)
                {
                    // A loss takes off the stars lit above, e.g. the one star of a streak of 4.
                    subtractXingXing(playLianSheng % 3 - 1);
                }


            });
        }

    }

    //减去星星
    private void subtractXingXing(int childIndex)
    {
        liansheng.Find("Star 0" + (childIndex + 1)).DOScale(new Vector3(0, 0, 0), 0.5f).SetEase(Ease.InBack).OnComplete(delegate ()
        {
            if (childIndex > 0)
            {
                subtractXingXing(childIndex - 1);
            }

        });
    }

    //离开游戏
    public void leaveGame()
    {
        // Hides the result screen, switches to the lobby state and shows the main canvas again.
        this.gameObject.SetActive(false);
        Singleton<GameStateManager>.Instance.ChangeGameStateTo(GameStateType.EnterLobby);
        GameMethod.CanvasMain.gameObject.SetActive(true);
    }



    public void additional()
    {
        // leaveGame is handed to the ad helper as the callback for the rewarded video.
        UnityAdsHelper.ShowAd("rewardedVideo", leaveGame);
    }
}
