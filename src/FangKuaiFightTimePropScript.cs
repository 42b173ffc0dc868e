using UnityEngine;
using UnityEngine.UI;

//道具倒计时
public class FangKuaiFightTimePropScript : MonoBehaviour
{
    #region Private Fields

    private GameScript gameScript;
    private Transform time;
    private Text center;
    private Transform jianglin;
    private int totalTime = 0;         //总时间
    private int nowTotalTime = -1;         //总时间


    #endregion

    #region Public Methods

    public void Start()
    {
        gameScript = GameMethod.CanvasGame.GetComponent<GameScript>();
        time = this.transform.Find("Time");
        center = time.Find("center").GetComponent<Text>();
        jianglin = time.Find("jianglin");
    }

    public void Update()
    {
        if (((EGameRoomState)gameScript.getGameState()) == EGameRoomState.start)
        {
            // Remaining seconds of a 150-second match, taken from the shared server clock so both
            // players see the same value.
            // Time past the end counts as 0, so a skipped second still reaches zero.
            int st = Mathf.Max(0, 150 - (PhotonNetwork.ServerTimestamp - PhotonNetwork.room.GetTurnStart()) / 1000);
            // Redraws only when the second changes.
            if (nowTotalTime != st)
            {
                nowTotalTime = st;
                totalTime = st;

                // Formats as m:ss, e.g. 75 gives 1:15.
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
                // Reaching zero fires the doom event once, as the same second is not drawn twice.
                if (st == 0)
                {
                    doomStart();
                }
            }
        }
    }
    
    public void doomStart()
    {
        // Sound and warning art only play where the timer panel is visible; the network event is
        // raised either way.
        if (time.gameObject.GetActive())
        {
            center.gameObject.SetActive(false);
            jianglin.gameObject.SetActive(true);

            //----播放世界末日警报---
            AudioManagerSingleton.instance.PlaySound(AudioManagerSingleton.AudioClipName.game_step, AudioManagerSingleton.AudioType.SFX, false, 1f);
        }
        // Event code 17 tells the room the doom phase has begun; receivers must use the same code.
        PhotonNetwork.RaiseEvent((byte)EEventPropsCode.GameTimeFinish_cts, true, false, null);

    }

    #endregion
}
