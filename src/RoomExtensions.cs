/*
 * Reads and writes game state as Photon room custom properties: a game-over flag, each player's
 * head image, stored block lists serialized with Unity's JsonUtility, and per-player cached attack
 * counts serialized with LitJson. Setters send a Hashtable holding only the changed key through
 * SetCustomProperties. Getters look the key up in CustomProperties and fall back to false, an
 * empty string, a new store or null when it is absent. Several methods use PhotonNetwork.room
 * rather than the room argument.
 */
using System.Collections.Generic;
using ExitGames.Client.Photon;
using UnityEngine;

public static class RoomExtensions 
{
    /// <summary>
    /// Returns the raw property value, or null for a null room or a missing key.
    /// </summary>
    public static object GetRoomInfo(this Room room, string key) {
        object roomInfo = null;
        if (room != null && room.CustomProperties.TryGetValue(key, out roomInfo)) {
            return roomInfo;
        }
        return null;
    }
    public static void SetGameOver (this Room room) {
        // Outside a room nothing is sent.
        if (PhotonNetwork.inRoom) {
            Hashtable setGameOverHash = new Hashtable();
            setGameOverHash[$"gameOver"] = true;
            room.SetCustomProperties(setGameOverHash);
        }
    }
    public static bool GetGameOver (this Room room) {
        string key = $"gameOver";
        object gameOverObj;
        if (room != null && room.CustomProperties.TryGetValue(key, out gameOverObj)) {
            // Throws InvalidCastException if the stored value is not a bool.
            return (bool) gameOverObj;
        }
        return false;
    }
    public static void SetHeadImage(this Room room, string playIndex, string headImage) {
        Hashtable headImageHash = new Hashtable();
        // Any playIndex other than "play1", including null, writes play2Head.
        if (playIndex == "play1") {
            headImageHash[$"play1Head"] = headImage;
        } else {
            headImageHash[$"play2Head"] = headImage;
        }
        room.SetCustomProperties(headImageHash);
    }
    public static string GetHeadImage(this Room room, string playIndex) {
        string key;
        if (playIndex == "play1") {
            key = $"play1Head";
        } else {
            key = $"play2Head";
        }
        object headImage;
        if (room != null && room.CustomProperties.TryGetValue(key, out headImage)) {
            return (string) headImage;
        }
        return string.Empty;
    }

    public static FangKuaiStore GetStoreFangKuai(this Room room, int part) {
        // For part 2 the key is "StoreFangKuai2", the same key SaveStoreFangKuaiForSelf writes.
        string key = $"StoreFangKuai{part}";
        object fangKuaiObj;
        if (PhotonNetwork.room.CustomProperties.TryGetValue(key, out fangKuaiObj)) {
            return JsonUtility.FromJson<FangKuaiStore>(fangKuaiObj.ToString());
        } else {
            return new FangKuaiStore();
        }
    }
    public static void SaveStoreFangKuaiForSelf (this Room room, FangKuaiStore fangKuaiStore, int part) {
        Hashtable update_fangkuaiHash = new Hashtable();
        update_fangkuaiHash[$"StoreFangKuai{part}"] = JsonUtility.ToJson(fangKuaiStore);
        PhotonNetwork.room.SetCustomProperties(update_fangkuaiHash);
    }

    public static void addCacheAttackFangKuai (this Room room,string playIndex, int attackCount) {
        // A missing key makes the getter return null, so the list starts empty. With "[3]" stored
        // and attackCount 2, "[3,2]" is written back.
        List<int> cacheFangKuai = GetCacheAttackFangKuai(PhotonNetwork.room,playIndex) ?? new List<int>();
        cacheFangKuai.Add(attackCount);

        Hashtable update_roomCacheHash = new Hashtable();
        update_roomCacheHash[$"{playIndex}-CacheAttack"] = LitJson.JsonMapper.ToJson(cacheFangKuai);
        PhotonNetwork.room.SetCustomProperties(update_roomCacheHash);
    }
    public static List<int> GetCacheAttackFangKuai(this Room room, string playIndex) {
        string key = $"{playIndex}-CacheAttack";
        object attackCacheObj;
        if (PhotonNetwork.room.CustomProperties.TryGetValue(key, out attackCacheObj)) {
            return LitJson.JsonMapper.ToObject<List<int>>(attackCacheObj.ToString());
        } else {
            return null;
        }
    }
}
