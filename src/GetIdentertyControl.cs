/*
 * Button handler that writes the string returned by a native plugin function into a UI Text.
 */
using UnityEngine;
using UnityEngine.UI;
using System.Runtime.InteropServices;

public class GetIdentertyControl : MonoBehaviour {

    public Text Verdorid;

    public void OnClickButton()
    {
        Verdorid.text = _GetVerdorid();
    }

    [DllImport("__Internal")]
    static extern string _GetVerdorid();


}
