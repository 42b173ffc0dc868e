/*
 * Drives one two-player block-shooting match over Photon. Start reads both players' room data,
 * works out whether the local player is play1 or play2, and turns the scene for that side. It then
 * fills the effect pools and starts a coroutine that builds 48 seats and blocks per side before
 * raising startGame. Room events arrive in OnEventRaisedGame, which maps the sender to a side and
 * passes the data to one handler per event code. Local seat clicks raise clickShootFangKuai and
 * animate at once, and fangKuaiPositionInfoMap keeps the local board's taken positions. Pausing
 * makes most handlers drop events until refreshFangKuaiInfo rebuilds the whole view and sets the
 * state back to start.
 */
using Assets.FangKuai.Scripts.game.Extensions;
using DG.Tweening;
using LitJson;
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.UI;

/// <summary>
/// Derives from GameScript, which holds the shared state used here, such as gameState, playIndex,
/// otherIndex, isCanShoot and the pack scripts. Its startGame, countDownFinish and
/// shootFinishCalculate are overridden below.
/// </summary>
public class GameFightScript : GameScript
{
    /// <summary>
    /// Turn timers for play1 and play2, found under 2D/Process in Start. Each handler that ends or
    /// restarts a side's timer picks the one that matches the event's side.
    /// </summary>
    FangKuaiCountDownScript fangKuaiCountDownScript1;
    FangKuaiCountDownScript fangKuaiCountDownScript2;
    /// <summary>
    /// Shooter components taken from the play1_shoot and play2_shoot pools in Start. Calling play
    /// on one runs a shot toward a seat index with the given block data.
    /// </summary>
    FangKuaiShootScript fangKuaiShootScript1;
    FangKuaiShootScript fangKuaiShootScript2;
    /// <summary>
    /// Found on the GameOver object that sits beside this screen under the same parent. gameOver
    /// passes it 1, -1 or 0.
    /// </summary>
    public GameOverScript gameOverScript;
    FangKuaiComboScript fangKuaiComboScript;
    /// <summary>
    /// Anchors under 3D where attackFangKuai plays the dazhao effect: daZhao1 when play1's board is
    /// hit, daZhao2 when play2's board is hit.
    /// </summary>
    public Transform daZhao1;
    public Transform daZhao2;
    /// <summary>
    /// Positions on the local player's own board that hold a block, or are about to, keyed like
    /// "B6". Only the presence of a key matters; every value stored is true. Shots and attacks fill
    /// it, explosions empty it, and refreshFangKuaiInfo replaces it whole.
    /// </summary>
    private Dictionary<string, bool> fangKuaiPositionInfoMap = new Dictionary<string, bool>();
    /// <summary>
    /// Row letters for getPositionLetterIndex. Six rows of eight columns give the 48 positions on
    /// each side.
    /// </summary>
    private static char[] verticalArray = { 'A', 'B', 'C', 'D', 'E', 'F' };

    /// <summary>
    /// The setup runs in a fixed order. Room data comes first because the pool list is built from
    /// both skin ids. The pools come next because the desk skins and shooters are taken from them.
    /// The seat-building coroutine comes last, because it raises startGame when it finishes.
    /// </summary>
    public void Start()
    {
        // The handler is attached to the static event before anything else, and OnDestroy detaches
        // this same handler.
        PhotonNetwork.OnEventCall += this.OnEventRaisedGame;
        gameState = EGameRoomState.ready;
        //用户名
        this.roomName = PhotonNetwork.room.Name;
        this.userId = PhotonNetwork.player.UserId;
        // The value read for this user's id decides the local side. Only "play1" takes the first
        // branch; any other value makes the local player play2, with play1 as the other side.
        this.playIndex = PhotonNetwork.room.GetRoomInfo(this.userId).ToString();
        if (playIndex == "play1")
        {
            // Only the lianSheng value for the local side is kept; it is passed to gameOverScript
            // when the match ends.
            this.playLianSheng = (int)PhotonNetwork.room.GetRoomInfo("lianSheng1");
			this.otherIndex = "play2";
		}
		else
		{
            this.playLianSheng = (int)PhotonNetwork.room.GetRoomInfo("lianSheng2");
			this.otherIndex = "play1";
		}
        // Both players' skin, head image, name and integral are read whatever the local side is.
        // The int casts require boxed int values.
        play1SkinId=(int)PhotonNetwork.room.GetRoomInfo("skinId1");
        play1HeadImage = PhotonNetwork.room.GetRoomInfo("headImage1").ToString();
        play1Name = PhotonNetwork.room.GetRoomInfo("nickName1").ToString();
        play1Score = (int)PhotonNetwork.room.GetRoomInfo("integral1");
        play2SkinId = (int)PhotonNetwork.room.GetRoomInfo("skinId2");
        play2HeadImage = PhotonNetwork.room.GetRoomInfo("headImage2").ToString();
        play2Name = PhotonNetwork.room.GetRoomInfo("nickName2").ToString();
        play2Score = (int)PhotonNetwork.room.GetRoomInfo("integral2");

        // This call must come after the skin ids above, because the pool list uses them.
        createGameObjectPool();

        Transform desk = transform.Find("2D").Find("Desk");
        // The pool names here are "play1_" or "play2_" plus the effect name, matching the names
        // createGameObjectPool builds.
        getObjectFromPool("play1_" + ECommonEffectName.desk_skin, desk.Find("DeskSkin_play1"));
        getObjectFromPool("play2_" + ECommonEffectName.desk_skin, desk.Find("DeskSkin_play2"));
        // Each client rotates the same layout for its own side. play1 keeps the 3D root at -90
        // degrees on x and everything else at 0. play2 sets the 3D root to (90, 0, 180) and turns
        // the desk, progress, head group and both heads by 180 degrees around z.
        if (playIndex == "play1")
        {
            transform.Find("3D").localRotation = Quaternion.Euler(new Vector3(-90f, 0f, 0f));
            desk.localRotation = Quaternion.Euler(new Vector3(0f, 0f, 0f));
            transform.Find("2D").Find("Process").localRotation = Quaternion.Euler(new Vector3(0f, 0f, 0f));
            transform.Find("2D").Find("Head").localRotation = Quaternion.Euler(new Vector3(0f, 0f, 0f));
            head1 = transform.Find("2D").Find("Head").Find("Head1");
            head1.localRotation = Quaternion.Euler(new Vector3(0f, 0f, 0f));
          
            head2 = transform.Find("2D").Find("Head").Find("Head2");
            head2.localRotation = Quaternion.Euler(new Vector3(0f, 0f, 0f));
        }
        else
        {
            transform.Find("3D").localRotation = Quaternion.Euler(new Vector3(90f, 0f, 180f));
            desk.localRotation = Quaternion.Euler(new Vector3(0f, 0f, 180f));
            transform.Find("2D").Find("Process").localRotation = Quaternion.Euler(new Vector3(0f, 0f, 180f));
            transform.Find("2D").Find("Head").localRotation = Quaternion.Euler(new Vector3(0f, 0f, 180f));
            head1 = transform.Find("2D").Find("Head").Find("Head1");
            head1.localRotation = Quaternion.Euler(new Vector3(0f, 0f, 180f));
            head2 = transform.Find("2D").Find("Head").Find("Head2");
            head2.localRotation = Quaternion.Euler(new Vector3(0f, 0f, 180f));
        }
        // Head sprites are loaded from Resources under UI/Main/Head by the image name read from
        // the room.
        head1.Find("head").GetComponent<Image>().sprite = Resources.Load<Sprite>("UI/Main/Head/" + play1HeadImage);
        head2.Find("head").GetComponent<Image>().sprite = Resources.Load<Sprite>("UI/Main/Head/" + play2HeadImage);
        fangKuaiCountDownScript1 = transform.Find("2D").Find("Process").Find("Process1").GetComponent<FangKuaiCountDownScript>();
        fangKuaiCountDownScript2 = transform.Find("2D").Find("Process").Find("Process2").GetComponent<FangKuaiCountDownScript>();

        // Each shooter taken from its side's pool is given its side string before use.
        Transform shootFangKuai1 = getObjectFromPool("play1_" + ECommonEffectName.shoot, transform.Find("3D").Find("ShootFangKuai1"));
        fangKuaiShootScript1 = shootFangKuai1.GetComponent<FangKuaiShootScript>();
        fangKuaiShootScript1.playIndex = "play1";

        Transform shootFangKuai2 = getObjectFromPool("play2_" + ECommonEffectName.shoot, transform.Find("3D").Find("ShootFangKuai2"));
        fangKuaiShootScript2 = shootFangKuai2.GetComponent<FangKuaiShootScript>();
        fangKuaiShootScript2.playIndex = "play2";
        daZhao1 = transform.Find("3D").Find("DaZhao1");
        daZhao2 = transform.Find("3D").Find("DaZhao2");
        fangKuaiComboScript = transform.Find("2D").Find("Combo").GetComponent<FangKuaiComboScript>();
        gameOverScript = transform.parent.Find("GameOver").GetComponent<GameOverScript>();
        // The coroutine spreads seat building over 48 frames and raises startGame when it is done.
        StartCoroutine(buildNormalAndSeat());
        // The returned sound id is kept so that gameOver and OnDestroy can stop this looping
        // music.
        gameBackgRoundSoundId = AudioManagerSingleton.instance.PlaySound(AudioManagerSingleton.AudioClipName.game_background, AudioManagerSingleton.AudioType.MUSIC, true, 0.5f);
    }

