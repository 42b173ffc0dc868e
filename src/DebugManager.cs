/*
 * Collects Unity log messages into a static list and shows them in a scrollable on-screen window.
 * Start subscribes HandleLog to Application.logMessageReceived, and each entry is stamped with the
 * time and level. OnGUI draws show and clear buttons every frame and opens the window while
 * DebugInfo is set. Switch toggles the same flag from other code.
 */
using UnityEngine;
using System.Collections.Generic;
using System;

public class DebugManager : MonoBehaviour
{
	//包含StackTrace

	//是否显示错误信息
	public static bool DebugInfo=false;

	//错误信息
	public static int DebugCount=0;
	/// <summary>
	/// Static, so every instance and the static Switch method share one list.
	/// </summary>
	public  static List<string> errorInfoList=new List<string>();

	public Rect errorInfoWindowRect = new Rect(80, 100, 800, 2000);

	Vector2 errorInfoPos=new Vector2(0,0);

	// Use this for initialization
	void Start ()
	{
		Init();
	}
	
	// Update is called once per frame
	void Update ()
	{
	}



	void Init()
	{
		//订阅
		//并开启回调
		Application.logMessageReceived+=HandleLog;  
	}

	/// <summary>
	/// 本类的外部调用 显示与不显示
	/// </summary>

	public static void Switch()
    {
		DebugInfo=!DebugInfo;
        if (DebugInfo)
        {
			DebugCount++;
			errorInfoList.Clear();
			// When Switch turns the display on, the list is reset and its first row holds how many
			// times Switch has done so, for example "3" on the third time.
			errorInfoList.Add(DebugCount.ToString());
        }
		
	}

	private void OnGUI()
	{
		GUILayout.Space(20);
        if (GUILayout.Button("show",GUILayout.Height(100),GUILayout.Width(100)))
        {
			DebugInfo=!DebugInfo;
        }

		GUILayout.Space(20);
		if (GUILayout.Button("clear",GUILayout.Height(100),GUILayout.Width(100)))
        {
			errorInfoList.Clear();
        }

		if (DebugInfo)
		{
			// GUILayout.Window returns the rect after any dragging, so storing it keeps the window
			// where the user moved it on later frames.
			errorInfoWindowRect = GUILayout.Window(1, errorInfoWindowRect, DebugErrorWindow, "Debug Error Window");
		}
	}

	/// <summary>
	/// debug 窗口
	/// </summary>
	/// <param name="windowID"></param>
	private void DebugErrorWindow(int windowID)
	{
		errorInfoPos=GUILayout.BeginScrollView(errorInfoPos,false,true,GUILayout.Width(700),GUILayout.Height(900));
		
		GUILayout.Space(30);
		GUILayout.BeginVertical();
		foreach (string info in errorInfoList)
		{
			GUILayout.Label(info,GUILayout.Width(1070));
		}
		GUILayout.EndVertical();
		GUILayout.EndScrollView();
	}



/// <param name="stackTrace">堆栈跟踪信息</param>
	private void HandleLog(string logString, string stackTrace, LogType type)
	{
		//获取时间
		string time= System.DateTime.Now.ToString();
        //获取类型
		string logType=string.Empty;
        if (type == LogType.Error)
        {
			logType="Error";
        }
		else if (type==LogType.Exception)
		{
			logType="Exception";
		}
		else if (type==LogType.Warning)
		{
			logType="Warning";
		}
		else if (type==LogType.Log)
		{
			logType="Log";
		}
		
		else if (type==LogType.Assert)
		{
			logType="Assert";
		}
		
        string tempLog=time+"  Level-"+logType+":";

		//加入到List集合中
		if (type == LogType.Log || type == LogType.Error || type == LogType.Exception)
		{

		// Warnings and asserts get a level label but are never stored. Log, Error and Exception
		// entries each add two rows, one for the message and one for the stack trace.
		errorInfoList.Add(tempLog+logString);
		errorInfoList.Add(tempLog+stackTrace);
		}
	}
}
