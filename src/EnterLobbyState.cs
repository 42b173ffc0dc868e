/*
 * Builds the lobby info panel from the player's data in Enter, animates it onto the screen, and
 * then keeps the Photon and chat clients connecting from Update until the client reaches the
 * master server. Values from PlayerInfo.UserInfo are written into Text and Image components that
 * are looked up by hierarchy path under the new panel. Enter resets stateTo to Free, and Update
 * keeps returning it. The move to the Lobby state does not go through that return value: Update
 * calls GameStateManager directly.
 */
using System.Collections;
using UnityEngine;
using UnityEngine.UI;
using PN = PhotonNetwork;
using DG.Tweening;

public class EnterLobbyState : IGameState
{
    /// <summary>
    /// Update returns this value. Enter resets it to Free, and only SetStateTo changes it.
    /// </summary>
    private GameStateType stateTo;
    private UGUISpriteAnimation logoAnim;

    /// <summary>
    /// Root of the lobby panel created in Enter. The Transform fields below are children found from
    /// it by path.
    /// </summary>
    private Transform lobbyInfoPanel;
    private Transform nickName;
    private Transform headImg;
    private Transform fatigue;
    private Transform integral;
    private Transform equipImg;
    private Transform liansheng;

    public EnterLobbyState()
    {

    }
    public void Enter()
    {
        // Update returns Free until something calls SetStateTo, so a target left over from an
        // earlier visit does not carry into this one.
        SetStateTo(GameStateType.Free);

        AudioManagerSingleton.instance.PlaySound(AudioManagerSingleton.AudioClipName.enterLobby, AudioManagerSingleton.AudioType.SFX, false);
        // Stopping the clip before replaying it leaves only one looping background track. The
        // handle is stored in MainScript so that other states, such as the fight state, can stop
        // it by id.
        AudioManagerSingleton.instance.StopSound(AudioManagerSingleton.AudioClipName.main_background);
        MainScript.mainBackgRoundSoundId = AudioManagerSingleton.instance.PlaySound(AudioManagerSingleton.AudioClipName.main_background, AudioManagerSingleton.AudioType.MUSIC, true, 0.8f);


        lobbyInfoPanel = GameMethod.creatMainPanel("Prefab/Lobby/LobbyInfoPanel").transform;
        // Sibling index 1 puts the panel second under its parent. It draws above index 0 and below
        // any later siblings.
        lobbyInfoPanel.transform.SetSiblingIndex(1);

        nickName = lobbyInfoPanel.Find("headImg/nameBg/Text");
        nickName.GetComponent<Text>().text = PlayerInfo.UserInfo.nickName;

        headImg = lobbyInfoPanel.Find("headImg");
        // The path is built from the user's headImg value; a value of 3 loads "UI/Main/Head/3". If
        // no such sprite exists, the as-cast gives null and the image is left without a sprite.
        headImg.GetComponent<Image>().sprite = Resources.Load("UI/Main/Head/"+ PlayerInfo.UserInfo.headImg, typeof(Sprite)) as Sprite;

        fatigue = lobbyInfoPanel.Find("fatigueBg/fatigue/Text");
        // Shows the square field as the fatigue figure. Concatenating with "" turns the number
        // into text.
        fatigue.GetComponent<Text>().text = PlayerInfo.UserInfo.square +"";

        integral = lobbyInfoPanel.Find("headImg/integral");
        integral.GetComponent<Text>().text = PlayerInfo.UserInfo.integral + "";

        equipImg = lobbyInfoPanel.Find("ImageEffect");
        equipImg.Find("Logo_Lobby").GetComponent<Image>().sprite = Resources.Load("UI/Main/Bag/skinImg/"
            + PlayerInfo.UserInfo.skinCode + "/look_big", typeof(Sprite)) as Sprite;

        liansheng = lobbyInfoPanel.Find("liansheng");
        // Lights the first liansheng stars. For example, liansheng 2 makes xing_1 and xing_2 white
        // and leaves xing_3 grey. Any value of 3 or more lights all three stars, and 0 or less
        // lights none.
        for (int i = 1; i <= 3; i++)
        {
            Transform xing = liansheng.Find("xing_"+i);
            if (PlayerInfo.UserInfo.liansheng >= i)
            {
                xing.GetComponent<Image>().color = new Color(1, 1, 1);
            }
            else
            {
                xing.GetComponent<Image>().color = new Color(0.28f, 0.28f, 0.28f);
            }
        }

        // Each animated element starts at zero scale so that the DOScale calls below can grow it
        // to full size as an entrance effect.
        headImg.localScale = Vector3.zero;
        lobbyInfoPanel.Find("settings").localScale = Vector3.zero;
        equipImg.localScale = Vector3.zero;
        lobbyInfoPanel.Find("fatigueBg").localScale = Vector3.zero;
        liansheng.localScale = Vector3.zero;


        Transform beginConnect = lobbyInfoPanel.Find("beginConnect");
        beginConnect.localScale = Vector3.zero;
        // The panel opens with beginConnect shown and ModelSelect and cancelBtn hidden.
        beginConnect.gameObject.SetActive(true);
        Transform ModelSelect = lobbyInfoPanel.Find("ModelSelect");
        ModelSelect.gameObject.SetActive(false);
        Transform cancelBtn = lobbyInfoPanel.Find("cancelBtn");
        cancelBtn.gameObject.SetActive(false);

        lobbyInfoPanel.Find("BtnPanel/RankBtn").localScale = Vector3.zero;
        lobbyInfoPanel.Find("BtnPanel/FriendBtn").localScale = Vector3.zero;
        lobbyInfoPanel.Find("BtnPanel/BagBtn").localScale = Vector3.zero;
        lobbyInfoPanel.Find("BtnPanel/ShopBtn").localScale = Vector3.zero;
        // The shop button always starts with the closed-shop sprite.
        lobbyInfoPanel.Find("BtnPanel/ShopBtn").GetComponent<Image>().sprite = Resources.Load("UI/Main/Lobby/shop_close", typeof(Sprite)) as Sprite;

        headImg.DOScale(Vector3.one, 0.2f).SetEase(Ease.OutQuad);
        lobbyInfoPanel.Find("settings").DOScale(new Vector3(1f, 1f), 0.2f).SetEase(Ease.OutQuad);
        // The bobbing loop starts only after the scale-in has finished, so it reads the settled
        // localPosition.y. It then moves the image 20 units up and back over 2 seconds each way,
        // forever. SetAutoKill(false) keeps the tween from being discarded.
        equipImg.DOScale(new Vector3(1f, 1f), 0.2f).SetEase(Ease.OutQuad).OnComplete(delegate
        {
            equipImg.DOLocalMoveY(equipImg.localPosition.y + 20, 2).SetAutoKill(false).SetLoops(-1, LoopType.Yoyo);
        });
        lobbyInfoPanel.Find("fatigueBg").DOScale(Vector3.one, 0.2f).SetEase(Ease.OutQuad);
        beginConnect.DOScale(Vector3.one, 0.2f).SetEase(Ease.OutQuad);
        liansheng.DOScale(Vector3.one, 0.2f).SetEase(Ease.OutQuad);
        // The four bottom buttons pop in one after another at 0.2 s each, so the shop button is
        // full size after 0.8 s.
        Sequence LobbyBtnSequence = DOTween.Sequence();
        LobbyBtnSequence.Append(
            lobbyInfoPanel.Find("BtnPanel/FriendBtn").DOScale(Vector3.one, 0.2f).SetEase(Ease.OutQuad)).Append(
                lobbyInfoPanel.Find("BtnPanel/RankBtn").DOScale(Vector3.one, 0.2f).SetEase(Ease.OutQuad)).Append(
                    lobbyInfoPanel.Find("BtnPanel/BagBtn").DOScale(Vector3.one, 0.2f).SetEase(Ease.OutQuad)).Append(
                        lobbyInfoPanel.Find("BtnPanel/ShopBtn").DOScale(Vector3.one, 0.2f).SetEase(Ease.OutQuad)).OnComplete(delegate
        {
            Sequence shopBtnSequence = DOTween.Sequence();
            // The shop button is found again through GameMethod.CanvasMain by the path
            // LobbyInfoPanel/BtnPanel/ShopBtn. This only works if the created panel sits under
            // that canvas with that name.
            GameObject shopBtn = GameMethod.CanvasMain.Find("LobbyInfoPanel/BtnPanel/ShopBtn").gameObject;
            // One cycle swings the button to -20° and back three times, taking 0.45 s. It then
            // waits 0.05 s, squashes to 0.8 height and back over 0.1 s, and waits 10 s.
            // SetLoops(-1) repeats the cycle about every 10.6 s.
            shopBtnSequence.Append(
                shopBtn.transform.DORotate(new Vector3(0, 0, -20), 0.075f)).Append(
                    shopBtn.transform.DORotate(new Vector3(0, 0, 0), 0.075f)).Append(
                        shopBtn.transform.DORotate(new Vector3(0, 0, -20), 0.075f)).Append(
                            shopBtn.transform.DORotate(new Vector3(0, 0, 0), 0.075f)).Append(
                                shopBtn.transform.DORotate(new Vector3(0, 0, -20), 0.075f)).Append(
                                    shopBtn.transform.DORotate(new Vector3(0, 0, 0), 0.075f)).AppendInterval(0.05f).Append(
                                        shopBtn.transform.DOScale(new Vector3(1f, 0.8f, 1f), 0.05f)).Append(
                                            shopBtn.transform.DOScale(new Vector3(1f, 1f, 1f), 0.05f)).AppendInterval(10).SetLoops(-1);
        });


    }
    /// <summary>
    /// Exit does nothing, so the panel and its looping tweens stay alive after this state is left.
    /// </summary>
    public void Exit()
    {

    }
    public void FixedUpdate(float fixedDeltaTime)
    {

    }
    public GameStateType GetStateType()
    {
        return GameStateType.EnterLobby;
    }
    public void SetStateTo(GameStateType gsType)
    {
        this.stateTo = gsType;
    }
    public GameStateType Update(float fDeltaTime)
    {
        // While disconnected, each frame does four things. It sets the Photon user id from pin,
        // turns off automatic lobby joining, starts connecting with game version "1.0.0", and
        // publishes pin as a custom player property.
        if (PN.connectionState == ConnectionState.Disconnected)
        {
            PN.AuthValues = new AuthenticationValues() { UserId = PlayerInfo.UserInfo.pin };
            PN.autoJoinLobby = false;
            PN.ConnectUsingSettings("1.0.0");
            ExitGames.Client.Photon.Hashtable hashtable = new ExitGames.Client.Photon.Hashtable();
            hashtable["pin"] = PlayerInfo.UserInfo.pin;
            PN.player.SetCustomProperties(hashtable);
        }
        // Starts the chat connection only when there is no chat client or the client is
        // Disconnected or Uninitialized. In any other state, such as connecting, the chat client
        // is left alone, so Connect is not called again every frame.
        if (GameMethod.getChatServerScript.chatClient == null ||
            GameMethod.getChatServerScript.chatClient.State == ExitGames.Client.Photon.Chat.ChatState.Disconnected ||
            GameMethod.getChatServerScript.chatClient.State == ExitGames.Client.Photon.Chat.ChatState.Uninitialized)
        {
            GameMethod.getChatServerScript.Connect();
        }
        // On reaching the master server, the state switches to Lobby through the manager. Update
        // itself still returns stateTo.
        if (PN.connectionStateDetailed == ClientState.ConnectedToMaster)
        {
            Singleton<GameStateManager>.Instance.ChangeGameStateTo(GameStateType.Lobby);
        }
        return stateTo;
    }
}