    /// <summary>
    /// 收到服务器指定接收该房间号所有玩家发送的消息
    /// </summary>
    /// <param name="eventCode">消息标识</param>
    /// <param name="content">内容</param>
    /// <param name="senderID">消息发送者ID</param>
    public void OnEventRaisedGame(byte eventCode, object content, int senderID)
    {
        // The first switch only filters. Any event code outside these nine returns before the
        // content is cast, so events with other content shapes never reach the cast below.
        switch (eventCode)
        {
            case (byte)ECommonEventCode.packFangKuai:
                break;
            case (byte)ECommonEventCode.shootFangKuai:
                break;
            case (byte)ECommonEventCode.shootFinish:
                break;
            case (byte)ECommonEventCode.attackFangKuai:
                break;
            case (byte)ECommonEventCode.attackFangKuaiFinish:
                break;
            case (byte)ECommonEventCode.gameOver:
                break;
            case (byte)ECommonEventCode.autoShootFangKuai:
                break;
            case (byte)ECommonEventCode.refreshFangKuaiInfo:
                break;
            case (byte)ECommonEventCode.hintShow:
                break;
            default:
                return;
        }
        // The cast throws InvalidCastException if one of the listed events carries anything but a
        // Dictionary<string, object>. An event without a "userId" or "data" entry is dropped.
        Dictionary<string, object> dataMap = (Dictionary<string, object>)content;
        object userIdStr = string.Empty;
        if (!dataMap.TryGetValue("userId", out userIdStr))
        {
            return;
        }
        //数据
        object dataStr = string.Empty;
        if (!dataMap.TryGetValue("data", out dataStr))
        {
            return;
        }
        string eventPlay;
        // The sender's user id picks the board. This client's own id maps to playIndex, and any
        // other id maps to otherIndex. For example, on the play2 client an event from the other
        // user is handled as "play1".
        if (userIdStr.ToString() == userId)
        {
            eventPlay = playIndex;
        }
        else
        {
            eventPlay = otherIndex;
        }
        // Every handler gets the side the event applies to and the data value as a string, which
        // most handlers parse as JSON.
        switch (eventCode)
        {
            case (byte)ECommonEventCode.packFangKuai:
                packFangKuai(eventPlay,dataStr.ToString());
                break;
            case (byte)ECommonEventCode.shootFangKuai:
                shootFangKuai(eventPlay, dataStr.ToString());
                break;
            case (byte)ECommonEventCode.shootFinish:
                shootFinish(eventPlay, dataStr.ToString());
                break;
            case (byte)ECommonEventCode.attackFangKuai:
                attackFangKuai(eventPlay, dataStr.ToString());
                break;
            case (byte)ECommonEventCode.attackFangKuaiFinish:
                attackFangKuaiFinish(eventPlay, dataStr.ToString());
                break;
            case (byte)ECommonEventCode.gameOver:
                gameOver(eventPlay, dataStr.ToString());
                break;
            case (byte)ECommonEventCode.autoShootFangKuai:
                shootFangKuaiAuto(eventPlay, dataStr.ToString());
                break;
            case (byte)ECommonEventCode.refreshFangKuaiInfo:
                refreshFangKuaiInfo(eventPlay, dataStr.ToString());
                break;
            case (byte)ECommonEventCode.hintShow:
                hintShow(eventPlay, dataStr.ToString());
                break;
            default:
                return;
        }
    }

    /// <summary>
    /// When the room is joined while gameState is pause, a pauseGame event carrying true is raised,
    /// unreliable because the third argument is false.
    /// </summary>
    public virtual void OnJoinedRoom()
    {
        if (gameState == EGameRoomState.pause)
        {
            PhotonNetwork.RaiseEvent((byte)ECommonEventCode.pauseGame, true, false, null);
        }
    }

    #region photon 游戏相关。
    /// <summary>
    /// 项目从后台切换回前台时调用
    /// </summary>
    /// <param name="isFocus"></param>
    private void OnApplicationFocus(bool isFocus)
    {
        // Regaining focus while paused raises pauseGame again, the same way OnJoinedRoom does.
        // Losing focus only moves a running match (start) to pause and leaves every other state
        // unchanged.
        if (isFocus)
        {
            if (gameState == EGameRoomState.pause)//代表在游戏中
            {
                PhotonNetwork.RaiseEvent((byte)ECommonEventCode.pauseGame, true, false, null);
            }
        }
        else {
            if (gameState == EGameRoomState.start)//代表在游戏中
            {
                gameState = EGameRoomState.pause;
            }
        }
    }
    /// <summary>
    /// Unlike focus loss, pausing the application sets pause from any state, including ready and
    /// end. Resuming does nothing here.
    /// </summary>
    private void OnApplicationPause(bool isPause)
    {
        if (isPause)
        {
            gameState = EGameRoomState.pause;
        }
        else {
        }
    }

    public virtual void OnPhotonJoinRoomFailed(object[] codeAndMsg)
    {
        // The first element is parsed as the error code. Only GameDoesNotExist is handled, by
        // showing the Connect screen with argument 2; every other code is ignored.
        int returnCode = Int32.Parse(codeAndMsg[0].ToString());
        if (ErrorCode.GameDoesNotExist == returnCode)
        {
            Transform joinGame = GameMethod.CanvasGame.parent.Find("Connect");
            joinGame.GetComponent<GameConnectScript>().show(2);
        }

    }
    #endregion


