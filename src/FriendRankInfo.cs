/*
 * Runs a static friend side panel: Init builds it from a friendship message, keeps each friend
 * under its pin in two maps, one ordered by integral and one by online state then integral, and
 * draws them as rows in two scroll grids of which one is visible at a time. Pending requests live
 * in approveDic, drawn as rows at the top of the integral grid and as a lobby badge. Any change to
 * membership or integral rebuilds both lists: sort, destroy every row, re-create the rows and
 * record each position in pinRank or pinOnlineRank. The integral list must be rebuilt first
 * because online rows show the integral rank. Init must run before the other members, since it
 * creates the panel and the collections they read.
 */
using System;
using System.Collections.Generic;
using LitJson;
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.Events;
using DG.Tweening;
using UnityEngine.SceneManagement;
using BestHTTP;
using UnityEngine.Networking;
using Hashtable = ExitGames.Client.Photon.Hashtable;

public static class FriendRankInfo
{
	/// <summary>
	/// Friends keyed by pin. Its enumeration order is the ranking order that sortIntegral builds,
	/// and each entry's position gives its integral rank.
	/// </summary>
	private static Dictionary<string, FriendValue> friendIntegralDic;
	/// <summary>
	/// Holds the same pins as friendIntegralDic, because every add and remove changes both
	/// together. It is ordered by sortOnline instead.
	/// </summary>
	private static Dictionary<string, FriendValue> friendOnlineDic;
	/// <summary>
	/// Pending friend requests keyed by pin. A non-empty map is what turns on the lobby badge in
	/// newFriendTip.
	/// </summary>
	private static Dictionary<string, FriendValue> approveDic;
	/// <summary>
	/// Pin to 1-based integral rank. Online rows read it, so every pin in friendOnlineDic needs an
	/// entry here before the online list is built.
	/// </summary>
	private static Dictionary<string, int> pinRank = new Dictionary<string, int>();
	private static Dictionary<string, int> pinOnlineRank = new Dictionary<string, int>();

	/// <summary>
	/// Pin to row Transform in each grid. The rebuild methods use these maps to find and destroy
	/// the old rows; the status handlers use them to update a single row in place.
	/// </summary>
	private static SortedDictionary<string, Transform> IntegralItems;
	private static SortedDictionary<string, Transform> OnlineItems;

	private static Transform firendPanel;
	private static GameObject SortRankBtn;
	private static GameObject SortOnlineBtn;
	private static GameObject AddBtn;
	private static GameObject RemoveBtn;
	private static GameObject RemoveBtnBg;

	private static Transform IntegralGrid;
	private static Transform OnlineGrid;
	private static Transform IntegralRect;
	private static Transform OnlineRect;

	private static GameObject ApplyTemp;
	private static GameObject FriendTemp;
	private static GameObject OnlineFriendTemp;

	/// <summary>
	/// Whether the panel is in delete mode. When it is, the Remove buttons are shown on every row
	/// except the player's own.
	/// </summary>
	private static RemoveBtnStatus removeStatus;
	private static InputField SearchNameInput;


	/// <summary>
	/// The mode comes from which panel exists under the main canvas. Jidou is checked first, so it
	/// wins if both panels exist, and None turns off invites.
	/// </summary>
	public static CurrentMode CurrentMode
	{
		get
		{
			Transform jidouPanel = GameMethod.CanvasMain.Find("JidouPanel");
			Transform propPanel = GameMethod.CanvasMain.Find("PropPanel");

			if (jidouPanel != null)
			{
				return CurrentMode.Jidou;
			}
			else if (propPanel != null)
			{
				return CurrentMode.Prop;
			}
			else
			{
				return CurrentMode.None;
			}
		}
	}

	/// <summary>
	/// Rebuilds the same dictionary instance in place with integrals in descending order, and
	/// returns it. Callers then read ranks by enumerating the result. List.Sort is not stable, so
	/// friends with equal integrals have no fixed order between them.
	/// </summary>
	public static Dictionary<string, FriendValue> sortIntegral(Dictionary<string, FriendValue> dic)
	{
		List<KeyValuePair<string, FriendValue>> myList = new List<KeyValuePair<string, FriendValue>>(dic);
		myList.Sort((KeyValuePair<string, FriendValue> s1, KeyValuePair<string, FriendValue> s2) =>
		{
			return s2.Value.Integral.CompareTo(s1.Value.Integral);
		}
		);

		// The dictionary is cleared and refilled from the sorted list. That refill is what turns
		// the sorted order into insertion order, and callers enumerate in that order.
		dic.Clear();
		foreach (KeyValuePair<string, FriendValue> item in myList)
		{
			dic.Add(item.Key, item.Value);
		}

		return dic;
	}
	/// <summary>
	/// Sorts with every status of 1 or more ahead of lower statuses, then by integral in descending
	/// order. For example, A (status 1, integral 100), B (status 0, integral 500) and C (status 2,
	/// integral 300) come out as C, A, B.
	/// </summary>
	public static Dictionary<string, FriendValue> sortOnline(Dictionary<string, FriendValue> dic)
	{
		List<KeyValuePair<string, FriendValue>> myList = new List<KeyValuePair<string, FriendValue>>(dic);
		myList.Sort((KeyValuePair<string, FriendValue> s1, KeyValuePair<string, FriendValue> s2) =>
		{
			int i1;
			int i2;
			// Both operands are reversed (s2 before s1), which makes the result descending: the
			// "online" flag 1 sorts ahead of 0.
			i1 = s2.Value.OnlineStatus >= 1 ? 1 : 0;
			i2 = s1.Value.OnlineStatus >= 1 ? 1 : 0;

			int result = i1.CompareTo(i2);
			if (result == 0)
			{
				result = s2.Value.Integral.CompareTo(s1.Value.Integral);
				return result;
			}

			return result;
		}
		);

		dic.Clear();
		foreach (KeyValuePair<string, FriendValue> item in myList)
		{
			dic.Add(item.Key, item.Value);
		}
		return dic;
	}

