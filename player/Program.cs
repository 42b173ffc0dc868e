// Plays the part of the Unity player: makes the scene's root objects, then runs frames and takes commands from standard input.
using System;
using System.Text;
using UnityEngine;
using UnityEngine.UI;

public static class Player
{
    public static int Main(string[] args)
    {
        Console.OutputEncoding = Encoding.UTF8;
        Debug.Log("GAME_SERVER=" + Environment.GetEnvironmentVariable("GAME_SERVER") + " PHOTON_SERVER=" + Environment.GetEnvironmentVariable("PHOTON_SERVER")
            + " GAME_DATA=" + EngineHost.DataFolder);
        BuildScene();
        return EngineHost.RunPlayer(Console.In, Console.Out);
    }

    /// <summary>The scene's root objects: the UI canvas, the "Main" object with the game's root scripts, and the debug overlay.</summary>
    public static void BuildScene()
    {
        // First, so that its log window holds the lines from the start on.
        new GameObject("DebugManager").AddComponent<DebugManager>();
        var canvas = new GameObject("Canvas", typeof(Canvas)) { tag = "MainCanvas" };
        // ReadyScript places the versus doors by the canvas size.
        ((RectTransform)canvas.transform).sizeDelta = new Vector2(720, 1280);
        var main = Child(canvas, "Main");
        Child(main, "UpdateTipText").AddComponent<Text>();
        Child(main, "FillBg").AddComponent<Image>();
        var fill = Child(main.transform.Find("FillBg").gameObject, "Fill").AddComponent<Image>();
        fill.type = Image.Type.Filled;
        fill.fillAmount = 0;
        Child(main, "ShopPanel").transform.localScale = Vector3.zero;

        var root = new GameObject("Main");
        root.AddComponent<MainScript>();
        root.AddComponent<ChatServerScript>();
        root.AddComponent<PhotonServerScript>();
        root.AddComponent<ShareScript>();

    }

    static GameObject Child(GameObject parent, string name)
    {
        var go = new GameObject(name);
        go.transform.SetParent(parent.transform, false);
        return go;
    }
}