    /// <summary>
    /// Each entry is {effect name, owner, skin id, pool size}. Owner 1 or 2 prefixes the pool name
    /// with "play1_" or "play2_", and owner 0 leaves it unprefixed so both sides share the pool.
    /// The shared entries all use skin id 10001.
    /// </summary>
    public void createGameObjectPool()
    {
        //生成阴爆药丸池
        List<object[]> list = new List<object[]>(){
            new object[]{ECommonEffectName.zhadan,0,10001,5},
            new object[]{ECommonEffectName.zhadan_baozha,0,10001,5},
            new object[]{ECommonEffectName.zhadan_hint,0,10001,5},  
            new object[]{ECommonEffectName.qiu_red,0,10001,5},
            new object[]{ECommonEffectName.qiu_yellow,0,10001,5},
            new object[]{ECommonEffectName.qiu_blue,0,10001,5},
            new object[]{ECommonEffectName.qiu_green,0,10001,5},
            new object[]{ECommonEffectName.qiu_baozha_red,0,10001,5},
            new object[]{ECommonEffectName.qiu_baozha_yellow,0,10001,5},
            new object[]{ECommonEffectName.qiu_baozha_blue,0,10001,5},
            new object[]{ECommonEffectName.qiu_baozha_green,0,10001,5},
            new object[]{ECommonEffectName.baseseat_blue,0, 10001,48},
            new object[]{ECommonEffectName.baseseat_red,0, 10001,48},

            new object[]{ECommonEffectName.clock_red,1,play1SkinId,10},
            new object[]{ECommonEffectName.clock_yellow,1,play1SkinId,10},
            new object[]{ECommonEffectName.clock_blue,1,play1SkinId,10},
            new object[]{ECommonEffectName.clock_green,1,play1SkinId,10},

            new object[]{ECommonEffectName.clock_red,2,play2SkinId,10},
            new object[]{ECommonEffectName.clock_yellow,2,play2SkinId,10},
            new object[]{ECommonEffectName.clock_blue,2,play2SkinId,10},
            new object[]{ECommonEffectName.clock_green,2,play2SkinId,10},

            new object[]{ECommonEffectName.chuansongmen_blue,1,play1SkinId,10},
            new object[]{ECommonEffectName.chuansongmen_red,2,play2SkinId,10},

            new object[]{ECommonEffectName.dazhao,1,play1SkinId,2},
            new object[]{ECommonEffectName.dazhao,2,play2SkinId,2},

            new object[]{ECommonEffectName.fangkuai_baozha_red,1,play1SkinId,10},
            new object[]{ECommonEffectName.fangkuai_baozha_yellow,1,play1SkinId,10},
            new object[]{ECommonEffectName.fangkuai_baozha_blue,1,play1SkinId,10},
            new object[]{ECommonEffectName.fangkuai_baozha_green,1,play1SkinId,10},

            new object[]{ECommonEffectName.fangkuai_baozha_red,2,play2SkinId,10},
            new object[]{ECommonEffectName.fangkuai_baozha_yellow,2,play2SkinId,10},
            new object[]{ECommonEffectName.fangkuai_baozha_blue,2,play2SkinId,10},
            new object[]{ECommonEffectName.fangkuai_baozha_green,2,play2SkinId,10},

             new object[]{ECommonEffectName.fangkuai_red,1,play1SkinId,10},
            new object[]{ECommonEffectName.fangkuai_yellow,1,play1SkinId,10},
            new object[]{ECommonEffectName.fangkuai_blue,1,play1SkinId,10},
            new object[]{ECommonEffectName.fangkuai_green,1,play1SkinId,10},

            new object[]{ECommonEffectName.fangkuai_red,2,play2SkinId,10},
            new object[]{ECommonEffectName.fangkuai_yellow,2,play2SkinId,10},
            new object[]{ECommonEffectName.fangkuai_blue,2,play2SkinId,10},
            new object[]{ECommonEffectName.fangkuai_green,2,play2SkinId,10},

            new object[]{ECommonEffectName.acttck_tuowei_blue,1,play1SkinId,10},
            new object[]{ECommonEffectName.acttck_tuowei_red,1,play1SkinId,10},
            new object[]{ECommonEffectName.acttck_tuowei_yellow,1,play1SkinId,10},
            new object[]{ECommonEffectName.acttck_tuowei_green,1,play1SkinId,10},

            new object[]{ECommonEffectName.acttck_tuowei_blue,2,play2SkinId,10},
            new object[]{ECommonEffectName.acttck_tuowei_red,2,play2SkinId,10},
            new object[]{ECommonEffectName.acttck_tuowei_yellow,2,play2SkinId,10},
            new object[]{ECommonEffectName.acttck_tuowei_green,2,play2SkinId,10},

            new object[]{ECommonEffectName.acttck_head,1,play1SkinId,10},
            new object[]{ECommonEffectName.acttck_head,2,play2SkinId,10},

            new object[]{ECommonEffectName.desk_skin,1,play1SkinId,1},
            new object[]{ECommonEffectName.desk_skin,2,play2SkinId,1},

            new object[]{ECommonEffectName.shoot,1,play1SkinId,4},
            new object[]{ECommonEffectName.shoot,2,play2SkinId,4},

            new object[]{ECommonEffectName.shoot_effet,1,play1SkinId,4},
            new object[]{ECommonEffectName.shoot_effet,2,play2SkinId,4},
            
        };
        // For example, {fangkuai_red, 2, play2SkinId, 10} makes pool "play2_fangkuai_red" holding
        // 10 objects from play2's skin. {baseseat_blue, 0, 10001, 48} makes the shared pool
        // "baseseat_blue" holding 48.
        foreach (object[] effectArray in list)
        {
            string poolName;
            if ((int)effectArray[1] == 1)
            {
                poolName = "play1_" + effectArray[0].ToString();
            }
            else if ((int)effectArray[1] == 2)
            {
                poolName = "play2_" + effectArray[0].ToString();
            }
            else {
                poolName = effectArray[0].ToString();
            }
            GameObject prefab = getSkinEffetPrefab((int)effectArray[2], (ECommonEffectName)effectArray[0]);
            // An effect that has no prefab for the given skin gets no pool at all.
            if (prefab != null)
            {
                UnitySingleton<ObjectPoolManager>.Instance.CreatePool(poolName, (int)effectArray[3], 0, prefab);
            }
        }
        // The audio manager must be a component on this same GameObject. It is set up with both
        // skin ids so sounds can be played per side.
        gameAudioManager = base.GetComponent<GameAudioManager>();
        gameAudioManager.Initialize(play1SkinId, play2SkinId);
    }

    /// <summary>
    /// Pools are deleted by the same names createGameObjectPool builds. A new entry there needs a
    /// matching line here that follows the same prefix rule.
    /// </summary>
    public void delGameObjectPool() {
        UnitySingleton<ObjectPoolManager>.Instance.DelPool(ECommonEffectName.zhadan.ToString());
        UnitySingleton<ObjectPoolManager>.Instance.DelPool(ECommonEffectName.zhadan_baozha.ToString());
        UnitySingleton<ObjectPoolManager>.Instance.DelPool(ECommonEffectName.zhadan_hint.ToString());
        UnitySingleton<ObjectPoolManager>.Instance.DelPool(ECommonEffectName.qiu_red.ToString());
        UnitySingleton<ObjectPoolManager>.Instance.DelPool(ECommonEffectName.qiu_yellow.ToString());
        UnitySingleton<ObjectPoolManager>.Instance.DelPool(ECommonEffectName.qiu_blue.ToString());
        UnitySingleton<ObjectPoolManager>.Instance.DelPool(ECommonEffectName.qiu_green.ToString());
        UnitySingleton<ObjectPoolManager>.Instance.DelPool(ECommonEffectName.qiu_baozha_red.ToString());
        UnitySingleton<ObjectPoolManager>.Instance.DelPool(ECommonEffectName.qiu_baozha_yellow.ToString());
        UnitySingleton<ObjectPoolManager>.Instance.DelPool(ECommonEffectName.qiu_baozha_blue.ToString());
        UnitySingleton<ObjectPoolManager>.Instance.DelPool(ECommonEffectName.qiu_baozha_green.ToString());
        UnitySingleton<ObjectPoolManager>.Instance.DelPool(ECommonEffectName.baseseat_blue.ToString());
        UnitySingleton<ObjectPoolManager>.Instance.DelPool(ECommonEffectName.baseseat_red.ToString());

        UnitySingleton<ObjectPoolManager>.Instance.DelPool("play1_"+ECommonEffectName.clock_red.ToString());
        UnitySingleton<ObjectPoolManager>.Instance.DelPool("play1_"+ECommonEffectName.clock_yellow.ToString());
        UnitySingleton<ObjectPoolManager>.Instance.DelPool("play1_" + ECommonEffectName.clock_blue.ToString());
        UnitySingleton<ObjectPoolManager>.Instance.DelPool("play1_" + ECommonEffectName.clock_green.ToString());

        UnitySingleton<ObjectPoolManager>.Instance.DelPool("play2_" + ECommonEffectName.clock_red.ToString());
        UnitySingleton<ObjectPoolManager>.Instance.DelPool("play2_" + ECommonEffectName.clock_yellow.ToString());
        UnitySingleton<ObjectPoolManager>.Instance.DelPool("play2_" + ECommonEffectName.clock_blue.ToString());
        UnitySingleton<ObjectPoolManager>.Instance.DelPool("play2_" + ECommonEffectName.clock_green.ToString());

        UnitySingleton<ObjectPoolManager>.Instance.DelPool("play1_" +  ECommonEffectName.chuansongmen_blue.ToString());
        UnitySingleton<ObjectPoolManager>.Instance.DelPool("play2_" +  ECommonEffectName.chuansongmen_red.ToString());

        UnitySingleton<ObjectPoolManager>.Instance.DelPool("play1_" +  ECommonEffectName.dazhao.ToString());
        UnitySingleton<ObjectPoolManager>.Instance.DelPool("play2_" +  ECommonEffectName.dazhao.ToString());

        UnitySingleton<ObjectPoolManager>.Instance.DelPool("play1_" + ECommonEffectName.fangkuai_baozha_red.ToString());
        UnitySingleton<ObjectPoolManager>.Instance.DelPool("play1_" + ECommonEffectName.fangkuai_baozha_yellow.ToString());
        UnitySingleton<ObjectPoolManager>.Instance.DelPool("play1_" + ECommonEffectName.fangkuai_baozha_blue.ToString());
        UnitySingleton<ObjectPoolManager>.Instance.DelPool("play1_" + ECommonEffectName.fangkuai_baozha_green.ToString());

        UnitySingleton<ObjectPoolManager>.Instance.DelPool("play2_" + ECommonEffectName.fangkuai_baozha_red.ToString());
        UnitySingleton<ObjectPoolManager>.Instance.DelPool("play2_" + ECommonEffectName.fangkuai_baozha_yellow.ToString());
        UnitySingleton<ObjectPoolManager>.Instance.DelPool("play2_" + ECommonEffectName.fangkuai_baozha_blue.ToString());
        UnitySingleton<ObjectPoolManager>.Instance.DelPool("play2_" + ECommonEffectName.fangkuai_baozha_green.ToString());

        UnitySingleton<ObjectPoolManager>.Instance.DelPool("play1_" + ECommonEffectName.fangkuai_red.ToString());
        UnitySingleton<ObjectPoolManager>.Instance.DelPool("play1_" + ECommonEffectName.fangkuai_yellow.ToString());
        UnitySingleton<ObjectPoolManager>.Instance.DelPool("play1_" + ECommonEffectName.fangkuai_blue.ToString());
        UnitySingleton<ObjectPoolManager>.Instance.DelPool("play1_" + ECommonEffectName.fangkuai_green.ToString());
        UnitySingleton<ObjectPoolManager>.Instance.DelPool("play2_" + ECommonEffectName.fangkuai_red.ToString());
        UnitySingleton<ObjectPoolManager>.Instance.DelPool("play2_" + ECommonEffectName.fangkuai_yellow.ToString());
        UnitySingleton<ObjectPoolManager>.Instance.DelPool("play2_" + ECommonEffectName.fangkuai_blue.ToString());
        UnitySingleton<ObjectPoolManager>.Instance.DelPool("play2_" + ECommonEffectName.fangkuai_green.ToString());

        UnitySingleton<ObjectPoolManager>.Instance.DelPool("play1_" + ECommonEffectName.acttck_tuowei_blue.ToString());
        UnitySingleton<ObjectPoolManager>.Instance.DelPool("play1_" + ECommonEffectName.acttck_tuowei_red.ToString());
        UnitySingleton<ObjectPoolManager>.Instance.DelPool("play1_" + ECommonEffectName.acttck_tuowei_yellow.ToString());
        UnitySingleton<ObjectPoolManager>.Instance.DelPool("play1_" + ECommonEffectName.acttck_tuowei_green.ToString());

        UnitySingleton<ObjectPoolManager>.Instance.DelPool("play2_" + ECommonEffectName.acttck_tuowei_blue.ToString());
        UnitySingleton<ObjectPoolManager>.Instance.DelPool("play2_" + ECommonEffectName.acttck_tuowei_red.ToString());
        UnitySingleton<ObjectPoolManager>.Instance.DelPool("play2_" + ECommonEffectName.acttck_tuowei_yellow.ToString());
        UnitySingleton<ObjectPoolManager>.Instance.DelPool("play2_" + ECommonEffectName.acttck_tuowei_green.ToString());

        UnitySingleton<ObjectPoolManager>.Instance.DelPool("play1_" + ECommonEffectName.acttck_head.ToString());
        UnitySingleton<ObjectPoolManager>.Instance.DelPool("play2_" + ECommonEffectName.acttck_head.ToString());

        UnitySingleton<ObjectPoolManager>.Instance.DelPool("play1_" + ECommonEffectName.desk_skin.ToString());
        UnitySingleton<ObjectPoolManager>.Instance.DelPool("play2_" + ECommonEffectName.desk_skin.ToString());

        UnitySingleton<ObjectPoolManager>.Instance.DelPool("play1_" + ECommonEffectName.shoot.ToString());
        UnitySingleton<ObjectPoolManager>.Instance.DelPool("play2_" + ECommonEffectName.shoot.ToString());

        UnitySingleton<ObjectPoolManager>.Instance.DelPool("play1_" + ECommonEffectName.shoot_effet.ToString());
        UnitySingleton<ObjectPoolManager>.Instance.DelPool("play2_" + ECommonEffectName.shoot_effet.ToString());
    }

