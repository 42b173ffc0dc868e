/*
 * Starts a single-player props tutorial match when the click-path step fires. It creates a hidden,
 * server-named Photon room that runs the props fight plugin and is flagged isTutorial, then calls
 * SkillUtil.Close().
 */
using System.Collections;
using UnityEngine;

using ExitGames.Client.Photon;

public class PropTutorialScript : MonoBehaviour,ClickPathSpecialEvent
{

    public void specialEvent(GameObject obj)
    {
        RoomOptions roomOptions = new RoomOptions();
        roomOptions.MaxPlayers = 1;
        roomOptions.PlayerTtl = -1;
        roomOptions.EmptyRoomTtl = 10000;
        roomOptions.IsVisible = false;
        roomOptions.Plugins = new string[] { "PropsFightPlugin" };
        ExitGames.Client.Photon.Hashtable roomProperties = new ExitGames.Client.Photon.Hashtable();
        roomProperties.Add("isTutorial", true);
        roomOptions.CustomRoomProperties = roomProperties;
        PhotonNetwork.CreateRoom(null, roomOptions, null);
        SkillUtil.Close();
    }
}
