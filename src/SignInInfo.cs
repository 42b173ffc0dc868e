using UnityEngine;

/// <summary>
/// Static sign-in state, which starts at zero days and not signed in.
/// </summary>
public static class SignInInfo
{
    /// <summary>
    /// 已签到天数
    /// </summary>
    public static int checkinDays = 0;

    /// <summary>
    /// 当前签到状态
    /// </summary>
    public static bool checkined;

    /// <summary>
    /// 初始化信息
    /// </summary>
    public static bool initInfo;
}