    /// <summary>
    /// Seat i of each side is the i-th child of 3D/play1 and of 3D/play2, so both containers need
    /// at least 48 children in matching order.
    /// </summary>
    IEnumerator buildNormalAndSeat() {
        Transform playSeat1 = this.transform.Find("3D").Find("play1");
        Transform playSeat2 = this.transform.Find("3D").Find("play2");
        GameObject baseSeat = Resources.Load<GameObject>("Game/Prefab/BaseSeat");
        GameObject fangKuai = (GameObject)Resources.Load("Game/Prefab/FangKuai");
        fangKuai1ScriptMap = new Dictionary<string, FangKuaiNormalScript>();
        fangKuai2ScriptMap = new Dictionary<string, FangKuaiNormalScript>();
        for (int seatIndex = 0; seatIndex < 48; seatIndex++)
        {
            Transform seat1 = playSeat1.GetChild(seatIndex);
            Transform seat2= playSeat2.GetChild(seatIndex);
            // A BaseSeat copy is placed at each seat's origin, and its "BaseSeat" child gets the
            // click handler. Both sides get the handler; baseSeatClick then rejects clicks on the
            // opponent's side.
            GameObject baseSeatNew = GameObject.Instantiate<GameObject>(baseSeat);
            baseSeatNew.transform.parent = seat1;
            baseSeatNew.transform.localPosition = new Vector3(0, 0, 0);
            baseSeatNew.transform.localScale = new Vector3(1, 1, 1);
            baseSeatNew.transform.localRotation = Quaternion.Euler(new Vector3(0, 0, 0));
            EventTriggerListener.Get(baseSeatNew.transform.Find("BaseSeat").gameObject).onClick = baseSeatClick;
            GameObject baseSeatNew2 = GameObject.Instantiate<GameObject>(baseSeat);
            baseSeatNew2.transform.parent = seat2;
            baseSeatNew2.transform.localPosition = new Vector3(0, 0, 0);
            baseSeatNew2.transform.localScale = new Vector3(1, 1, 1);
            baseSeatNew2.transform.localRotation = Quaternion.Euler(new Vector3(0, 0, 0));
            EventTriggerListener.Get(baseSeatNew2.transform.Find("BaseSeat").gameObject).onClick = baseSeatClick;

            // The block sits 0.5 above its seat and is stored under the seat's name. Every later
            // lookup uses that name as the key and passes position keys such as "B6", from
            // getPositionLetterIndex or from room data. The seats must therefore carry names of
            // that form.
            GameObject fangKuaiNew1 = GameObject.Instantiate<GameObject>(fangKuai);
            fangKuaiNew1.name = "play1-" + seat1.name;
            fangKuaiNew1.transform.parent = seat1;
            fangKuaiNew1.transform.localPosition = new Vector3(0, 0.5f, 0);
            fangKuaiNew1.transform.localScale = new Vector3(1, 1, 1);
            fangKuaiNew1.transform.localRotation = Quaternion.Euler(new Vector3(0, 0, 0));
            fangKuai1ScriptMap.Add(seat1.name, fangKuaiNew1.GetComponent<FangKuaiNormalScript>());
            GameObject fangKuaiNew2 = GameObject.Instantiate<GameObject>(fangKuai);
            fangKuaiNew2.name = "play2-" + seat2.name;
            fangKuaiNew2.transform.parent = seat2;
            fangKuaiNew2.transform.localPosition = new Vector3(0, 0.5f, 0);
            fangKuaiNew2.transform.localScale = new Vector3(1, 1, 1);
            fangKuaiNew2.transform.localRotation = Quaternion.Euler(new Vector3(0, 0, 0));
            fangKuai2ScriptMap.Add(seat2.name, fangKuaiNew2.GetComponent<FangKuaiNormalScript>());
            // Yielding once per pass spreads the 192 instantiations over 48 frames.
            yield return new WaitForEndOfFrame();
        }
        // Message handling is resumed only after the handler is attached, the scene set up and the
        // seats built, so no queued room event reaches a half-built screen. The startGame event is
        // then raised.
        PhotonNetwork.isMessageQueueRunning = true;
        PhotonNetwork.RaiseEvent((byte)ECommonEventCode.startGame, true, false, null);
    }

    /// <summary>
    /// The handler must be removed from the static OnEventCall, or later events would keep calling
    /// into this destroyed component.
    /// </summary>
    public void OnDestroy() {
        Debug.Log("------------OnDestroy----game");
        PhotonNetwork.OnEventCall -= this.OnEventRaisedGame;
        delGameObjectPool();
        AudioManagerSingleton.instance.StopSound(gameBackgRoundSoundId);
        // A screen left before its seats were built still lets the messages through again.
        PhotonNetwork.isMessageQueueRunning = true;
    }

    /// <summary>
    /// Marks the match as started and starts both turn timers. It then raises initComplete to the
    /// room and calls SetTurn(1, true) on the room.
    /// </summary>
    public override void startGame()
    {
        this.setGameState(EGameRoomState.start);
        this.fangKuaiCountDownScript1.startCountDown();
        this.fangKuaiCountDownScript2.startCountDown();
        //向所有设备发送动画完成消息
        PhotonNetwork.RaiseEvent((byte)ECommonEventCode.initComplete, true, false, null);
        PhotonNetwork.room.SetTurn(1, true);
    }

