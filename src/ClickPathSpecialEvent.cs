using UnityEngine;

/// <summary>
/// A tutorial step's own action for a click on its target, used instead of the target's handler
/// (StepScript with clickPathSpecialEvent set).
/// </summary>
public interface ClickPathSpecialEvent {

    void specialEvent(GameObject obj);
}