	/// <summary>
	/// Syncs the lobby friend-button badge with approveDic. It returns when the lobby panel is
	/// missing.
	/// </summary>
	public static void newFriendTip()
	{
		Transform lobbyInfoPanel=GameMethod.CanvasMain.Find("LobbyInfoPanel");
		Transform newFriendTip=null;
		if(lobbyInfoPanel!=null){
			newFriendTip=lobbyInfoPanel.Find("BtnPanel/FriendBtn/Tip");
		}else{
			return;
		}

		if(newFriendTip!=null){
			if(approveDic!=null && approveDic.Count>0){
				// A tween only starts when the active state actually changes, so repeated calls do
				// not restart the grow or shrink animation.
				if(!newFriendTip.gameObject.GetActive()){
					newFriendTip.gameObject.SetActive(true);
					newFriendTip.DOScale(new Vector3(1f,1f),1f).SetEase(Ease.InOutBack);
				}
			}else{
				if(newFriendTip.gameObject.GetActive()){
					// The badge is deactivated only after the one-second shrink completes, so it
					// animates out rather than vanishing.
					newFriendTip.DOScale(new Vector3(0,0,0),1f).SetEase(Ease.InOutBack).OnComplete(()=>{
						newFriendTip.gameObject.SetActive(false);
					});
				}
			}
		}
	}

	/// <summary>
	/// Brings the panel forward with a z offset and last-sibling order, enables the click-catching
	/// mask and slides the content to x 376 over 0.3 s. Invite buttons are then shown only when a
	/// game-mode panel is open.
	/// </summary>
	public static void show()
	{
		EventTrigger.trigger(EventTrigger.FriendList);

		firendPanel.localPosition = new Vector3(0, 0, -120);
		firendPanel.SetAsLastSibling();

		firendPanel.Find("Mask").gameObject.SetActive(true);
		firendPanel.Find("Content").GetComponent<RectTransform>().DOAnchorPosX(376, 0.3f, false).SetEase(Ease.OutQuad);

		if(CurrentMode!=CurrentMode.None){
			refreshInvite(true);
		}else{
			refreshInvite(false);
		}
	}

	/// <summary>
	/// Reverses show. It also leaves delete mode and restores the ranking tab, so the panel always
	/// reopens in its default state.
	/// </summary>
	public static void hidden()
	{
		firendPanel.localPosition = Vector3.zero;
		
		if (removeStatus == RemoveBtnStatus.Remove)
		{
			removeStatus = RemoveBtnStatus.NotRemove;
			RemoveBtnBg.SetActive(false);
			refreshRemoveStatus();
		}

		if (!IntegralRect.gameObject.GetActive())
		{
			SortRankBtn.transform.GetComponent<Image>().sprite = ResourceUtil.getSprite("UI/Main/Friend/sort_rank_open");
			SortOnlineBtn.transform.GetComponent<Image>().sprite = ResourceUtil.getSprite("UI/Main/Friend/sort_online_close");
			IntegralRect.gameObject.SetActive(true);
			OnlineRect.gameObject.SetActive(false);
		}

		firendPanel.Find("Mask").gameObject.SetActive(false);
		firendPanel.Find("Content").GetComponent<RectTransform>().DOAnchorPosX(-400, 0.3f, false).SetEase(Ease.OutQuad);
	}

	/// <summary>
	/// Destroys any existing panel and replaces every collection with an empty one. Data from an
	/// earlier Init therefore never leaks into a new one.
	/// </summary>
	public static void InitClear()
	{
		if (GameMethod.CanvasMain.Find("FriendPanel") != null)
		{
			UnityEngine.Object.Destroy(GameMethod.CanvasMain.Find("FriendPanel").gameObject);
		}

		friendIntegralDic = new Dictionary<string, FriendValue>();
		friendOnlineDic = new Dictionary<string, FriendValue>();
		approveDic = new Dictionary<string, FriendValue>();

		IntegralItems = new SortedDictionary<string, Transform>();
		OnlineItems = new SortedDictionary<string, Transform>();

		pinRank = new Dictionary<string, int>();
		pinOnlineRank = new Dictionary<string, int>();
	}

