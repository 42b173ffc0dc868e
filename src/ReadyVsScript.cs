/*
 * Sits on a child of the ReadyScript object and forwards playFinish to its vsFinish.
 */
using UnityEngine;

public class ReadyVsScript : MonoBehaviour
{
    ReadyScript readyScript;

    // Use this for initialization
    public void Start()
    {
        readyScript = this.transform.parent.GetComponent<ReadyScript>();
    }


    public void playFinish()
    {
        readyScript.vsFinish();
    }
}
