using UnityEngine;

public static class Util {

    /// <summary>
    /// Folder for downloaded updates, ending with "/". CheckVersionState deletes and remakes it, so
    /// it is a folder of its own under persistentDataPath.
    /// </summary>
    public static string DataPath {
        get { return Application.persistentDataPath + "/update/"; }
    }
}