	/// <summary>
	/// The order matters here. Requests are added first so their rows are placed above the friend
	/// rows. The integral pass fills pinRank before the online pass reads it. The button handlers
	/// are attached last.
	/// </summary>
	public static void Init(FriendShipMsg friendShipMsg)
	{
		InitClear();


		firendPanel = GameMethod.creatMainPanel("Prefab/Friend/FriendPanel").transform;
		IntegralGrid = firendPanel.Find("Content/Bg1/Bg2/ScrollIntegralRect/Grid");
		IntegralRect = firendPanel.Find("Content/Bg1/Bg2/ScrollIntegralRect");
		OnlineGrid = firendPanel.Find("Content/Bg1/Bg2/ScrollOnlineRect/Grid");
		OnlineRect = firendPanel.Find("Content/Bg1/Bg2/ScrollOnlineRect");

		ApplyTemp = IntegralGrid.Find("ApplyTemp").gameObject;
		FriendTemp = IntegralGrid.Find("FriendTemp").gameObject;
		OnlineFriendTemp = OnlineGrid.Find("FriendTemp").gameObject;

        SortRankBtn = firendPanel.Find("Content/Bg1/Bg2/SortRankBtn").gameObject;
        SortOnlineBtn = firendPanel.Find("Content/Bg1/Bg2/SortOnlineBtn").gameObject;
		AddBtn = firendPanel.Find("Content/Bg1/Bg2/AddBtn").gameObject;
		RemoveBtn = firendPanel.Find("Content/Bg1/Bg2/RemoveBtn").gameObject;
		RemoveBtnBg = firendPanel.Find("Content/Bg1/Bg2/RemoveBtnBg").gameObject;
		
		SearchNameInput = firendPanel.Find("Content/Bg1/Bg2/SearchNameInput").GetComponent<InputField>();

		EventTriggerListener.Get(firendPanel.Find("Mask").gameObject).onClick = (GameObject go) =>
		{
			hidden();
		};

		// Duplicate pins in the apply list overwrite the stored value, but each occurrence still
		// adds another row.
		if (friendShipMsg.applyList != null)
		{
			foreach (UserInfo userInfo in friendShipMsg.applyList)
			{
				if (!approveDic.ContainsKey(userInfo.pin))
				{
					approveDic.Add(userInfo.pin, new FriendValue(userInfo.userId,userInfo.nickName,userInfo.headImg,userInfo.integral,0));
				}
				else
				{
					approveDic[userInfo.pin]=new FriendValue(userInfo.userId,userInfo.nickName,userInfo.headImg,userInfo.integral,0);
				}

				addApplyItem(userInfo.pin);
			}
		}

		newFriendTip();

		if (friendShipMsg.friendList != null)
		{
			foreach (UserInfo userInfo in friendShipMsg.friendList)
			{
				FriendValue friendValue = new FriendValue(userInfo.userId, userInfo.nickName, userInfo.headImg, userInfo.integral, 0);
				// Only the player's own entry starts as online. Every other friend starts offline
				// until statusChange reports otherwise.
				if (userInfo.pin.Equals(PlayerInfo.UserInfo.pin))
				{
					friendValue.OnlineStatus = (int)FriendStatus.ONLINE;
				}
				else
				{
					friendValue.OnlineStatus = (int)FriendStatus.OFFLINE;
				}

				// The same FriendValue is stored in both maps. Later edits made through either map
				// are therefore read back through the other.
				if (!friendIntegralDic.ContainsKey(userInfo.pin))
				{
					friendIntegralDic.Add(userInfo.pin, friendValue);
				}
				else
				{
					friendIntegralDic[userInfo.pin]=friendValue;
				}

				if (!friendOnlineDic.ContainsKey(userInfo.pin))
				{
					friendOnlineDic.Add(userInfo.pin, friendValue);
				}
				else
				{
					friendOnlineDic[userInfo.pin] = friendValue;
				}
			}
		}
		
		if (friendIntegralDic.Count > 0)
		{
			// Ranks are 1-based: the highest integral gets 1.
			int i = 1;
			friendIntegralDic = sortIntegral(friendIntegralDic);
			foreach (KeyValuePair<string, FriendValue> item in friendIntegralDic)
			{
				addIntegralFriendItem(item.Key, item.Value, i);
				if (!pinRank.ContainsKey(item.Key))
				{
					pinRank.Add(item.Key, i);
				}
				else
				{
					pinRank[item.Key]=i;
				}
				i++;

			}
		}


		if (friendOnlineDic.Count > 0)
		{
			int i = 1;
			friendOnlineDic = sortOnline(friendOnlineDic);
			foreach (KeyValuePair<string, FriendValue> item in friendOnlineDic)
			{
				// pinRank[item.Key] cannot miss here, because both maps were filled with the same
				// pins and pinRank was just filled from the integral map.
				addOnlineFriendItem(item.Key, item.Value, pinRank[item.Key], i);
				if (!pinOnlineRank.ContainsKey(item.Key))
				{
					pinOnlineRank.Add(item.Key, i);
				}
				else
				{
					pinOnlineRank[item.Key] = i;
				}
				i++;

			}
		}

		removeStatus = RemoveBtnStatus.NotRemove;



		EventTriggerListener.Get(AddBtn).onClick = (GameObject go)=>
        {
            tapAudio();
            // The typed text is passed as the search key. Empty or whitespace-only input shows a
            // prompt tip instead, and the field is cleared only after a search starts.
            string pin = SearchNameInput.text;
			if(pin!=null && !string.Empty.Equals(pin.Trim())){
				showPersonalInfo(pin);
				SearchNameInput.text=string.Empty;
			}else{
				TipHelper.msgTip("请输入用户ID即可查找");
			}
            
        };

		EventTriggerListener.Get(RemoveBtn).onClick = (GameObject go) =>
		{
            tapAudio();
			removeFriend();
		};


        EventTriggerListener.Get(SortRankBtn).onClick = (GameObject go) =>
        {
            tapAudio();
            SortRankBtn.transform.GetComponent<Image>().sprite = ResourceUtil.getSprite("UI/Main/Friend/sort_rank_open");
            SortOnlineBtn.transform.GetComponent<Image>().sprite = ResourceUtil.getSprite("UI/Main/Friend/sort_online_close");
            IntegralRect.gameObject.SetActive(true);
            OnlineRect.gameObject.SetActive(false);

        };

        EventTriggerListener.Get(SortOnlineBtn).onClick = (GameObject go) =>
        {
            tapAudio();
            SortRankBtn.transform.GetComponent<Image>().sprite = ResourceUtil.getSprite("UI/Main/Friend/sort_rank_close");
            SortOnlineBtn.transform.GetComponent<Image>().sprite = ResourceUtil.getSprite("UI/Main/Friend/sort_online_open");

            IntegralRect.gameObject.SetActive(false);
            OnlineRect.gameObject.SetActive(true);
        };


    }

