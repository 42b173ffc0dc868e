/*
 * Shows the elapsed match time as m:ss and moves the match into later stages. While the room state
 * is start, Update compares the Photon server clock with the room's turn start on every frame. It
 * redraws only when the whole second changes, fires startStep2 once at 60 seconds and startStep3
 * once at 120. countDownStage remembers the stage already entered so each step runs a single time.
 */
using UnityEngine;
using UnityEngine.UI;

public class FangKuaiFightTimeRankScript : MonoBehaviour
{
    #region Private Fields

    private GameScript gameScript;
    private Text center;
    private int totalTime = 0;         //总时间
    private int countDownStage = 1;    //倒计时阶段(1.已加载好时间戳|2.进入第二阶段|3.进入第三阶段

    #endregion

    #region Public Methods

    public void Start()
    {
        gameScript = GameMethod.CanvasGame.GetComponent<GameScript>();
        center = this.transform.Find("center").GetComponent<Text>();
        this.transform.Find("kuangbao").gameObject.SetActive(false);
    }

    public void Update()
    {
        if (((EGameRoomState)gameScript.getGameState()) == EGameRoomState.start)
        {
            // Whole seconds since the turn started, e.g. 125000 ms gives 125 and the label "2:05".
            int st = (PhotonNetwork.ServerTimestamp - PhotonNetwork.room.GetTurnStart()) / 1000;
            if (totalTime != st)
            {
                totalTime = st;

                string second = (st / 60) + ":";
                int mi = st % 60;
                if (mi < 10)
                {
                    second = second + "0" + mi;
                }
                else
                {
                    second = second + mi + string.Empty;
                }
                center.text = second;
                // A clock already past 120 at its first check skips stage 2 and goes straight to
                // stage 3.
                if (st >= 60 && st < 120 && countDownStage != 2)
                {
                    countDownStage = 2;
                    startStep2();
                }
                else if (st >= 120 && countDownStage != 3)
                {
                    countDownStage = 3;
                    startStep3();
                }
            }
        }
    }

    public void startStep2()
    {
        Transform step2 = this.transform.Find("step2");
        step2.gameObject.SetActive(true);
        this.transform.Find("jisu").gameObject.SetActive(true);
        AudioManagerSingleton.instance.PlaySound(AudioManagerSingleton.AudioClipName.game_step, AudioManagerSingleton.AudioType.SFX, false, 1f);
        //背景音乐加速
        AudioManagerSingleton.instance.StopSound(gameScript.gameBackgRoundSoundId);
        // The new looping track's id is stored back on GameScript, so that field always refers to
        // the background music now playing.
        gameScript.gameBackgRoundSoundId = AudioManagerSingleton.instance.PlaySound(AudioManagerSingleton.AudioClipName.game_background_jiasu, AudioManagerSingleton.AudioType.MUSIC, true, 0.5f);
    }

    public void startStep3()
    {
        Transform step3 = this.transform.Find("step3");
        step3.gameObject.SetActive(true);
        this.transform.Find("kuangbao").gameObject.SetActive(true);
        AudioManagerSingleton.instance.PlaySound(AudioManagerSingleton.AudioClipName.game_step, AudioManagerSingleton.AudioType.SFX, false, 1f);
    }

    #endregion

}
