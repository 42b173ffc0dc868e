using ShareSdk;
using UnityEngine;

/// <summary>
/// Sits on "Main". shareList hands an invitation with the player's ID to the share service.
/// </summary>
public class ShareScript : MonoBehaviour {

    public void shareList() {
        string text = "快来和我对战吧！我的ID：" + PlayerInfo.UserInfo.userId;
        ShareService.Share("邀请好友", text, (bool sent) => {
            TipHelper.msgTip(sent ? "分享成功" : "分享失败");
        });
    }
}