	/// <summary>
	/// Creates a request row for a pin that must already be in approveDic; the indexer throws for a
	/// missing pin. The row is named "Apply-" plus the pin, and addNewApplyFriend uses that name to
	/// detect duplicates.
	/// </summary>
	public static void addApplyItem(string pin)
	{
		FriendValue friendValue=approveDic[pin];

		GameObject inst = UnityEngine.Object.Instantiate(ApplyTemp);
		inst.transform.SetParent(IntegralGrid, false);
		inst.transform.localScale = Vector3.one;

		inst.transform.Find("head").GetComponent<Image>().sprite = ResourceUtil.getSprite("UI/Main/Head/" +friendValue.HeadImg);
		inst.transform.Find("NickName").GetComponent<Text>().text = friendValue.NickName;
		inst.transform.Find("head/IntegerBg/Text").GetComponent<Text>().text = friendValue.Integral+"";
		// Moving the row to the first sibling keeps requests above the ranked friend rows in the
		// integral grid.
		inst.transform.SetAsFirstSibling();
		inst.name = "Apply-" + pin;

		inst.transform.Find("AgreeBtn").GetComponent<Button>().onClick.AddListener(() =>
		{
            tapAudio();
            // On success the new friend is added and both lists are rebuilt. The chat client is
            // handed the full pin list, the requester is told through an agree_friend private
            // message and the request is dropped from approveDic.
            Singleton<HttpHelper>.Instance.requestFriendApply(pin, FriendApprove.AGREE, (HTTPRequest request, HTTPResponse response) =>
            {
                if (response != null)
                {
                    FriendApproveMsg friendApproveMsg = JsonMapper.ToObject<FriendApproveMsg>(response.DataAsText);
                    if (friendApproveMsg.success)
                    {
						TipHelper.msgTip(friendApproveMsg.msg);
						addNewFriend(friendApproveMsg.userInfo);
						string[] pinArr=getPinsFriend();
						if(pinArr!=null){
                    		GameMethod.getChatServerScript.chatClient.AddFriends(pinArr);
						}

						ChatMessage chatMessage=new ChatMessage();
                    	chatMessage.messageType=ChatMessageType.agree_friend;
                    	GameMethod.getChatServerScript.chatClient.SendPrivateMessage(pin,JsonMapper.ToJson(chatMessage));

						if(approveDic.ContainsKey(pin)){
							approveDic.Remove(pin);
						}

                    }
                    else
                    {
						TipHelper.msgTip(friendApproveMsg.msg);
                    }

					newFriendTip();
                }
            });
            
            // The row is destroyed as soon as the request is sent, without waiting for the
            // response.
            UnityEngine.Object.Destroy(inst);

		});

		// Same flow as agree, except that success only removes the pending request; no friend is
		// added.
		inst.transform.Find("DisagreeBtn").GetComponent<Button>().onClick.AddListener(() =>
		{
            tapAudio();
            Singleton<HttpHelper>.Instance.requestFriendApply(pin, FriendApprove.DISAGREE, (HTTPRequest request, HTTPResponse response) =>
            {
                if (response != null)
                {
                    FriendApproveMsg friendApproveMsg = JsonMapper.ToObject<FriendApproveMsg>(response.DataAsText);
                    if (friendApproveMsg.success)
                    {
						TipHelper.msgTip(friendApproveMsg.msg);
						if(approveDic.ContainsKey(pin)){
							approveDic.Remove(pin);
						}
                    }
                    else
                    {
						
						TipHelper.msgTip(friendApproveMsg.msg);
                    }

					newFriendTip();
                }
            });

			UnityEngine.Object.Destroy(inst);
		});

		inst.SetActive(true);
	}

	/// <summary>
	/// Fetches the requester's profile and upserts it into approveDic. It adds a row only if none
	/// named for that pin exists, then updates the badge.
	/// </summary>
	public static void addNewApplyFriend(string pin)
	{
		Singleton<HttpHelper>.Instance.getUserInfo(pin, (HTTPRequest request, HTTPResponse response) =>
		{
			if (response != null)
			{
				UserInfo userInfo = JsonMapper.ToObject<UserInfo>(response.DataAsText);

				if (!approveDic.ContainsKey(userInfo.pin))
				{
					approveDic.Add(userInfo.pin, new FriendValue(userInfo.userId,userInfo.nickName,userInfo.headImg,userInfo.integral,0));
				}else{
					approveDic[userInfo.pin]=new FriendValue(userInfo.userId, userInfo.nickName, userInfo.headImg, userInfo.integral, 0);
				}

				// A pin whose request row is already shown gets no second row.
				if (IntegralGrid.Find("Apply-" + userInfo.pin) == null)
				{
					addApplyItem(userInfo.pin);
				}

				
				newFriendTip();
			}
		});
	}

