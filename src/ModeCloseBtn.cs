/*
 * Destroys this button's parent, taking the button with it.
 */
using UnityEngine;

public class ModeCloseBtn : MonoBehaviour {
    
    public void onclick()
    {
        GameObject.Destroy(transform.parent.gameObject);
    }
}
