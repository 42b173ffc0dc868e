/// <summary>
/// 游戏当前状态
/// </summary>
public enum EGameEvent
{
    #region Splash
    //游客登录（免费）
    TouristLogin,
    #endregion
}
