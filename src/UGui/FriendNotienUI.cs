/*
 * Friend row for invite notifications: after the shared refresh it sets both buttons and the
 * status text from IsFriend, and SetColor tints the delete and accept images.
 */
using UnityEngine;
using UnityEngine.UI;

namespace UGui
{
    /// <summary>
    /// 通知好友的好友資訊
    /// </summary>
    public class FriendNotienUI : GeneralFriendInfo
    {
        public Button ButtonDelete;
        public Button ButtonAccept;
        public Text TextInfo;
        public Image ImageButtonDelete;
        public Image ImageButtonAccept;
        public override void OnRefresh()
        {
            base.OnRefresh();

            // Delete and accept are both usable only while IsFriend is 0.
            UIHelper.SetInteractable(ButtonDelete, InfoData.IsFriend == 0);
            UIHelper.SetInteractable(ButtonAccept, InfoData.IsFriend == 0);
            string TextString = string.Empty;
            // Values 0, 1 and 2 each pick a message key; any other value leaves the text empty.
            switch (InfoData.IsFriend)
            {
                case 0:
                    TextString = ManagerData.GameData.GetMessage("Button_InviteFriendAccept");
                    break;
                case 1:
                    TextString = ManagerData.GameData.GetMessage("Button_InviteFriend");
                    break;
                case 2:
                    TextString = ManagerData.GameData.GetMessage("Button_InviteFriendReject");
                    break;
                default:
                    break;
            }
            UIHelper.SetText(TextInfo, TextString);
        }
        public void SetColor(Color inColor)
        {
            UIHelper.SetColor(ImageButtonDelete, inColor);
            UIHelper.SetColor(ImageButtonAccept, inColor);
        }
    }
}
