/*
 * Hands this object's parent transform to GameScript.destoryEffet delTime seconds after the object
 * is enabled again. The first OnEnable only sets init, so the timer starts from the second enable
 * onward.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class EffetAutoDestruction : MonoBehaviour
{
    private GameScript gameScript;
    public float delTime;
    private bool init;
    // Start is called before the first frame update
    void Start()
    {
        gameScript = GameMethod.CanvasGame.GetComponent<GameScript>();
    }



    public void OnEnable()
    {
        if (init)
        {
            StartCoroutine(hideEffet(delTime, this.transform.parent));
        }
        if (!init)
        {
            init = true;
        }
    }

    IEnumerator hideEffet(float time, Transform effect)
    {
        yield return new WaitForSeconds(time);
        gameScript.destoryEffet(effect);
    }
}
