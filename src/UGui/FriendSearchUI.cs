/*
 * Friend row for search results: after the shared refresh the invite button is usable only while
 * IsInvite is 0, its label switches between the send and sent message keys, and SetColor tints the
 * invite and delete images.
 */
using UnityEngine;
using UnityEngine.UI;

namespace UGui
{
    /// <summary>
    /// 搜尋好友的好友資訊
    /// </summary>
    public class FriendSearchUI : GeneralFriendInfo
    {
        public Button ButtonInvite;
        public Text TextInvite;
        public Image ImageButtonInvite;
        public Image ImageButtonDelete;
        public override void OnRefresh()
        {
            base.OnRefresh();

            UIHelper.SetInteractable(ButtonInvite, InfoData.IsInvite == 0);
            UIHelper.SetText(TextInvite, InfoData.IsInvite == 0 ? ManagerData.GameData.GetMessage("Button_SendInviteFriend") : ManagerData.GameData.GetMessage("Button_SendInvitedFriend"));
        }
        public void SetColor(Color inColor)
        {
            UIHelper.SetColor(ImageButtonInvite, inColor);
            UIHelper.SetColor(ImageButtonDelete, inColor);
        }
    }
}
