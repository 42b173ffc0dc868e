using UnityEngine;

public static class GameObjectExtension {

    /// <summary>
    /// The object's own active flag (activeSelf).
    /// </summary>
    public static bool GetActive(this GameObject go) {
        return go.activeSelf;
    }
}
