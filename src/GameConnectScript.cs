/*
 * Shows a panel with back and retry buttons when the game loses its server connection or its room,
 * with one message child visible per case. Start wires the buttons and hides the panel. show and
 * hide toggle it, and isShow reports whether a given case is on screen.
 */
using UnityEngine;


//游戏连接服务器失败处理
public class GameConnectScript : MonoBehaviour {
    // Panel types for show/isShow: 1 = connection lost (context1), 2 = the room is gone (context2).
    public enum EStatus { networkError = 1, gameRevisionError = 2 }


	// Use this for initialization
	public void Start () {
        EventTriggerListener.Get(this.transform.Find("back").gameObject).onClick = backClick;
        EventTriggerListener.Get(this.transform.Find("retry").gameObject).onClick = retryClick;

        this.gameObject.SetActive(false);
    }
	
	/// <summary>
	/// Both messages are hidden first; any type other than 1 or 2 shows the panel with no message.
	/// </summary>
	public void show(int type)
    {
        this.transform.Find("context1").gameObject.SetActive(false);
        this.transform.Find("context2").gameObject.SetActive(false);

        this.gameObject.SetActive(true);

        if (type == 1)
        {
            this.transform.Find("context1").gameObject.SetActive(true);
        }else if(type == 2)
        {
            this.transform.Find("context2").gameObject.SetActive(true);
        }
    }

    public void hide()
    {
        this.gameObject.SetActive(false);
    }

    /// <summary>
    /// True only when the panel and that case's message are both active.
    /// </summary>
    public bool isShow(int type)
    {
        if (type == 1)
        {
            return this.gameObject.GetActive()
                && this.transform.Find("context1").gameObject.GetActive();
        }else if(type == 2)
        {
            return this.gameObject.GetActive()
                && this.transform.Find("context2").gameObject.GetActive();

        }
        return false;
    }

    public void backClick(GameObject go)
    {
        // Returns to the lobby state and brings the main canvas back; the panel itself is not
        // hidden here.
        Singleton<GameStateManager>.Instance.ChangeGameStateTo(GameStateType.EnterLobby);
        GameMethod.CanvasMain.gameObject.SetActive(true);
    }

    public void retryClick(GameObject go)
    {
        PhotonNetwork.Reconnect();
    }
}
