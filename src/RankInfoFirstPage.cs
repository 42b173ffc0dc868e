/*
 * Builds the rank panel and requests the first page of the all-players ranking. Init destroys any
 * old RankPanel under Main, creates a fresh one, fills the MyInfo section from PlayerInfo.UserInfo
 * and calls getAllRankList for page 1. requestCallBack parses the reply and keeps page 1 in cache.
 * State is held in static fields shared by both calls.
 */
using UnityEngine;
using BestHTTP;
using LitJson;
using UnityEngine.UI;

public static class RankInfoFirstPage {

    public static RankInfoResult cache;

    static GameObject item, grid;
    static int sumPage = 1;
    static Text myRank;
    static int currentMaxPage;
    static int currentItemCount;

    public static void Init() {
        if (GameMethod.CanvasMain.Find("RankPanel") != null)
            MonoBehaviour.Destroy(GameMethod.CanvasMain.Find("RankPanel").gameObject);
        // A zero scale means the new panel starts with no visible size.
        GameObject content = GameMethod.creatMainPanel("Prefab/Rank/RankPanel", new Vector3(0, 0, -100), Vector3.zero);
        item = content.transform.Find("Grid/ItemTemp").gameObject;
        grid = content.transform.Find("Grid").gameObject;
        // MyInfo is looked up on the panel's parent, Main, not inside the new panel.
        Transform t = content.transform.parent.Find("MyInfo");
        t.Find("NickName").GetComponent<Text>().text = PlayerInfo.UserInfo.nickName;
        t.Find("head").GetComponent<Image>().sprite = ResourceUtil.getSprite("UI/Main/Head/" + PlayerInfo.UserInfo.headImg);
        t.Find("Integral").GetComponent<Text>().text = PlayerInfo.UserInfo.integral + "";
        // A country of 0 is shown with sprite 1.
        t.Find("Country").GetComponent<Image>().sprite = ResourceUtil.getSprite("UI/Main/Country/" + (PlayerInfo.UserInfo.country == 0 ? 1 : PlayerInfo.UserInfo.country));
        myRank= t.Find("Rank").GetComponent<Text>();
        Singleton<HttpHelper>.Instance.getAllRankList(1, requestCallBack);
    }
    
    public static void requestCallBack(HTTPRequest request, HTTPResponse response) {
        // A null response and a reply whose result is false are both ignored, so cache keeps its
        // previous value.
        if (response != null) {
            RankInfoResult rankInfo = JsonMapper.ToObject<RankInfoResult>(response.DataAsText);
            if (rankInfo.result) {
            // 第一次请求
                if (rankInfo.currentPage == 1) {
                // 缓存数据
                    cache = rankInfo;
                    if (rankInfo.users.Count > 0) {
                        for (int i = cache.users.Count - 1; i >= 0 ; i--) {
                        }
                        // Only updated when the first page has users, so an empty first page
                        // leaves the old count.
                        currentItemCount = cache.users.Count;
                    }
                // 上一页的数据
                } else if (rankInfo.users.Count > 0) {
                    foreach (UserInfo userInfo in rankInfo.users) {
                        
                    }
                }
            }
        }
    }
}