    #region 点击发射方块基座 开始
    /// <summary>
    /// go is the clicked "BaseSeat" child. Its parent is the seat prefab copy, the next one up is
    /// the seat (named by position), and the one above that is the side container, "play1" or
    /// "play2". The click goes ahead only on the local side, during start, while isCanShoot is true
    /// and the position is free.
    /// </summary>
    public void baseSeatClick(GameObject go)
    {
        string playIndexStr = go.transform.parent.parent.parent.name;
        string index = go.transform.parent.parent.name;
        if (playIndexStr != playIndex)
        {
            return;
        }
        if (getGameState() != EGameRoomState.start)
        {
            return;
        }
        if (this.isCanShoot == false) {
            return;
        }
        if (checkIsExist(index)) {
            return;
        }
        // play1 clicks use the shared baseseat_blue effect and play2 clicks use baseseat_red,
        // played at the seat prefab copy. The effect plays even if the send inside
        // clickShootFangKuai fails.
        this.clickShootFangKuai(index);
        if (playIndexStr == "play1")
        {
            playSkinEffet(ECommonEffectName.baseseat_blue.ToString(), go.transform.parent, true);
        }
        else {
            playSkinEffet(ECommonEffectName.baseseat_red.ToString(), go.transform.parent,true);
        }
    }
    /// <summary>
    /// Shows a side's next block in its pack. For the local side it also builds a fresh
    /// shootFangKuaiInfo from the block. This and refreshFangKuaiInfo are the places in this class
    /// that create that object; clickShootFangKuai and the shoot handlers read it and change it.
    /// </summary>
    public void packFangKuai(string eventPlayIndex, string jsonStr) {
        if (gameState == EGameRoomState.pause)
        {
            return;
        }
        FangKuaiInfo fangKuaiInfo = JsonMapper.ToObject<FangKuaiInfo>(jsonStr);
        if (eventPlayIndex == "play1")
        {
            if (packScript1 == null)
            {
                // Each side's pack script is looked up once, on that side's first pack event, as
                // the first child of 3D/Pack1 or 3D/Pack2.
                Transform packParent = base.transform.Find("3D").Find("Pack1");
                packScript1 = packParent.GetChild(0).GetComponent<FangKuaiPackScript>();
                packScript1.playIndex =  "play1";
            }
            packScript1.play(fangKuaiInfo.ObjectType,fangKuaiInfo.ColorType);
        }
        else {
            if (packScript2 == null)
            {
                Transform packParent = base.transform.Find("3D").Find("Pack2");
                packScript2 = packParent.GetChild(0).GetComponent<FangKuaiPackScript>();
                packScript2.playIndex =  "play2";
            }
            packScript2.play(fangKuaiInfo.ObjectType, fangKuaiInfo.ColorType);
        }
        if (eventPlayIndex == playIndex)
        {
            // A new object is built instead of changing the old one, so no field from an earlier
            // block carries over.
            shootFangKuaiInfo = new FangKuaiInfo();
            shootFangKuaiInfo.id = fangKuaiInfo.id;
            shootFangKuaiInfo.ObjectType = fangKuaiInfo.ObjectType;
            shootFangKuaiInfo.ColorType = fangKuaiInfo.ColorType;
            shootFangKuaiInfo.PackObjectType = fangKuaiInfo.PackObjectType;
            shootFangKuaiInfo.PackColorType = fangKuaiInfo.PackColorType;
        }
    }
    /// <summary>
    /// Sends [position, block id] as a JSON array. Only if RaiseEvent accepts it does the local
    /// shooter play the shot at once, without waiting for the room's reply. Shooting is then
    /// blocked and the position marked taken. The tutorial hint is hidden whether or not the send
    /// worked.
    /// </summary>
    public void clickShootFangKuai(string shootIndex) {
        //发送点击射击的指定位置信息
        bool sendResult = PhotonNetwork.RaiseEvent((byte)ECommonEventCode.clickShootFangKuai, JsonMapper.ToJson(new object[] { shootIndex, shootFangKuaiInfo.id }), false, null);
        if (sendResult == true)
        {
            if (playIndex == "play1")
            {
                fangKuaiShootScript1.play(shootIndex, this.shootFangKuaiInfo.id, this.shootFangKuaiInfo.ObjectType, this.shootFangKuaiInfo.ColorType, this.shootFangKuaiInfo.PackObjectType , this.shootFangKuaiInfo.PackColorType);
            }
            else {
                fangKuaiShootScript2.play(shootIndex, this.shootFangKuaiInfo.id, this.shootFangKuaiInfo.ObjectType, this.shootFangKuaiInfo.ColorType, this.shootFangKuaiInfo.PackObjectType, this.shootFangKuaiInfo.PackColorType);
            }
            isCanShoot = false;
            setPositionIndex(shootIndex);
        }
        if (this.tutorialHint != null) {
            this.tutorialHint.SetActive(false);
        }
    }
    /// <summary>
    /// For the local side the shot was already animated in clickShootFangKuai, so only the queue
    /// moves: the pack block becomes the block to shoot and the next pack block becomes the pack.
    /// For example, PackColorType 2 and NextPackColorType 3 leave shootFangKuaiInfo with ColorType
    /// 2 and PackColorType 3.
    /// </summary>
    public void shootFangKuai(string eventPlayIndex, string jsonStr)
    {
        if (gameState == EGameRoomState.pause)
        {
            return;
        }
        FangKuaiInfo fangKuaiInfo = JsonMapper.ToObject<FangKuaiInfo>(jsonStr);
        if (eventPlayIndex == playIndex)
        {
            shootFangKuaiInfo.id = fangKuaiInfo.packFangKuaiId;
            shootFangKuaiInfo.ObjectType = fangKuaiInfo.PackObjectType;
            shootFangKuaiInfo.ColorType = fangKuaiInfo.PackColorType;
            shootFangKuaiInfo.PackObjectType = fangKuaiInfo.NextPackObjectType;
            shootFangKuaiInfo.PackColorType = fangKuaiInfo.NextPackColorType;
            if (eventPlayIndex == "play1")
            {
                fangKuaiCountDownScript1.endCountDown(fangKuaiInfo.countDownTime, fangKuaiInfo.countDownStage);
            }
            else {
                fangKuaiCountDownScript2.endCountDown(fangKuaiInfo.countDownTime, fangKuaiInfo.countDownStage);
            }
        }
        else {
            // The opponent's shot is animated from the room data. An eventPlayIndex that is
            // neither play1 nor play2 does nothing here.
            if (eventPlayIndex == "play1")
            {
                fangKuaiShootScript1.play(fangKuaiInfo.FangKuaiIndex, fangKuaiInfo.id, fangKuaiInfo.ObjectType, fangKuaiInfo.ColorType, fangKuaiInfo.PackObjectType, fangKuaiInfo.PackColorType);
                fangKuaiCountDownScript1.endCountDown(fangKuaiInfo.countDownTime, fangKuaiInfo.countDownStage);
            }
            else if (eventPlayIndex == "play2")
            {
                fangKuaiShootScript2.play(fangKuaiInfo.FangKuaiIndex, fangKuaiInfo.id, fangKuaiInfo.ObjectType, fangKuaiInfo.ColorType, fangKuaiInfo.PackObjectType, fangKuaiInfo.PackColorType);
                fangKuaiCountDownScript2.endCountDown(fangKuaiInfo.countDownTime, fangKuaiInfo.countDownStage);
            }
        }
    }

    /// <summary>
    /// Plays a shot the room chose for a side. For the local side, if isCanShoot is already false,
    /// nothing is animated: the position and id are sent back as autoShootNextFangKuai, and the
    /// method returns before the timer or the queue change. Otherwise the shot blocks shooting and
    /// marks the position taken, just as a click does.
    /// </summary>
    public void shootFangKuaiAuto(string eventPlayIndex, string jsonStr)
    {
        if (gameState == EGameRoomState.pause)
        {
            return;
        }
        FangKuaiInfo fangKuaiInfo = JsonMapper.ToObject<FangKuaiInfo>(jsonStr);
        if (playIndex == eventPlayIndex)
        {
            if (isCanShoot == false)
            {
                PhotonNetwork.RaiseEvent((byte)ECommonEventCode.autoShootNextFangKuai, JsonMapper.ToJson(new object[] { fangKuaiInfo.FangKuaiIndex, fangKuaiInfo.id }), false, null);
                return;
            }
            isCanShoot = false;
            setPositionIndex(fangKuaiInfo.FangKuaiIndex);
        }
        // Unlike in shootFangKuai, both sides animate here, and any side other than play1 is
        // handled as play2.
        if (eventPlayIndex == "play1")
        {
            fangKuaiShootScript1.play(fangKuaiInfo.FangKuaiIndex, fangKuaiInfo.id, fangKuaiInfo.ObjectType, fangKuaiInfo.ColorType, fangKuaiInfo.PackObjectType, fangKuaiInfo.PackColorType);
            fangKuaiCountDownScript1.endCountDown(fangKuaiInfo.countDownTime, fangKuaiInfo.countDownStage);
        }
        else {
            fangKuaiShootScript2.play(fangKuaiInfo.FangKuaiIndex, fangKuaiInfo.id, fangKuaiInfo.ObjectType, fangKuaiInfo.ColorType, fangKuaiInfo.PackObjectType, fangKuaiInfo.PackColorType);
            fangKuaiCountDownScript2.endCountDown(fangKuaiInfo.countDownTime, fangKuaiInfo.countDownStage);
        }
        // The queue then shifts exactly as it does in shootFangKuai.
        if (eventPlayIndex == playIndex)
        {
            shootFangKuaiInfo.id = fangKuaiInfo.packFangKuaiId;
            shootFangKuaiInfo.ObjectType = fangKuaiInfo.PackObjectType;
            shootFangKuaiInfo.ColorType = fangKuaiInfo.PackColorType;
            shootFangKuaiInfo.PackObjectType = fangKuaiInfo.NextPackObjectType;
            shootFangKuaiInfo.PackColorType = fangKuaiInfo.NextPackColorType;
            if (this.tutorialHint != null)
            {
                this.tutorialHint.SetActive(false);
            }
        }
    }

