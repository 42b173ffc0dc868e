/// <summary>
/// key
/// </summary>
public enum EEventPropsCode
{
    /// <summary>
    /// 新开一局游戏，开始匹配对手  
    /// 客 ->  服
    /// cts
    /// </summary> 
    GameStart_cts,
    /// <summary>
    /// 匹配对手成功，游戏开始  
    /// 服 -> 客
    /// </summary>
    MatchSuccess,
    /// <summary>
    /// 游戏打包方块，游戏开始后第一个动作 
    /// 服 ->  客
    /// stc
    /// </summary>
    PackFangKuai_stc,

    /// <summary>
    /// 客户端点击座椅消除，发起方块的发射
    /// 客 ->  服
    /// cts
    /// </summary>
    ClickBaseSeat_cts,
    /// <summary>
    /// 发射方块
    /// 服 ->  客
    /// </summary>
    ShootFangKuai_stc,
    /// <summary>
    /// 发射完成，将计算结果广播给所有客户端
    /// 服 ->  客
    /// </summary>
    ShootFangKuaiFinish_stc,
    /// <summary>
    /// 向对方发射方块
    /// 服 ->  客
    /// stc
    /// </summary>
    AttackFangKuai_stc,
    /// <summary>
    /// Values 0 to 8 follow the same order as EEventCode, so this member is 7 in both.
    /// </summary>
    AttackFangKuaiFinish_stc,
    /// <summary>
    /// 分出胜负
    /// 服 ->  客
    /// </summary>
    GameOver_stc,

    /// <summary>
    /// 客户端将自己的方块初始化并通知远端游戏基础数据
    /// </summary>
    InitFangKuaiInfo_cts = 12,

    /// <summary>
    /// InitFangKuaiInfo_cts is set to 12, which skips 9 to 11. That makes this member 13 and the
    /// next two 14 and 15, the same values these names have in EEventCode.
    /// </summary>
    FangKuaiIndexInfo_stc,

    /// <summary>
    /// 客户端打包的时候初始化自己的方块通知远端
    /// </summary>
    InitPackFangKuai_cts,

    ShootFinishCalculate_cts,
    /// <summary>
    /// Leave_cts is 16 here and GameTimeFinish_cts is 17. In EEventCode, 16 is CountDownFinish_cts.
    /// </summary>
    Leave_cts,

    /// <summary>
    /// 倒计时结束事件（counttimer == maxgametime)
    /// </summary>
    GameTimeFinish_cts,

    #region 使用技能

    /// <summary>
    /// 使用技能
    /// </summary>
    UseSkill_cts = 101,
    /// <summary>
    /// UseSkill_cts is 101, so this member is 102 and ShieldSuccess_stc is 103.
    /// </summary>
    UseSkillFinish_stc,
    /// <summary>
    /// 护盾生效
    /// </summary>
    ShieldSuccess_stc,
    #endregion
}
