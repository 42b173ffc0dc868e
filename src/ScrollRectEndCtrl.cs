/*
 * Fills a leaderboard grid from paged server replies and shows the player's own name, avatar,
 * score, country and rank beside it. Start fills the player panel and starts init, which draws any
 * cached first page and then asks for page 1. Every request is sent from addItem with
 * requestCallBack as its reply handler. Page 1 rewrites rows by rank through refreshChild, while
 * later pages append rows through addChild, which numbers them from currentItemCount.
 * currentMaxPage, sumPage and requestFinish are shared by the drag handler, addItem and the
 * callback, so a drag only asks for a new page once the previous reply has been handled.
 */
using LitJson;
using System.Collections;

using BestHTTP;

using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;
using DG.Tweening;
using System.Collections.Generic;

/// <summary>
/// Paged leaderboard of all players or friends, chosen by type. Pages are requested one at a time
/// as the list is dragged toward its end. Page 1 of all players is kept in RankInfoFirstPage.cache,
/// so it shows at once next time and is then refreshed.
/// </summary>
public class ScrollRectEndCtrl : MonoBehaviour, IEndDragHandler{
    
    public Scrollbar scrollbar;
    [SerializeField]
    public RankType type;
    /// <summary>
    /// Highest page received so far; it starts at 0, so the first addItem asks for page 1.
    /// </summary>
    private int currentMaxPage; //当前最大页
    /// <summary>
    /// Rows in the grid counted from rank 1; addChild increments it and uses the new value as the
    /// row's rank and name.
    /// </summary>
    private int currentItemCount; //当前已加载item数量
    ScrollRect scrollRect;
    GameObject item;
    GameObject grid;
    /// <summary>
    /// Starts false, so drags are ignored until the first reply has been handled; requestCallBack
    /// sets it true even when the response is null or result is false.
    /// </summary>
    private bool requestFinish;
    /// <summary>
    /// Starts at 1 so the first addItem passes its page check (0 &lt; 1); the real total comes from
    /// the page 1 reply.
    /// </summary>
    private int sumPage = 1;
    public Sprite firstSprite;
    public Sprite secondSprite;
    public Sprite thirdSprite;

    Text myRank;
    void Start() {
        scrollRect = transform.GetComponent<ScrollRect>();
        item = transform.Find("Grid/ItemTemp").gameObject;
        grid = transform.Find("Grid").gameObject;
        // The player panel is the child named MyInfo of this object's grandparent; its rank text
        // is only filled later, by setSelfRank from the cache or from page 1.
        Transform me = transform.parent.parent.Find("MyInfo");
        me.Find("NickName").GetComponent<Text>().text = PlayerInfo.UserInfo.nickName;
        me.Find("head").GetComponent<Image>().sprite = ResourceUtil.getSprite("UI/Main/Head/" + PlayerInfo.UserInfo.headImg);
        me.Find("Integral").GetComponent<Text>().text = PlayerInfo.UserInfo.integral+string.Empty;
        // Country 0 is shown with the sprite for country 1, the same fallback the rows use.
        me.Find("Country").GetComponent<Image>().sprite = ResourceUtil.getSprite("UI/Main/Country/" + (PlayerInfo.UserInfo.country == 0 ? 1 : PlayerInfo.UserInfo.country));
        myRank = me.Find("Rank").GetComponent<Text>();
        StartCoroutine(init());
    }

    public int CurrentItemCount
    {
        get
        {
            return currentItemCount;
        }

        set
        {
            currentItemCount = value;
        }
    }

    public int CurrentMaxPage
    {
        get
        {
            return currentMaxPage;
        }

        set
        {
            currentMaxPage = value;
        }
    }

    public int SumPage
    {
        get
        {
            return sumPage;
        }

        set
        {
            sumPage = value;
        }
    }

