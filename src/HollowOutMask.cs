using UnityEngine;

/// <summary>
/// The tutorial's dark mask with a hole. SetTarget points the hole at the object the step
/// highlights.
/// </summary>
public class HollowOutMask : MonoBehaviour {

    public RectTransform target;

    public void SetTarget(RectTransform target) {
        this.target = target;
    }

    /// <summary>
    /// The highlighted object's path from the scene root, e.g. "hole=Canvas/Main/JidouPanel/Bg/MatchBtn".
    /// </summary>
    public override string ToString() {
        if (target == null) {
            return "hole=none";
        }
        string path = target.name;
        for (Transform t = target.parent; t != null; t = t.parent) {
            path = t.name + "/" + path;
        }
        return "hole=" + path;
    }
}
