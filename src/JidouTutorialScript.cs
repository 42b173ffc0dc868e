/*
 * Starts a single-player tutorial match when the click-path step fires. It creates a hidden,
 * server-named Photon room for one player that runs the ranking fight plugin and is flagged
 * isTutorial, then removes the JidouPanel if one exists.
 */
using System.Collections;
using UnityEngine;

using ExitGames.Client.Photon;

public class JidouTutorialScript : MonoBehaviour,ClickPathSpecialEvent
{

    public void specialEvent(GameObject obj)
    {
        RoomOptions roomOptions = new RoomOptions();
        roomOptions.MaxPlayers = 1;
        // PlayerTtl -1 keeps a disconnected player's slot indefinitely; the empty room survives
        // 10000 ms.
        roomOptions.PlayerTtl = -1;
        roomOptions.EmptyRoomTtl = 10000;
        roomOptions.IsVisible = false;
        roomOptions.Plugins = new string[] { "RankingFightPlugin" };
        ExitGames.Client.Photon.Hashtable roomProperties = new ExitGames.Client.Photon.Hashtable();
        roomProperties.Add("isTutorial", true);
        roomOptions.CustomRoomProperties = roomProperties;
        PhotonNetwork.CreateRoom(null, roomOptions, null);

        if (GameMethod.CanvasMain.Find("JidouPanel") != null)
        {
            GameObject.Destroy(GameMethod.CanvasMain.Find("JidouPanel").gameObject);
        }
    }
}