    /// <summary>
    /// Waits for the end of the first frame before drawing rows into the grid.
    /// </summary>
    public IEnumerator init() {
        yield return new WaitForEndOfFrame();
        // The cached page is drawn first. Then addItem requests page 1 again, moving
        // currentMaxPage from 0 to 1 once it arrives, and refreshChild updates the same rows by rank.
        if(RankInfoFirstPage.cache != null && type == RankType.ALL) {
            setSelfRank(RankInfoFirstPage.cache.rank);
            if (RankInfoFirstPage.cache.users.Count > 0) {
                for (int i = 0; i < RankInfoFirstPage.cache.users.Count; i++) {
                    refreshChild(RankInfoFirstPage.cache.users[i], item, grid, i+1);
                } 
            }
        }
        addItem();
    }

    /// <summary>
    /// Asks for another page when the drag ends with the scrollbar at or below currentMaxPage /
    /// (currentMaxPage + 1) and no request is pending; with 1 page loaded the limit is 0.5, with 3
    /// pages it is 0.75.
    /// </summary>
    public void OnEndDrag(PointerEventData eventData)
    {
        if (scrollbar.value <= (float)CurrentMaxPage / (CurrentMaxPage + 1) && requestFinish)
        {
            addItem();
        }
    }

    private void addItem()
    {
        // Sends nothing once every page up to sumPage has arrived; e.g. after page 4 of 4, the
        // check 4 < 4 fails.
        if (CurrentMaxPage < SumPage)
        {
            requestFinish = false;
            // The page counter advances when the page arrives, so a failed page is asked for again.
            if (type == RankType.ALL) {
                HttpHelper.Instance.getAllRankList(CurrentMaxPage + 1, new OnRequestFinishedDelegate(requestCallBack));
            } else if (type == RankType.FRIEND) {
                HttpHelper.Instance.getFriendRankList(CurrentMaxPage + 1, new OnRequestFinishedDelegate(requestCallBack));
            }
        }
    }

    /// <summary>
    /// A null response or a reply with result false leaves the rows and counters as they are, but
    /// requestFinish is still set, so the next qualifying drag asks for the same page again.
    /// </summary>
    public void requestCallBack(HTTPRequest request, HTTPResponse response) {
        if(response != null) {
            var result = JsonMapper.ToObject<RankInfoResult>(response.DataAsText);
            if (result.result)
            { //获取数据成功
                // Taken from the reply rather than incremented, so the counter follows the page
                // the server says it sent.
                CurrentMaxPage = result.currentPage;
                if (result.currentPage == 1)
                {
                    // Page 1 of all players replaces the cache; page 1 sets the page total and the
                    // player's own rank.
                    if (type == RankType.ALL) {
                        RankInfoFirstPage.cache = result;
                    }
                    sumPage = result.sumPage;
                    setSelfRank(result.rank);
                    if (result.users.Count > 0)
                    {
                        for(int i = 0; i < result.users.Count; i++) {
                            refreshChild(result.users[i], item, grid, i+1);
                        }
                        // Later pages number their rows from here; e.g. 20 rows on page 1 make the
                        // first row of page 2 rank 21.
                        currentItemCount = result.users.Count;
                    }
                }
                else
                {
                    if (result.users.Count > 0)
                    {
                        // Rows are appended in reply order, so their ranks follow the server's
                        // ordering.
                        foreach (UserInfo user in result.users)
                        {
                            addChild(user, item, grid);
                        }
                    }
                }
            }
        }
        requestFinish = true;
    }