    /// <summary>
    /// Ends a shot on either side. Only the local side updates fangKuaiPositionInfoMap, since it
    /// tracks the local board only: the fired position and every exploded position are freed.
    /// Dictionary.Remove on a key that is absent just returns false.
    /// </summary>
    public void shootFinish(string eventPlayIndex, string jsonStr)
    {
        if (gameState == EGameRoomState.pause)
        {
            return;
        }
        FangKuaiInfo fangKuaiInfo = JsonMapper.ToObject<FangKuaiInfo>(jsonStr);

        if (fangKuaiInfo.ObjectType == (int)ECommonObjectType.yinBao)
        {
            if (eventPlayIndex == playIndex)
            {
                removePositionInfo(fangKuaiInfo.FangKuaiIndex);
                if (fangKuaiInfo.YinBaoIndexArray != null && fangKuaiInfo.YinBaoIndexArray.Length > 0)
                {
                    foreach (string deleteIndex in fangKuaiInfo.YinBaoIndexArray)
                    {
                        removePositionInfo(deleteIndex);
                    }
                }
            }
            // yinBao explosions play as a timed chain and add their count to the local combo; for
            // example, three entries in YinBaoIndexArray add 3. baZha explosions play at once and
            // add nothing to the combo. Any other object type frees no positions.
            if (fangKuaiInfo.YinBaoIndexArray != null && fangKuaiInfo.YinBaoIndexArray.Length > 0)
            {
                this.yinBaoPlay(eventPlayIndex, fangKuaiInfo.YinBaoIndexArray, fangKuaiInfo.yinBaoColorIndexArray);
                if (eventPlayIndex == playIndex)
                {
                    fangKuaiComboScript.addCombo(fangKuaiInfo.YinBaoIndexArray.Length);
                }
            }
        }
        else if (fangKuaiInfo.ObjectType == (int)ECommonObjectType.baZha)
        {
            if (eventPlayIndex == playIndex)
            {
                removePositionInfo(fangKuaiInfo.FangKuaiIndex);
                if (fangKuaiInfo.BaoZhaIndexArray != null && fangKuaiInfo.BaoZhaIndexArray.Length > 0)
                {
                    foreach (string deleteIndex in fangKuaiInfo.BaoZhaIndexArray)
                    {
                        removePositionInfo(deleteIndex);
                    }
                }
            }

            if (fangKuaiInfo.BaoZhaIndexArray != null && fangKuaiInfo.BaoZhaIndexArray.Length > 0)
            {
                baoZhaPlay(eventPlayIndex, fangKuaiInfo.BaoZhaIndexArray, fangKuaiInfo.baoZhaColorIndexArray);
            }
        }
        // The side's timer restarts after every finished shot, whatever the block type.
        if (eventPlayIndex == "play1")
        {
            this.fangKuaiCountDownScript1.startCountDown();
        }
        else
        {
            this.fangKuaiCountDownScript2.startCountDown();
        }
    }
    #endregion

    #region  点击发射方块基座 结束

    #region 相关动画 开始
    //倒计时结束计算下一个动作
    public override void countDownFinish(string playIndex)
    {
        // The parameter hides the field, so this.playIndex names the local side. The event tells
        // the room whether the timer that ran out belongs to the local player.
        bool isOwnCountDown = false;
        if (playIndex == this.playIndex)
        {
            isOwnCountDown = true;
        }
        PhotonNetwork.RaiseEvent((byte)ECommonEventCode.calculateFangKuai, JsonMapper.ToJson(new object[] { isOwnCountDown }), false, null);

    }
    //射击结束计算
    #endregion

    public override void shootFinishCalculate(string playIndex, int fangkuaiId, string fangkuaiIndexStr, int objectType, int colorType)
    {
        //计算爆炸数据
        FangKuaiNormalScript fangkuaiScript = getNormalFangKuaiScript(playIndex, fangkuaiIndexStr);
        // A normal block is shown as landed. Any other type goes through showBaoZha with mode 0;
        // delayYinBao uses mode 1 and baoZhaPlay uses mode 2.
        if (objectType == (int)ECommonObjectType.normal)
        {
            fangkuaiScript.showFangKuai(objectType, colorType);
        }
        else
        {
            fangkuaiScript.showBaoZha(objectType, colorType,0);
        }
    }


    /// <summary>
    /// Places attack blocks on the board of eventPlayIndex. On the local board each position
    /// already taken is skipped and the rest are marked taken at once, so clicks on them are
    /// refused. An index repeated in the list is therefore used only the first time. The opponent's
    /// list is used as it comes.
    /// </summary>
    public void attackFangKuai(string eventPlayIndex,string jsonStr)
    {
        if (gameState == EGameRoomState.pause)
        {
            return;
        }
        AttackInfoResult attackInfo = JsonMapper.ToObject<AttackInfoResult>(jsonStr);
        List<FangKuaiInfo> baseSeatIndexList = attackInfo.attackInfoList;
        List<FangKuaiInfo> baseSeatIndexList1 = new List<FangKuaiInfo>();
        if (eventPlayIndex == playIndex)
        {
            foreach (FangKuaiInfo baseSeat in baseSeatIndexList)
            {
                if (!checkIsExist(baseSeat.FangKuaiIndex))
                {
                    setPositionIndex(baseSeat.FangKuaiIndex);
                    baseSeatIndexList1.Add(baseSeat);
                }
            }
        }
        else {
            baseSeatIndexList1 = baseSeatIndexList;
        }
        bool yinyingAudio = true;
        // With isPlaySuperSkill the dazhao sound and effect come from the other side's skin and
        // pool. An attack landing on play1 uses play2's and plays at daZhao1. The first
        // PlayerAttack argument is then false for every block.
        if(attackInfo.isPlaySuperSkill )
        {
            if (eventPlayIndex == "play1")
            {
                this.gameAudioManager.PlaySound("play2", GameAudioManager.AudioClipName.dazhao,GameAudioManager.AudioType.SFX, false, 1f);
                playSkinEffet("play2_"+ECommonEffectName.dazhao.ToString(), daZhao1,true);
            }
            else {
                this.gameAudioManager.PlaySound("play1", GameAudioManager.AudioClipName.dazhao, GameAudioManager.AudioType.SFX, false, 1f);
                playSkinEffet("play1_"+ECommonEffectName.dazhao.ToString(), daZhao2,true);
            }
            yinyingAudio = false;
        }
        // Each block is sent in through PlayerAttack. The last argument is 0.793 with the super
        // skill and 1 without.
        foreach (FangKuaiInfo fangkuaiInfo in baseSeatIndexList1)
        {
            FangKuaiNormalScript baseTransform = getNormalFangKuaiScript(eventPlayIndex,fangkuaiInfo.FangKuaiIndex);
            if (attackInfo.isPlaySuperSkill)
            {
                baseTransform.PlayerAttack(yinyingAudio, fangkuaiInfo.ObjectType, fangkuaiInfo.ColorType, 0.793f);
            }
            else {
                baseTransform.PlayerAttack(yinyingAudio, fangkuaiInfo.ObjectType, fangkuaiInfo.ColorType,1f);
            }
        }
    }

    public void attackFangKuaiFinish(string eventPlayIndex, string jsonStr)
    {
        if (gameState == EGameRoomState.pause)
        {
            return;
        }
        // The data is a bare JSON array of FangKuaiInfo. Each entry is shown as landed on the
        // side's board using the lower-case fangKuaiIndex, objectType and colorType fields.
        List<FangKuaiInfo> baseSeatIndexList = JsonMapper.ToObject<List<FangKuaiInfo>>(jsonStr);
        foreach (FangKuaiInfo fangkuaiInfo in baseSeatIndexList)
        {
            FangKuaiNormalScript baseTransform = getNormalFangKuaiScript(eventPlayIndex, fangkuaiInfo.fangKuaiIndex);
            baseTransform.showFangKuai(fangkuaiInfo.objectType, fangkuaiInfo.colorType);
        }
    }

