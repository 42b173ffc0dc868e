/*
 * Finds the scene canvas tagged MainCanvas and caches it, exposes child panels under it by fixed
 * names, and builds panels from Resources prefabs parented under its Main child. The ads helper is
 * instantiated from a prefab on first access, and its component is cached in a static field. The
 * script getters at the end search for an object named Main on every call instead of caching it.
 */
using UnityEngine;

public static class GameMethod {

    static UnityAdsHelper adsGameObj;

    static Transform uguiCanvas;
    public static Transform UguiCanvas {
        get {
            // Unity's overloaded null check also treats a destroyed canvas as null, so the tag
            // lookup reruns once the old canvas is gone; if nothing is tagged, null is returned.
            if (uguiCanvas == null) {
                var o = GameObject.FindWithTag("MainCanvas");
                if (o != null) {
                    uguiCanvas = o.transform;
                }
            }
            return uguiCanvas;
        }
    }

    public static Transform CanvasMain {
        get { return UguiCanvas.Find("Main"); }
    }

    public static Transform CanvasGame {
        get { return UguiCanvas.Find("Game").Find("Game"); }
    }

    public static Transform CanvasReady {
        // Ready(Clone) is Unity's default name for an instantiated copy; creatMainPanel renames
        // its copies, so panels it builds never carry this name.
        get { return UguiCanvas.Find("Ready(Clone)"); }
    }

    public static UnityAdsHelper AdsGameObj {
        get {
            if (adsGameObj == null) {
                createAdsGameObj("Prefab/Common/UnityAdsHelper");
            }
            return adsGameObj;
        }
    }

    public static GameObject creatMainPanel(string path) {
        return creatMainPanel(path, Vector3.zero, Vector3.one);
    }


    public static void createAdsGameObj(string path) {
        GameObject pb = Resources.Load(path) as GameObject;

        GameObject go = GameObject.Instantiate(pb);
        go.name = pb.name;

        adsGameObj = go.transform.GetComponent<UnityAdsHelper>();
    }


    public static GameObject creatMainPanel(string path, Vector3 initPosition, Vector3 initSize) {

        GameObject pb = Resources.Load(path) as GameObject;

        GameObject go = GameObject.Instantiate(pb);
        go.name = pb.name;

        // SetParent keeps the world transform, so scale and position are set afterwards in local
        // space.
        go.transform.SetParent(CanvasMain);

        go.transform.localScale = initSize;
        go.transform.localPosition = initPosition;

        // Zero offsets put the rect's edges on its anchors, so with stretch anchors the panel
        // fills Main.
        go.GetComponent<RectTransform>().offsetMin = Vector2.zero;
        go.GetComponent<RectTransform>().offsetMax = Vector2.zero;

        return go;
    }

    public static ShareScript getShareScript {
        get { return GameObject.Find("Main").GetComponent<ShareScript>(); }
    }

    public static ChatServerScript getChatServerScript {
        get { return GameObject.Find("Main").GetComponent<ChatServerScript>(); }
    }

    public static PhotonServerScript getPhotonServerScript {
        get { return GameObject.Find("Main").GetComponent<PhotonServerScript>(); }
    }

}
