using System.Collections.Generic;
using ExitGames.Client.Photon;
using LitJson;
using UnityEngine;

/// <summary>
/// Sits on "Main" and takes PUN's room callbacks for matchmaking: a failed random match opens a
/// room that the next player of the same mode can find, and a full room starts the fight.
/// </summary>
public class PhotonServerScript : MonoBehaviour {

    /// <summary>
    /// Mode of the next match; the lobby sets it before a random match (Ranking or Props) and it
    /// follows the mode panel that is open.
    /// </summary>
    public EGameModel gameModel;

    void Update() {
        // Practice, tutorial and friend rooms are made from the open mode panel without setting
        // gameModel, so the panel decides the mode family here.
        IGameState state = Singleton<GameStateManager>.Instance.GetCurState();
        if (state != null && state.GetStateType() == GameStateType.Lobby && !PhotonNetwork.inRoom) {
            CurrentMode mode = FriendRankInfo.CurrentMode;
            if (mode == CurrentMode.Jidou) {
                gameModel = EGameModel.Ranking;
            } else if (mode == CurrentMode.Prop) {
                gameModel = EGameModel.Props;
            }
        }
    }

    public void OnPhotonRandomJoinFailed(object[] codeAndMsg) {
        bool props = isPropsModel(gameModel);
        RoomOptions options = new RoomOptions();
        options.MaxPlayers = 2;
        options.PlayerTtl = -1;
        options.EmptyRoomTtl = 10000;
        options.IsVisible = true;
        options.Plugins = new string[] { props ? "PropsFightPlugin" : "RankingFightPlugin" };
        Hashtable roomProperties = new Hashtable();
        roomProperties.Add("modle", props ? EGameModel.Props.ToString() : EGameModel.Ranking.ToString());
        if (!props) {
            roomProperties.Add("roomLevel", PlayerInfo.UserInfo.danGrading);
        }
        options.CustomRoomProperties = roomProperties;
        options.CustomRoomPropertiesForLobby = new string[] { "modle", "roomLevel" };
        PhotonNetwork.CreateRoom(null, options, null);
    }

    public void OnCreatedRoom() {
        // A friend's invite room ("<inviter>-InviteRoom-<invitee>"): ask the invitee by chat (type 1). The chat echoes
        // it to the inviter too, which opens both confirm panels (ChatServerScript.OnPrivateMessage).
        object invitee = PhotonNetwork.room.CustomProperties["invitePin"];
        if (invitee != null) {
            ChatMessage invite = new ChatMessage();
            invite.messageType = ChatMessageType.invite;
            invite.messageContent = new Dictionary<string, object> { { "pin1", PlayerInfo.UserInfo.pin }, { "pin2", invitee } };
            GameMethod.getChatServerScript.chatClient.SendPrivateMessage((string)invitee, JsonMapper.ToJson(invite), false);
        }
    }

    public void OnJoinedRoom() {
        // Kept for FightingState, which rejoins this room after a lost connection.
        PlayerPrefs.SetString("GameRoomName", PhotonNetwork.room.Name);
        startFightIfFull();
    }

    public void OnPhotonPlayerConnected(PhotonPlayer player) {
        startFightIfFull();
    }

    private void startFightIfFull() {
        Room room = PhotonNetwork.room;
        GameStateType current = Singleton<GameStateManager>.Instance.GetCurState().GetStateType();
        // A rejoin during the fight lands here too; the fight is already running then.
        if (room == null || current == GameStateType.Fighting || room.PlayerCount < room.MaxPlayers) {
            return;
        }
        FightingState fighting = (FightingState)Singleton<GameStateManager>.Instance.getState(GameStateType.Fighting);
        fighting.setGameModel(roomModel(room));
        Singleton<GameStateManager>.Instance.ChangeGameStateTo(GameStateType.Fighting);
        // Named "Ready(Clone)" under the canvas, where GameMethod.CanvasReady looks for it.
        GameObject ready = Instantiate((GameObject)Resources.Load("Game/Prefab/Ready"), GameMethod.UguiCanvas);
        ready.transform.SetAsLastSibling();
    }

    private EGameModel roomModel(Room room) {
        Hashtable properties = room.CustomProperties;
        bool props = isPropsModel(gameModel);
        if (properties.ContainsKey("modle")) {
            props = EGameModel.Props.ToString().Equals(properties["modle"]);
        } else if (properties.ContainsKey("roomType")) {
            props = false;
        }
        if (isTrue(properties, "isTutorial")) {
            return props ? EGameModel.PropsTutorial : EGameModel.RankingTutorial;
        }
        if (isTrue(properties, "isPractice")) {
            return props ? EGameModel.PropsPractice : EGameModel.RankingPractice;
        }
        if (props) {
            return EGameModel.Props;
        }
        return isTrue(properties, "isFriend") || properties.ContainsKey("roomType") ? EGameModel.RankingFriend : EGameModel.Ranking;
    }

    private static bool isTrue(Hashtable properties, string key) {
        return properties.ContainsKey(key) && true.Equals(properties[key]);
    }

    private static bool isPropsModel(EGameModel model) {
        return model == EGameModel.Props || model == EGameModel.PropsPractice || model == EGameModel.PropsTutorial;
    }
}