    /// <summary>
    /// 引爆方块动画
    /// </summary>
    /// <param name="yinBaoIndexArray"></param>
    public void yinBaoPlay(string playIndexStr, string[] yinBaoIndexArray, int[] yinBaoColorIndexArray)
    {
        // StartCoroutine runs delayYinBao up to its first yield before returning, so the first
        // block has exploded before the alarm animation below starts.
        StartCoroutine(delayYinBao(playIndexStr,yinBaoIndexArray, yinBaoColorIndexArray));
        if (yinBaoIndexArray.Length > 0)
        {
            // Random.Range with int bounds excludes the upper bound, so alarmPlayIndex is 1 or 2.
            // Every block in that side's map gets the same value, whether or not it holds a block.
            int alarmPlayIndex = UnityEngine.Random.Range(1,3); 
            if (playIndexStr == "play1")
            {
                foreach (KeyValuePair<string, FangKuaiNormalScript> item in fangKuai1ScriptMap)
                {
                    item.Value.playFangKuaiAnimator(alarmPlayIndex);
                }
            }
            else {
                foreach (KeyValuePair<string, FangKuaiNormalScript> item in fangKuai2ScriptMap)
                {
                    item.Value.playFangKuaiAnimator(alarmPlayIndex);
                }
            }
        }
    }
    /// <summary>
    /// Explodes the blocks one by one, 0.04 seconds apart, taking each colour from the same
    /// position in the colour array, which must be at least as long as the index array. A sound
    /// plays on the 1st, 4th, 7th and later blocks, and only when there is more than one block.
    /// </summary>
    private IEnumerator delayYinBao(string playIndexStr, string[] yinBaoIndexArray, int[] yinBaoColorIndexArray)
    {
        int intervalCount = 0;
        foreach (string fangkuaiIndexStr in yinBaoIndexArray)
        {
            intervalCount++;
            FangKuaiNormalScript fangkuaiGameObject = getNormalFangKuaiScript(playIndexStr, fangkuaiIndexStr);
            if (yinBaoIndexArray.Length > 1 && intervalCount % 3 == 1)
            {
                if (playIndexStr == playIndex)
                {
                    // The local side's explosions play at volume 0.6 and the opponent's at 0.3.
                    // For example, five blocks give sounds at blocks 1 and 4, and the chain takes
                    // about 0.2 seconds.
                    gameAudioManager.PlaySound(playIndexStr, GameAudioManager.AudioClipName.fangkuai_baozha, GameAudioManager.AudioType.SFX, false, 0.6f);
                }
                else {
                    gameAudioManager.PlaySound(playIndexStr, GameAudioManager.AudioClipName.fangkuai_baozha, GameAudioManager.AudioType.SFX, false, 0.3f);
                }
            }
            fangkuaiGameObject.showBaoZha((int)ECommonObjectType.normal, yinBaoColorIndexArray[intervalCount - 1],1);
            yield return new WaitForSeconds(0.04f);
        }
    }

    /// <summary>
    /// 爆炸药丸动画
    /// </summary>
    /// <param name="baoZhaIndexArray"></param>
    public void baoZhaPlay(string playIndexStr, string[] baoZhaIndexArray, int[] baoZhaColorIndexArray)
    {
        // Unlike delayYinBao, every block explodes in the same frame with mode 2, and a single
        // sound plays when there are at least two blocks. The colour array must be at least as
        // long as the index array.
        int intervalCount = 0;
        foreach (string fangkuaiIndexStr in baoZhaIndexArray)
        {
            intervalCount++;
            FangKuaiNormalScript fangkuaiGameObject = getNormalFangKuaiScript(playIndexStr, fangkuaiIndexStr);
            fangkuaiGameObject.showBaoZha((int)ECommonObjectType.normal, baoZhaColorIndexArray[intervalCount - 1],2);
        }
        if (baoZhaIndexArray.Length > 1)
        {
            if (playIndexStr == playIndex)
            {
                gameAudioManager.PlaySound(playIndexStr, GameAudioManager.AudioClipName.fangkuai_baozha, GameAudioManager.AudioType.SFX, false, 0.6f);
            }
            else {
                gameAudioManager.PlaySound(playIndexStr, GameAudioManager.AudioClipName.fangkuai_baozha, GameAudioManager.AudioType.SFX, false, 0.3f);
            }
        }
    }

    /// <summary>
    /// gameOver is not blocked by pause. The data is [result, user id]. A positive result sends 1
    /// to gameOverScript when the id is the local user's and -1 otherwise; zero or below sends 0.
    /// For example, [1, the other user's id] gives -1.
    /// </summary>
    public void gameOver(string eventPlayIndex, string jsonStr)
    {
        AudioManagerSingleton.instance.StopSound(gameBackgRoundSoundId);
        setGameState(EGameRoomState.end);
        object[] resultData = JsonMapper.ToObject<object[]>(jsonStr);
        int result =  int.Parse(resultData[0].ToString());
        string endUserId = resultData[1].ToString();
        
        if (result > 0)
        {
            if (this.userId == endUserId)
            {
                gameOverScript.doGameOver(1, gameModel, playLianSheng);
            }
            else
            {
                gameOverScript.doGameOver(-1, gameModel, playLianSheng);
            }
        }
        else {
            gameOverScript.doGameOver(0, gameModel, playLianSheng);
        }
    }

