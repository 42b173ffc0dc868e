/// <summary>
/// Values run from 0 to 16 in declaration order, GameStart_cts through CountDownFinish_cts.
/// Inserting a member renumbers every later one.
/// </summary>
public enum EEventCode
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
    AttackFangKuaiFinish_stc,
    /// <summary>
    /// 分出胜负
    /// 服 ->  客
    /// </summary>
    GameOver_stc,
    AttackFail_cts,
    ShootFangKuaiAuto_stc,
    ShootFangKuaiAutoFail_cts,

    /// <summary>
    /// 客户端将自己的方块初始化并通知远端游戏基础数据
    /// </summary>
    InitFangKuaiInfo_cts,
    FangKuaiIndexInfo_stc,

    /// <summary>
    /// 客户端打包的时候初始化自己的方块通知远端
    /// </summary>
    initPackFangKuai_cts,

    ShootFinishCalculate_cts,
    /// <summary>
    /// 倒计时结束事件（counttimer == maxgametime)
    /// </summary>
    CountDownFinish_cts,

    /// <summary>
    /// Set to 100, apart from the sequential codes. A member added after it would take 101.
    /// </summary>
    hint_cts = 100,
}
