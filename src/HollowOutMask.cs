using UnityEngine;

/// <summary>
/// The tutorial's dark mask with a hole. SetTarget points the hole at the object the step
/// highlights; the hole follows that object while it moves.
/// </summary>
public class HollowOutMask : MonoBehaviour {

    public RectTransform target;

    /// <summary>
    /// World position and size of the hole.
    /// </summary>
    public Vector3 holeCenter;
    public Vector2 holeSize;

    public void SetTarget(RectTransform target) {
        this.target = target;
        refreshHole();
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

    void LateUpdate() {
        refreshHole();
    }

    private void refreshHole() {
        if (target == null) {
            return;
        }
        holeCenter = target.position;
        holeSize = target.sizeDelta;
    }
}
