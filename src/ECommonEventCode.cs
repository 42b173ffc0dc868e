/// <summary>
/// Photon event codes of the ranked fight (GameFightScript). The values follow EEventCode where it
/// names the same event, and the props codes of GamePropsScript for load, start and refresh.
/// </summary>
public enum ECommonEventCode : byte
{
    /// <summary>
    /// 客 -> 服: the start animation has finished (EEventCode.GameStart_cts).
    /// </summary>
    initComplete = 0,
    packFangKuai = 2,
    clickShootFangKuai = 3,
    shootFangKuai = 4,
    shootFinish = 5,
    attackFangKuai = 6,
    attackFangKuaiFinish = 7,
    gameOver = 8,
    autoShootFangKuai = 10,
    /// <summary>
    /// 客 -> 服: an auto shot came while a manual shot was in flight; asks for the next one
    /// (EEventCode.ShootFangKuaiAutoFail_cts).
    /// </summary>
    autoShootNextFangKuai = 11,
    /// <summary>
    /// 客 -> 服: asks for the whole board after a pause or a rejoin; answered by
    /// refreshFangKuaiInfo.
    /// </summary>
    pauseGame = 12,
    refreshFangKuaiInfo = 13,
    /// <summary>
    /// 客 -> 服: the fight scene is loaded (the props mode's load event is 14 too).
    /// </summary>
    startGame = 14,
    /// <summary>
    /// 客 -> 服: a shot countdown ran out (EEventCode.CountDownFinish_cts).
    /// </summary>
    calculateFangKuai = 16,
    hintShow = 100,
}
