/*
 * Lazily builds one shared instance holding Unity's player Java class, then passes a path to the
 * current Android activity's "install" method as a java.io.File.
 */
using System;
using UnityEngine;

public class APKInstall
{
    private static APKInstall instance = null;

    private AndroidJavaClass UnityPlayer;

    private AndroidJavaClass Intent;

    private AndroidJavaClass Uri;

    private AndroidJavaObject currentActivity;

    public static APKInstall GetInstance()
    {
        if (instance == null)
        {
            instance = new APKInstall();
            // Must run before installAPP, which reads UnityPlayer; that field stays null until set
            // here.
            instance.initProxy();
        }
        return instance;
    }

    private void initProxy()
    {
        this.UnityPlayer = new AndroidJavaClass("com.unity3d.player.UnityPlayer");
    }

    public void installAPP(string path)
    {
        this.currentActivity = this.UnityPlayer.GetStatic<AndroidJavaObject>("currentActivity");//这一行主要用来获取当前上下文之类的东西
        // The activity is fetched on each call, and the path is wrapped as a Java String, then a
        // File.
        this.currentActivity.Call("install", new AndroidJavaObject("java.io.File", new AndroidJavaObject("java.lang.String", path)));
    }
}