	/// <summary>
	/// Upserts the friend into both maps and rebuilds both lists. The integral list is rebuilt
	/// first so that refreshOnlineRank finds the new pin in pinRank.
	/// </summary>
	public static void addNewFriend(UserInfo userInfo)
	{
		FriendValue friendValue = new FriendValue(userInfo.userId,userInfo.nickName,userInfo.headImg,userInfo.integral,0);

		if (!friendIntegralDic.ContainsKey(userInfo.pin))
		{
			friendIntegralDic.Add(userInfo.pin, friendValue);
		}
		else
		{
			friendIntegralDic[userInfo.pin] = friendValue;
		}

		if (!friendOnlineDic.ContainsKey(userInfo.pin))
		{
			friendOnlineDic.Add(userInfo.pin, friendValue);
		}
		else
		{
			friendOnlineDic[userInfo.pin] = friendValue;
		}


		refreshIntegralRank();
		refreshOnlineRank();
	}

	/// <summary>
	/// Removes the pin from all four maps, then rebuilds. The refresh methods return early on an
	/// empty map, so after the last friend is removed their rows are not cleared by the rebuild.
	/// </summary>
	public static void removeFriend(string pin)
	{
		if (friendIntegralDic.ContainsKey(pin)){
			friendIntegralDic.Remove(pin);
		}
		if (friendOnlineDic.ContainsKey(pin))
		{
			friendOnlineDic.Remove(pin);
		}
		if (pinRank.ContainsKey(pin))
		{
			pinRank.Remove(pin);
		}
		if (pinOnlineRank.ContainsKey(pin))
		{
			pinOnlineRank.Remove(pin);
		}
		
        refreshIntegralRank();
        refreshOnlineRank();
	}

	/// <summary>
	/// The sibling index equals the rank, so rank 1 lands at index 1, after whatever child sits at
	/// index 0.
	/// </summary>
	public static void addIntegralFriendItem(string pin, FriendValue value, int rank)
	{
		GameObject inst = UnityEngine.Object.Instantiate(FriendTemp);
		inst.transform.SetParent(IntegralGrid, false);
		inst.transform.localScale = Vector3.one;
		refreshUserInfo(inst.transform, pin, value, rank);
		inst.transform.SetSiblingIndex(rank);

		inst.transform.Find("Invite").GetComponent<Button>().onClick.AddListener(() =>
		{
            tapAudio();
            // The room plugin depends on the open mode; with no mode panel open, clicking Invite
            // does nothing. The room is named own pin + "-InviteRoom-" + friend pin, so a repeat
            // invite to the same friend uses the same name.
            if (CurrentMode == CurrentMode.Jidou)
			{
				RoomOptions roomOptions=new RoomOptions();
                roomOptions.MaxPlayers = 2;
                roomOptions.PlayerTtl = -1;
                roomOptions.EmptyRoomTtl = 0;
                roomOptions.IsVisible = true;
                roomOptions.Plugins = new string[] { "RankingFightPlugin" };
                
				Hashtable t = new Hashtable();
                t.Add("isFriend", true);
                t.Add("invitePin",pin);
				roomOptions.CustomRoomProperties = t;

                PhotonNetwork.CreateRoom(PlayerInfo.UserInfo.pin + "-InviteRoom-" + pin, roomOptions);
			}
			else if (CurrentMode == CurrentMode.Prop)
			{
				RoomOptions roomOptions = new RoomOptions();
				roomOptions.MaxPlayers = 2;
                roomOptions.PlayerTtl = -1;
                roomOptions.EmptyRoomTtl = 0;
                roomOptions.IsVisible = true;
                roomOptions.Plugins = new string[] { "PropsFightPlugin" };

                Hashtable t = new Hashtable();
                t.Add("isFriend", true);
                t.Add("invitePin", pin);
				roomOptions.CustomRoomProperties = t;

                PhotonNetwork.CreateRoom(PlayerInfo.UserInfo.pin + "-InviteRoom-" + pin, roomOptions);

            }

		});

		inst.transform.Find("Remove").GetComponent<Button>().onClick.AddListener(() =>
		{
            tapAudio();
            // The pin is recovered from the row name that refreshUserInfo set, so that name format
            // and this prefix must stay in step.
            string currentPin = inst.name.Replace("Friend-", string.Empty);
			string currentNickName=friendIntegralDic[currentPin].NickName;
            TipHelper.alertTip("确定要删除好友<i>" + currentNickName + "</i>吗？", (go) =>
            {
                tapAudio();
                Singleton<HttpHelper>.Instance.requestFriendDelete(currentPin, (HTTPRequest request, HTTPResponse response) =>
                {
					if (response != null)
					{
						FriendApplyMsg friendApplyMsg = JsonMapper.ToObject<FriendApplyMsg>(response.DataAsText);
						if (friendApplyMsg.success)
						{
							// On success the row is destroyed, the friend is removed and the lists
							// are rebuilt. The other player then gets a del_friend message and is
							// dropped from the chat friend list. The server message is shown
							// whether or not the delete succeeded.
							UnityEngine.Object.Destroy(inst);
							removeFriend(currentPin);


							ChatMessage chatMessage = new ChatMessage();
							chatMessage.messageType = ChatMessageType.del_friend;
							GameMethod.getChatServerScript.chatClient.SendPrivateMessage(currentPin, JsonMapper.ToJson(chatMessage));

							GameMethod.getChatServerScript.chatClient.RemoveFriends(new string[] { currentPin });

						}
						TipHelper.msgTip(friendApplyMsg.msg);
					}
                });

            });
		});

		inst.SetActive(true);

		if (!IntegralItems.ContainsKey(pin))
		{
			IntegralItems.Add(pin, inst.transform);
		}
		else
		{
			IntegralItems[pin] = inst.transform;
		}
	}

