/*
 * Serializable container that JsonUtility turns into and from JSON.
 */
using System.Collections.Generic;

[System.Serializable]
public class FangKuaiStore
{
    public List<FangKuaiInfo> fangKuaiInfoList = new List<FangKuaiInfo>();
}
