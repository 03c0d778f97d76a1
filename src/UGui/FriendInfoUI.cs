/*
 * Friend row for the my-friends list: after the shared refresh it enables the support button only
 * while Supped is 0 and switches its label message key to match, and SetColor tints the delete and
 * support button images.
 */
using UnityEngine;
using UnityEngine.UI;

namespace UGui
{
    /// <summary>
    /// 我的好友的好友資訊
    /// </summary>
    public class FriendInfoUI : GeneralFriendInfo
    {
        public Button ButtonSupper;
        public Text TextSupper;
        public Image ImageButtonDelete;
        public Image ImageButtonSupport;
        public override void OnRefresh()
        {
            base.OnRefresh();

            UIHelper.SetInteractable(ButtonSupper, InfoData.Supped == 0);
            UIHelper.SetText(TextSupper, InfoData.Supped == 0 ? ManagerData.GameData.GetMessage("Button_SupperFriendOne") : ManagerData.GameData.GetMessage("Button_SupperFriend"));
        }
        public void SetColor(Color inColor)
        {
            UIHelper.SetColor(ImageButtonDelete, inColor);
            UIHelper.SetColor(ImageButtonSupport, inColor);
        }
    }
}