	/// <summary>
	/// rank is the integral rank printed on the row; sort is its position in the online grid.
	/// </summary>
	public static void addOnlineFriendItem(string pin, FriendValue value, int rank, int sort){
		GameObject inst = UnityEngine.Object.Instantiate(OnlineFriendTemp);

		inst.transform.SetParent(OnlineGrid, false);
		inst.transform.localScale = Vector3.one;
		refreshUserInfo(inst.transform, pin, value, rank);
		inst.transform.SetSiblingIndex(sort);

		// Unlike the integral grid's Invite, this one ignores CurrentMode and always creates a
		// FriendFightPlugin room with roomLevel 1.
		inst.transform.Find("Invite").GetComponent<Button>().onClick.AddListener(() =>
		{
            tapAudio();
			RoomOptions roomOptions = new RoomOptions();
			roomOptions.MaxPlayers = 2;
			roomOptions.PlayerTtl = -1;
			roomOptions.EmptyRoomTtl = 0;
			roomOptions.IsVisible = true;
			roomOptions.Plugins = new string[] { "FriendFightPlugin" };

			Hashtable t = new Hashtable();
			t.Add("roomLevel", 1);
			t.Add("roomType", "FriendFightPlugin");
			t.Add("invitePin", pin);
			roomOptions.CustomRoomProperties = t;
			PhotonNetwork.CreateRoom(PlayerInfo.UserInfo.pin + "-InviteRoom-" + pin, roomOptions);

		});

		inst.transform.Find("Remove").GetComponent<Button>().onClick.AddListener(() =>
		{
			tapAudio();
			string currentPin = inst.name.Replace("Friend-", string.Empty);
			string currentNickName = friendOnlineDic[currentPin].NickName;
			TipHelper.alertTip("确定要删除好友<i>" + currentNickName + "</i>吗？", (go) =>
			{
	            tapAudio();
	            Singleton<HttpHelper>.Instance.requestFriendDelete(currentPin, (HTTPRequest request, HTTPResponse response) =>
	            {
					if (response != null)
					{
						FriendApplyMsg friendApplyMsg = JsonMapper.ToObject<FriendApplyMsg>(response.DataAsText);
						if (friendApplyMsg.success)
						{
							UnityEngine.Object.Destroy(inst);
							removeFriend(currentPin);

							ChatMessage chatMessage = new ChatMessage();
							chatMessage.messageType = ChatMessageType.del_friend;
							GameMethod.getChatServerScript.chatClient.SendPrivateMessage(currentPin, JsonMapper.ToJson(chatMessage));

							GameMethod.getChatServerScript.chatClient.RemoveFriends(new string[] { currentPin });

						}
						TipHelper.msgTip(friendApplyMsg.msg);
					}
	            });

			});
		});

		inst.SetActive(true);

		if (!OnlineItems.ContainsKey(pin))
		{
			OnlineItems.Add(pin, inst.transform);
		}
		else
		{
			OnlineItems[pin] = inst.transform;
		}
	}

	/// <summary>
	/// A full rebuild: sort, destroy every tracked row, re-create the rows in order and store each
	/// new rank. Unity's Destroy takes effect at the end of the frame, so old and new rows exist
	/// together until then.
	/// </summary>
	public static void refreshIntegralRank()
	{
		if (friendIntegralDic.Count > 0)
		{

			int i = 1;
			friendIntegralDic = sortIntegral(friendIntegralDic);

			foreach (KeyValuePair<string, Transform> item in IntegralItems)
			{
				if (item.Value != null)
				{
					UnityEngine.Object.Destroy(item.Value.gameObject);
				}
			}
			IntegralItems.Clear();
			
			foreach (KeyValuePair<string, FriendValue> item in friendIntegralDic)
			{
				string key = item.Key;
				addIntegralFriendItem(key, item.Value, i);
				if (pinRank.ContainsKey(key))
				{
					pinRank[key]=i;
				}
				else
				{
					pinRank.Add(key, i);
				}

				i++;
				
			}
		}
	}

	/// <summary>
	/// Reads pinRank for every pin, so whenever the friend set changes, refreshIntegralRank must
	/// run before this.
	/// </summary>
	public static void refreshOnlineRank()
	{
		if (friendOnlineDic.Count > 0)
		{
			int j = 1;
			
			friendOnlineDic = sortOnline(friendOnlineDic);

			foreach (KeyValuePair<string, Transform> item in OnlineItems)
			{
				if (item.Value != null)
				{
					UnityEngine.Object.Destroy(item.Value.gameObject);
				}
			}
			OnlineItems.Clear();
			
			foreach (KeyValuePair<string, FriendValue> item in friendOnlineDic)
			{
				string key = item.Key;
				addOnlineFriendItem(key, item.Value, pinRank[key], j);
				if (pinOnlineRank.ContainsKey(key))
				{
					pinOnlineRank[key] = j;
				}
				else
				{
					pinOnlineRank.Add(key, j);
				}
				j++;
				
			}
		}
	}

