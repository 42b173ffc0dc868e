/*
 * Runs one props-mode match between seats play1 and play2 over a Photon room. Start reads both
 * players' room properties, creates the object pools and wires the three skill buttons, then a
 * coroutine builds both 48-seat boards one seat per frame before it resumes the message queue.
 * OnEventRaisedGame maps each event's sender userId to a board and passes the JSON data to one
 * handler per event code, which redraws blocks, effects and sounds. Seat clicks and skill buttons
 * raise request events and play local effects at once. fangKuaiPositionInfoMap holds only the
 * occupied seats of this client's own board, and shot clicks, chaos redirection and the seat
 * counter read it.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using DG.Tweening;
using DG.Tweening.Core;
using LitJson;
using Photon;
using Photon.LoadBalancing.CustomAuthentication.Extensions;
using UnityEngine;
using UnityEngine.UI;
public class GamePropsScript : GameScript
{
    /// <summary>
    /// Row letters of a board. A seat name is a row letter plus a column from 1 to 8, so six rows
    /// give 48 seats. getPositionLetterIndex turns index 10 into "B3", and
    /// getPositionIndexForOrientation does the reverse lookup to find a seat's neighbours.
    /// </summary>
    private static char[] verticalArray = new char[] { 'A', 'B', 'C', 'D', 'E', 'F' };

    /// <summary>
    /// Photon event codes. This class raises eventStart, eventShootRequest, eventRefreshRequest,
    /// eventLoadGameFinish, eventShootForPropFinish, eventPause and eventSkillUse.
    /// OnEventRaisedGame handles only eventPack, eventShoot, eventShootFinish, eventAttack,
    /// eventAttackFinish, eventGameOver, eventRefresh, eventSkill and eventSkillShield, and it
    /// ignores any other code that arrives. Changing a value changes what is sent or matched in the
    /// room.
    /// </summary>
    private const byte eventStart = 0;
    private const byte eventPack = 2;
    private const byte eventShootRequest = 3;
    private const byte eventShoot = 4;
    private const byte eventShootFinish = 5;
    private const byte eventAttack = 6;
    private const byte eventAttackFinish = 7;
    private const byte eventGameOver = 8;
    private const byte eventRefreshRequest = 12;
    private const byte eventRefresh = 13;
    private const byte eventLoadGameFinish = 14;
    private const byte eventShootForPropFinish = 15;
    private const byte eventPause = 16;
    private const byte eventSkillUse = 101;
    private const byte eventSkill = 102;
    private const byte eventSkillShield = 103;

    /// <summary>
    /// Occupied seats of this client's own board only, keyed by seat name such as "C4". The value
    /// is always true and only the key matters. setPositionIndex adds a key when a shot or an
    /// attack lands, removePositionInfo drops it when a block is cleared, and refreshFangKuaiInfo
    /// replaces the whole map. setPositionIndex uses Add, so a seat already present throws, and
    /// that is why callers test checkIsExist first.
    /// </summary>
    private Dictionary<string, bool> fangKuaiPositionInfoMap = new Dictionary<string, bool>();

    /// <summary>
    /// Maps a skill code to its button icon and is filled once in Start. A code with no entry
    /// leaves the icon sprites null, because the slot loop reads the map with TryGetValue.
    /// </summary>
    private Dictionary<int, Sprite> skillSpriteMap = new Dictionary<int, Sprite>();

    /// <summary>
    /// One entry per skill slot, index 0 to 2. The slot index equals the button name minus one, so
    /// button "Skill/Props/2" is slot 1. The same index is used for every skill UI array below.
    /// </summary>
    private GameSkillInfo[] skillInfoArray = new GameSkillInfo[3];

    /// <summary>
    /// Parallel per-slot UI handles, filled in Start. skillResidueCountArray gets an entry only for
    /// an active skill with a positive expend and stays null for every other slot. Only skillCd
    /// writes to it, and skillCd is reached from active skills alone.
    /// </summary>
    private Transform[] skillBtnArray = new Transform[3];
    private Image[] skillCdArray = new Image[3];
    private Transform[] skillIconBlackArray = new Transform[3];
    private Text[] skillResidueCountArray = new Text[3];
    private Transform[] skillIconNotArray = new Transform[3];
    private Transform[] skillCancelArray = new Transform[3];
    private ParticleSystem[] skillShanBaiArray = new ParticleSystem[3];

    /// <summary>
    /// Shot animator for the play1 board, taken from the skin pool in Start. clickShootFangKuai
    /// uses the animator for this client's seat, and shootFangKuai uses the one for the opponent's
    /// seat.
    /// </summary>
    private FangKuaiShootScript fangKuaiShootScript1;

    private FangKuaiShootScript fangKuaiShootScript2;

    public GameOverScript gameOverScript;

    private FangKuaiComboScript fangKuaiComboScript;

    /// <summary>
    /// Anchors for board-level effects. daZhao1 receives the super-skill effect when play1's board
    /// is hit, and daZhao2 receives it when play2's board is hit. center1 and center2 hold status
    /// effects for the play1 and play2 boards: smoke, shields, critical strike, chaos orientation
    /// and the seat-selection marker. Many handlers later remove these effects with Find by effect
    /// name.
    /// </summary>
    public Transform daZhao1;
    public Transform daZhao2;
    public Transform center1;
    public Transform center2;
    public Transform center;
    /// <summary>
    /// Maps a seat name to its block script, one map per board. Both maps stay null until
    /// buildNormalAndSeat creates them, and each map gains one entry per frame while the boards are
    /// built.
    /// </summary>
    private Dictionary<string, FangKuaiNormalScript> fangKuai1ScriptMap;
    private Dictionary<string, FangKuaiNormalScript> fangKuai2ScriptMap;
    public string roomName;
    /// <summary>
    /// The block this client shoots next: its id, type and colour, plus the type and colour of the
    /// block waiting after it in the pack. packFangKuai and refreshFangKuaiInfo replace it,
    /// shootFangKuai advances it by one, and clickShootFangKuai reads it.
    /// </summary>
    public FangKuaiInfo shootFangKuaiInfo; //射出的当前方块

    /// <summary>
    /// Shows getResiduSeatCount for this client's board. It is refreshed after shot results and
    /// after attack finishes on that board.
    /// </summary>
    private Text residuSeatCountText;
    /// <summary>
    /// Seat-selection modes for the three skills that need a target seat. skillClick refuses new
    /// skills while any of these is true, so at most one is set at a time. selectUseSkillPosition
    /// clears the mode, and so does a click on the slot's cancel mark.
    /// </summary>
    private bool isUseAggregation;
    private bool isUseChaosFangkuaiForSelf;
    private bool isUseChaosFangkuaiForOther;
    /// <summary>
    /// Remaining redirected shots. chaosOrientationCountMy is set to 3 when the opponent's
    /// ChaosIndex result arrives, and it drops by one on each of this client's shot clicks while
    /// above 0. chaosOrientationCountOther mirrors the opponent's charges. It is set to 3 when the
    /// result of this client's ChaosIndex arrives and drops on each redirected shot event from the
    /// opponent, never below 0.
    /// </summary>
    private int chaosOrientationCountMy;
    private int chaosOrientationCountOther;
    /// <summary>
    /// The chaos_orientation effect instance on center1 or center2. It is kept so that
    /// shootFinishCalculateForProp can remove it once that board's charges reach 0, and so that a
    /// repeated ChaosIndex replaces it instead of adding a second one.
    /// </summary>
    private Transform chaosOrientationPlay1Transform;
    private Transform chaosOrientationPlay2Transform;

    // Use this for initialization
    public void Start()
    {
        // Subscribing to the static Photon event hook keeps this object reachable from it, so
        // OnDestroy must unsubscribe with the same handler.
        PhotonNetwork.OnEventCall += this.OnEventRaisedGame;
        this.gameState = EGameRoomState.ready;
        this.roomName = PhotonNetwork.room.Name;
        this.userId = PhotonNetwork.player.UserId;
        // The room property keyed by this player's userId holds the seat name, "play1" or "play2",
        // and otherIndex is then set to the other seat. Every later branch on "play1" depends on
        // this value.
        this.playIndex = PhotonNetwork.room.GetRoomInfo(this.userId).ToString();
        if (this.playIndex == "play1")
        {
            // The (int) casts unbox room properties, so they throw unless the property holds a
            // boxed int.
            this.playLianSheng = (int)PhotonNetwork.room.GetRoomInfo("lianSheng1");
            this.otherIndex = "play2";
        }
        else
        {
            this.playLianSheng = (int)PhotonNetwork.room.GetRoomInfo("lianSheng2");
            this.otherIndex = "play1";
        }
        // Skin, head, name, score and pin are read for both seats whatever seat this client has,
        // because the skin pools, the audio and the head UI are built for both boards.
        this.play1SkinId = (int)PhotonNetwork.room.GetRoomInfo("skinId1");
        this.play1HeadImage = PhotonNetwork.room.GetRoomInfo("headImage1").ToString();
        this.play1Name = PhotonNetwork.room.GetRoomInfo("nickName1").ToString();
        this.play1Score = (int)PhotonNetwork.room.GetRoomInfo("integral1");
        this.play1Pin = PhotonNetwork.room.GetRoomInfo("play1").ToString();
        this.play2SkinId = (int)PhotonNetwork.room.GetRoomInfo("skinId2");
        this.play2HeadImage = PhotonNetwork.room.GetRoomInfo("headImage2").ToString();
        this.play2Name = PhotonNetwork.room.GetRoomInfo("nickName2").ToString();
        this.play2Score = (int)PhotonNetwork.room.GetRoomInfo("integral2");
        this.play2Pin = PhotonNetwork.room.GetRoomInfo("play2").ToString();

        //创建对象池
        this.createSkinGameObjectPool();
        // createSkinGameObjectPool needs play1SkinId and play2SkinId to be read already. Both pool
        // methods must run before the getObjectFromPool calls below, which take instances by pool
        // keys such as "play1_desk_skin".
        this.createPropsGameObjectPool();

        Transform deskTransform = this.transform.Find("2D").Find("Desk");
        this.getObjectFromPool("play1_" + ECommonEffectName.desk_skin, deskTransform.Find("DeskSkin_play1"));
        this.getObjectFromPool("play2_" + ECommonEffectName.desk_skin, deskTransform.Find("DeskSkin_play2"));

        Transform propsTransform = this.transform.Find("2D").Find("Skill");
        // Only this client's own prop desk skin is placed. SetAsFirstSibling puts it first under
        // "2D/Skill", so Unity UI draws it behind that panel's other children.
        if (this.playIndex == "play1")
        {
            this.getObjectFromPool("play1_" + ECommonEffectName.prop_desk_skin, propsTransform).SetAsFirstSibling();
        }
        else
        {
            this.getObjectFromPool("play2_" + ECommonEffectName.prop_desk_skin, propsTransform).SetAsFirstSibling();
        }

        //初始化位置
        if (this.playIndex == "play1")
        {
            // The play2 client turns the 3D root by (90, 0, 180) instead of (-90, 0, 0), and turns
            // the desk and head UI by 180 degrees about z. The two clients therefore view the same
            // scene from opposite ends.
            this.transform.Find("3D").localRotation = Quaternion.Euler(new Vector3(-90, 0, 0));
            deskTransform.localRotation = Quaternion.Euler(new Vector3(0, 0, 0));
            this.transform.Find("2D").Find("Head").localRotation = Quaternion.Euler(new Vector3(0, 0, 0));
            this.head1 = this.transform.Find("2D").Find("Head").Find("Head1");
            this.head1.localRotation = Quaternion.Euler(new Vector3(0, 0, 0));
            this.head2 = this.transform.Find("2D").Find("Head").Find("Head2");
            this.head2.localRotation = Quaternion.Euler(new Vector3(0, 0, 0));
        }
        else
        {
            this.transform.Find("3D").localRotation = Quaternion.Euler(new Vector3(90, 0, 180));
            deskTransform.localRotation = Quaternion.Euler(new Vector3(0, 0, 180));
            this.transform.Find("2D").Find("Head").localRotation = Quaternion.Euler(new Vector3(0, 0, 180));
            this.head1 = this.transform.Find("2D").Find("Head").Find("Head1");
            this.head1.localRotation = Quaternion.Euler(new Vector3(0, 0, 180));
            this.head2 = this.transform.Find("2D").Find("Head").Find("Head2");
            this.head2.localRotation = Quaternion.Euler(new Vector3(0, 0, 180));
        }
        // Head images are loaded from Resources by the names taken from the room. Resources.Load
        // returns null for a name it cannot find, and the head image is then left empty.
        this.head1.Find("head").GetComponent<Image>().sprite = Resources.Load<Sprite>("UI/Main/Head/" + this.play1HeadImage);
        this.head2.Find("head").GetComponent<Image>().sprite = Resources.Load<Sprite>("UI/Main/Head/" + this.play2HeadImage);

        // The keys are the skillId values that the slot loop below looks up. The entries from 51
        // upward load the sprites whose paths begin with passive_.
        this.skillSpriteMap.Add(1, Resources.Load<Sprite>("UI/Main/Skill/smoke"));
        this.skillSpriteMap.Add(2, Resources.Load<Sprite>("UI/Main/Skill/shield"));
        this.skillSpriteMap.Add(3, Resources.Load<Sprite>("UI/Main/Skill/clock_reset"));
        this.skillSpriteMap.Add(4, Resources.Load<Sprite>("UI/Main/Skill/clock_invalid"));
        this.skillSpriteMap.Add(5, Resources.Load<Sprite>("UI/Main/Skill/critical_strike"));
        this.skillSpriteMap.Add(6, Resources.Load<Sprite>("UI/Main/Skill/aggregation"));
        this.skillSpriteMap.Add(7, Resources.Load<Sprite>("UI/Main/Skill/chaos_orientation"));
        this.skillSpriteMap.Add(8, Resources.Load<Sprite>("UI/Main/Skill/chaos_fangkuai_self"));
        this.skillSpriteMap.Add(9, Resources.Load<Sprite>("UI/Main/Skill/chaos_fangkuai_other"));
        this.skillSpriteMap.Add(51, Resources.Load<Sprite>("UI/Main/Skill/passive_attack"));
        this.skillSpriteMap.Add(52, Resources.Load<Sprite>("UI/Main/Skill/passive_shied"));
        this.skillSpriteMap.Add(53, Resources.Load<Sprite>("UI/Main/Skill/passive_disturb"));
        this.skillSpriteMap.Add(54, Resources.Load<Sprite>("UI/Main/Skill/passive_remove"));
        this.skillSpriteMap.Add(55, Resources.Load<Sprite>("UI/Main/Skill/passive_resurgence"));
        // Each shot object is given its seat name, "play1" or "play2", so the shot script knows
        // which board it belongs to.
        Transform shootFangKuai1 = this.getObjectFromPool("play1_" + ECommonEffectName.shoot, this.transform.Find("3D").Find("ShootFangKuai1"));
        this.fangKuaiShootScript1 = shootFangKuai1.GetComponent<FangKuaiShootScript>();
        this.fangKuaiShootScript1.playIndex = "play1";
        Transform shootFangKuai2 = this.getObjectFromPool("play2_" + ECommonEffectName.shoot, this.transform.Find("3D").Find("ShootFangKuai2"));
        this.fangKuaiShootScript2 = shootFangKuai2.GetComponent<FangKuaiShootScript>();
        this.fangKuaiShootScript2.playIndex = "play2";


        this.daZhao1 = this.transform.Find("3D").Find("DaZhao1");
        this.daZhao2 = this.transform.Find("3D").Find("DaZhao2");
        this.center1 = this.transform.Find("3D").Find("center1");
        this.center2 = this.transform.Find("3D").Find("center2");
        this.center = this.transform.Find("3D").Find("center");
        // Combo counter. shootFinish adds to it only for YinBao clears on this client's own board.
        this.fangKuaiComboScript = this.transform.Find("2D").Find("Combo").GetComponent<FangKuaiComboScript>();

        //道具技能信息
        for (int i = 0; i < 3; i++)
        {
            // Slots 0, 1 and 2 take FirstSkill, SecondSkill and ThirdSkill in that order, and slot
            // i also uses the button "Skill/Props/(i+1)".
            UserSkillInfoItem propInfo;
            if (i == 0)
            {
                propInfo = PlayerInfo.UserSkillInfo.FirstSkill;
            }
            else if (i == 1)
            {
                propInfo = PlayerInfo.UserSkillInfo.SecondSkill;
            }
            else
            {
                propInfo = PlayerInfo.UserSkillInfo.ThirdSkill;
            }
            int skillCode = propInfo.skillId;
            int cdTime = (int)propInfo.coolDown;
            bool isActive = propInfo.active;
            int expend = propInfo.expend;

            Transform propBtn = this.transform.Find("2D").Find("Skill/Props/" + (i + 1));
            this.skillBtnArray[i] = propBtn;
            Sprite sprite = null;
            // TryGetValue sets sprite to null when the code has no entry, so an unknown code shows
            // no icon instead of throwing.
            this.skillSpriteMap.TryGetValue(skillCode, out sprite);
            propBtn.Find("icon").GetComponent<Image>().sprite = sprite;
            this.skillCdArray[i] = propBtn.Find("cd").GetComponent<Image>();
            this.skillIconBlackArray[i] = propBtn.Find("icon_black");
            this.skillIconBlackArray[i].GetComponent<Image>().sprite = sprite;
            this.skillIconNotArray[i] = propBtn.Find("icon_not");
            this.skillIconNotArray[i].GetComponent<Image>().sprite = sprite;
            this.skillCancelArray[i] = propBtn.Find("cancel");
            this.skillShanBaiArray[i] = propBtn.Find("shanbai").GetComponent<ParticleSystem>();

            GameSkillInfo skillInfo = new GameSkillInfo();
            skillInfo.skillCode = skillCode;
            skillInfo.cdTime = cdTime;
            skillInfo.isActive = isActive;
            skillInfo.skillIndex = i;
            // Only active skills get a click handler. Passive slots get the passive_bg mark
            // instead and are requested by Update or attackFangKuai, never by a click.
            if (isActive)
            {
                EventTriggerListener.Get(propBtn.gameObject).onClick = skillClick;
                // A positive expend makes the skill limited. For example, expend 3 puts "3" on the
                // residue label, and skillCd takes one use per cast. An expend of zero or less
                // leaves isCalculateResidue false, and the skill is unlimited.
                if (expend > 0)
                {
                    skillInfo.isCalculateResidue = true;
                    skillInfo.residueCount = expend;
                    Transform residu = propBtn.Find("residue");
                    Text residueText = residu.Find("Text").GetComponent<Text>();
                    residueText.text = "" + expend;
                    residu.gameObject.SetActive(true);
                    this.skillResidueCountArray[i] = residueText;
                }
                else
                {
                    skillInfo.isCalculateResidue = false;
                }
            }
            else
            {
                // A limited passive skill counts its uses in the same way, but no label is shown
                // and its skillResidueCountArray slot stays null.
                propBtn.Find("passive_bg").gameObject.SetActive(true);
                if (expend > 0)
                {
                    skillInfo.isCalculateResidue = true;
                    skillInfo.residueCount = expend;
                }
            }
            this.skillInfoArray[i] = skillInfo;
        }
        this.residuSeatCountText = this.transform.Find("2D").Find("Skill").Find("ResiduSeatCount").GetComponent<Text>();
        // The game-over panel is the "GameOver" sibling under this object's parent, and gameOver
        // hands the result to it.
        this.gameOverScript = this.transform.parent.Find("GameOver").GetComponent<GameOverScript>();
        // The coroutine builds the boards over 48 frames, so Start returns before any seat exists.
        this.StartCoroutine(buildNormalAndSeat());
        // The sound id is stored so that gameOver and OnDestroy can stop the looping background
        // music.
        this.gameBackgRoundSoundId = AudioManagerSingleton.instance.PlaySound(AudioManagerSingleton.AudioClipName.game_background, AudioManagerSingleton.AudioType.MUSIC, true, 0.5f);
    }

    // Update is called once per frame
    public void Update()
    {
        // Passive skills are polled only in the start state, so a paused or finished game requests
        // none.
        if (this.getGameState() == EGameRoomState.start)
        {
            foreach (GameSkillInfo skillInfo in this.skillInfoArray)
            {
                // Passive skills with no cooldown running are requested again on every frame while
                // the game is running. Their own cooldown, once started by passiveSkillUse, is
                // what spaces the requests out.
                if (!skillInfo.isActive && !skillInfo.isCdGoing)
                {
                    // Only these three passive codes are polled. PassiveShied is requested from
                    // attackFangKuai after a hit, and PassiveResurgence is only announced through
                    // the flag sent in startGame.
                    if (skillInfo.skillCode == EPropsType.PassiveDisturb)
                    {
                        this.passiveSkillUse(EPropsType.PassiveDisturb, string.Empty);
                    }
                    else if (skillInfo.skillCode == EPropsType.PassiveRemove)
                    {
                        this.passiveSkillUse(EPropsType.PassiveRemove, string.Empty);
                    }
                    else if (skillInfo.skillCode == EPropsType.PassiveAttack)
                    {
                        this.passiveSkillUse(EPropsType.PassiveAttack, string.Empty);
                    }
                }
            }
        }
    }

    /// <summary>
    /// Photon delivers every room event here. The listed codes must carry a Dictionary&lt;string,
    /// object&gt; with "userId" and "data" keys. The cast throws on any other content, and a
    /// missing key drops the event without notice. Codes that are not listed fall through the outer
    /// switch and are ignored, including the request codes this class raises itself.
    /// </summary>
    public void OnEventRaisedGame(byte eventCode, object content, int senderID)
    {
        switch (eventCode)
        {
            case eventPack:
            case eventShoot:
            case eventShootFinish:
            case eventAttack:
            case eventAttackFinish:
            case eventGameOver:
            case eventRefresh:
            case eventSkill:
            case eventSkillShield:
                {
                    Dictionary<string, object> eventData = (Dictionary<string, object>)content;
                    object userIdTmp = string.Empty;
                    Boolean isSuccess = eventData.TryGetValue("userId", out userIdTmp);
                    if (!isSuccess)
                    {
                        return;
                    }
                    object data = string.Empty;
                    isSuccess = eventData.TryGetValue("data", out data);
                    if (!isSuccess)
                    {
                        return;
                    }
                    string eventPlayIndex = string.Empty;
                    // This holds the sender's seat. If the sender's
                    // userId matches mine it is my playIndex; otherwise it is the opponent's.
                    // Every handler below uses it as "the board the event happened on".
                    if (userIdTmp.ToString() == this.userId)
                    {
                        eventPlayIndex = this.playIndex;
                    }
                    else
                    {
                        eventPlayIndex = this.otherIndex;
                    }
                    // Each handler receives data as a string via ToString, parses its own JSON,
                    // and is given the board name resolved above.
                    switch (eventCode)
                    {
                        case eventPack:
                            this.packFangKuai(eventPlayIndex, data.ToString());
                            break;
                        case eventShoot:
                            this.shootFangKuai(eventPlayIndex, data.ToString());
                            break;
                        case eventShootFinish:
                            this.shootFinish(eventPlayIndex, data.ToString());
                            break;
                        case eventAttack:
                            this.attackFangKuai(eventPlayIndex, data.ToString());
                            break;
                        case eventAttackFinish:
                            this.attackFangKuaiFinish(eventPlayIndex, data.ToString());
                            break;
                        case eventGameOver:
                            this.gameOver(eventPlayIndex, data.ToString());
                            break;
                        case eventRefresh:
                            this.refreshFangKuaiInfo(eventPlayIndex, data.ToString());
                            break;
                        case eventSkill:
                            this.skillFinish(eventPlayIndex, data.ToString());
                            break;
                        case eventSkillShield:
                            this.shieldSuccess(eventPlayIndex, data.ToString());
                            break;
                    }
                    break;
                }
        }
    }

    /// <summary>
    /// A rejoin while paused asks for a full refresh. refreshFangKuaiInfo later redraws both boards
    /// and returns the state to start.
    /// </summary>
    public virtual void OnJoinedRoom()
    {
        if (this.gameState == EGameRoomState.pause)
        {
            PhotonNetwork.RaiseEvent(eventRefreshRequest, true, false, null);
        }
    }

    /// <summary>
    /// Losing focus during play pauses this client and raises eventPause with a JSON array that
    /// holds one empty string. Regaining focus while paused asks for a refresh instead of resuming,
    /// so Update polling and seat clicks stay off until the refresh arrives.
    /// </summary>
    private void OnApplicationFocus(bool isFocus)
    {
        if (isFocus)
        {
            if (this.gameState == EGameRoomState.pause)
            {
                PhotonNetwork.RaiseEvent(eventRefreshRequest, true, false, null);
            }
        }
        else
        {
            if (this.gameState == EGameRoomState.start)
            {
                this.gameState = EGameRoomState.pause;
                PhotonNetwork.RaiseEvent(eventPause, LitJson.JsonMapper.ToJson(new object[] { "" }), false, null);
            }
        }
    }

    /// <summary>
    /// Only the local state changes here and no eventPause is raised. The refresh request comes
    /// from OnApplicationFocus or OnJoinedRoom.
    /// </summary>
    private void OnApplicationPause(bool isPause)
    {
        if (isPause)
        {
            this.gameState = EGameRoomState.pause;
        }
    }

    /// <summary>
    /// Only ErrorCode.GameDoesNotExist is handled, by opening the Connect panel with the
    /// gameRevisionError status. int.Parse throws if the first element is not a number.
    /// </summary>
    public virtual void OnPhotonJoinRoomFailed(object[] codeAndMsg)
    {
        int returnCode = int.Parse(codeAndMsg[0].ToString());
        if (returnCode == ErrorCode.GameDoesNotExist)
        {
            Transform connectTransform = GameMethod.CanvasGame.parent.Find("Connect");
            connectTransform.GetComponent<GameConnectScript>().show((int)GameConnectScript.EStatus.gameRevisionError);
        }
    }

    /// <summary>
    /// Each row reads {effect name, owner, skin id, pool size}. Owner 1 or 2 prefixes the pool key
    /// with "play1_" or "play2_" and loads that seat's skin. Owner 0 leaves the key bare and uses a
    /// fixed skin id, giving one pool that both boards draw from. For example, {clock_red, 2,
    /// play2SkinId, 10} creates pool "play2_clock_red" of size 10 from play2's skin.
    /// </summary>
    public void createSkinGameObjectPool()
    {
        List<object[]> objectInfoList = new List<object[]>{
            new object[]{ ECommonEffectName.zhadan ,0,10001,5},
            new object[]{ ECommonEffectName.zhadan_baozha ,0,10001,5},
            new object[]{ ECommonEffectName.zhadan_hint ,0,10001,5},
            new object[]{ ECommonEffectName.qiu_red ,0,10001,5},
            new object[]{ ECommonEffectName.qiu_yellow ,0,10001,5},
            new object[]{ ECommonEffectName.qiu_blue ,0,10001,5},
            new object[]{ ECommonEffectName.qiu_green ,0,10001,5},
            new object[]{ ECommonEffectName.qiu_baozha_red ,0,10001,5},
            new object[]{ ECommonEffectName.qiu_baozha_yellow ,0,10001,5},
            new object[]{ ECommonEffectName.qiu_baozha_blue ,0,10001,5},
            new object[]{ ECommonEffectName.qiu_baozha_green ,0,10001,5},
            new object[]{ ECommonEffectName.baseseat_blue , 0,10001, 48},
            new object[]{ ECommonEffectName.baseseat_red , 0,10001, 48},
            new object[]{ ECommonEffectName.clock_red ,1,play1SkinId,10},
            new object[]{ ECommonEffectName.clock_yellow ,1,play1SkinId,10},
            new object[]{ ECommonEffectName.clock_blue ,1,play1SkinId,10},
            new object[]{ ECommonEffectName.clock_green ,1,play1SkinId,10},
            new object[]{ ECommonEffectName.clock_red ,2,play2SkinId,10},
            new object[]{ ECommonEffectName.clock_yellow ,2,play2SkinId,10},
            new object[]{ ECommonEffectName.clock_blue ,2,play2SkinId,10},
            new object[]{ ECommonEffectName.clock_green ,2,play2SkinId,10},
            new object[]{ ECommonEffectName.chuansongmen_blue ,1,play1SkinId,10},
            new object[]{ ECommonEffectName.chuansongmen_red ,2,play2SkinId,10},
            new object[]{ ECommonEffectName.dazhao ,1,play1SkinId,2},
            new object[]{ ECommonEffectName.dazhao ,2,play2SkinId,2},
            new object[]{ ECommonEffectName.fangkuai_baozha_red ,1,play1SkinId,10},
            new object[]{ ECommonEffectName.fangkuai_baozha_yellow ,1,play1SkinId,10},
            new object[]{ ECommonEffectName.fangkuai_baozha_blue ,1,play1SkinId,10},
            new object[]{ ECommonEffectName.fangkuai_baozha_green ,1,play1SkinId,10},
            new object[]{ ECommonEffectName.fangkuai_baozha_red ,2,play2SkinId,10},
            new object[]{ ECommonEffectName.fangkuai_baozha_yellow ,2,play2SkinId,10},
            new object[]{ ECommonEffectName.fangkuai_baozha_blue ,2,play2SkinId,10},
            new object[]{ ECommonEffectName.fangkuai_baozha_green ,2,play2SkinId,10},
            new object[]{ ECommonEffectName.fangkuai_red ,1,play1SkinId,10},
            new object[]{ ECommonEffectName.fangkuai_yellow ,1,play1SkinId,10},
            new object[]{ ECommonEffectName.fangkuai_blue ,1,play1SkinId,10},
            new object[]{ ECommonEffectName.fangkuai_green ,1,play1SkinId,10},
            new object[]{ ECommonEffectName.fangkuai_red ,2,play2SkinId,10},
            new object[]{ ECommonEffectName.fangkuai_yellow ,2,play2SkinId,10},
            new object[]{ ECommonEffectName.fangkuai_blue ,2,play2SkinId,10},
            new object[]{ ECommonEffectName.fangkuai_green ,2,play2SkinId,10},
            new object[]{ ECommonEffectName.o_fangkuai_red ,1,play1SkinId,1},
            new object[]{ ECommonEffectName.o_fangkuai_yellow ,1,play1SkinId,1},
            new object[]{ ECommonEffectName.o_fangkuai_blue ,1,play1SkinId,1},
            new object[]{ ECommonEffectName.o_fangkuai_green ,1,play1SkinId,1},
            new object[]{ ECommonEffectName.o_fangkuai_red ,2,play2SkinId,1},
            new object[]{ ECommonEffectName.o_fangkuai_yellow ,2,play2SkinId,1},
            new object[]{ ECommonEffectName.o_fangkuai_blue ,2,play2SkinId,1},
            new object[]{ ECommonEffectName.o_fangkuai_green ,2,play2SkinId,1},
            new object[]{ ECommonEffectName.acttck_tuowei_blue ,1,play1SkinId,10},
            new object[]{ ECommonEffectName.acttck_tuowei_red ,1,play1SkinId,10},
            new object[]{ ECommonEffectName.acttck_tuowei_yellow ,1,play1SkinId,10},
            new object[]{ ECommonEffectName.acttck_tuowei_green ,1,play1SkinId,10},
            new object[]{ ECommonEffectName.acttck_tuowei_blue ,2,play2SkinId,10},
            new object[]{ ECommonEffectName.acttck_tuowei_red ,2,play2SkinId,10},
            new object[]{ ECommonEffectName.acttck_tuowei_yellow ,2,play2SkinId,10},
            new object[]{ ECommonEffectName.acttck_tuowei_green ,2,play2SkinId,10},

            new object[]{ ECommonEffectName.acttck_head ,1,play1SkinId,10},
            new object[]{ ECommonEffectName.acttck_head ,2,play2SkinId,10},

            new object[]{ ECommonEffectName.desk_skin,1,play1SkinId,1},
            new object[]{ ECommonEffectName.desk_skin,2,play2SkinId,1},
            new object[]{ ECommonEffectName.prop_desk_skin,1,play1SkinId,1},
            new object[]{ ECommonEffectName.prop_desk_skin,2,play2SkinId,1},
            new object[]{ ECommonEffectName.shoot ,1,play1SkinId,4},
            new object[]{ ECommonEffectName.shoot ,2,play2SkinId,4},
            new object[]{ ECommonEffectName.shoot_effet ,1,play1SkinId,4},
            new object[]{ ECommonEffectName.shoot_effet ,2,play2SkinId,4}
        };

        // Each pool key is the prefix plus the enum name, and delGameObjectPool must delete the
        // same strings.
        foreach (object[] objectInfo in objectInfoList)
        {
            string prefix;
            if ((int)objectInfo[1] == 1)
            {
                prefix = "play1_";
            }
            else if ((int)objectInfo[1] == 2)
            {
                prefix = "play2_";
            }
            else
            {
                prefix = "";
            }
            GameObject objPrefab = this.getSkinEffetPrefab((int)objectInfo[2], (ECommonEffectName)objectInfo[0]);
            // When a skin has no prefab for an effect, no pool is created under that key.
            if (objPrefab != null)
            {
                UnitySingleton<ObjectPoolManager>.Instance.CreatePool(prefix + objectInfo[0].ToString(), (int)objectInfo[3], 0, objPrefab);
            }
        }

        // The skin audio is set up here, so this method must run before any
        // gameAudioManager.PlaySound call.
        this.gameAudioManager = this.GetComponent<GameAudioManager>();
        this.gameAudioManager.Initialize(this.play1SkinId, this.play2SkinId);
    }

    /// <summary>
    /// Each row reads {effect name, pool size}. The keys are bare enum names with no seat prefix,
    /// so both boards take prop effects from one shared pool per effect, for example ten
    /// clock_invalid instances in total.
    /// </summary>
    public void createPropsGameObjectPool()
    {
        List<object[]> objectInfoList = new List<object[]>{
            new object[]{ EPropsEffectName.smoke,2 },
            new object[]{ EPropsEffectName.shield_1,2 },
            new object[]{ EPropsEffectName.shield_2,2 },
            new object[]{ EPropsEffectName.critical_strike_1,2 },
            new object[]{ EPropsEffectName.critical_strike_2,2 },
            new object[]{ EPropsEffectName.clock_invalid,10 },
            new object[]{ EPropsEffectName.clock_reset,10 },
            new object[]{ EPropsEffectName.chaos_fangkuai_more,1 },
            new object[]{ EPropsEffectName.chaos_fangkuai_red,1 },
            new object[]{ EPropsEffectName.chaos_fangkuai_yellow,1 },
            new object[]{ EPropsEffectName.chaos_fangkuai_blue,1 },
            new object[]{ EPropsEffectName.chaos_fangkuai_green,1 },
            new object[]{ EPropsEffectName.chaos_orientation,1 },
            new object[]{ EPropsEffectName.aggregation_red,1 },
            new object[]{ EPropsEffectName.aggregation_yellow,1 },
            new object[]{ EPropsEffectName.aggregation_blue,1 },
            new object[]{ EPropsEffectName.aggregation_green,1 },
            new object[]{ EPropsEffectName.select_single,1 },
            new object[]{ EPropsEffectName.passive_attack_1,3 },
            new object[]{ EPropsEffectName.passive_attack_2,3 },
            new object[]{ EPropsEffectName.passive_disturb,6 },
            new object[]{ EPropsEffectName.passive_shied,6 },
            new object[]{ EPropsEffectName.passive_remove,6 },
            new object[]{ EPropsEffectName.passive_resurgence,1 },
            new object[]{ EPropsEffectName.clock_reset_buff,6 },
            new object[]{ EPropsEffectName.chaos_orientation_line,2 },
            new object[]{ EPropsEffectName.doom_attack,4 },
        };
        foreach (object[] objectInfo in objectInfoList)
        {
            GameObject objPrefab = this.getPropEffetPrefab((EPropsEffectName)objectInfo[0]);
            if (objPrefab != null)
            {
                UnitySingleton<ObjectPoolManager>.Instance.CreatePool(objectInfo[0].ToString(), (int)objectInfo[1], 0, objPrefab);
            }
        }
        // Prop sounds are set up here. Every gamePropAudioManager.PlaySound depends on this having
        // run, including the calls in the cooldown callbacks.
        this.gamePropAudioManager = this.GetComponent<GamePropAudioManager>();
        this.gamePropAudioManager.Initialize();
    }

    /// <summary>
    /// Deletes the pools by the same keys the two create methods build. Shared skin rows and prop
    /// effects use bare names, and per-seat skin rows use "play1_" or "play2_" plus the name. A row
    /// added to either create list needs a DelPool line here with the identical key.
    /// </summary>
    public void delGameObjectPool()
    {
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
        UnitySingleton<ObjectPoolManager>.Instance.DelPool("play1_" + ECommonEffectName.clock_red.ToString());
        UnitySingleton<ObjectPoolManager>.Instance.DelPool("play1_" + ECommonEffectName.clock_yellow.ToString());
        UnitySingleton<ObjectPoolManager>.Instance.DelPool("play1_" + ECommonEffectName.clock_blue.ToString());
        UnitySingleton<ObjectPoolManager>.Instance.DelPool("play1_" + ECommonEffectName.clock_green.ToString());
        UnitySingleton<ObjectPoolManager>.Instance.DelPool("play2_" + ECommonEffectName.clock_red.ToString());
        UnitySingleton<ObjectPoolManager>.Instance.DelPool("play2_" + ECommonEffectName.clock_yellow.ToString());
        UnitySingleton<ObjectPoolManager>.Instance.DelPool("play2_" + ECommonEffectName.clock_blue.ToString());
        UnitySingleton<ObjectPoolManager>.Instance.DelPool("play2_" + ECommonEffectName.clock_green.ToString());
        UnitySingleton<ObjectPoolManager>.Instance.DelPool("play1_" + ECommonEffectName.chuansongmen_blue.ToString());
        UnitySingleton<ObjectPoolManager>.Instance.DelPool("play2_" + ECommonEffectName.chuansongmen_red.ToString());
        UnitySingleton<ObjectPoolManager>.Instance.DelPool("play1_" + ECommonEffectName.dazhao.ToString());
        UnitySingleton<ObjectPoolManager>.Instance.DelPool("play2_" + ECommonEffectName.dazhao.ToString());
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
        UnitySingleton<ObjectPoolManager>.Instance.DelPool("play1_" + ECommonEffectName.o_fangkuai_red.ToString());
        UnitySingleton<ObjectPoolManager>.Instance.DelPool("play1_" + ECommonEffectName.o_fangkuai_yellow.ToString());
        UnitySingleton<ObjectPoolManager>.Instance.DelPool("play1_" + ECommonEffectName.o_fangkuai_blue.ToString());
        UnitySingleton<ObjectPoolManager>.Instance.DelPool("play1_" + ECommonEffectName.o_fangkuai_green.ToString());
        UnitySingleton<ObjectPoolManager>.Instance.DelPool("play2_" + ECommonEffectName.o_fangkuai_red.ToString());
        UnitySingleton<ObjectPoolManager>.Instance.DelPool("play2_" + ECommonEffectName.o_fangkuai_yellow.ToString());
        UnitySingleton<ObjectPoolManager>.Instance.DelPool("play2_" + ECommonEffectName.o_fangkuai_blue.ToString());
        UnitySingleton<ObjectPoolManager>.Instance.DelPool("play2_" + ECommonEffectName.o_fangkuai_green.ToString());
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
        UnitySingleton<ObjectPoolManager>.Instance.DelPool("play1_" + ECommonEffectName.prop_desk_skin.ToString());
        UnitySingleton<ObjectPoolManager>.Instance.DelPool("play2_" + ECommonEffectName.prop_desk_skin.ToString());
        UnitySingleton<ObjectPoolManager>.Instance.DelPool("play1_" + ECommonEffectName.shoot.ToString());
        UnitySingleton<ObjectPoolManager>.Instance.DelPool("play2_" + ECommonEffectName.shoot.ToString());
        UnitySingleton<ObjectPoolManager>.Instance.DelPool("play1_" + ECommonEffectName.shoot_effet.ToString());
        UnitySingleton<ObjectPoolManager>.Instance.DelPool("play2_" + ECommonEffectName.shoot_effet.ToString());

        UnitySingleton<ObjectPoolManager>.Instance.DelPool(EPropsEffectName.smoke.ToString());
        UnitySingleton<ObjectPoolManager>.Instance.DelPool(EPropsEffectName.shield_1.ToString());
        UnitySingleton<ObjectPoolManager>.Instance.DelPool(EPropsEffectName.shield_2.ToString());
        UnitySingleton<ObjectPoolManager>.Instance.DelPool(EPropsEffectName.critical_strike_1.ToString());
        UnitySingleton<ObjectPoolManager>.Instance.DelPool(EPropsEffectName.critical_strike_2.ToString());
        UnitySingleton<ObjectPoolManager>.Instance.DelPool(EPropsEffectName.clock_invalid.ToString());
        UnitySingleton<ObjectPoolManager>.Instance.DelPool(EPropsEffectName.clock_reset.ToString());
        UnitySingleton<ObjectPoolManager>.Instance.DelPool(EPropsEffectName.chaos_orientation.ToString());
        UnitySingleton<ObjectPoolManager>.Instance.DelPool(EPropsEffectName.chaos_fangkuai_more.ToString());
        UnitySingleton<ObjectPoolManager>.Instance.DelPool(EPropsEffectName.chaos_fangkuai_red.ToString());
        UnitySingleton<ObjectPoolManager>.Instance.DelPool(EPropsEffectName.chaos_fangkuai_yellow.ToString());
        UnitySingleton<ObjectPoolManager>.Instance.DelPool(EPropsEffectName.chaos_fangkuai_blue.ToString());
        UnitySingleton<ObjectPoolManager>.Instance.DelPool(EPropsEffectName.chaos_fangkuai_green.ToString());
        UnitySingleton<ObjectPoolManager>.Instance.DelPool(EPropsEffectName.aggregation_red.ToString());
        UnitySingleton<ObjectPoolManager>.Instance.DelPool(EPropsEffectName.aggregation_yellow.ToString());
        UnitySingleton<ObjectPoolManager>.Instance.DelPool(EPropsEffectName.aggregation_blue.ToString());
        UnitySingleton<ObjectPoolManager>.Instance.DelPool(EPropsEffectName.aggregation_green.ToString());
        UnitySingleton<ObjectPoolManager>.Instance.DelPool(EPropsEffectName.select_single.ToString());
        UnitySingleton<ObjectPoolManager>.Instance.DelPool(EPropsEffectName.passive_attack_1.ToString());
        UnitySingleton<ObjectPoolManager>.Instance.DelPool(EPropsEffectName.passive_attack_2.ToString());
        UnitySingleton<ObjectPoolManager>.Instance.DelPool(EPropsEffectName.passive_disturb.ToString());
        UnitySingleton<ObjectPoolManager>.Instance.DelPool(EPropsEffectName.passive_resurgence.ToString());
        UnitySingleton<ObjectPoolManager>.Instance.DelPool(EPropsEffectName.passive_shied.ToString());
        UnitySingleton<ObjectPoolManager>.Instance.DelPool(EPropsEffectName.passive_remove.ToString());
        UnitySingleton<ObjectPoolManager>.Instance.DelPool(EPropsEffectName.clock_reset_buff.ToString());
        UnitySingleton<ObjectPoolManager>.Instance.DelPool(EPropsEffectName.chaos_orientation_line.ToString());
        UnitySingleton<ObjectPoolManager>.Instance.DelPool(EPropsEffectName.doom_attack.ToString());
    }

    //方块构建
    private IEnumerator buildNormalAndSeat()
    {
        // Each board root, "3D/play1" and "3D/play2", must have at least 48 seat children, because
        // GetChild throws past the last child. Seat order only decides the build order, since
        // later lookups go by seat name.
        Transform playSeat1 = this.transform.Find("3D").Find("play1");
        Transform playSeat2 = this.transform.Find("3D").Find("play2");
        GameObject baseSeat = Resources.Load<GameObject>("Game/Prefab/BaseSeat");
        GameObject fangKuai = (GameObject)Resources.Load("Game/Prefab/FangKuai");
        this.fangKuai1ScriptMap = new Dictionary<string, FangKuaiNormalScript>();
        this.fangKuai2ScriptMap = new Dictionary<string, FangKuaiNormalScript>();
        for (int seatIndex = 0; seatIndex < 48; seatIndex++)
        {
            Transform seat1 = playSeat1.GetChild(seatIndex);
            Transform seat2 = playSeat2.GetChild(seatIndex);
            GameObject baseSeatNew1 = GameObject.Instantiate<GameObject>(baseSeat);
            // The click lands on the "BaseSeat" child. baseSeatClick climbs three parents to the
            // board root for the board name and two parents to the seat for the seat name. The
            // nesting of board, seat, base seat and BaseSeat must therefore stay as it is built
            // here.
            EventTriggerListener.Get(baseSeatNew1.transform.Find("BaseSeat").gameObject).onClick = this.baseSeatClick;
            GameObject baseSeatNew2 = GameObject.Instantiate<GameObject>(baseSeat);
            EventTriggerListener.Get(baseSeatNew2.transform.Find("BaseSeat").gameObject).onClick = this.baseSeatClick;
            // Setting transform.parent keeps the world position, so local position, scale and
            // rotation are reset right after to sit exactly on the seat.
            baseSeatNew1.transform.parent = seat1.transform;
            baseSeatNew1.transform.localPosition = new Vector3(0, 0, 0);
            baseSeatNew1.transform.localScale = new Vector3(1f, 1, 1);
            baseSeatNew1.transform.localRotation = Quaternion.Euler(new Vector3(0, 0, 0));
            baseSeatNew2.transform.parent = seat2.transform;
            baseSeatNew2.transform.localPosition = new Vector3(0, 0, 0);
            baseSeatNew2.transform.localScale = new Vector3(1f, 1, 1);
            baseSeatNew2.transform.localRotation = Quaternion.Euler(new Vector3(0, 0, 0));
            // The block object sits 0.5 above its seat and is named like "play1-A1".
            GameObject normal1 = GameObject.Instantiate<GameObject>(fangKuai);
            normal1.name = "play1" + "-" + seat1.name;
            normal1.transform.parent = seat1;
            normal1.transform.localPosition = new Vector3(0, 0.5f, 0);
            normal1.transform.localScale = new Vector3(1f, 1, 1);
            normal1.transform.localRotation = Quaternion.Euler(new Vector3(0, 0, 0));
            // The map key is the seat object's name. refreshFangKuaiInfo looks seats up with
            // getPositionLetterIndex, so seat children must be named "A1" through "F8" for those
            // lookups to find anything.
            this.fangKuai1ScriptMap.Add(seat1.name, normal1.GetComponent<FangKuaiNormalScript>());
            GameObject normal2 = GameObject.Instantiate<GameObject>(fangKuai);
            normal2.name = "play2" + "-" + seat2.name;
            normal2.transform.parent = seat2;
            normal2.transform.localPosition = new Vector3(0, 0.5f, 0);
            normal2.transform.localScale = new Vector3(1f, 1, 1);
            normal2.transform.localRotation = Quaternion.Euler(new Vector3(0, 0, 0));
            this.fangKuai2ScriptMap.Add(seat2.name, normal2.GetComponent<FangKuaiNormalScript>());
            // Building one seat pair per frame spreads the 96 instantiations over 48 frames.
            yield return new WaitForEndOfFrame();
        }
        // The message queue is resumed only after the scene is set up and both boards are built,
        // and then the opponent is told loading has finished. Resuming earlier could deliver game
        // events before the boards and scripts exist.
        PhotonNetwork.isMessageQueueRunning = true;
        //进入房间成功，标记可以接收对方消息了
        PhotonNetwork.RaiseEvent(eventLoadGameFinish, true, false, null);
    }

    public void OnDestroy()
    {
        // Unsubscribing first stops further events from reaching handlers whose boards and pools
        // are torn down next.
        PhotonNetwork.OnEventCall -= this.OnEventRaisedGame;
        this.delGameObjectPool();
        AudioManagerSingleton.instance.StopSound(this.gameBackgRoundSoundId);
        // A screen left before its seats were built still lets the messages through again.
        PhotonNetwork.isMessageQueueRunning = true;
    }

    /// <summary>
    /// Starts the opening cooldown on all three slots and switches to start, so clicks are accepted
    /// and Update begins polling. It then tells the room whether a PassiveResurgence slot exists
    /// and sets turn 1.
    /// </summary>
    public override void startGame()
    {
        bool hasResurgence = false;
        foreach (GameSkillInfo skillInfo in this.skillInfoArray)
        {
            if (skillInfo.skillCode == EPropsType.PassiveResurgence)
            {
                hasResurgence = true;
            }
            // publicCd also runs for passive slots. Their isCdGoing is therefore true for those 10
            // seconds, and Update does not request them yet.
            this.publicCd(skillInfo);
        }
        this.setGameState(EGameRoomState.start);
        PhotonNetwork.RaiseEvent(eventStart, hasResurgence, false, null);
        PhotonNetwork.room.SetTurn(1, true);
    }

    /// <summary>
    /// The checks run in this order: the state must be start; then any active seat-selection mode
    /// takes the click; then a normal shot needs this client's own board, isCanShoot and an empty
    /// seat.
    /// </summary>
    public void baseSeatClick(GameObject go)
    {
        // The board name ("play1" or "play2") and the seat name ("C4") come from the hierarchy
        // built in buildNormalAndSeat.
        string targetPlayIndex = go.transform.parent.parent.parent.name;
        string targetIndexName = go.transform.parent.parent.name;
        if (this.getGameState() != EGameRoomState.start)
        {
            return;
        }
        // Aggregation accepts only an occupied seat on this client's own board. Any other click is
        // swallowed while the mode stays on, so the player can try again or cancel.
        if (this.isUseAggregation)
        {
            if (targetPlayIndex == this.playIndex)
            {
                if (!this.fangKuaiPositionInfoMap.ContainsKey(targetIndexName))
                {
                    return;
                }
                this.selectUseSkillPosition(EPropsType.Aggregation, targetIndexName);
            }
            return;
        }
        // Both chaos-block modes take the clicked seat on either board. Only the seat name is
        // sent, without the board.
        if (this.isUseChaosFangkuaiForSelf)
        {
            this.selectUseSkillPosition(EPropsType.ChaosFangkuaiForSelf, targetIndexName);
            return;
        }
        if (this.isUseChaosFangkuaiForOther)
        {
            this.selectUseSkillPosition(EPropsType.ChaosFangkuaiForOther, targetIndexName);
            return;
        }
        if (targetPlayIndex != this.playIndex)
        {
            return;
        }
        // clickShootFangKuai clears isCanShoot once a request goes out, so further shot clicks are
        // refused until it is set again.
        if (!this.isCanShoot)
        {
            return;
        }
        // An occupied seat is refused because setPositionIndex would throw on the duplicate key.
        if (this.checkIsExist(targetIndexName))
        {
            return;
        }
        // While charges remain, the shot is sent to a random free neighbour and one charge is
        // spent. For example, clicking C4 with 3 charges may send the block to C5 and leave 2
        // charges. With no free neighbour, the clicked seat itself comes back, which still counts
        // as a redirected shot and still uses a charge.
        string chaosOrientationIndex = string.Empty;
        if (this.chaosOrientationCountMy > 0)
        {
            chaosOrientationIndex = this.getPositionIndexForOrientation(targetIndexName);
            this.chaosOrientationCountMy--;
        }
        this.clickShootFangKuai(targetIndexName, chaosOrientationIndex);
        // Only this client's board reaches this point, so the blue effect plays on the play1
        // client and the red one on the play2 client.
        if (targetPlayIndex == EGamePlayName.play1)
        {
            this.playSkinEffet(ECommonEffectName.baseseat_blue.ToString(), go.transform.parent, true);
        }
        else
        {
            this.playSkinEffet(ECommonEffectName.baseseat_red.ToString(), go.transform.parent, true);
        }
    }

    /// <summary>
    /// Left empty. The pack display runs from packFangKuai when eventPack arrives.
    /// </summary>
    public override void packStartHandle(string playIndex, int objectType, int colorType)
    {
    }

    /// <summary>
    /// On the first pack event for a board, finds that board's pack script (first child of
    /// "3D/Pack1" or "3D/Pack2") and reuses it afterwards. For this client's board, the data is
    /// also copied into a new shootFangKuaiInfo, which holds the block to shoot next and the pack
    /// block after it.
    /// </summary>
    public void packFangKuai(string eventPlayIndex, string jsonStr)
    {
        FangKuaiInfo fangKuaiInfo = JsonMapper.ToObject<FangKuaiInfo>(jsonStr);
        if (eventPlayIndex == EGamePlayName.play1)
        {
            if (this.packScript1 == null)
            {
                Transform pack1Transform = this.transform.Find("3D").Find("Pack1");
                this.packScript1 = pack1Transform.GetChild(0).GetComponent<FangKuaiPackScript>();
                this.packScript1.playIndex = EGamePlayName.play1;
            }
            this.packScript1.play(fangKuaiInfo.ObjectType, fangKuaiInfo.ColorType);
        }
        else
        {
            if (this.packScript2 == null)
            {
                Transform pack2Transform = this.transform.Find("3D").Find("Pack2");
                this.packScript2 = pack2Transform.GetChild(0).GetComponent<FangKuaiPackScript>();
                this.packScript2.playIndex = EGamePlayName.play2;
            }
            this.packScript2.play(fangKuaiInfo.ObjectType, fangKuaiInfo.ColorType);
        }
        if (eventPlayIndex == playIndex)
        {
            this.shootFangKuaiInfo = new FangKuaiInfo();
            this.shootFangKuaiInfo.id = fangKuaiInfo.id;
            this.shootFangKuaiInfo.ObjectType = fangKuaiInfo.ObjectType;
            this.shootFangKuaiInfo.ColorType = fangKuaiInfo.ColorType;
            this.shootFangKuaiInfo.PackObjectType = fangKuaiInfo.PackObjectType;
            this.shootFangKuaiInfo.PackColorType = fangKuaiInfo.PackColorType;
        }
    }

    public void clickShootFangKuai(string shootIndex, string chaosOrientationIndex)
    {
        // Sends [seat, block id, chaos seat or ""]. shootFangKuaiInfo must already have been set
        // by packFangKuai or refreshFangKuaiInfo.
        bool success = PhotonNetwork.RaiseEvent(eventShootRequest, LitJson.JsonMapper.ToJson(new object[] { shootIndex, this.shootFangKuaiInfo.id, chaosOrientationIndex }), false, null);
        // Local effects run only when RaiseEvent reports that the event was queued. The shot
        // animates at once with isNoticeFinish true, so this client is the one that reports the
        // landing. The landing seat is marked occupied before any reply arrives, so the next click
        // cannot pick it.
        if (success)
        {
            if (this.playIndex == EGamePlayName.play1)
            {
                this.fangKuaiShootScript1.playForProp(true, shootIndex, chaosOrientationIndex, shootFangKuaiInfo.id, shootFangKuaiInfo.ObjectType, shootFangKuaiInfo.ColorType,
                    shootFangKuaiInfo.PackObjectType, shootFangKuaiInfo.PackColorType);
            }
            else
            {
                this.fangKuaiShootScript2.playForProp(true, shootIndex, chaosOrientationIndex, shootFangKuaiInfo.id, shootFangKuaiInfo.ObjectType, shootFangKuaiInfo.ColorType,
                    shootFangKuaiInfo.PackObjectType, shootFangKuaiInfo.PackColorType);
            }
            this.isCanShoot = false;
            // With a redirect, the seat that is actually filled is the chaos seat, not the clicked
            // one.
            if (chaosOrientationIndex != string.Empty)
            {
                this.setPositionIndex(chaosOrientationIndex);
                FangKuaiNormalScript shootTargetNormalScript = this.getNormalFangKuaiScript(this.playIndex, shootIndex);
                FangKuaiNormalScript chaosOrientationNormalScript = this.getNormalFangKuaiScript(this.playIndex, chaosOrientationIndex);
                //有混乱方位，动画效果，两个方块中间的线
                Transform lineTransform = this.playPropsEffet(EPropsEffectName.chaos_orientation_line.ToString(), chaosOrientationNormalScript.positionParent, true);
                // The line runs from the clicked seat to the seat that will receive the block, and
                // children 1 and 2 are placed at those two ends. The instance sits under the
                // receiving seat until shootFinishCalculateForProp looks it up by effect name and
                // removes it.
                lineTransform.GetChild(0).GetChild(0).GetComponent<LineRenderer>().SetPositions(new Vector3[] { shootTargetNormalScript.positionParent.position, chaosOrientationNormalScript.positionParent.position });
                lineTransform.GetChild(1).position = shootTargetNormalScript.positionParent.position;
                lineTransform.GetChild(2).position = chaosOrientationNormalScript.positionParent.position;
                //End - 有混乱方位，动画效果，两个方块中间的线
            }
            else
            {
                this.setPositionIndex(shootIndex);
            }
        }
    }

    /// <summary>
    /// For this client's board, the shot was animated at click time, so only shootFangKuaiInfo is
    /// stepped forward. For the opponent's board, the shot is played from the event data. A
    /// redirected opponent shot also spends one of the opponent's charges and draws the same line
    /// as clickShootFangKuai.
    /// </summary>
    public void shootFangKuai(string eventPlayIndex, string jsonStr)
    {
        FangKuaiInfo fangKuaiInfo = JsonMapper.ToObject<FangKuaiInfo>(jsonStr);
        if (eventPlayIndex == playIndex)
        {
            // The pack block becomes the current block and the next pack block becomes the pack.
            // If the event carries packFangKuaiId 17, the next click sends id 17.
            this.shootFangKuaiInfo.id = fangKuaiInfo.packFangKuaiId;
            this.shootFangKuaiInfo.ObjectType = fangKuaiInfo.PackObjectType;
            this.shootFangKuaiInfo.ColorType = fangKuaiInfo.PackColorType;
            this.shootFangKuaiInfo.PackObjectType = fangKuaiInfo.NextPackObjectType;
            this.shootFangKuaiInfo.PackColorType = fangKuaiInfo.NextPackColorType;
        }
        else
        {
            if (eventPlayIndex == EGamePlayName.play1)
            {
                this.fangKuaiShootScript1.playForProp(fangKuaiInfo.isNoticeFinish, fangKuaiInfo.FangKuaiIndex, fangKuaiInfo.chaosOrientationIndex, fangKuaiInfo.id, fangKuaiInfo.ObjectType, fangKuaiInfo.ColorType,
                    fangKuaiInfo.PackObjectType, fangKuaiInfo.PackColorType);
                // An empty chaosOrientationIndex means a plain shot.
                if (fangKuaiInfo.chaosOrientationIndex != string.Empty)
                {
                    // The count stops at 0, so a later redirected event cannot make it negative.
                    if (this.chaosOrientationCountOther > 0)
                    {
                        this.chaosOrientationCountOther--;
                    }
                    //有混乱方位，动画效果，两个方块中间的线
                    FangKuaiNormalScript shootTargetNormalScript = this.getNormalFangKuaiScript(eventPlayIndex, fangKuaiInfo.FangKuaiIndex);
                    FangKuaiNormalScript chaosOrientationNormalScript = this.getNormalFangKuaiScript(eventPlayIndex, fangKuaiInfo.chaosOrientationIndex);
                    Transform lineTransform = this.playPropsEffet(EPropsEffectName.chaos_orientation_line.ToString(), chaosOrientationNormalScript.positionParent, false);
                    lineTransform.GetChild(0).GetChild(0).GetComponent<LineRenderer>().SetPositions(new Vector3[] { shootTargetNormalScript.positionParent.position, chaosOrientationNormalScript.positionParent.position });
                    lineTransform.GetChild(1).position = shootTargetNormalScript.positionParent.position;
                    lineTransform.GetChild(2).position = chaosOrientationNormalScript.positionParent.position;
                    //End - 有混乱方位，动画效果，两个方块中间的线
                }
            }
            else if (eventPlayIndex == EGamePlayName.play2)
            {
                this.fangKuaiShootScript2.playForProp(fangKuaiInfo.isNoticeFinish, fangKuaiInfo.FangKuaiIndex, fangKuaiInfo.chaosOrientationIndex, fangKuaiInfo.id, fangKuaiInfo.ObjectType, fangKuaiInfo.ColorType,
                    fangKuaiInfo.PackObjectType, fangKuaiInfo.PackColorType);
                if (fangKuaiInfo.chaosOrientationIndex != string.Empty)
                {
                    if (this.chaosOrientationCountOther > 0)
                    {
                        this.chaosOrientationCountOther--;
                    }
                    //有混乱方位，动画效果，两个方块中间的线
                    FangKuaiNormalScript shootTargetNormalScript = this.getNormalFangKuaiScript(eventPlayIndex, fangKuaiInfo.FangKuaiIndex);
                    FangKuaiNormalScript chaosOrientationNormalScript = this.getNormalFangKuaiScript(eventPlayIndex, fangKuaiInfo.chaosOrientationIndex);
                    Transform lineTransform = this.playPropsEffet(EPropsEffectName.chaos_orientation_line.ToString(), chaosOrientationNormalScript.positionParent, false);
                    lineTransform.GetChild(0).GetChild(0).GetComponent<LineRenderer>().SetPositions(new Vector3[] { shootTargetNormalScript.positionParent.position, chaosOrientationNormalScript.positionParent.position });
                    lineTransform.GetChild(1).position = shootTargetNormalScript.positionParent.position;
                    lineTransform.GetChild(2).position = chaosOrientationNormalScript.positionParent.position;
                    //End - 有混乱方位，动画效果，两个方块中间的线
                }
            }
        }
    }

    /// <summary>
    /// Places a shot block on its seat. A plain shot shows the block or explosion at the clicked
    /// seat. A redirected shot shows the block at the chaos seat, starts it at the clicked seat's
    /// world position and tweens it home over 0.2 s, then removes the line and triggers the
    /// explosion. In both cases resultIndex is the seat actually filled, and only a call with
    /// isNoticeFinish reports it.
    /// </summary>
    public override void shootFinishCalculateForProp(bool isNoticeFinish, string playIndex, int fangkuaiId, string fangkuaiIndexStr, string chaosOrientationIndex, int objectType, int colorType)
    {
        string resultIndex;
        if (chaosOrientationIndex == string.Empty)
        {
            resultIndex = fangkuaiIndexStr;
            FangKuaiNormalScript fangkuaiGameObject = this.getNormalFangKuaiScript(playIndex, fangkuaiIndexStr);
            if (objectType == EFangKuaiObjectType.FangKuai)
            {
                fangkuaiGameObject.showFangKuai(objectType, colorType);
            }
            else if (objectType == EFangKuaiObjectType.YinBao || objectType == EFangKuaiObjectType.BaoZha)
            {
                fangkuaiGameObject.showBaoZha(objectType, colorType, 0);
            }
        }
        else
        {
            resultIndex = chaosOrientationIndex;

            // Both block scripts are needed: the clicked one for its world position and the chaos
            // one to show the block.
            FangKuaiNormalScript fangkuaiGameObject = this.getNormalFangKuaiScript(playIndex, fangkuaiIndexStr);
            FangKuaiNormalScript fangKuaiNormalScriptNew = this.getNormalFangKuaiScript(playIndex, chaosOrientationIndex);
            fangKuaiNormalScriptNew.showFangKuai(objectType, colorType);
            // Setting the world position and then tweening the local position to zero slides the
            // block from the clicked seat onto the chaos seat.
            fangKuaiNormalScriptNew.fangKuaiGameObject.position = fangkuaiGameObject.transform.position;
            fangKuaiNormalScriptNew.fangKuaiGameObject.DOLocalMove(Vector3.zero, 0.2f).OnComplete(() =>
            {
                this.destoryEffet(fangKuaiNormalScriptNew.transform.Find(EPropsEffectName.chaos_orientation_line.ToString()));
                if (objectType == EFangKuaiObjectType.YinBao || objectType == EFangKuaiObjectType.BaoZha)
                {
                    fangKuaiNormalScriptNew.showBaoZha(objectType, colorType, 0);
                }
            });
            // The board's chaos effect is removed once its charges are used up. For example, 3
            // charges are spent at clicks 3 to 2, 2 to 1 and 1 to 0. When the third redirected
            // block lands, the count is 0 and the effect is removed. shootFangKuai lowers the
            // opponent's count before their block lands, so the same holds for their board.
            if (playIndex == this.playIndex)
            {
                if (this.chaosOrientationCountMy <= 0)
                {
                    if (playIndex == "play1")
                    {
                        this.destoryEffet(this.chaosOrientationPlay1Transform);
                        this.chaosOrientationPlay1Transform = null;
                    }
                    else
                    {
                        this.destoryEffet(this.chaosOrientationPlay2Transform);
                        this.chaosOrientationPlay2Transform = null;
                    }
                }
            }
            else
            {
                if (this.chaosOrientationCountOther <= 0)
                {
                    if (playIndex == "play1")
                    {
                        this.destoryEffet(this.chaosOrientationPlay1Transform);
                        this.chaosOrientationPlay1Transform = null;
                    }
                    else
                    {
                        this.destoryEffet(this.chaosOrientationPlay2Transform);
                        this.chaosOrientationPlay2Transform = null;
                    }
                }
            }
        }

        // The report carries the pin of the board's owner, the block id and the filled seat.
        if (isNoticeFinish)
        {
            string pin = string.Empty;
            if (playIndex == "play1")
            {
                pin = this.play1Pin;
            }
            else
            {
                pin = this.play2Pin;
            }
            PhotonNetwork.RaiseEvent(eventShootForPropFinish, LitJson.JsonMapper.ToJson(new object[] { pin, fangkuaiId, resultIndex })
                , false, null);
        }
    }

    /// <summary>
    /// YinBao and BaoZha results clear seats. On this client's board, the shot seat and every
    /// cleared seat leave the occupancy map. YinBao plays a staggered clear and adds the number of
    /// cleared seats to the combo on this client's board. BaoZha clears all seats at once with no
    /// combo. Other object types change only the seat counter here.
    /// </summary>
    public void shootFinish(string eventPlayIndex, string jsonStr)
    {
        FangKuaiInfo fangKuaiInfo = JsonMapper.ToObject<FangKuaiInfo>(jsonStr);
        if (fangKuaiInfo.ObjectType == EFangKuaiObjectType.YinBao)
        {
            if (eventPlayIndex == playIndex)
            {
                this.removePositionInfo(fangKuaiInfo.FangKuaiIndex);
                if (fangKuaiInfo.YinBaoIndexArray != null && fangKuaiInfo.YinBaoIndexArray.Length > 0)
                {
                    foreach (string delIndex in fangKuaiInfo.YinBaoIndexArray)
                    {
                        this.removePositionInfo(delIndex);
                    }
                }
            }
            // The animations run on either board. Only the bookkeeping above is limited to this
            // client's own board.
            if (fangKuaiInfo.YinBaoIndexArray != null && fangKuaiInfo.YinBaoIndexArray.Length > 0)
            {
                this.yinBaoPlay(eventPlayIndex, fangKuaiInfo.YinBaoIndexArray, fangKuaiInfo.yinBaoColorIndexArray);
                if (eventPlayIndex == playIndex)
                {
                    this.fangKuaiComboScript.addCombo(fangKuaiInfo.YinBaoIndexArray.Length);
                }
            }
        }
        else if (fangKuaiInfo.ObjectType == EFangKuaiObjectType.BaoZha)
        {
            if (eventPlayIndex == playIndex)
            {
                this.removePositionInfo(fangKuaiInfo.FangKuaiIndex);
                if (fangKuaiInfo.BaoZhaIndexArray != null && fangKuaiInfo.BaoZhaIndexArray.Length > 0)
                {
                    foreach (string delIndex in fangKuaiInfo.BaoZhaIndexArray)
                    {
                        this.removePositionInfo(delIndex);
                    }
                }
            }
            if (fangKuaiInfo.BaoZhaIndexArray != null && fangKuaiInfo.BaoZhaIndexArray.Length > 0)
            {
                this.baoZhaPlay(eventPlayIndex, fangKuaiInfo.BaoZhaIndexArray, fangKuaiInfo.baoZhaColorIndexArray);
            }
        }
        // The counter reflects the map after the removals, for example 48 - 12 occupied = 36.
        if (eventPlayIndex == playIndex)
        {
            this.residuSeatCountText.text = "" + this.getResiduSeatCount();
        }
    }

    /// <summary>
    /// Drops attack blocks onto a board. On this client's board, each target seat is kept only if
    /// it is free and is marked occupied at once, so a seat listed twice is kept only the first
    /// time. Critical strike and super skill add extra effects, and critical strike takes
    /// precedence. Each block then plays a passive, doom or normal attack animation.
    /// </summary>
    public void attackFangKuai(string eventPlayIndex, string jsonStr)
    {
        Assets.FangKuai.Scripts.game.Extensions.AttackInfoResult attackInfoResult = JsonMapper.ToObject<Assets.FangKuai.Scripts.game.Extensions.AttackInfoResult>(jsonStr);
        List<FangKuaiInfo> attackInfoList = attackInfoResult.attackInfoList;
        List<FangKuaiInfo> newAttackInfoList = new List<FangKuaiInfo>();
        if (eventPlayIndex == playIndex)
        {
            foreach (FangKuaiInfo attackInfo in attackInfoList)
            {
                if (!this.checkIsExist(attackInfo.FangKuaiIndex))
                {
                    this.setPositionIndex(attackInfo.FangKuaiIndex);
                    newAttackInfoList.Add(attackInfo);
                }
            }
        }
        else
        {
            // The opponent's board is drawn from the full list, because this client does not track
            // its occupancy.
            newAttackInfoList = attackInfoList;
        }
        Boolean isPlayAnimation = true;
        // The critical_strike_1 marker sits on the attacker's center. An attack on play1's board
        // therefore removes it from center2 and plays critical_strike_2 on center1.
        if (attackInfoResult.isCriticalStrike)
        {
            if (eventPlayIndex == "play1")
            {
                this.destoryEffet(this.center2.Find(EPropsEffectName.critical_strike_1.ToString()));
                this.playPropsEffet(EPropsEffectName.critical_strike_2.ToString(), this.center1, true);
            }
            else
            {
                this.destoryEffet(this.center1.Find(EPropsEffectName.critical_strike_1.ToString()));
                this.playPropsEffet(EPropsEffectName.critical_strike_2.ToString(), this.center2, true);
            }
            this.gamePropAudioManager.PlaySound(GamePropAudioManager.AudioClipName.critical_strike_2, GamePropAudioManager.AudioType.SFX, false, 0.4f);
        }
        else if (attackInfoResult.isPlaySuperSkill)
        {
            // The super-skill effect and sound use the attacker's skin, and the per-block
            // animation is turned off.
            if (eventPlayIndex == "play1")
            {
                this.gameAudioManager.PlaySound("play2", GameAudioManager.AudioClipName.dazhao, GameAudioManager.AudioType.SFX, false, 1f);
                this.playSkinEffet("play2_" + ECommonEffectName.dazhao.ToString(), daZhao1, true);
            }
            else
            {
                this.gameAudioManager.PlaySound("play1", GameAudioManager.AudioClipName.dazhao, GameAudioManager.AudioType.SFX, false, 1f);
                this.playSkinEffet("play1_" + ECommonEffectName.dazhao.ToString(), daZhao2, true);
            }
            isPlayAnimation = false;
        }
        // Collects only normal hits. Passive and doom hits are left out, so the shield request can
        // carry an empty string.
        List<string> indexList = new List<string>();
        foreach (FangKuaiInfo attackInfo in newAttackInfoList)
        {
            FangKuaiNormalScript fangkuaiGameObject = this.getNormalFangKuaiScript(eventPlayIndex, attackInfo.FangKuaiIndex);
            if (attackInfoResult.isPassiveAttack)
            {
                fangkuaiGameObject.PlayerPassiveAttack(isPlayAnimation, attackInfo.ObjectType, attackInfo.ColorType, 0f);
                this.gamePropAudioManager.PlaySound(GamePropAudioManager.AudioClipName.passive_attack, GamePropAudioManager.AudioType.SFX, false, 0.4f);
            }
            else if (attackInfoResult.isDoomAttack)
            {
                fangkuaiGameObject.PlayerDoomAttack(isPlayAnimation, attackInfo.ObjectType, attackInfo.ColorType, 0f);
                this.gamePropAudioManager.PlaySound(GamePropAudioManager.AudioClipName.passive_doom, GamePropAudioManager.AudioType.SFX, false, 0.4f);
            }
            else
            {
                indexList.Add(attackInfo.FangKuaiIndex);
                if (attackInfoResult.isPlaySuperSkill)
                {
                    fangkuaiGameObject.PlayerAttack(isPlayAnimation, attackInfo.ObjectType, attackInfo.ColorType, 0.793f);
                }
                else
                {
                    fangkuaiGameObject.PlayerAttack(isPlayAnimation, attackInfo.ObjectType, attackInfo.ColorType, 1f);
                }
            }
        }
        // Regular attack hits on my own board are passed after one second to the passive shield
        // skill, joined as "A1-B2-...". Passive attacks never trigger it.
        if (!attackInfoResult.isPassiveAttack && eventPlayIndex == playIndex)
        {
            this.StartCoroutine(passiveSkillUseCoroutine(indexList));
        }
    }

    /// <summary>
    /// Waits one second, then sends the hit seats joined by dashes. For example, ["A1", "C3"]
    /// becomes "A1-C3", and an empty list becomes "".
    /// </summary>
    public IEnumerator passiveSkillUseCoroutine(List<string> indexList)
    {
        yield return new WaitForSeconds(1f);
        this.passiveSkillUse(EPropsType.PassiveShied, string.Join("-", indexList.ToArray()));
    }


    /// <summary>
    /// Turns each attacked block into a normal block once the attack completes. When isClockInvalid
    /// is set, every block also gets the clock_invalid effect and its sound.
    /// </summary>
    public void attackFangKuaiFinish(string eventPlayIndex, string jsonStr)
    {
        Assets.FangKuai.Scripts.game.Extensions.AttackFinishResult attackFinishResult = JsonMapper.ToObject<Assets.FangKuai.Scripts.game.Extensions.AttackFinishResult>(jsonStr);
        List<FangKuaiInfo> attackInfoList = attackFinishResult.attackInfoList;
        foreach (FangKuaiInfo attackInfo in attackInfoList)
        {
            FangKuaiNormalScript fangkuaiGameObject = this.getNormalFangKuaiScript(eventPlayIndex, attackInfo.FangKuaiIndex);
            fangkuaiGameObject.showFangKuai(attackInfo.ObjectType, attackInfo.ColorType);
            if (attackFinishResult.isClockInvalid)
            {
                this.playPropsEffet(EPropsEffectName.clock_invalid.ToString(), fangkuaiGameObject.positionParent, true);
                this.gamePropAudioManager.PlaySound(GamePropAudioManager.AudioClipName.clock_invalid, GamePropAudioManager.AudioType.SFX, false, 0.4f);
            }
        }
        if (eventPlayIndex == playIndex)
        {
            this.residuSeatCountText.text = "" + this.getResiduSeatCount();
        }
    }

    /// <summary>
    /// Starts the staggered clear. When there is anything to clear, it also plays one randomly
    /// chosen animator variant on every block of that board. Random.Range with int bounds excludes
    /// the upper bound, so the variant is 1 or 2.
    /// </summary>
    public void yinBaoPlay(string playIndexStr, string[] yinBaoIndexArray, int[] yinBaoColorIndexArray)
    {
        this.StartCoroutine(this.delayYinBao(playIndexStr, yinBaoIndexArray, yinBaoColorIndexArray));
        if (yinBaoIndexArray.Length > 0)
        {
            int animatorRandomTmp = UnityEngine.Random.Range(1, 3);
            if (playIndexStr == "play1")
            {
                foreach (KeyValuePair<string, FangKuaiNormalScript> keyValuePair in this.fangKuai1ScriptMap)
                {
                    FangKuaiNormalScript fangkuaiGameObject = keyValuePair.Value;
                    fangkuaiGameObject.playFangKuaiAnimator(animatorRandomTmp);
                }
            }
            else
            {
                foreach (KeyValuePair<string, FangKuaiNormalScript> keyValuePair in this.fangKuai2ScriptMap)
                {
                    FangKuaiNormalScript fangkuaiGameObject = keyValuePair.Value;
                    fangkuaiGameObject.playFangKuaiAnimator(animatorRandomTmp);
                }
            }
        }
    }

    /// <summary>
    /// Clears one block every 0.04 seconds, so eight blocks take about 0.32 s. The colour for the
    /// nth seat is the nth entry of yinBaoColorIndexArray, so that array must be at least as long
    /// as the seat list.
    /// </summary>
    private IEnumerator delayYinBao(string playIndexStr, string[] yinBaoIndexArray, int[] yinBaoColorIndexArray)
    {
        int intervalCount = 0;
        foreach (string fangkuaiIndexStr in yinBaoIndexArray)
        {
            intervalCount++;
            FangKuaiNormalScript fangkuaiGameObject = this.getNormalFangKuaiScript(playIndexStr, fangkuaiIndexStr);
            if (yinBaoIndexArray.Length > 1)
            {
                // With more than one block, the explosion sound plays on the 1st, 4th, 7th block
                // and so on (count % 3 == 1), so five blocks give sounds at blocks 1 and 4. The
                // sound is louder for this client's board (0.6) than for the opponent's (0.3).
                if (intervalCount % 3 == 1)
                {
                    if (playIndexStr == this.playIndex)
                    {
                        this.gameAudioManager.PlaySound(playIndexStr, GameAudioManager.AudioClipName.fangkuai_baozha, GameAudioManager.AudioType.SFX, false, 0.6f);
                    }
                    else
                    {
                        this.gameAudioManager.PlaySound(playIndexStr, GameAudioManager.AudioClipName.fangkuai_baozha, GameAudioManager.AudioType.SFX, false, 0.3f);
                    }
                }
            }
            fangkuaiGameObject.showBaoZha(EFangKuaiObjectType.FangKuai, yinBaoColorIndexArray[intervalCount - 1], 1);
            yield return new WaitForSeconds(0.04f);
        }
    }

    /// <summary>
    /// Clears every listed seat in the same frame, taking each colour from the matching position.
    /// It plays a single explosion sound, and only when more than one seat is cleared.
    /// </summary>
    public void baoZhaPlay(string playIndexStr, string[] baoZhaIndexArray, int[] baoZhaColorIndexArray)
    {
        int intervalCount = 0;
        foreach (string fangkuaiIndexStr in baoZhaIndexArray)
        {
            intervalCount++;
            FangKuaiNormalScript fangkuaiGameObject = this.getNormalFangKuaiScript(playIndexStr, fangkuaiIndexStr);
            fangkuaiGameObject.showBaoZha(EFangKuaiObjectType.FangKuai, baoZhaColorIndexArray[intervalCount - 1], 2);
        }
        if (baoZhaIndexArray.Length > 1)
        {
            if (playIndexStr == this.playIndex)
            {
                this.gameAudioManager.PlaySound(playIndexStr, GameAudioManager.AudioClipName.fangkuai_baozha, GameAudioManager.AudioType.SFX, false, 0.6f);
            }
            else
            {
                this.gameAudioManager.PlaySound(playIndexStr, GameAudioManager.AudioClipName.fangkuai_baozha, GameAudioManager.AudioType.SFX, false, 0.3f);
            }
        }
    }

    /// <summary>
    /// Stops the music, ends the game and reads [isWin, winUserId]. A positive isWin passes 1 to
    /// doGameOver if winUserId is this client's id and -1 otherwise. Any other isWin passes 0.
    /// </summary>
    public void gameOver(string eventPlayIndex, string jsonStr)
    {
        AudioManagerSingleton.instance.StopSound(this.gameBackgRoundSoundId);
        this.setGameState(EGameRoomState.end);
        // Both elements are read through ToString, so isWin may arrive as a JSON number or as a
        // numeric string.
        object[] dataArray = JsonMapper.ToObject<object[]>(jsonStr);
        int isWin = int.Parse(dataArray[0].ToString());
        string winUserId = dataArray[1].ToString();
        if (isWin > 0)
        {
            if (this.userId == winUserId)//胜利
            {
                this.gameOverScript.doGameOver(1, this.gameModel, this.playLianSheng);
            }
            else//失败
            {
                this.gameOverScript.doGameOver(-1, this.gameModel, this.playLianSheng);
            }
        }
        else
        {
            this.gameOverScript.doGameOver(0, this.gameModel, this.playLianSheng);
        }
    }

    //刷新方块信息
    public void refreshFangKuaiInfo(string eventPlayIndex, string jsonStr)
    {
        // Only refresh events tagged with this client's own userId are applied. The payload is a
        // map of four JSON strings, and a missing key ends the refresh before anything is redrawn.
        if (eventPlayIndex == playIndex)
        {
            Dictionary<string, string> result = JsonMapper.ToObject<Dictionary<string, string>>(jsonStr);
            string myIndexFangKuaiInfoListStr = null;
            Boolean isSuccess = result.TryGetValue("myIndexFangKuaiInfo", out myIndexFangKuaiInfoListStr);
            if (!isSuccess)
            {
                return;
            }
            List<FangKuaiInfo> myIndexFangKuaiInfoList = JsonMapper.ToObject<List<FangKuaiInfo>>(myIndexFangKuaiInfoListStr);
            string otherIndexFangKuaiInfoListStr = null;
            isSuccess = result.TryGetValue("otherIndexFangKuaiInfo", out otherIndexFangKuaiInfoListStr);
            if (!isSuccess)
            {
                return;
            }
            List<FangKuaiInfo> otherIndexFangKuaiInfoList = JsonMapper.ToObject<List<FangKuaiInfo>>(otherIndexFangKuaiInfoListStr);
            string myPackFangKuaiInfoListStr = null;
            isSuccess = result.TryGetValue("myPackFangKuaiInfo", out myPackFangKuaiInfoListStr);
            if (!isSuccess)
            {
                return;
            }
            FangKuaiInfo myPackFangKuaiInfo = JsonMapper.ToObject<FangKuaiInfo>(myPackFangKuaiInfoListStr);
            string otherPackFangKuaiInfoListStr = null;
            isSuccess = result.TryGetValue("otherPackFangKuaiInfo", out otherPackFangKuaiInfoListStr);
            if (!isSuccess)
            {
                return;
            }
            FangKuaiInfo otherPackFangKuaiInfo = JsonMapper.ToObject<FangKuaiInfo>(otherPackFangKuaiInfoListStr);

            // Each pack is replayed with its owner's data. packScript1 and packScript2 must
            // already have been found by packFangKuai.
            if (eventPlayIndex == "play1")
            {
                this.packScript1.play(myPackFangKuaiInfo.ObjectType, myPackFangKuaiInfo.ColorType);
                this.packScript2.play(otherPackFangKuaiInfo.ObjectType, otherPackFangKuaiInfo.ColorType);
            }
            else
            {
                this.packScript1.play(otherPackFangKuaiInfo.ObjectType, otherPackFangKuaiInfo.ColorType);
                this.packScript2.play(myPackFangKuaiInfo.ObjectType, myPackFangKuaiInfo.ColorType);
            }
            // shootFangKuaiInfo is rebuilt from this client's pack data, so the next click sends
            // the right id.
            this.shootFangKuaiInfo = new FangKuaiInfo();
            this.shootFangKuaiInfo.id = myPackFangKuaiInfo.id;
            this.shootFangKuaiInfo.ObjectType = myPackFangKuaiInfo.ObjectType;
            this.shootFangKuaiInfo.ColorType = myPackFangKuaiInfo.ColorType;
            this.shootFangKuaiInfo.PackObjectType = myPackFangKuaiInfo.PackObjectType;
            this.shootFangKuaiInfo.PackColorType = myPackFangKuaiInfo.PackColorType;
            // One server time is read for all 96 seats, so every frozen block is scaled against
            // the same moment.
            int ServerTimestamp = PhotonNetwork.ServerTimestamp;
            // The occupancy map starts empty and is rebuilt from this client's list. The
            // opponent's list is only used for redrawing.
            this.fangKuaiPositionInfoMap = new Dictionary<string, bool>();
            if (playIndex == "play1")
            {
                for (int i = 0; i < 48; i++)
                {
                    // Both lists must hold 48 entries in seat order, with entry i matching
                    // getPositionLetterIndex(i); entry 9, for example, is B2. Every seat is
                    // cleared first so that stale blocks vanish.
                    FangKuaiNormalScript myFangKuaiScript = this.getNormalFangKuaiScript("play1", getPositionLetterIndex(i));
                    myFangKuaiScript.clear();
                    // A null entry means an empty seat. A count of 1 shows a plain block, and a
                    // larger count shows the block with its count.
                    if (myIndexFangKuaiInfoList[i] != null)
                    {
                        this.fangKuaiPositionInfoMap.Add(getPositionLetterIndex(i), true);
                        if (!myIndexFangKuaiInfoList[i].isFreeze)
                        {
                            if (myIndexFangKuaiInfoList[i].count == 1)
                            {
                                myFangKuaiScript.showFangKuai(myIndexFangKuaiInfoList[i].ObjectType, myIndexFangKuaiInfoList[i].ColorType);
                            }
                            else
                            {
                                myFangKuaiScript.showFangKuaiCount(myIndexFangKuaiInfoList[i].ObjectType, myIndexFangKuaiInfoList[i].ColorType, myIndexFangKuaiInfoList[i].count);
                            }
                        }
                        else
                        {
                            // A frozen block replays its attack animation, sped up by the time
                            // already elapsed since fsTime. For example, 3300 elapsed gives 6600 /
                            // (6600 - 3300) = 2, twice the normal speed. Once 6600 or more has
                            // elapsed, the scale stays 0.
                            int diffTime = ServerTimestamp - myIndexFangKuaiInfoList[i].fsTime;
                            float timeScale = 0;
                            if (6600 - diffTime > 0)
                            {
                                timeScale = 6600f / (6600 - diffTime);
                            }
                            myFangKuaiScript.PlayerAttack(false, myIndexFangKuaiInfoList[i].ObjectType, myIndexFangKuaiInfoList[i].ColorType, timeScale);
                        }
                    }
                    // The opponent's board is redrawn by the same rules but adds nothing to the
                    // occupancy map.
                    FangKuaiNormalScript otherFangKuaiScript = this.getNormalFangKuaiScript("play2", getPositionLetterIndex(i));
                    otherFangKuaiScript.clear();
                    if (otherIndexFangKuaiInfoList[i] != null)
                    {
                        if (!otherIndexFangKuaiInfoList[i].isFreeze)
                        {
                            if (otherIndexFangKuaiInfoList[i].count == 1)
                            {
                                otherFangKuaiScript.showFangKuai(otherIndexFangKuaiInfoList[i].ObjectType, otherIndexFangKuaiInfoList[i].ColorType);
                            }
                            else
                            {
                                otherFangKuaiScript.showFangKuaiCount(otherIndexFangKuaiInfoList[i].ObjectType, otherIndexFangKuaiInfoList[i].ColorType, otherIndexFangKuaiInfoList[i].count);
                            }
                        }
                        else
                        {
                            long diffTime = ServerTimestamp - otherIndexFangKuaiInfoList[i].fsTime;
                            float timeScale = 0;
                            if (6600 - diffTime > 0)
                            {
                                timeScale = 6600f / (6600 - diffTime);
                            }
                            otherFangKuaiScript.PlayerAttack(false, otherIndexFangKuaiInfoList[i].ObjectType, otherIndexFangKuaiInfoList[i].ColorType, timeScale);
                        }
                    }
                }
            }
            else
            {
                // Mirror of the branch above, with play2 as this client's board.
                for (int i = 0; i < 48; i++)
                {
                    FangKuaiNormalScript myFangKuaiScript = this.getNormalFangKuaiScript("play2", getPositionLetterIndex(i));
                    myFangKuaiScript.clear();
                    if (myIndexFangKuaiInfoList[i] != null)
                    {
                        this.fangKuaiPositionInfoMap.Add(getPositionLetterIndex(i), true);
                        if (!myIndexFangKuaiInfoList[i].isFreeze)
                        {
                            if (myIndexFangKuaiInfoList[i].count == 1)
                            {
                                myFangKuaiScript.showFangKuai(myIndexFangKuaiInfoList[i].ObjectType, myIndexFangKuaiInfoList[i].ColorType);
                            }
                            else
                            {
                                myFangKuaiScript.showFangKuaiCount(myIndexFangKuaiInfoList[i].ObjectType, myIndexFangKuaiInfoList[i].ColorType, myIndexFangKuaiInfoList[i].count);
                            }
                        }
                        else
                        {
                            float diffTime = ServerTimestamp - myIndexFangKuaiInfoList[i].fsTime;
                            float timeScale = 0;
                            if (6600f - diffTime > 0)
                            {
                                timeScale = 6600f / (6600f - diffTime);
                            }
                            myFangKuaiScript.PlayerAttack(false, myIndexFangKuaiInfoList[i].ObjectType, myIndexFangKuaiInfoList[i].ColorType, timeScale);
                        }
                    }
                    FangKuaiNormalScript otherFangKuaiScript = this.getNormalFangKuaiScript("play1", getPositionLetterIndex(i));
                    otherFangKuaiScript.clear();
                    if (otherIndexFangKuaiInfoList[i] != null)
                    {
                        if (!otherIndexFangKuaiInfoList[i].isFreeze)
                        {
                            if (otherIndexFangKuaiInfoList[i].count == 1)
                            {
                                otherFangKuaiScript.showFangKuai(otherIndexFangKuaiInfoList[i].ObjectType, otherIndexFangKuaiInfoList[i].ColorType);
                            }
                            else
                            {
                                otherFangKuaiScript.showFangKuaiCount(otherIndexFangKuaiInfoList[i].ObjectType, otherIndexFangKuaiInfoList[i].ColorType, otherIndexFangKuaiInfoList[i].count);
                            }
                        }
                        else
                        {
                            int diffTime = ServerTimestamp - otherIndexFangKuaiInfoList[i].fsTime;
                            float timeScale = 0;
                            if (6600 - diffTime > 0)
                            {
                                timeScale = 6600f / (6600 - diffTime);
                            }
                            otherFangKuaiScript.PlayerAttack(false, otherIndexFangKuaiInfoList[i].ObjectType, otherIndexFangKuaiInfoList[i].ColorType, timeScale);
                        }
                    }
                }
            }
            // Setting start directly re-enables clicks and passive polling after a pause.
            this.gameState = EGameRoomState.start;
        }
    }

    /// <summary>
    /// Reads the slot from the button name, "1" to "3". The click is refused during cooldown, for a
    /// passive slot, or when a limited skill has no uses left.
    /// </summary>
    public void skillClick(GameObject skillBtn)
    {
        int skillBtnIndex = int.Parse(skillBtn.name) - 1;
        GameSkillInfo skillInfo = this.skillInfoArray[skillBtnIndex];
        if (skillInfo.isCdGoing)
        {
            return;
        }
        if (!skillInfo.isActive)
        {
            return;
        }
        if (skillInfo.isCalculateResidue)
        {
            if (skillInfo.residueCount <= 0)
            {
                return;
            }
        }
        // In the props tutorial, any click that passes these checks hides the hint on slot 0, and
        // the cooldown callbacks show it again.
        if (this.gameModel == EGameModel.PropsTutorial)
        {
            this.skillBtnArray[0].Find("TutorialHint").gameObject.SetActive(false);
        }

        // While a seat-selection mode is active, only a click on the slot whose cancel mark is
        // showing has an effect: it leaves the mode and removes the select_single marker. Any
        // other skill click is ignored.
        if (this.isUseAggregation || this.isUseChaosFangkuaiForSelf || this.isUseChaosFangkuaiForOther)
        {
            if (this.skillCancelArray[skillBtnIndex].gameObject.GetActive())
            {
                if (isUseAggregation)
                {
                    this.isUseAggregation = false;
                    this.skillCancelArray[skillBtnIndex].gameObject.SetActive(false);
                    if (this.playIndex == "play1")
                    {
                        this.destoryEffet(this.center1.Find(EPropsEffectName.select_single.ToString()));
                    }
                    else
                    {
                        this.destoryEffet(this.center2.Find(EPropsEffectName.select_single.ToString()));
                    }
                }
                else if (this.isUseChaosFangkuaiForSelf)
                {
                    this.isUseChaosFangkuaiForSelf = false;
                    this.skillCancelArray[skillBtnIndex].gameObject.SetActive(false);
                    if (this.playIndex == "play1")
                    {
                        this.destoryEffet(this.center1.Find(EPropsEffectName.select_single.ToString()));
                    }
                    else
                    {
                        this.destoryEffet(this.center2.Find(EPropsEffectName.select_single.ToString()));
                    }
                }
                else if (this.isUseChaosFangkuaiForOther)
                {
                    this.isUseChaosFangkuaiForOther = false;
                    this.skillCancelArray[skillBtnIndex].gameObject.SetActive(false);
                    if (this.playIndex == "play1")
                    {
                        this.destoryEffet(this.center2.Find(EPropsEffectName.select_single.ToString()));
                    }
                    else
                    {
                        this.destoryEffet(this.center1.Find(EPropsEffectName.select_single.ToString()));
                    }
                }
            }
            return;
        }
        // Pop animation: the button jumps to 0.8 scale and grows to 1.15 over 0.2 s.
        skillBtn.transform.localScale = new Vector3(0.8f, 0.8f, 0.8f);
        skillBtn.transform.DOScale(new Vector3(1.15f, 1.15f, 1.15f), 0.2f);
        // These skills need no target. The cooldown starts now, and the request carries only
        // [skillCode].
        if (skillInfo.skillCode == EPropsType.Smoke || skillInfo.skillCode == EPropsType.Shied
            || skillInfo.skillCode == EPropsType.ClockReset || skillInfo.skillCode == EPropsType.ClockInvalid
            || skillInfo.skillCode == EPropsType.CriticalStrike
            || skillInfo.skillCode == EPropsType.ChaosIndex)
        {
            this.skillCd(skillInfo);
            PhotonNetwork.RaiseEvent(eventSkillUse, LitJson.JsonMapper.ToJson(new object[] { skillInfo.skillCode }), false, null);
        }
        else if (skillInfo.skillCode == EPropsType.Aggregation)
        {
            // Targeted skills only enter selection mode here. The marker goes on the board to be
            // clicked: this client's own board for Aggregation and ChaosFangkuaiForSelf, and the
            // opponent's for ChaosFangkuaiForOther. The cooldown starts in selectUseSkillPosition
            // once a seat is picked.
            this.isUseAggregation = true;
            if (this.playIndex == "play1")
            {
                this.playPropsEffet(EPropsEffectName.select_single.ToString(), this.center1, true);
            }
            else
            {
                this.playPropsEffet(EPropsEffectName.select_single.ToString(), this.center2, true);
            }
            this.skillCancelArray[skillBtnIndex].gameObject.SetActive(true);
        }
        else if (skillInfo.skillCode == EPropsType.ChaosFangkuaiForSelf)
        {
            this.isUseChaosFangkuaiForSelf = true;
            if (this.playIndex == "play1")
            {
                this.playPropsEffet(EPropsEffectName.select_single.ToString(), this.center1, true);
            }
            else
            {
                this.playPropsEffet(EPropsEffectName.select_single.ToString(), this.center2, true);
            }
            this.skillCancelArray[skillBtnIndex].gameObject.SetActive(true);
        }
        else if (skillInfo.skillCode == EPropsType.ChaosFangkuaiForOther)
        {
            this.isUseChaosFangkuaiForOther = true;
            if (this.playIndex == "play1")
            {
                this.playPropsEffet(EPropsEffectName.select_single.ToString(), this.center2, true);
            }
            else
            {
                this.playPropsEffet(EPropsEffectName.select_single.ToString(), this.center1, true);
            }
            this.skillCancelArray[skillBtnIndex].gameObject.SetActive(true);
        }
        // The use sound plays for every click that got past the checks above.
        this.gamePropAudioManager.PlaySound(GamePropAudioManager.AudioClipName.use_skill, GamePropAudioManager.AudioType.SFX, false, 0.4f);
    }

    /// <summary>
    /// Sends a passive skill request for the first slot that holds skillCode, after starting that
    /// slot's cooldown. Nothing is sent for a limited skill with no uses left or for a code that no
    /// slot holds. isCdGoing is not checked here, so a PassiveShied request from attackFangKuai
    /// goes out even during its cooldown; Update checks cooldown itself before calling.
    /// </summary>
    public void passiveSkillUse(int skillCode, string data)
    {
        for (int i = 0; i < 3; i++)
        {
            GameSkillInfo skillInfo = this.skillInfoArray[i];
            if (skillCode == skillInfo.skillCode)
            {
                if (skillInfo.isCalculateResidue)
                {
                    if (skillInfo.residueCount <= 0)
                    {
                        return;
                    }
                }
                // The use count and cooldown change before the request is sent, whatever the room
                // does with it.
                this.passiveSkillCd(skillInfo);
                PhotonNetwork.RaiseEvent(eventSkillUse, LitJson.JsonMapper.ToJson(new object[] { skillCode, data }), false, null);
                break;
            }
        }
    }

    /// <summary>
    /// Leaves the selection mode and removes the marker from the board it was shown on. It then
    /// starts the cooldown on the first slot with that code, hides that slot's cancel mark and
    /// sends [skillCode, seat name].
    /// </summary>
    private void selectUseSkillPosition(int skillCode, string positionIndex)
    {
        if (skillCode == EPropsType.Aggregation)
        {
            this.isUseAggregation = false;
            if (this.playIndex == "play1")
            {
                this.destoryEffet(this.center1.Find(EPropsEffectName.select_single.ToString()));
            }
            else
            {
                this.destoryEffet(this.center2.Find(EPropsEffectName.select_single.ToString()));
            }
        }
        else if (skillCode == EPropsType.ChaosFangkuaiForSelf)
        {
            this.isUseChaosFangkuaiForSelf = false;
            if (this.playIndex == "play1")
            {
                this.destoryEffet(this.center1.Find(EPropsEffectName.select_single.ToString()));
            }
            else
            {
                this.destoryEffet(this.center2.Find(EPropsEffectName.select_single.ToString()));
            }
        }
        else if (skillCode == EPropsType.ChaosFangkuaiForOther)
        {
            this.isUseChaosFangkuaiForOther = false;
            if (this.playIndex == "play1")
            {
                this.destoryEffet(this.center2.Find(EPropsEffectName.select_single.ToString()));
            }
            else
            {
                this.destoryEffet(this.center1.Find(EPropsEffectName.select_single.ToString()));
            }
        }
        for (int i = 0; i < 3; i++)
        {
            GameSkillInfo skillInfo = this.skillInfoArray[i];
            if (skillInfo.skillCode == skillCode)
            {
                this.skillCd(skillInfo);
                this.skillCancelArray[skillInfo.skillIndex].gameObject.SetActive(false);
                break;
            }
        }
        PhotonNetwork.RaiseEvent(eventSkillUse, LitJson.JsonMapper.ToJson(new object[] { skillCode, positionIndex }), false, null);
    }

    /// <summary>
    /// For a limited skill, one use is taken: the label shows the new count with a short pop, and
    /// icon_not appears at 0. The cooldown overlay then drains from full to empty over cdTime
    /// seconds while isCdGoing blocks clicks. When it ends, the slot flashes and, in the props
    /// tutorial, slot 0 shows its hint again.
    /// </summary>
    private void skillCd(GameSkillInfo skillInfo)
    {
        if (skillInfo.isCalculateResidue)
        {
            skillInfo.residueCount--;
            this.skillResidueCountArray[skillInfo.skillIndex].text = "" + skillInfo.residueCount;
            this.skillResidueCountArray[skillInfo.skillIndex].transform.localScale = new Vector3(0.5f, 0.5f, 0.5f);
            this.skillResidueCountArray[skillInfo.skillIndex].transform.DOScale(1, 0.2f);
            if (skillInfo.residueCount == 0)
            {
                this.skillIconNotArray[skillInfo.skillIndex].gameObject.SetActive(true);
            }
        }
        Image skillCdimgImage = this.skillCdArray[skillInfo.skillIndex];
        this.skillIconBlackArray[skillInfo.skillIndex].gameObject.SetActive(true);
        skillInfo.isCdGoing = true;
        skillCdimgImage.fillAmount = 1;
        skillCdimgImage.DOFillAmount(0, skillInfo.cdTime).OnComplete(() =>
        {
            skillInfo.isCdGoing = false;
            this.skillIconBlackArray[skillInfo.skillIndex].gameObject.SetActive(false);
            this.skillShanBaiArray[skillInfo.skillIndex].Play();
            if (this.gameModel == EGameModel.PropsTutorial)
            {
                if (skillInfo.skillIndex == 0)
                {
                    this.skillBtnArray[0].Find("TutorialHint").gameObject.SetActive(true);
                }
            }
        });
    }

    /// <summary>
    /// Does the same bookkeeping as skillCd without the label. With cdTime 0 the slot never enters
    /// cooldown, so Update requests it again on the next frame until a limited count reaches 0.
    /// </summary>
    private void passiveSkillCd(GameSkillInfo skillInfo)
    {
        if (skillInfo.isCalculateResidue)
        {
            skillInfo.residueCount--;
            if (skillInfo.residueCount == 0)
            {
                this.skillIconNotArray[skillInfo.skillIndex].gameObject.SetActive(true);
            }
        }
        if (skillInfo.cdTime > 0)
        {
            Image skillCdimgImage = this.skillCdArray[skillInfo.skillIndex];
            this.skillIconBlackArray[skillInfo.skillIndex].gameObject.SetActive(true);
            skillInfo.isCdGoing = true;
            skillCdimgImage.fillAmount = 1;
            skillCdimgImage.DOFillAmount(0, skillInfo.cdTime).OnComplete(() =>
            {
                skillInfo.isCdGoing = false;
                this.skillIconBlackArray[skillInfo.skillIndex].gameObject.SetActive(false);
            });
        }
    }

    /// <summary>
    /// The opening cooldown at game start is a fixed 10 seconds for every slot, whatever its
    /// cdTime. When it ends, active slots also flash and show the tutorial hint, while passive
    /// slots only lose the dark icon and play the sound.
    /// </summary>
    private void publicCd(GameSkillInfo skillInfo)
    {
        if (skillInfo.isActive)
        {
            Image skillCdimgImage = this.skillCdArray[skillInfo.skillIndex];
            this.skillIconBlackArray[skillInfo.skillIndex].gameObject.SetActive(true);
            skillInfo.isCdGoing = true;
            skillCdimgImage.fillAmount = 1;
            skillCdimgImage.DOFillAmount(0, 10).OnComplete(() =>
            {
                skillInfo.isCdGoing = false;
                this.skillIconBlackArray[skillInfo.skillIndex].gameObject.SetActive(false);
                this.gamePropAudioManager.PlaySound(GamePropAudioManager.AudioClipName.cd_finish, GamePropAudioManager.AudioType.SFX, false, 0.4f);
                this.skillShanBaiArray[skillInfo.skillIndex].Play();
                if (this.gameModel == EGameModel.PropsTutorial)
                {
                    this.skillBtnArray[0].Find("TutorialHint").gameObject.SetActive(true);
                }
            });
        }
        else
        {
            Image skillCdimgImage = this.skillCdArray[skillInfo.skillIndex];
            this.skillIconBlackArray[skillInfo.skillIndex].gameObject.SetActive(true);
            skillInfo.isCdGoing = true;
            skillCdimgImage.fillAmount = 1;
            skillCdimgImage.DOFillAmount(0, 10).OnComplete(() =>
            {
                skillInfo.isCdGoing = false;
                this.skillIconBlackArray[skillInfo.skillIndex].gameObject.SetActive(false);
                this.gamePropAudioManager.PlaySound(GamePropAudioManager.AudioClipName.cd_finish, GamePropAudioManager.AudioType.SFX, false, 0.4f);
            });
        }
    }

    /// <summary>
    /// Applies a skill result. data is the second element of [skillCode, data] and, for most codes,
    /// is parsed as a result object. A skill that acts on the user shows on the user's board, and
    /// one that acts on the opponent shows on the other board: Smoke used by play1, for example,
    /// shows on center2.
    /// </summary>
    public void skillFinish(string eventPlayIndex, string jsonStr)
    {
        object[] dataArray = JsonMapper.ToObject<object[]>(jsonStr);
        int skillCode = int.Parse(dataArray[0].ToString());
        string data = dataArray[1].ToString();
        if (skillCode == EPropsType.Smoke)
        {
            if (eventPlayIndex == EGamePlayName.play1)
            {
                this.playPropsEffet(EPropsEffectName.smoke.ToString(), this.center2, true);
            }
            else
            {
                this.playPropsEffet(EPropsEffectName.smoke.ToString(), this.center1, true);
            }
        }
        else if (skillCode == EPropsType.Shied)
        {
            // The shield marker goes on the user's center, and shieldSuccess later replaces it
            // with shield_2.
            if (eventPlayIndex == EGamePlayName.play1)
            {
                this.playPropsEffet(EPropsEffectName.shield_1.ToString(), this.center1, true);
            }
            else
            {
                this.playPropsEffet(EPropsEffectName.shield_1.ToString(), this.center2, true);
            }
        }
        else if (skillCode == EPropsType.CriticalStrike)
        {
            // critical_strike_1 marks the user's pending strike. attackFangKuai or shieldSuccess
            // removes it.
            if (eventPlayIndex == EGamePlayName.play1)
            {
                this.playPropsEffet(EPropsEffectName.critical_strike_1.ToString(), this.center1, true);
            }
            else
            {
                this.playPropsEffet(EPropsEffectName.critical_strike_1.ToString(), this.center2, true);
            }
        }
        else if (skillCode == EPropsType.ClockReset)
        {
            // Clock reset redraws the listed seats on the board of the user's opponent.
            Assets.FangKuai.Scripts.game.Extensions.AttackFinishResult attackInfoResult = JsonMapper.ToObject<Assets.FangKuai.Scripts.game.Extensions.AttackFinishResult>(data);
            if (attackInfoResult.attackInfoList.Count > 0)
            {
                if (eventPlayIndex == EGamePlayName.play1)
                {
                    foreach (FangKuaiInfo info in attackInfoResult.attackInfoList)
                    {
                        FangKuaiNormalScript fankuaiGameObject = this.getNormalFangKuaiScript(EGamePlayName.play2, info.FangKuaiIndex);
                        fankuaiGameObject.afreshClock(info.ObjectType, info.ColorType);
                    }
                }
                else
                {
                    foreach (FangKuaiInfo info in attackInfoResult.attackInfoList)
                    {
                        FangKuaiNormalScript fankuaiGameObject = this.getNormalFangKuaiScript(EGamePlayName.play1, info.FangKuaiIndex);
                        fankuaiGameObject.afreshClock(info.ObjectType, info.ColorType);
                    }
                }
                this.gamePropAudioManager.PlaySound(GamePropAudioManager.AudioClipName.clock_reset, GamePropAudioManager.AudioType.SFX, false, 0.4f);
            }
        }
        else if (skillCode == EPropsType.Aggregation)
        {
            // Aggregation clears every seat in removeArray on the user's board, updating occupancy
            // when that board is this client's. It then shows the merged block with its count on
            // fangKuaiIndex, which stays occupied. Colours 1 to 4 pick the red, yellow, blue or
            // green effect, and any other value plays none.
            Assets.FangKuai.Scripts.game.Extensions.AggregationResult result = JsonMapper.ToObject<Assets.FangKuai.Scripts.game.Extensions.AggregationResult>(data);
            if (result.count > 0)
            {
                foreach (string removeIndex in result.removeArray)
                {
                    if (eventPlayIndex == playIndex)
                    {
                        this.removePositionInfo(removeIndex);
                    }
                    FangKuaiNormalScript fangkuaiGameObject = this.getNormalFangKuaiScript(eventPlayIndex, removeIndex);
                    fangkuaiGameObject.clear();
                }
                FangKuaiNormalScript resultFangKuaiGameObject = this.getNormalFangKuaiScript(eventPlayIndex, result.fangKuaiIndex);
                resultFangKuaiGameObject.showFangKuaiCount(EFangKuaiObjectType.FangKuai, result.color, result.count);
                if (result.color == 1)
                {
                    this.playPropsEffet(EPropsEffectName.aggregation_red.ToString(), resultFangKuaiGameObject.positionParent, true);
                }
                else if (result.color == 2)
                {
                    this.playPropsEffet(EPropsEffectName.aggregation_yellow.ToString(), resultFangKuaiGameObject.positionParent, true);
                }
                else if (result.color == 3)
                {
                    this.playPropsEffet(EPropsEffectName.aggregation_blue.ToString(), resultFangKuaiGameObject.positionParent, true);
                }
                else if (result.color == 4)
                {
                    this.playPropsEffet(EPropsEffectName.aggregation_green.ToString(), resultFangKuaiGameObject.positionParent, true);
                }
                this.gamePropAudioManager.PlaySound(GamePropAudioManager.AudioClipName.aggregation, GamePropAudioManager.AudioType.SFX, false, 0.4f);
            }
        }
        else if (skillCode == EPropsType.ChaosIndex)
        {
            // The side that did not use ChaosIndex gets 3 redirected shots. If the opponent used
            // it, this client's count becomes 3; otherwise the opponent's count does. Any earlier
            // effect on that board is removed first, so only one remains.
            if (eventPlayIndex != playIndex)
            {
                this.chaosOrientationCountMy = 3;
            }
            else
            {
                this.chaosOrientationCountOther = 3;
            }
            if (eventPlayIndex == EGamePlayName.play1)
            {
                if (this.chaosOrientationPlay2Transform != null)
                {
                    this.destoryEffet(this.chaosOrientationPlay2Transform);
                    this.chaosOrientationPlay2Transform = null;
                }
                this.chaosOrientationPlay2Transform = this.playPropsEffet(EPropsEffectName.chaos_orientation.ToString(), this.center2, true);
            }
            else
            {
                if (this.chaosOrientationPlay1Transform != null)
                {
                    this.destoryEffet(this.chaosOrientationPlay1Transform);
                    this.chaosOrientationPlay1Transform = null;
                }
                this.chaosOrientationPlay1Transform = this.playPropsEffet(EPropsEffectName.chaos_orientation.ToString(), this.center1, true);
            }
        }
        else if (skillCode == EPropsType.ChaosFangkuaiForSelf)
        {
            // Redraws the listed seats on the user's board and plays the coloured effect on the
            // target seat's parent object. Colours 1 to 4 work as for Aggregation.
            Assets.FangKuai.Scripts.game.Extensions.ChaosFangkuaiResult result = JsonMapper.ToObject<Assets.FangKuai.Scripts.game.Extensions.ChaosFangkuaiResult>(data);
            FangKuaiNormalScript resultFangKuaiGameObject = this.getNormalFangKuaiScript(eventPlayIndex, result.positionIndex);
            if (result.color == 1)
            {
                this.playPropsEffet(EPropsEffectName.chaos_fangkuai_red.ToString(), resultFangKuaiGameObject.transform.parent, true);
            }
            else if (result.color == 2)
            {
                this.playPropsEffet(EPropsEffectName.chaos_fangkuai_yellow.ToString(), resultFangKuaiGameObject.transform.parent, true);
            }
            else if (result.color == 3)
            {
                this.playPropsEffet(EPropsEffectName.chaos_fangkuai_blue.ToString(), resultFangKuaiGameObject.transform.parent, true);
            }
            else if (result.color == 4)
            {
                this.playPropsEffet(EPropsEffectName.chaos_fangkuai_green.ToString(), resultFangKuaiGameObject.transform.parent, true);
            }
            foreach (FangKuaiInfo fangKuaiInfo in result.newList)
            {
                FangKuaiNormalScript fangkuaiGameObject = this.getNormalFangKuaiScript(eventPlayIndex, fangKuaiInfo.fangKuaiIndex);
                fangkuaiGameObject.clear();
                if (fangKuaiInfo.count > 1)
                {
                    fangkuaiGameObject.showFangKuaiCount(fangKuaiInfo.ObjectType, fangKuaiInfo.ColorType, fangKuaiInfo.count);
                }
                else
                {
                    fangkuaiGameObject.showFangKuai(fangKuaiInfo.ObjectType, fangKuaiInfo.ColorType);
                }
            }
            this.gamePropAudioManager.PlaySound(GamePropAudioManager.AudioClipName.chaos_fangkuai_self, GamePropAudioManager.AudioType.SFX, false, 0.4f);
        }
        else if (skillCode == EPropsType.ChaosFangkuaiForOther)
        {
            Assets.FangKuai.Scripts.game.Extensions.ChaosFangkuaiResult result = JsonMapper.ToObject<Assets.FangKuai.Scripts.game.Extensions.ChaosFangkuaiResult>(data);
            // Does the same redraw on the board of the user's opponent: the other seat's board
            // when this client used the skill, and this client's board when the opponent did.
            if (eventPlayIndex == playIndex)
            {
                FangKuaiNormalScript resultFangKuaiGameObject = this.getNormalFangKuaiScript(otherIndex, result.positionIndex);
                this.playPropsEffet(EPropsEffectName.chaos_fangkuai_more.ToString(), resultFangKuaiGameObject.transform.parent, true);
                foreach (FangKuaiInfo fangKuaiInfo in result.newList)
                {
                    FangKuaiNormalScript fangkuaiGameObject = this.getNormalFangKuaiScript(otherIndex, fangKuaiInfo.fangKuaiIndex);
                    fangkuaiGameObject.clear();
                    if (fangKuaiInfo.count > 1)
                    {
                        fangkuaiGameObject.showFangKuaiCount(fangKuaiInfo.ObjectType, fangKuaiInfo.ColorType, fangKuaiInfo.count);
                    }
                    else
                    {
                        fangkuaiGameObject.showFangKuai(fangKuaiInfo.ObjectType, fangKuaiInfo.ColorType);
                    }
                }
            }
            else
            {
                FangKuaiNormalScript resultFangKuaiGameObject = this.getNormalFangKuaiScript(playIndex, result.positionIndex);
                this.playPropsEffet(EPropsEffectName.chaos_fangkuai_more.ToString(), resultFangKuaiGameObject.transform.parent, true);
                foreach (FangKuaiInfo fangKuaiInfo in result.newList)
                {
                    FangKuaiNormalScript fangkuaiGameObject = this.getNormalFangKuaiScript(playIndex, fangKuaiInfo.fangKuaiIndex);
                    fangkuaiGameObject.clear();
                    if (fangKuaiInfo.count > 1)
                    {
                        fangkuaiGameObject.showFangKuaiCount(fangKuaiInfo.ObjectType, fangKuaiInfo.ColorType, fangKuaiInfo.count);
                    }
                    else
                    {
                        fangkuaiGameObject.showFangKuai(fangKuaiInfo.ObjectType, fangKuaiInfo.ColorType);
                    }
                }
            }
            this.gamePropAudioManager.PlaySound(GamePropAudioManager.AudioClipName.chaos_fangkuai_other, GamePropAudioManager.AudioType.SFX, false, 0.4f);
        }
        else if (skillCode == EPropsType.PassiveShied)
        {
            // Shield clears the listed seats on the user's board, updating occupancy when that
            // board is this client's.
            Assets.FangKuai.Scripts.game.Extensions.PassiveShiedResult result = JsonMapper.ToObject<Assets.FangKuai.Scripts.game.Extensions.PassiveShiedResult>(data);
            if (result.indexList != null)
            {
                foreach (string resultIndex in result.indexList)
                {
                    FangKuaiNormalScript resultFangKuaiGameObject = this.getNormalFangKuaiScript(eventPlayIndex, resultIndex);
                    if (eventPlayIndex == playIndex)
                    {
                        this.removePositionInfo(resultIndex);
                    }
                    resultFangKuaiGameObject.clear();
                    this.playPropsEffet(EPropsEffectName.passive_shied.ToString(), resultFangKuaiGameObject.positionParent, true);
                }
                this.gamePropAudioManager.PlaySound(GamePropAudioManager.AudioClipName.passive_shied, GamePropAudioManager.AudioType.SFX, false, 0.4f);
            }
        }
        else if (skillCode == EPropsType.PassiveDisturb)
        {
            // Disturb redraws the listed seats on the board of the user's opponent.
            Assets.FangKuai.Scripts.game.Extensions.PassiveDisturbResult result = JsonMapper.ToObject<Assets.FangKuai.Scripts.game.Extensions.PassiveDisturbResult>(data);
            for (int i = 0; i < result.indexList.Count; i++)
            {
                FangKuaiInfo resultFangKuaiInfo = result.indexList[i];
                FangKuaiNormalScript resultFangKuaiGameObject;
                if (eventPlayIndex == playIndex)
                {
                    resultFangKuaiGameObject = this.getNormalFangKuaiScript(otherIndex, resultFangKuaiInfo.fangKuaiIndex);
                }
                else
                {
                    resultFangKuaiGameObject = this.getNormalFangKuaiScript(playIndex, resultFangKuaiInfo.fangKuaiIndex);
                }
                resultFangKuaiGameObject.clear();
                if (resultFangKuaiInfo.count > 1)
                {
                    resultFangKuaiGameObject.showFangKuaiCount(resultFangKuaiInfo.ObjectType, resultFangKuaiInfo.ColorType, resultFangKuaiInfo.count);
                }
                else
                {
                    resultFangKuaiGameObject.showFangKuai(resultFangKuaiInfo.ObjectType, resultFangKuaiInfo.ColorType);
                }
                this.playPropsEffet(EPropsEffectName.passive_disturb.ToString(), resultFangKuaiGameObject.positionParent, true);
            }
            this.gamePropAudioManager.PlaySound(GamePropAudioManager.AudioClipName.passive_disturb, GamePropAudioManager.AudioType.SFX, false, 0.4f);
        }
        else if (skillCode == EPropsType.PassiveRemove)
        {
            // Remove clears the listed seats on the user's board.
            Assets.FangKuai.Scripts.game.Extensions.PassiveRemoveResult result = JsonMapper.ToObject<Assets.FangKuai.Scripts.game.Extensions.PassiveRemoveResult>(data);
            foreach (string removeIndex in result.indexList)
            {
                FangKuaiNormalScript resultFangKuaiGameObject;
                if (eventPlayIndex == playIndex)
                {
                    resultFangKuaiGameObject = this.getNormalFangKuaiScript(playIndex, removeIndex);
                    this.removePositionInfo(removeIndex);
                }
                else
                {
                    resultFangKuaiGameObject = this.getNormalFangKuaiScript(otherIndex, removeIndex);
                }
                resultFangKuaiGameObject.clear();
                this.playPropsEffet(EPropsEffectName.passive_remove.ToString(), resultFangKuaiGameObject.positionParent, true);
            }
            this.gamePropAudioManager.PlaySound(GamePropAudioManager.AudioClipName.passive_remove, GamePropAudioManager.AudioType.SFX, false, 0.4f);
        }
        else if (skillCode == EPropsType.PassiveResurgence)
        {
            // Resurgence clears the listed seats on the user's board and plays its effect on the
            // user's center.
            Assets.FangKuai.Scripts.game.Extensions.PassiveResurgenceResult result = JsonMapper.ToObject<Assets.FangKuai.Scripts.game.Extensions.PassiveResurgenceResult>(data);
            foreach (string resultIndex in result.indexList)
            {
                FangKuaiNormalScript resultFangKuaiGameObject;
                if (eventPlayIndex == playIndex)
                {
                    resultFangKuaiGameObject = this.getNormalFangKuaiScript(playIndex, resultIndex);
                    this.removePositionInfo(resultIndex);

                }
                else
                {
                    resultFangKuaiGameObject = this.getNormalFangKuaiScript(otherIndex, resultIndex);
                }
                resultFangKuaiGameObject.clear();
            }
            if (eventPlayIndex == EGamePlayName.play1)
            {
                this.playPropsEffet(EPropsEffectName.passive_resurgence.ToString(), this.center1, true);
            }
            else
            {
                this.playPropsEffet(EPropsEffectName.passive_resurgence.ToString(), this.center2, true);
            }
            this.gamePropAudioManager.PlaySound(GamePropAudioManager.AudioClipName.passive_resurgence, GamePropAudioManager.AudioType.SFX, false, 0.4f);
            // After resurgence fires for this client, its slot shows icon_not.
            if (eventPlayIndex == playIndex)
            {
                foreach (GameSkillInfo skillInfo in skillInfoArray)
                {
                    if (skillInfo.skillCode == EPropsType.PassiveResurgence)
                    {
                        skillIconNotArray[skillInfo.skillIndex].gameObject.SetActive(true);
                        break;
                    }
                }
            }
        }
    }

    /// <summary>
    /// Runs when a shield blocks. On that board's center, shield_1 is replaced by shield_2, and the
    /// opponent's pending critical_strike_1 on the other center is removed if present.
    /// </summary>
    public void shieldSuccess(string eventPlayIndex, string jsonStr)
    {
        if (eventPlayIndex == "play1")
        {
            this.destoryEffet(this.center1.Find(EPropsEffectName.shield_1.ToString()));
            this.playPropsEffet(EPropsEffectName.shield_2.ToString(), this.center1, true);
            Transform critical_state_transfrom = this.center2.Find(EPropsEffectName.critical_strike_1.ToString());
            if (critical_state_transfrom != null)
            {
                this.destoryEffet(this.center2.Find(EPropsEffectName.critical_strike_1.ToString()));
            }
        }
        else
        {
            this.destoryEffet(this.center2.Find(EPropsEffectName.shield_1.ToString()));
            this.playPropsEffet(EPropsEffectName.shield_2.ToString(), this.center2, true);
            Transform critical_state_transfrom = this.center1.Find(EPropsEffectName.critical_strike_1.ToString());
            if (critical_state_transfrom != null)
            {
                this.destoryEffet(this.center1.Find(EPropsEffectName.critical_strike_1.ToString()));
            }
        }
        this.gamePropAudioManager.PlaySound(GamePropAudioManager.AudioClipName.shield_2, GamePropAudioManager.AudioType.SFX, false, 0.4f);
    }

    public FangKuaiNormalScript getNormalFangKuaiScript(string playIndex, string fangkuaiIndexStr)
    {
        FangKuaiNormalScript fangkuaiGameObject = null;
        // Any board name other than "play1" reads the play2 map.
        if (playIndex == "play1")
        {
            // Both a missing seat and a map that is not built yet give null. The maps are filled
            // one seat per frame in buildNormalAndSeat, and room events wait until they are done.
            if (this.fangKuai1ScriptMap != null && !this.fangKuai1ScriptMap.TryGetValue(fangkuaiIndexStr, out fangkuaiGameObject))
            {
                return null;
            }
        }
        else
        {
            if (this.fangKuai2ScriptMap != null && !this.fangKuai2ScriptMap.TryGetValue(fangkuaiIndexStr, out fangkuaiGameObject))
            {
                return null;
            }
        }
        return fangkuaiGameObject;
    }

    /// <summary>
    /// Dictionary.Remove on a seat that is not in the map returns false and changes nothing.
    /// </summary>
    public void removePositionInfo(string fangkuaiIndexStr)
    {
        this.fangKuaiPositionInfoMap.Remove(fangkuaiIndexStr);
    }

    /// <summary>
    /// Dictionary.Add throws on a seat that is already present.
    /// </summary>
    public void setPositionIndex(string fangkuaiIndexStr)
    {
        this.fangKuaiPositionInfoMap.Add(fangkuaiIndexStr, true);
    }

    /// <summary>
    /// 检查是否存在。
    /// </summary>
    /// <param name="fangkuaiIndexStr"></param>
    public bool checkIsExist(string fangkuaiIndexStr)
    {
        return this.fangKuaiPositionInfoMap.ContainsKey(fangkuaiIndexStr);
    }

    /// <summary>
    /// 根据序号返回位置名称，如 A1
    /// </summary>
    public static string getPositionLetterIndex(int index)
    {
        // Integer division picks the row and the remainder picks the column. For example, 13 gives
        // row 1 ("B") and column 13 % 8 + 1 = 6, so "B6". Valid input is 0 to 47; 48 gives row 6,
        // past the end of verticalArray. The float and Parse round trips return the same whole
        // numbers.
        float verticalInt = index / 8;
        char vertical = verticalArray[int.Parse(verticalInt.ToString())];
        float horizontalInt = (index % 8) + 1;
        return vertical + "" + int.Parse(horizontalInt.ToString());
    }

    /// <summary>
    /// 随机返回相邻的空位置，没有则返回原位置。
    /// </summary>
    public string getPositionIndexForOrientation(string indexStr)
    {
        // Parses a seat name into row and column, so "C4" gives row 2 and column 4. Only the
        // second character is read, which covers columns 1 to 8. A letter that is not in
        // verticalArray leaves the row at 0.
        char[] fangkuaiIndex = indexStr.ToCharArray();
        int verticalInt = 0;
        int horizontalInt = int.Parse(fangkuaiIndex[1].ToString());
        for (int i = 0; i < verticalArray.Length; i++)
        {
            if (fangkuaiIndex[0].ToString() == verticalArray[i].ToString())
            {
                verticalInt = i;
                break;
            }
        }
        // Checks up to eight neighbours: left and right in the same row, plus the row above and
        // the row below with their diagonals. Each neighbour that is not in this client's
        // occupancy map becomes a candidate. For example, A1 can only offer A2, B1 and B2.
        List<string> alternateIndexList = new List<string>();
        if (horizontalInt > 1)
        {
            //0-1
            if (!this.fangKuaiPositionInfoMap.ContainsKey(verticalArray[verticalInt] + (horizontalInt - 1).ToString()))
            {
                alternateIndexList.Add(verticalArray[verticalInt] + (horizontalInt - 1).ToString());
            }
        }
        if (horizontalInt < 8)
        {
            //0+1
            if (!this.fangKuaiPositionInfoMap.ContainsKey(verticalArray[verticalInt] + (horizontalInt + 1).ToString()))
            {
                alternateIndexList.Add(verticalArray[verticalInt] + (horizontalInt + 1).ToString());
            }
        }
        if (verticalInt > 0)
        {
            //-1
            if (!this.fangKuaiPositionInfoMap.ContainsKey(verticalArray[verticalInt - 1] + horizontalInt.ToString()))
            {
                alternateIndexList.Add(verticalArray[verticalInt - 1] + horizontalInt.ToString());
            }
        }
        if (verticalInt > 0 && horizontalInt < 8)
        {
            //-1+1
            if (!this.fangKuaiPositionInfoMap.ContainsKey(verticalArray[verticalInt - 1] + (horizontalInt + 1).ToString()))
            {
                alternateIndexList.Add(verticalArray[verticalInt - 1] + (horizontalInt + 1).ToString());
            }
        }
        if (verticalInt > 0 && horizontalInt > 1)
        {
            //-1-1
            if (!this.fangKuaiPositionInfoMap.ContainsKey(verticalArray[verticalInt - 1] + (horizontalInt - 1).ToString()))
            {
                alternateIndexList.Add(verticalArray[verticalInt - 1] + (horizontalInt - 1).ToString());
            }
        }
        if (verticalInt < 5)
        {
            //+1
            if (!this.fangKuaiPositionInfoMap.ContainsKey(verticalArray[verticalInt + 1] + horizontalInt.ToString()))
            {
                alternateIndexList.Add(verticalArray[verticalInt + 1] + horizontalInt.ToString());
            }
        }
        if (verticalInt < 5 && horizontalInt < 8)
        {
            //+1+1
            if (!this.fangKuaiPositionInfoMap.ContainsKey(verticalArray[verticalInt + 1] + (horizontalInt + 1).ToString()))
            {
                alternateIndexList.Add(verticalArray[verticalInt + 1] + (horizontalInt + 1).ToString());
            }
        }
        if (verticalInt < 5 && horizontalInt > 1)
        {
            //+1-1
            if (!this.fangKuaiPositionInfoMap.ContainsKey(verticalArray[verticalInt + 1] + (horizontalInt - 1).ToString()))
            {
                alternateIndexList.Add(verticalArray[verticalInt + 1] + (horizontalInt - 1).ToString());
            }
        }
        // Random.Range with int bounds excludes the upper bound, so every candidate can be picked.
        if (alternateIndexList.Count > 0)
        {
            return alternateIndexList[UnityEngine.Random.Range(0, alternateIndexList.Count)];
        }
        else
        {
            return indexStr;
        }
    }

    /// <summary>
    /// 获得可出现方块位置剩余个数
    /// </summary>
    public int getResiduSeatCount()
    {
        // Counts only this client's board: 10 occupied seats leave 48 - 10 = 38.
        return 48 - this.fangKuaiPositionInfoMap.Count;
    }
}
