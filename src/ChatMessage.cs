/*
 * Represents a chat message as a one-byte type code plus a string-keyed content dictionary, and
 * lists the type codes as byte constants.
 */
using System.Collections.Generic;

public class ChatMessage
{
    public byte messageType;
    public Dictionary<string, object> messageContent;
}

public class ChatMessageType
{
     /// <summary>
     /// Codes run from 1 to 8 with no zero, so a new ChatMessage whose messageType is still 0
     /// matches none of them.
     /// </summary>
     public const byte invite = 1;
     // 邀请
     public const byte invite_ok = 2;
     // 邀请成功
     public const byte invite_cancle = 3;
     // 邀请取消
     public const byte add_friend = 4;
     // 添加好友
     public const byte del_friend = 5;
     // 删除好友 
     public const byte agree_friend = 6;
     // 同意好友
     public const byte update_integral = 7;
     // 同步积分
     public const byte update_head = 8;   // 更新头像通
}
