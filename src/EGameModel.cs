// <summary>
// 游戏模式枚举
// </summary >
public enum EGameModel
{
    /// <summary>
    /// 普通排位赛
    /// </summary>
    Ranking ,
    /// <summary>
    /// 排位赛新手引导
    /// </summary>
    RankingTutorial ,
    /// <summary>
    /// 排位赛练习模式
    /// </summary>
    RankingPractice ,
    /// <summary>
    /// 好友对战模式
    /// </summary>
    RankingFriend ,

    /// <summary>
    /// 正式道具赛
    /// </summary>
    Props ,
    /// <summary>
    /// 道具赛练习
    /// </summary>
    PropsPractice ,
    /// <summary>
    /// 道具赛新手引导
    /// </summary>
    PropsTutorial   
}