    /// <summary>
    /// Appends one row cloned from the template o under parent and gives it the next rank, both as
    /// its object name and in its Rank text; refreshChild later finds rows by that name. Returns
    /// null and changes nothing when o or parent is null.
    /// </summary>
    public GameObject addChild(UserInfo user, GameObject o, GameObject parent) {
        if (o == null || parent == null) return null;
        currentItemCount++;
        Transform chiTrans = GameObject.Instantiate(o).transform;
        chiTrans.name = currentItemCount + string.Empty;
        chiTrans.SetParent(parent.transform, false);
        chiTrans.localScale = Vector3.one;
        // Only ranks 1 to 3 get a medal background; other rows keep the template's bg state.
        if (currentItemCount == 1) {
            chiTrans.Find("bg").GetComponent<Image>().sprite = firstSprite;
            chiTrans.Find("bg").GetComponent<Image>().enabled = true;
        } else if (currentItemCount == 2) {
            chiTrans.Find("bg").GetComponent<Image>().sprite = secondSprite;
            chiTrans.Find("bg").GetComponent<Image>().enabled = true;
        } else if (currentItemCount == 3) {
            chiTrans.Find("bg").GetComponent<Image>().sprite = thirdSprite;
            chiTrans.Find("bg").GetComponent<Image>().enabled = true;
        }
        chiTrans.Find("Rank").GetComponent<Text>().text = currentItemCount + string.Empty;
        chiTrans.Find("NickName").GetComponent<Text>().text = user.nickName;
        chiTrans.Find("head").GetComponent<Image>().sprite = ResourceUtil.getSprite("UI/Main/Head/" + user.headImg);
        chiTrans.Find("Integral").GetComponent<Text>().text = user.integral + string.Empty;
        chiTrans.Find("Country").GetComponent<Image>().sprite = ResourceUtil.getSprite("UI/Main/Country/" + (user.country == 0 ? 1 : user.country));

        chiTrans.gameObject.SetActive(true);
        return chiTrans.gameObject;
    }

    /// <summary>
    /// Writes user into the row named after rank, creating and appending a row from the template
    /// only when none exists. Drawing page 1 again therefore updates the cached rows instead of
    /// adding duplicates. It leaves currentItemCount unchanged.
    /// </summary>
    public GameObject refreshChild(UserInfo user, GameObject o, GameObject parent, int rank) {
        if (o == null || parent == null) return null;

        GameObject chiTrans = null;
        // Rows are found by object name, so the template row ItemTemp is never matched.
        if (grid.transform.Find(string.Empty + rank) != null)
        {
            chiTrans = grid.transform.Find(string.Empty + rank).gameObject;
        } else {
            chiTrans = GameObject.Instantiate(o);

            chiTrans.transform.SetParent(parent.transform, false);   
            chiTrans.transform.SetAsLastSibling();
        }

        chiTrans.name = rank+string.Empty;
        chiTrans.transform.localScale = Vector3.one; 
        if (rank == 1) {
            chiTrans.transform.Find("bg").GetComponent<Image>().sprite = firstSprite;
            chiTrans.transform.Find("bg").GetComponent<Image>().enabled = true;
        } else if (rank == 2) {
            chiTrans.transform.Find("bg").GetComponent<Image>().sprite = secondSprite;
            chiTrans.transform.Find("bg").GetComponent<Image>().enabled = true;
        } else if (rank == 3) {
            chiTrans.transform.Find("bg").GetComponent<Image>().sprite = thirdSprite;
            chiTrans.transform.Find("bg").GetComponent<Image>().enabled = true;
        }
        chiTrans.transform.Find("Rank").GetComponent<Text>().text = rank + string.Empty;
        chiTrans.transform.Find("NickName").GetComponent<Text>().text = user.nickName;
        chiTrans.transform.Find("head").GetComponent<Image>().sprite = ResourceUtil.getSprite("UI/Main/Head/" + user.headImg);
        chiTrans.transform.Find("Integral").GetComponent<Text>().text = user.integral + string.Empty;
        chiTrans.transform.Find("Country").GetComponent<Image>().sprite = ResourceUtil.getSprite("UI/Main/Country/" + (user.country == 0 ? 1 : user.country));

        chiTrans.gameObject.SetActive(true);
        return chiTrans;
    }

    /// <summary>
    /// Rank 0 means the player has no rank and shows a fixed label instead of a number.
    /// </summary>
    private void setSelfRank(int rank) {
        if (rank == 0)
        {
            myRank.text = "无排名";
        } else {
            myRank.text = rank + string.Empty;
        }
    }
}
