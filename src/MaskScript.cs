/*
 * Closes a panel by destroying this object's parent, either on a click registered through
 * EventTriggerListener in Start or through ClosePanel, which plays a tap sound first.
 */
using UnityEngine;

public class MaskScript : MonoBehaviour {

	// Use this for initialization
	void Start () {
        EventTriggerListener.Get(this.gameObject).onClick = delegate (GameObject g) {

            Destroy(this.gameObject.transform.parent.gameObject);
        };
    }

    public void ClosePanel()
    {
        AudioManagerSingleton.instance.PlaySound(AudioManagerSingleton.AudioClipName.btn_tap, AudioManagerSingleton.AudioType.SFX, false, 1f);
        Destroy(this.gameObject.transform.parent.gameObject);
    }
}
