using UnityEngine;

/// <summary>
/// Process-wide settings. CurrentChannel identifies the distribution channel of this build.
/// </summary>
public class SDKInfo
{
    /// <summary>
    ///友盟统计KEY
    /// </summary>
	public static string UMengKey = "YOUR_UMENG_APP_KEY";
    /// <summary>
    /// 当前渠道
    /// </summary>
    public static string CurrentChannel = "TapTap";

}
