/*
 * Data holder for one friend entry: user id, nickname, head image number, integral score and
 * online status. Each value has a property that reads and writes its field with no checks.
 */
using UnityEngine;

public class FriendValue  {

	string userId;
	string nickName;
	int headImg;
	int integral;
	int onlineStatus;

	public FriendValue(){}
	public FriendValue(string userId,string nickName,int headImg,int integral,int onlineStatus){
		this.userId = userId;
		this.nickName = nickName;
		this.headImg = headImg;
		// These two go through their setters and the rest through fields; the setters only assign,
		// so the result is the same.
		this.Integral = integral;
		this.OnlineStatus = onlineStatus;
	}

	public string UserId {
		get {
			return userId;
		}
		set {
			userId = value;
		}
	}

	public string NickName {
		get {
			return nickName;
		}
		set {
			nickName = value;
		}
	}

	public int HeadImg {
		get {
			return headImg;
		}
		set {
			headImg = value;
		}
	}

	public int Integral {
		get {
			return integral;
		}
		set {
			integral = value;
		}
	}

	public int OnlineStatus {
		get {
			return onlineStatus;
		}
		set {
			onlineStatus = value;
		}
	}
}