	/// <summary>
	/// Shows or hides Invite only on rows whose status is ONLINE, and always hides it on the
	/// player's own row. Rows whose pin is no longer in the data map are skipped.
	/// </summary>
	private static void refreshInvite(bool show){
		foreach (KeyValuePair<string, Transform> item in IntegralItems)
		{
			if(!friendIntegralDic.ContainsKey(item.Key)){
				continue;
			}

			FriendValue friendValue=friendIntegralDic[item.Key];

			if(friendValue.OnlineStatus==(int)FriendStatus.ONLINE && item.Value!=null){
				item.Value.Find("Invite").gameObject.SetActive(show);
			}

			if(PlayerInfo.UserInfo.pin.Equals(item.Key)){
				item.Value.Find("Invite").gameObject.SetActive(false);
			}
		}
		foreach (KeyValuePair<string, Transform> item in OnlineItems)
		{
			if(!friendOnlineDic.ContainsKey(item.Key)){
				continue;
			}

			FriendValue friendValue = friendOnlineDic[item.Key];

			if (friendValue.OnlineStatus == (int)FriendStatus.ONLINE && item.Value != null)
			{
				item.Value.Find("Invite").gameObject.SetActive(show);
			}

			if (PlayerInfo.UserInfo.pin.Equals(item.Key))
			{
				item.Value.Find("Invite").gameObject.SetActive(false);
			}
		}
	}

	/// <summary>
	/// Fills in one row from the value. Status picks the backgrounds and the Invite visibility, and
	/// an offline status adds "_offline" to the head sprite name, so head 3 becomes
	/// "UI/Main/Head/3_offline".
	/// </summary>
	public static void refreshUserInfo(Transform inst, string pin, FriendValue value, int rank)
	{
		string headImg = value.HeadImg + string.Empty;
		if (value.OnlineStatus == (int)FriendStatus.OFFLINE)
		{
			inst.Find("StatusBg").GetComponent<Image>().sprite = ResourceUtil.getSprite("UI/Main/Friend/bg_offline");
			inst.Find("Status").GetComponent<Image>().sprite = ResourceUtil.getSprite("UI/Main/Friend/status_offline");
			inst.Find("Invite").gameObject.SetActive(false);
			headImg += "_offline";
		}
		else if (value.OnlineStatus == (int)FriendStatus.BUSY)
		{
			inst.Find("StatusBg").GetComponent<Image>().sprite = ResourceUtil.getSprite("UI/Main/Friend/bg_online");
			inst.Find("Status").GetComponent<Image>().sprite = ResourceUtil.getSprite("UI/Main/Friend/status_fighting");
			inst.Find("Invite").gameObject.SetActive(false);
		}
		else if (value.OnlineStatus == (int)FriendStatus.ONLINE)
		{
			inst.Find("StatusBg").GetComponent<Image>().sprite = ResourceUtil.getSprite("UI/Main/Friend/bg_online");
			inst.Find("Status").GetComponent<Image>().sprite = ResourceUtil.getSprite("UI/Main/Friend/status_online");
			// An online friend's Invite button is only turned on while a game-mode panel is open.
			// It is never turned off here, so a row reused after a mode change keeps its previous
			// state.
			if (CurrentMode != CurrentMode.None)
			{
				inst.Find("Invite").gameObject.SetActive(true);
			}
		}

		// The player's own row overrides everything above: self background, online icon, no Invite
		// and the plain head sprite even if stored as offline.
		if (PlayerInfo.UserInfo.pin.Equals(pin))
		{
			inst.Find("Invite").gameObject.SetActive(false);
			inst.Find("StatusBg").GetComponent<Image>().sprite = ResourceUtil.getSprite("UI/Main/Friend/bg_self");
			inst.Find("Status").GetComponent<Image>().sprite = ResourceUtil.getSprite("UI/Main/Friend/status_online");

			headImg=value.HeadImg+string.Empty;
		}

		inst.Find("head").GetComponent<Image>().sprite = ResourceUtil.getSprite("UI/Main/Head/" +headImg);
		inst.Find("NickName").GetComponent<Text>().text = value.NickName;
		// A rank of 0 leaves the shown rank as it was. The in-place update handlers pass 0 because
		// they do not recompute ranks.
		if(rank!=0){
			inst.Find("Rank").GetComponent<Text>().text = rank + string.Empty;
		}

		inst.Find("head/IntegerBg/Text").GetComponent<Text>().text = value.Integral + string.Empty;
		// The remove handlers parse this name back into the pin.
		inst.name = "Friend-" + pin;
	}

	//用户数据改变，刷新界面
	public static void integralChange(string pin, int integral)
	{
		// Unknown pins are ignored. A known pin gets a full rebuild of both lists, because a new
		// integral can change both orders.
		if (!friendIntegralDic.ContainsKey(pin)){
			return;
		}

		FriendValue friendValue=friendIntegralDic[pin];
		friendValue.Integral = integral;

        refreshIntegralRank();
        refreshOnlineRank();

	}

	/// <summary>
	/// The check uses the online map but reads from the integral map; both hold the same pins. Both
	/// row maps must hold the pin, or the indexers throw.
	/// </summary>
	public static void nickNameChange(string pin, string nickName)
	{
        if (!friendOnlineDic.ContainsKey(pin))
        {
            return;
        }

        FriendValue friendValue = friendIntegralDic[pin];
		friendValue.NickName = nickName;
		
        refreshUserInfo(IntegralItems[pin], pin, friendValue,0);
        refreshUserInfo(OnlineItems[pin], pin, friendValue,0);
	}
	/// <summary>
	/// Updates the head in place on both rows without re-sorting, since the head does not affect
	/// either order.
	/// </summary>
	public static void headChange(string pin, int headImg)
	{
        if (!friendOnlineDic.ContainsKey(pin))
        {
            return;
        }

        FriendValue friendValue = friendOnlineDic[pin];
		friendValue.HeadImg = headImg;

        refreshUserInfo(IntegralItems[pin], pin, friendValue, 0);
        refreshUserInfo(OnlineItems[pin], pin, friendValue, 0);

    }

