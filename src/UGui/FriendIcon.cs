/*
 * An icon for a friend-provided character. Refresh(Hashtable) unpacks the friend's ID, name,
 * character, equipment and its level, and friend type, then calls OnRefresh. OnRefresh shows or
 * hides every part depending on whether Data is set, and fills the portrait, mood rank, level,
 * equipment text and icon, and name colour. SetFocus toggles the focus image and reports the new
 * state through FocusChangeNotify.
 */
using UnityEngine;
using UnityEngine.UI;
using System.Collections;
using System;

namespace UGui
{
    public class FriendIcon : BaseChildComponent
    {
        /// <summary>
        /// For example, equipment level 12 is shown as "Lv.12".
        /// </summary>
        public const string LvFormat = "Lv.{0}";

        public Image ImageIcon;
        public Image ImageFocus;
        public Button ButtonIcon;
        
        public EnumIcon PropertyIcon;
        public EnumIcon FriendShipRankIcon;

        public EnumColor NameColor;

        public Text TextName;
        public Text LabelLevel;
        public Text TextLevel;
        public Text TextFriendship;
        public Text TextEqupiName;
        public EnumIcon TypeIcon;
        public EnumIcon CharType;
        public EnumIcon EquipType;
        public Image EquipImage;

        public Action<FriendIcon, bool> FocusChangeNotify;

        public unitEquip EquipData;

        public unitCharacter Character
        {
            // Data is set as a unitCharacter in Refresh; this cast throws InvalidCastException for
            // any other type.
            get { return (unitCharacter)Data; }
        }
        public unitEquip Equip
        {
            get { return EquipData; }
        }

        public string FriendID; 
        public string FriendName; 
        public ZalviMex.eFriendType FriendType;

        /// <summary>
        /// There is no separate field; the value is the active state of the rank icon.
        /// </summary>
        public bool ShowFriendShipRank
        {
            get
            {
                return UIHelper.GetActive(FriendShipRankIcon);
            }
            set
            {
                UIHelper.SetActive(FriendShipRankIcon, value);
            }
        }

        /// <summary>
        /// The focus state is the active state of ImageFocus itself.
        /// </summary>
        public bool Focus
        {
            get
            {
                return UIHelper.GetActive(ImageFocus);
            }

            set
            {
                UIHelper.SetActive(ImageFocus, value);
            }
        }
        public override void OnRefresh()
        { 
            // With no Data, every part is hidden and nothing else is filled.
            bool valid = (Data != null);
            
            UIHelper.SetActive(PropertyIcon, valid);
            UIHelper.SetActive(ImageIcon, valid);
            UIHelper.SetActive(FriendShipRankIcon, valid);
            UIHelper.SetActive(ImageFocus, valid);
            UIHelper.SetActive(ButtonIcon, valid);
            UIHelper.SetActive(LabelLevel, valid);
            UIHelper.SetActive(TextLevel, valid);
            UIHelper.SetActive(TextFriendship, valid);
            UIHelper.SetActive(TextName, valid);
            UIHelper.SetActive(TextEqupiName, valid);
            UIHelper.SetActive(EquipType, valid);
            UIHelper.SetActive(EquipImage, valid);

            if(valid == false)
            {
                return;
            }
            ManagerBundle.GameBundle.GetSpriteAsync(Character.Icon, E_BundleKind.Icon_Characters, ImageIcon);
            // The property icon uses the equipment's property, not the character's, and None when
            // there is no equipment.
            int iProperty = (int)(EquipData != null ? EquipData.Property : E_Property.None);
            UIHelper.SetEnum(PropertyIcon, iProperty);
            UIHelper.SetEnum(FriendShipRankIcon, (int)Character.Mood);
            int curCount = 0, maxCount = 0;
            // Shown as current/max, for example 3 and 10 become "3/10".
            Character.GetMoodRank(out curCount, out maxCount);
            UIHelper.SetText(TextFriendship, curCount + "/" + maxCount);
            UIHelper.SetText(TextName, FriendName);
            UIHelper.SetText(TextLevel, Character.Level.ToString());

            // DataID 0 counts as no equipment: the localized no-equipment message is shown and the
            // equipment parts are disabled.
            if (EquipData != null && EquipData.DataID != 0)
            {
                UIHelper.SetText(TextEqupiName, string.Format(LvFormat, EquipData.Level));
                UIHelper.SetEnable(EquipType, true);
                UIHelper.SetEnable(EquipImage, true);
                UIHelper.SetEnum(EquipType, (int)EquipData.Property);
            }
            else
            {
                UIHelper.SetText(TextEqupiName, ManagerData.GameData.GetMessage("PrepareFriendPanel_NoEquip"));
                UIHelper.SetEnable(EquipType, false);
                UIHelper.SetEnable(EquipImage, false);
            }
            
            UIHelper.SetEnum(TypeIcon, (int)FriendType);
            UIHelper.SetEnum(CharType, (int)Character.Feature);

            // Friend type 0 gets a white name; any other type gets red.
            UIHelper.SetEnum(NameColor, ((int)FriendType == 0) ? (int)EnumColor.ColorType.Cream_White : (int)EnumColor.ColorType.Cream_Red);
            ManagerBundle.GameBundle.GetSpriteAsync(EquipData.Icon, E_BundleKind.Icon_Equips, EquipImage);
        }

        public void Refresh(Hashtable inHashtable)
        {
            FriendID = (string)inHashtable["PlayerID"];
            FriendName = (string)inHashtable["PlayerName"];
            // Each key must be present with the matching type. The reference casts throw
            // InvalidCastException on a mismatch, and the (int) unboxing requires a boxed int.
            Data = (unitCharacter)inHashtable["Character"];
            EquipData = (unitEquip)inHashtable["Equip"];
            // The level from "EquipLv" is written into the unitEquip taken from the table,
            // replacing its own level.
            EquipData.Level = (int)inHashtable["EquipLv"];
            
            // The friend type is stored as a boxed int, so it is unboxed first and then cast to
            // the enum.
            FriendType = (ZalviMex.eFriendType)(int)inHashtable["FriendType"];
            
            OnRefresh();
        }

        public void SetFocus(bool inValue)
        {
            Focus = inValue;
            if(FocusChangeNotify != null)
            {
                // The state passed on is read back from ImageFocus's active state.
                FocusChangeNotify(this, Focus);
            }
        }
    }
}