    /// <summary>
    /// Rebuilds the whole match view, acting only on an event for the local side. If any of the
    /// four keys is missing it returns before changing anything. It finishes by setting gameState
    /// to start, which lets the handlers that drop paused events work again.
    /// </summary>
    public void refreshFangKuaiInfo(string eventPlayIndex,string jsonStr) {
        if (eventPlayIndex == playIndex) { 
            Dictionary<string, string> dataMap = JsonMapper.ToObject<Dictionary<string, string>>(jsonStr);

            string myIndexFangKuaiInfoStr = null;
            if (!dataMap.TryGetValue("myIndexFangKuaiInfo", out myIndexFangKuaiInfoStr))
            {
                return;
            }
            List<FangKuaiInfo> myIndexFangKuaiInfo = JsonMapper.ToObject<List<FangKuaiInfo>>(myIndexFangKuaiInfoStr);


            string otherIndexFangKuaiInfoStr = null;
            if (!dataMap.TryGetValue("otherIndexFangKuaiInfo", out otherIndexFangKuaiInfoStr))
            {
                return;
            }
            List<FangKuaiInfo> otherIndexFangKuaiInfo = JsonMapper.ToObject<List<FangKuaiInfo>>(otherIndexFangKuaiInfoStr);


            string myFangKuaiPackStr = null;
            if (!dataMap.TryGetValue("myPackFangKuaiInfo", out myFangKuaiPackStr))
            {
                return;
            }
            FangKuaiInfo myFangKuaiPack = JsonMapper.ToObject<FangKuaiInfo>(myFangKuaiPackStr);

            string otherFangKuaiPackStr = null;
            if (!dataMap.TryGetValue("otherPackFangKuaiInfo", out otherFangKuaiPackStr))
            {
                return;
            }
            FangKuaiInfo otherFangKuaiPack = JsonMapper.ToObject<FangKuaiInfo>(otherFangKuaiPackStr);

            // Here eventPlayIndex equals playIndex, so when the local side is play1 its own pack
            // goes to pack1. Both pack scripts are used directly; in this class only packFangKuai
            // looks them up.
            if (eventPlayIndex == "play1")
            {
                packScript1.play(myFangKuaiPack.ObjectType,myFangKuaiPack.ColorType);
                packScript2.play(otherFangKuaiPack.ObjectType, otherFangKuaiPack.ColorType);
            } else {
                packScript1.play(otherFangKuaiPack.ObjectType, otherFangKuaiPack.ColorType);
                packScript2.play(myFangKuaiPack.ObjectType, myFangKuaiPack.ColorType);
            }

            shootFangKuaiInfo = new FangKuaiInfo();
            shootFangKuaiInfo.id = myFangKuaiPack.id;
            shootFangKuaiInfo.ObjectType = myFangKuaiPack.ObjectType;
            shootFangKuaiInfo.ColorType = myFangKuaiPack.ColorType;
            shootFangKuaiInfo.PackObjectType = myFangKuaiPack.PackObjectType;
            shootFangKuaiInfo.PackColorType = myFangKuaiPack.PackColorType;
            // One timestamp is read for the whole rebuild, so every frozen block is timed against
            // the same moment.
            int serverTime = PhotonNetwork.ServerTimestamp;
            // The position map is rebuilt from scratch. Only the local board's occupied positions
            // are added, and frozen blocks count as occupied.
            fangKuaiPositionInfoMap = new Dictionary<string, bool>();
            if (playIndex == "play1")
            {
                // Both lists are read by position 0 to 47, which getPositionLetterIndex turns into
                // keys, so each list needs 48 entries. A null entry means an empty position. Every
                // block is cleared before it is shown again.
                for (int index = 0; index < 48; index++)
                {
                    FangKuaiNormalScript baseTransform = getNormalFangKuaiScript("play1", getPositionLetterIndex(index));
                    baseTransform.clear();
                    if (myIndexFangKuaiInfo[index] != null)
                    {
                        fangKuaiPositionInfoMap.Add(getPositionLetterIndex(index), true);
                        if (myIndexFangKuaiInfo[index].isFreeze == false)
                        {
                            baseTransform.showFangKuai(myIndexFangKuaiInfo[index].ObjectType, myIndexFangKuaiInfo[index].ColorType);
                        }
                        else
                        {
                            // A frozen block is restarted in flight. flySpeed is 6600 divided by
                            // what is left of 6600 after the elapsed time: 2200 elapsed gives 6600
                            // / 4400 = 1.5. With 6600 or more elapsed, flySpeed stays 0.
                            int time = serverTime - myIndexFangKuaiInfo[index].fsTime;
                            float flySpeed = 0;
                            if (6600 - time > 0) {
                                flySpeed = 6600f / (6600 - time);
                            }
                            baseTransform.PlayerAttack(false, myIndexFangKuaiInfo[index].ObjectType, myIndexFangKuaiInfo[index].ColorType, flySpeed);
                        }
                    }
                    FangKuaiNormalScript baseTransform2 = getNormalFangKuaiScript("play2", getPositionLetterIndex(index));
                    baseTransform2.clear();
                    if (otherIndexFangKuaiInfo[index] != null)
                    {
                        if (otherIndexFangKuaiInfo[index].isFreeze == false)
                        {
                            baseTransform2.showFangKuai(otherIndexFangKuaiInfo[index].ObjectType, otherIndexFangKuaiInfo[index].ColorType);
                        }
                        else
                        {
                            int time = serverTime - otherIndexFangKuaiInfo[index].fsTime;
                            float flySpeed = 0;
                            if (6600 - time > 0)
                            {
                                flySpeed =  6600f / (6600 - time);
                            }
                            baseTransform2.PlayerAttack(false, otherIndexFangKuaiInfo[index].ObjectType, otherIndexFangKuaiInfo[index].ColorType, flySpeed);
                        }
                    }
                }
            }
            else {
                // The same rebuild runs with the sides swapped: here the local board is play2 and
                // the opponent's board is play1.
                for (int index = 0; index < 48; index++)
                {
                    FangKuaiNormalScript baseTransform = getNormalFangKuaiScript("play2", getPositionLetterIndex(index));
                    baseTransform.clear();
                    if (myIndexFangKuaiInfo[index] != null) {
                        fangKuaiPositionInfoMap.Add(getPositionLetterIndex(index), true);
                        if (myIndexFangKuaiInfo[index].isFreeze == false)
                        {
                            baseTransform.showFangKuai(myIndexFangKuaiInfo[index].ObjectType, myIndexFangKuaiInfo[index].ColorType);
                        }
                        else {
                            int time = serverTime - myIndexFangKuaiInfo[index].fsTime;
                            float flySpeed = 0;
                            if (6600 - time > 0) {
                                flySpeed = 6600f / (6600 - time);
                            }
                            baseTransform.PlayerAttack(false, myIndexFangKuaiInfo[index].ObjectType, myIndexFangKuaiInfo[index].ColorType, flySpeed);
                        }
                    }
                    FangKuaiNormalScript baseTransform2 = getNormalFangKuaiScript("play1", getPositionLetterIndex(index));
                    baseTransform2.clear();
                    if (otherIndexFangKuaiInfo[index] != null) {
                        if (otherIndexFangKuaiInfo[index].isFreeze == false)
                        {
                            baseTransform2.showFangKuai(otherIndexFangKuaiInfo[index].ObjectType, otherIndexFangKuaiInfo[index].ColorType);
                        }
                        else
                        {
                            float time = serverTime - otherIndexFangKuaiInfo[index].fsTime;
                            float flySpeed = 0;
                            if (6600f - time > 0) {
                                flySpeed = 6600f / (6600f - time);
                            }
                            baseTransform2.PlayerAttack(false, otherIndexFangKuaiInfo[index].ObjectType, otherIndexFangKuaiInfo[index].ColorType, flySpeed);
                        }
                    }
                }
            }
            gameState = EGameRoomState.start;
        }
    }
    /// <summary>
    /// Shows the tutorial hint over a block on play1's board, whatever the event side. The data
    /// string is used as the position key itself, not parsed as JSON.
    /// </summary>
    public void hintShow(string eventPlayIndex, string jsonStr)
    {
        if (this.tutorialHint == null) {
            // The hint is created on first use under this object's parent. Its hand moves to local
            // y -113 and back, 0.2 seconds each way, with no end.
            this.tutorialHint = GameObject.Instantiate<GameObject>((GameObject)Resources.Load("Game/Prefab/TutorialHint"));
            this.tutorialHint.transform.SetParent(this.transform.parent);
            this.tutorialHint.transform.localScale = Vector3.one;
            this.tutorialHint.transform.localPosition = Vector3.zero;
            this.tutorialHint.transform.Find("hand").DOLocalMoveY(-113, 0.2f).SetLoops(-1, LoopType.Yoyo);
        }
        tutorialHint.SetActive(true);
        FangKuaiNormalScript script = getNormalFangKuaiScript("play1", jsonStr);
        tutorialHint.transform.position = script.gameObject.transform.position;
    }
    #endregion

    //阴（爆）方块点击或技能攻击
    public  FangKuaiNormalScript getNormalFangKuaiScript(string playIndex, string fangkuaiIndexStr)
    {
        // Any side other than play1 reads play2's map. An unknown key returns null, and so does a
        // map not yet built. Callers here call methods on the result directly, so every index they
        // pass must name a built seat.
        FangKuaiNormalScript baseSeatScript = null;
        if (playIndex == "play1")
        {
            if (fangKuai1ScriptMap != null && !fangKuai1ScriptMap.TryGetValue(fangkuaiIndexStr, out baseSeatScript))
            {
                return null;
            }
        }
        else
        {
            if (fangKuai2ScriptMap != null && !fangKuai2ScriptMap.TryGetValue(fangkuaiIndexStr, out baseSeatScript))
            {
                return null;
            }
        }
        return baseSeatScript;
    }

    /// <summary>
    /// Filled by buildNormalAndSeat with one entry per seat, keyed by the seat's name. Each map is
    /// null until that coroutine starts.
    /// </summary>
    private Dictionary<string, FangKuaiNormalScript> fangKuai1ScriptMap;
    private Dictionary<string, FangKuaiNormalScript> fangKuai2ScriptMap;

    public String roomName;
    /// <summary>
    /// The local player's current block to shoot, together with its pack block. packFangKuai and
    /// refreshFangKuaiInfo replace it, and the shoot handlers shift it.
    /// </summary>
    public FangKuaiInfo shootFangKuaiInfo;

    /// <summary>
    /// Created in hintShow on first use and hidden whenever the local player shoots.
    /// </summary>
    private GameObject tutorialHint;


    public void removePositionInfo(string fangkuaiIndexStr)
    {
        this.fangKuaiPositionInfoMap.Remove(fangkuaiIndexStr);
    }
    /// <summary>
    /// Dictionary.Add throws if the key is already present, so baseSeatClick and attackFangKuai
    /// check checkIsExist before calling this.
    /// </summary>
    public void setPositionIndex(string fangkuaiIndexStr) {
        this.fangKuaiPositionInfoMap.Add(fangkuaiIndexStr, true);
    }
    public bool checkIsExist(string fangkuaiIndexStr) {
        if (this.fangKuaiPositionInfoMap.ContainsKey(fangkuaiIndexStr))
        {
            return true;
        }
        else {
            return false;
        }
    }

    /// <summary>
    /// Turns a position number 0 to 47 into a key. The row comes from index / 8, an integer
    /// division done before the float conversion, so the float always holds a whole number and
    /// survives ToString and int.Parse unchanged. The column is index % 8 + 1.
    /// </summary>
    public static String getPositionLetterIndex(int index)
    {
        float indexFloat1 = index / 8;
        float indexFloat2 = index % 8 + 1f;
        // For example, 13 gives row 1, which is 'B', and column 13 % 8 + 1 = 6, so the key is
        // "B6"; 0 gives "A1" and 47 gives "F8". An index of 48 or more runs past the six letters
        // and throws.
        return  verticalArray[int.Parse(indexFloat1.ToString())] + int.Parse(indexFloat2.ToString()).ToString();
    }
}
