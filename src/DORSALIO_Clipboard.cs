using UnityEngine;

public class DORSALIO_Clipboard
{
    /// <summary>
    /// 入口
    /// </summary>
    public static void CopyToClipboard(string input)
    {
        #if UNITY_EDITOR
        #elif UNITY_ANDROID
        AndroidJavaObject xj = new AndroidJavaObject("com.dortaria.square.PluginActivity");
                xj.Call("CopyTextToClipboard", input);
        #endif
    }
}
