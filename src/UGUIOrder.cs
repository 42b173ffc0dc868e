/*
 * Puts this object above its siblings by removing each sibling's Canvas and giving this object an
 * override-sorting Canvas at order. It does nothing when isUI is false.
 */
using UnityEngine;

public class UGUIOrder : MonoBehaviour {
    public int order;
    public bool isUI = true;
    public void SetPop() {
        if (isUI) {
            //把同级其他ui的canvas销毁确保当前界面是最顶层界面
            for (int i = 0; i < transform.parent.childCount; i++) {
                if (transform.parent.GetChild(i) == transform) {
                    continue;
                }
                var can = transform.parent.GetChild(i).GetComponent<Canvas>();
                if (can != null) {
                    // Destroying a component takes effect at the end of the frame.
                    Destroy(can);
                }
            }

            Canvas c = this.GetComponent<Canvas>();
            if (c == null) {
                c = this.gameObject.AddComponent<Canvas>();
            }
            c.overrideSorting = true;
            c.sortingOrder = order;
        }
    }
}
