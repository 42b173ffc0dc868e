/*
 * Runs a match in three phases. Enter stops the lobby and match music, creates either the ranking
 * or the props game prefab according to the model given earlier through setGameModel, and sets the
 * chat status to Playing. Update services the chat client every frame and checks the Photon
 * connection about once a second. When connected but out of the room it rejoins; when disconnected
 * it pauses the game and retries, and it falls back to connection panel 1 after four attempts.
 * Exit leaves the room, destroys the game hierarchy and sets the chat status back to Online.
 */
using ExitGames.Client.Photon.Chat;
using UnityEngine;
using PN = PhotonNetwork;

public class FightingState : IGameState
{
    private GameStateType stateTo;

    /// <summary>
    /// Decides which prefab Enter creates, so it must be set with setGameModel before the state is
    /// entered.
    /// </summary>
    private EGameModel gameModel;

    GameConnectScript gameConnectScript;
    GameScript gameScript;
    /// <summary>
    /// Seconds gathered since the last connection check.
    /// </summary>
    float time = 0;
    /// <summary>
    /// Reconnect attempts made while disconnected. It is reset to 0 whenever the client is back in
    /// a room.
    /// </summary>
    int reconnectCount = 0;

    public FightingState()
    {
    }
    public void Enter()
    {
        AudioManagerSingleton.instance.StopSound(MainScript.mainBackgRoundSoundId);
        AudioManagerSingleton.instance.StopSound(MainScript.matchBackgRoundSoundId);

        GameObject game = null;

        if (this.gameModel == EGameModel.Ranking || this.gameModel == EGameModel.RankingPractice || this.gameModel == EGameModel.RankingFriend||
            this.gameModel == EGameModel.RankingTutorial)
        {

            
            game = Object.Instantiate((GameObject)Resources.Load("Game/Prefab/GameFight"), GameMethod.UguiCanvas);
        }
        else if (this.gameModel == EGameModel.Props || this.gameModel == EGameModel.PropsPractice || this.gameModel == EGameModel.PropsTutorial)
        {


            game = Object.Instantiate((GameObject)Resources.Load("Game/Prefab/GameProps"), GameMethod.UguiCanvas);
        }

        game.name = "Game";

        gameConnectScript = game.transform.Find("Connect").GetComponent<GameConnectScript>();
        gameScript = game.transform.Find("Game").GetComponent<GameScript>();

        // Passes the model on to the game script so it knows which mode it is running.
        gameScript.gameModel = this.gameModel;

        GameMethod.getChatServerScript.chatClient.SetOnlineStatus(ChatUserStatus.Playing);

        SetStateTo(GameStateType.Free);
    }
    public void Exit()
    {
        PN.LeaveRoom(false);

        // Destroys the parent of CanvasGame, which removes the whole game hierarchy created in
        // Enter.
        Object.Destroy(GameMethod.CanvasGame.parent.gameObject);

        GameMethod.getChatServerScript.chatClient.SetOnlineStatus(ChatUserStatus.Online);
    }

    public void setGameModel(EGameModel gameModel)
    {
        this.gameModel = gameModel;
    }
    public EGameModel getGameModel()
    {
        return gameModel;
    }

    public void FixedUpdate(float fixedDeltaTime)
    {

    }
    public GameStateType GetStateType()
    {
        return GameStateType.Fighting;
    }
    public void SetStateTo(GameStateType gsType)
    {
        this.stateTo = gsType;
    }
    public GameStateType Update(float fDeltaTime)
    {

        if (GameMethod.getChatServerScript.chatClient != null) { GameMethod.getChatServerScript.chatClient.Service(); }

        time += fDeltaTime;
        // Limits the checks to about once a second. time is reset to 0 rather than reduced by 1,
        // so the leftover fraction of a second is dropped.
        if (time > 1)
        {
            time = 0;
            if (PN.connected)//连上
            {
                if (gameConnectScript.isShow(1))
                {
                    gameConnectScript.hide();
                }
                if (!PN.inRoom)//不在房间
                {
                    // Rejoins the room whose name was saved in PlayerPrefs under "GameRoomName",
                    // unless panel 2 is showing.
                    if (!gameConnectScript.isShow(2))
                    {
                        PN.ReJoinRoom(PlayerPrefs.GetString("GameRoomName"));
                    }
                }
                else //在房间
                {
                    if (gameConnectScript.isShow(2))
                    {
                        gameConnectScript.hide();
                    }
                    reconnectCount = 0;
                }
            }
            else
            {
                // The first four failed checks pause the game and call Reconnect, at counts 0 to
                // 3, about a second apart. From the fifth failed check on, panel 1 is shown if it
                // is not showing already.
                if (reconnectCount < 4)
                {
                    gameScript.setGameState(EGameRoomState.pause);

                    PN.Reconnect();
                    reconnectCount++;
                }
                else if((gameConnectScript.isShow(1) == false)){
                    gameConnectScript.show(1);
                }
            }
        }

        return stateTo;
    }
}
