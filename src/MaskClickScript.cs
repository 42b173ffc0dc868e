/*
 * Click handler that destroys the parent object of this component's transform.
 */
using UnityEngine;

public class MaskClickScript : MonoBehaviour {

    public void onclick()
    {
        Destroy(this.transform.parent.gameObject);
    }

}