	/// <summary>
	/// Status does not affect the integral order, so that row is updated in place. The online list
	/// is rebuilt because its order depends on status.
	/// </summary>
	public static void statusChange(string pin, FriendStatus status)
	{
        if (!friendOnlineDic.ContainsKey(pin))
        {
            return;
        }
        FriendValue friendValue = friendOnlineDic[pin];
		friendValue.OnlineStatus = (int)status;

		Transform trans = IntegralItems[pin];

		refreshUserInfo(trans, pin, friendValue,0);
        refreshOnlineRank();
	}

	/// <summary>
	/// Looks up a user and opens a profile panel that scales in over 0.2 s. Pressing add sends a
	/// friend request and, on success, an add_friend chat message. The panel is destroyed after any
	/// non-null response.
	/// </summary>
	public static void showPersonalInfo(string userId)
	{
		Singleton<HttpHelper>.Instance.requestFriendSearch(userId, (HTTPRequest request, HTTPResponse response) =>
		{
			if (response != null)
			{
				UserInfo userInfo = JsonMapper.ToObject<UserInfo>(response.DataAsText);
				if(userInfo!=null){
					GameObject infoPanel=GameMethod.creatMainPanel("Prefab/Friend/PersonalInfoPanel");
					infoPanel.transform.SetAsLastSibling();

					infoPanel.transform.Find("Content/bg/head").GetComponent<Image>().sprite=ResourceUtil.getSprite("UI/Main/Head/"+userInfo.headImg);
					infoPanel.transform.Find("Content/bg/name").GetComponent<Text>().text = userInfo.nickName;
					infoPanel.transform.Find("Content/bg/integral").GetComponent<Text>().text = userInfo.integral + string.Empty;

					infoPanel.transform.Find("Content").DOScale(new Vector3(1f,1f),0.2f).SetEase(Ease.OutQuad);
					EventTriggerListener.Get(infoPanel.transform.Find("Content/bg/AddBtn").gameObject).onClick = (GameObject addGo) =>
					{
						tapAudio();
						Singleton<HttpHelper>.Instance.requestFriendAdd(userInfo.pin, (HTTPRequest req, HTTPResponse res) =>
						{
							if (res != null)
							{
								FriendApplyMsg friendApplyMsg = JsonMapper.ToObject<FriendApplyMsg>(res.DataAsText);
								if (friendApplyMsg.success)
								{
									ChatMessage chatMessage=new ChatMessage();
                    				chatMessage.messageType=ChatMessageType.add_friend;
                    				GameMethod.getChatServerScript.chatClient.SendPrivateMessage(userInfo.pin,JsonMapper.ToJson(chatMessage));
								}
								TipHelper.msgTip(friendApplyMsg.msg);
								UnityEngine.Object.Destroy(infoPanel.gameObject);
							}
						});
					};

				}
			}
		});
	}

	/// <summary>
	/// Toggles delete mode and its highlight. The change is then pushed to every row's Remove
	/// button.
	/// </summary>
	public static void removeFriend()
	{
		if (removeStatus == RemoveBtnStatus.NotRemove)
		{
			removeStatus = RemoveBtnStatus.Remove;
			RemoveBtnBg.SetActive(true);
		}
		else if (removeStatus == RemoveBtnStatus.Remove)
		{
			removeStatus = RemoveBtnStatus.NotRemove;
			RemoveBtnBg.SetActive(false);
		}

		refreshRemoveStatus();
	}

	/// <summary>
	/// show stays true for any state other than NotRemove.
	/// </summary>
	public static void refreshRemoveStatus()
	{
		bool show = true;
		if (removeStatus == RemoveBtnStatus.NotRemove)
		{
			show = false;
		}
		else if (removeStatus == RemoveBtnStatus.Remove)
		{
			show = true;
		}

		if(IntegralItems.Count>0){
			foreach (KeyValuePair<string, Transform> keyValuePair in IntegralItems)
			{
				// The player's own row is recognised by its pin, and is left untouched.
				if (keyValuePair.Value != null && !keyValuePair.Key.Equals(PlayerInfo.UserInfo.pin))
				{
					keyValuePair.Value.Find("Remove").gameObject.SetActive(show);
				}
			}
		}
		if(OnlineItems.Count>0){
			foreach (KeyValuePair<string, Transform> keyValuePair in OnlineItems)
			{
				if (keyValuePair.Value != null && !keyValuePair.Key.Equals(PlayerInfo.UserInfo.pin))
				{
					keyValuePair.Value.Find("Remove").gameObject.SetActive(show);
				}
			}
		}

	}

	/// <summary>
	/// Returns every friend pin, including the player's own if it is listed. It returns null rather
	/// than an empty array when there are no friends, so callers must check for null.
	/// </summary>
	public static string[] getPinsFriend()
	{
        if (friendIntegralDic!=null && friendIntegralDic.Count > 0)
        {
			string[] pins = new string[friendIntegralDic.Count];
			friendIntegralDic.Keys.CopyTo(pins, 0);
            return pins;
        }
        else
        {
			return null;
        }
	}

	/// <summary>
	/// Plays the shared button-tap effect as a sound effect, used before each button action in this
	/// panel.
	/// </summary>
	public static void tapAudio()
	{
		AudioManagerSingleton.instance.PlaySound(AudioManagerSingleton.AudioClipName.btn_tap, AudioManagerSingleton.AudioType.SFX, false, 0.7f);
	}
}
