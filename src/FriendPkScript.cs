/*
 * Opens the friend ranking view and then, if an entry is linked, loads that entry's demo through
 * its click handler.
 */
using UnityEngine;
using UI = UnityEngine.UI;

public class FriendPkScript : MonoBehaviour {

    
    public ChooseEvent chooseEvent;


    public void PkFriend()
    {
        FriendRankInfo.show();
        //启动对应的demo
        if (chooseEvent != null)
        {
            chooseEvent.onClickChange();
        }
       
    }
}
