/*
 * Returns the native plugin's identifier on iOS players and null on every other platform.
 */
using UnityEngine;
using System.Runtime.InteropServices;

public class IOSDeviceId {

    [DllImport("__Internal")]
    static extern string _GetVerdorid();

    public static string getDeviceId() {

        if (Application.platform == RuntimePlatform.IPhonePlayer) {
            return _GetVerdorid();
        }
        return null;
    }
}
