/*
 * Shows one equipment, item, material, shop item or gift entry in an icon cell. A RefreshXxx
 * method sets Mode, copies the entry's values into the private cached fields, and then calls the
 * parameterless Refresh, which writes those fields to the widgets. Show decides which widgets are
 * visible for the current Mode, so Mode must be set before Refresh runs. Favorite and New are
 * never cached: each read or write goes to the player's save sets, keyed by the entry's UUID.
 * Clear resets Mode to None and hides the cell.
 */
using UnityEngine;
using UnityEngine.UI;
using System;

namespace UGui
{
	
	/// <summary>
	/// 一般圖示元件型態。
	/// </summary>
	public class GeneralIcon : BaseChildComponent
	{
		#region UI定義
		//屬性圖示。
		public EnumIcon PropertyIcon;
		//屬性圖示。
		public EnumIcon AttackPropertyIcon;
		//屬性圖示。
		public EnumIcon PropertyMask;
		//屬性文字。
		public EnumText PropertyText;
		//特殊圖示。
		public EnumIcon SpecialtyIcon;
		//圖示按鈕。
		public Button ButtonFavorite;
		//圖示按鈕。
		public Button ButtonIcon;
		//圖示背景。
		public Image ImageIcon;
		//圖示。
		public Image ImagePicture;
		//我的最愛圖示。
		public Image ImageFavorite;
		//全新圖示。
		public Image ImageNew;
		//選取圖示。
		public Image ImageSelected;
		//聚焦圖示，給Drag物件使用。
		public Image ImageFocus;
		//裝備的角色圖示大頭。
		public Image ImageEquipCharacter;
		//經驗條。
		public Image ImageExpBarBg;
		//經驗條。
		public Image ImageExpBar;
		//數量文字。
		public Text TextCount;
		//等級文字。
		public Text TextLevel;
		//名稱文字。
		public Text TextName;
		//屬性值文字。
		public Text LabelProperty;
		//最高等級文字。
		public Text LabelMaxLevel;
		//生命文字。
		public Text LabelHp;
		//攻擊文字。
		public Text LabelAtk;
		//防禦文字。
		public Text LabelDef;
		//描述文字。
		public EnumText LabelDesc;
		//技能描述文字。
		public Text LabelSkillDesc;
		//最高等級值。
		public Text TextMaxLevel;
		//生命值。
		public Text TextHp;
		//攻擊值。
		public Text TextAtk;
		//防禦值。
		public Text TextDef;
		//經驗值。
		public Text TextExp;
		//描述值。
		public Text TextDesc;
		//技能描述值。
		public Text TextSkillDesc;
		//所需購入道具數量訊息。
		public Text TextSupplyDesc;
		//星星。
		public StarUI StarUi;
		#endregion
		#region 所需參數。
		//圖示路徑。
		private string _iconPath;
		//插圖路徑。
		private string _picturePath;
		//圖示包裹。
		private E_BundleKind _iconBundle;
		//本體包裹。
		private E_BundleKind _bundle;
		//是否顯示。
		private bool _show = false;
		//數量。
		private int _count;
		//名稱。
		private string _name;
		//等級。
		private int _level;
		//屬性。
		private int _property;
		//最高等級。
		private string _maxLevel;
		//經驗值。
		private string _exp;
		//生命值。
		private string _hp;
		//攻擊值。
		private string _atk;
		//防禦值。
		private string _def;
		//經驗比例。
		private float _expRate;
		//描述。
		private string _desc;
		//技能描述。
		private string _skillDesc;
		//星星。
		private int _star;
		//是否是攻擊型道具。
		private bool _isAttackItem;
		//所需購入道具數量訊息。
		private string _supplyDesc;
		#endregion
		#region 資料內容
		/// <summary>
		/// Refresh passes (int)Mode to LabelDesc, so these values also act as that enum index, and
		/// reordering them changes which description label is shown.
		/// </summary>
		public enum EMode
		{
			None,
			Equip,
			Item,
			Material,
			ShopItem,
		}
		/// <summary>
		/// 取得目前的模式。
		/// </summary>
		public EMode Mode { get; protected set; }
		/// <summary>
		/// 是否我的最愛。
		/// </summary>
		public bool Favorite
		{
			// Only Equip and Item modes have favorites; any other mode, or a null data object for
			// the mode, reads as false.
			get
			{
				bool isFavorite = false;
				switch (Mode)
				{
					case EMode.Equip:
					if (EquipData != null)
					{
						isFavorite = ManagerSave.Player.FavoriteEquips.Contains(EquipData.UUID);
					}
					break;
					case EMode.Item:
					if (ItemData != null)
					{
						isFavorite = ManagerSave.Player.FavoriteItems.Contains(ItemData.UUID);
					}
					break;
				}
				return isFavorite;
			}
			// Writes straight to the save data, not to this icon's images; in Item mode a null
			// ItemData is skipped. OnButtonFavoriteClicked updates ImageFavorite afterwards.
			set
			{
				switch (Mode)
				{
					case EMode.Equip:
					if (value)
					{
						ManagerSave.Player.SetFavoriteEquip(EquipData.UUID);
					}
					else
					{
						ManagerSave.Player.RemoveFavoriteEquip(EquipData.UUID);
					}
					break;
					case EMode.Item:
					if (ItemData == null)
					{
						break;
					}
					if (value)
					{
						ManagerSave.Player.SetFavoriteItem(ItemData.UUID);
					}
					else
					{
						ManagerSave.Player.RemoveFavoriteItem(ItemData.UUID);
					}
					break;
				}
			}
		}
		/// <summary>
		/// 是否全新的狀態。
		/// </summary>
		public bool New
		{
			// The flag is looked up in one of four save sets chosen by Mode; None mode, or null
			// data for the mode, reads false.
			get
			{
				bool isNew = false;
				switch (Mode)
				{
					case EMode.Equip:
					if (EquipData != null)
					{
						isNew = ManagerSave.Player.NewEquips.Contains(EquipData.UUID);
					}
					break;
					case EMode.Item:
					if (ItemData != null)
					{
						isNew = ManagerSave.Player.NewItems.Contains(ItemData.UUID);
					}
					break;
					case EMode.Material:
					if (MaterialData != null)
					{
						isNew = ManagerSave.Player.NewMaterials.Contains(MaterialData.UUID);
					}
					break;
					case EMode.ShopItem:
					if (ShopItemData != null)
					{
						isNew = ManagerSave.Player.NewShopItems.Contains(ShopItemData.UUID);
					}
					break;
				}
				return isNew;
			}
		}
		/// <summary>
		/// 是否被裝備上的模式。
		/// </summary>
		public bool Equiped
		{
			// An equipment counts as equipped when its CharacterID is positive; every non-Equip
			// mode returns false before EquipData is touched.
			get
			{
				if (Mode != EMode.Equip)
				{
					return false;
				}
				return EquipData.CharacterID > 0;
			}
		}
		/// <summary>
		/// 是否被選取的狀態。
		/// </summary>
		public bool Selected
		{
			// Selection is held only in whether ImageSelected is active, and Show turns that image
			// on whenever the cell is shown, so a Refresh leaves Selected true until a caller sets
			// it again.
			get
			{
				return UIHelper.GetActive(ImageSelected);
			}
			set
			{
				UIHelper.SetActive(ImageSelected, value);
			}
		}
		/// <summary>
		/// 是否聚焦（給Drag物件使用）。
		/// </summary>
		public bool Focus
		{
			get
			{
				return UIHelper.GetActive(ImageFocus);
			}
			// Focusing also removes the entry from the save data's new set and hides ImageNew;
			// unfocusing changes only ImageFocus. With no data for the mode an empty UUID is
			// passed.
			set
			{
				UIHelper.SetActive(ImageFocus, value);
				if (value)
				{
					switch(Mode)
					{
						case EMode.Equip:
						ManagerSave.Player.RemoveNewEquip((EquipData == null) ? string.Empty : EquipData.UUID);
						break;
						case EMode.Item:
						ManagerSave.Player.RemoveNewItem((ItemData == null) ? string.Empty : ItemData.UUID);
						break;
						case EMode.Material:
						ManagerSave.Player.RemoveNewMaterial((MaterialData == null) ? string.Empty : MaterialData.UUID);
						break;
						case EMode.ShopItem:
						ManagerSave.Player.RemoveNewShopItem((ShopItemData == null) ? string.Empty : ShopItemData.UUID);
						break;
					}
					UIHelper.SetActive(ImageNew, false);
				}
			}
		}
		/// <summary>
		/// 裝備項目資料。
		/// </summary>
		public unitEquip EquipData { get; protected set; }
		/// <summary>
		/// 道具項目資料。
		/// </summary>
		public unitItem ItemData { get; protected set; }
		/// <summary>
		/// 材料項目資料。
		/// </summary>
		public unitMaterial MaterialData { get; protected set; }
		/// <summary>
		/// 商店道具項目資料。
		/// </summary>
		public unitShopItem ShopItemData { get; protected set; }
		/// <summary>
		/// 取得目前內容物件。
		/// </summary>
		public object GetData<T>()
		{
			// The property is chosen by comparing T with each data type in turn; any other T
			// returns default(T) boxed, for example 0 for int or null for a class.
			if (typeof(T) == typeof(unitEquip)) return EquipData;
			if (typeof(T) == typeof(unitItem)) return ItemData;
			if (typeof(T) == typeof(unitMaterial)) return MaterialData;
			if (typeof(T) == typeof(unitShopItem)) return ShopItemData;
			return default(T);
		}
		#endregion
		#region 滑鼠事件
		/// <summary>
		/// 清除狀態。
		/// </summary>
		public void Clear()
		{
			// Data and the typed data properties keep their last objects; only Mode and visibility
			// are reset, so Favorite, New and DataId read false, false and 0 afterwards.
			Mode = EMode.None;
			_show = false;
			Refresh();
		}
		/// <summary>
		/// 重新整理。
		/// </summary>
		public void Refresh(object inData)
		{
			// Dispatch is on the argument's runtime type, checked in this order; another
			// GeneralIcon is copied through its Mode. An object of none of these types is stored
			// in Data but leaves the display unchanged.
			Data = inData;
			if (Data == null)
			{
				Clear();
				return;
			}
			GeneralIcon icon = Data as GeneralIcon;
			unitEquip equip = Data as unitEquip;
			unitItem item = Data as unitItem;
			unitMaterial material = Data as unitMaterial;
			unitShopItem shopItem = Data as unitShopItem;
			if (icon != null)
			{
				RefreshIcon(icon);
			}
			else if (equip != null)
			{
				RefreshEquip(equip);
			}
			else if (item != null)
			{
				RefreshItem(item);
			}
			else if (material != null)
			{
				RefreshMaterial(material);
			}
			else if (shopItem != null)
			{
				RefreshShopItem(shopItem);
			}
		}
		/// <summary>
		/// 重新整理。
		/// </summary>
		public void RefreshIcon(GeneralIcon inIcon)
		{
			// Copies the source icon's Data reference, then re-renders from the source's typed
			// data for its Mode; a source in None mode only sets Data.
			Data = inIcon.Data;
			if (Data == null)
			{
				Clear();
				return;
			}
			switch(inIcon.Mode)
			{
				case EMode.Equip:
				RefreshEquip(inIcon.EquipData);
				break;
				case EMode.Item:
				RefreshItem(inIcon.ItemData);
				break;
				case EMode.Material:
				RefreshMaterial(inIcon.MaterialData);
				break;
				case EMode.ShopItem:
				RefreshShopItem(inIcon.ShopItemData);
				break;
			}
		}
		/// <summary>
		/// 目前項目的唯一程式ID。
		/// </summary>
		public int DataId
		{
			get
			{
				// Returns 0 in None mode or when the typed data for the current mode is null.
				switch (Mode)
				{
					case EMode.Equip:
					return (EquipData != null) ? EquipData.DataID : 0;
					case EMode.Item:
					return (ItemData != null) ? ItemData.DataID : 0;
					case EMode.Material:
					return (MaterialData != null) ? MaterialData.DataID : 0;
					case EMode.ShopItem:
					return (ShopItemData != null) ? ShopItemData.DataID : 0;
					default:
					return 0;
				}
			}
		}
		/// <summary>
		/// 重新刷新狀態。
		/// </summary>
		protected void RefreshEquip(unitEquip inEquip)
		{
			// When unitEquip.IsNullOrEmpty reports the argument, the cell is cleared instead of
			// rendered.
			if (unitEquip.IsNullOrEmpty(inEquip))
			{
				_show = false;
				Clear();
				return;
			}
			Mode = EMode.Equip;
			EquipData = inEquip;
			_iconPath = EquipData.Icon;
			_picturePath = EquipData.Picture;
			_iconBundle = E_BundleKind.Icon_Equips;
			_bundle = E_BundleKind.Equips;
			_show = (EquipData != null);
			_count = 0;
			_name = EquipData.Name;
			_desc = EquipData.Description;
			_skillDesc = EquipData.Skill.ShowDescription;
			_level = EquipData.Level;
			// Example: Level below MaxLevel with Exp 30 and NeedExp 120 gives "30/120" and a rate
			// of 0.25; at MaxLevel the text is "MAX" and the rate is 1.
			_exp = (EquipData.Level < EquipData.MaxLevel) ? string.Format("{0}/{1}", EquipData.Exp, EquipData.NeedExp) : "MAX";
			_property = (int)EquipData.Property;
			_maxLevel = EquipData.MaxLevel.ToString();
			// The float cast keeps 30/120 from truncating to 0 in integer division.
			_expRate = (EquipData.Level < EquipData.MaxLevel) ? (float)EquipData.Exp / EquipData.NeedExp : 1;
			_hp = EquipData.FinalHP.ToString();
			_atk = EquipData.FinalAtk.ToString();
			_def = EquipData.FinalDef.ToString();
			_star = EquipData.Star;
			_isAttackItem = false;
			Refresh();
		}
		/// <summary>
		/// 重新刷新狀態。
		/// </summary>
		protected void RefreshItem(unitItem inItem)
		{
			Mode = EMode.Item;
			ItemData = inItem;
			_iconPath = ItemData.Icon;
			_picturePath = ItemData.Picture;
			_iconBundle = E_BundleKind.Icon_Items;
			_bundle = E_BundleKind.Items;
			_show = (ItemData != null);
			// Items show the owned count, unlike materials and shop items, which use Count.
			_count = ItemData.OwnerCount;
			_name = ItemData.Name;
			_desc = ItemData.Description;
			// Only the first entry of SkillInfo supplies the skill description.
			_skillDesc = ItemData.SkillInfo[0].ShowDescription;
			_level = 0;
			_exp = string.Empty;
			_property = (int)ItemData.Property;
			_maxLevel = string.Empty;
			_hp = string.Empty;
			_atk = string.Empty;
			_def = string.Empty;
			_expRate = 0f;
			_star = ItemData.Star;
			_isAttackItem = ItemData.IsAttackTypeIcon;
			// Empty when the cell has no TextSupplyDesc, when the owned count has reached
			// MaxCounts, or when the item's DataID is not in MixtableFlags. Otherwise owning 0 or
			// fewer gives the SupplyNone message and owning some gives SupplyLow. Example:
			// MaxCounts 5, owned 0 and flagged gives SupplyNone.
			_supplyDesc = (TextSupplyDesc == null) ? string.Empty :
				(inItem.OwnerCount >= inItem.MaxCounts) ? string.Empty :
					!ManagerSave.Flags.MixtableFlags.Contains(inItem.DataID) ? string.Empty :
						(inItem.OwnerCount <= 0) ? ManagerData.GameData.GetMessage("PrepareItemPanel_SupplyNone") :
							ManagerData.GameData.GetMessage("PrepareItemPanel_SupplyLow");
			Refresh();
		}
		/// <summary>
		/// 重新刷新狀態。
		/// </summary>
		protected void RefreshMaterial(unitMaterial inMaterial)
		{
			Mode = EMode.Material;
			MaterialData = inMaterial;
			_iconPath = MaterialData.Icon;
			_picturePath = MaterialData.Picture;
			_iconBundle = E_BundleKind.Icon_Materials;
			_bundle = E_BundleKind.Materials;
			_show = (MaterialData != null);
			_count = MaterialData.Count;
			_name = MaterialData.Name;
			_desc = MaterialData.Description;
			_skillDesc = string.Empty;
			_level = 0;
			_exp = string.Empty;
			_property = 0;
			_maxLevel = string.Empty;
			_hp = string.Empty;
			_atk = string.Empty;
			_def = string.Empty;
			_expRate = 0f;
			_star = MaterialData.Star;
			_isAttackItem = false;
			Refresh();
		}
		/// <summary>
		/// 重新刷新狀態。
		/// </summary>
		protected void RefreshShopItem(unitShopItem inShopItem)
		{
			Mode = EMode.ShopItem;
			ShopItemData = inShopItem;
			_iconPath = ShopItemData.Icon;
			_picturePath = ShopItemData.Picture;
			_iconBundle = E_BundleKind.Icon_ShopItem;
			_bundle = E_BundleKind.ShopItems;
			_show = (ShopItemData != null);
			_count = ShopItemData.Count;
			_name = ShopItemData.Name;
			_desc = ShopItemData.Description;
			_skillDesc = string.Empty;
			_level = 0;
			_exp = string.Empty;
			_property = 0;
			_maxLevel = string.Empty;
			_hp = string.Empty;
			_atk = string.Empty;
			_def = string.Empty;
			_expRate = 0f;
			// Shop items carry no stars, and Show also hides StarUi in ShopItem mode.
			_star = 0;
			_isAttackItem = false;
			Refresh();
		}
		/// <summary>
		/// 重新刷新狀態。
		/// </summary>
		public void RefreshGift(baseGift inGift, bool bHideGift = false)
		{
			// Builds the cell from the gift's kind, id and count alone. Coins use ShopItem mode
			// with the money sprite; items and materials look up their static definition by GiftID
			// for sprite and stars. Other kinds return before any field or widget changes.
			if (inGift.GiftKind == E_OwnerKind.Coin)
			{
				Mode = EMode.ShopItem;
				_iconBundle = E_BundleKind.Icon_Others;
				_bundle = E_BundleKind.Icon_Others;
				_iconPath = _picturePath = "UI_Money";
				_star = 0;
			}
			else if (inGift.GiftKind == E_OwnerKind.Item)
			{
				Mode = EMode.Item;
				// ItemData is cleared so that Favorite and New read false for a gifted item.
				ItemData = null;
				_iconBundle = E_BundleKind.Icon_Items;
				_bundle = E_BundleKind.Items;
				baseItem item = ManagerData.GameData.GetItem(inGift.GiftID);
				_iconPath = _picturePath = item.IconID;
				_star = item.Star;
			}
			else if (inGift.GiftKind == E_OwnerKind.Material)
			{
				Mode = EMode.Material;
				_iconBundle = E_BundleKind.Icon_Materials;
				_bundle = E_BundleKind.Materials;
				baseMaterial mat = ManagerData.GameData.GetMaterial(inGift.GiftID);
				_iconPath = _picturePath = mat.IconID;
				_star = mat.Star;
			}
			else
			{	// 目前不支援其他種類的禮物。
				return;
			}
			_count = inGift.GiftCount;
			// Hiding swaps only the background icon for the unknown sprite; the picture still
			// loads the real id and the count is still set.
			if (bHideGift)
			{
				_iconBundle = E_BundleKind.Icon_Others;
				_iconPath = "UI_Icon_Unknow";
			}
			_show = true;
			_name = string.Empty;
			_desc = string.Empty;
			_skillDesc = string.Empty;
			_level = 0;
			_exp = string.Empty;
			_property = 0;
			_maxLevel = string.Empty;
			_hp = string.Empty;
			_atk = string.Empty;
			_def = string.Empty;
			_expRate = 0f;
			Refresh();
		}
		/// <summary>
		/// 重新整理。
		/// </summary>
		public void Refresh()
		{
			// Show runs first with the current Mode so visibility is settled before values are
			// written; when hidden, nothing else is touched. Both sprites are requested through
			// GetSpriteAsync.
			Show(_show);
			if (!_show) return;
			ManagerBundle.GameBundle.GetSpriteAsync(_iconPath, _iconBundle, ImageIcon, true);
			ManagerBundle.GameBundle.GetSpriteAsync(_picturePath, _bundle, ImagePicture, true);
			// Level 7 shows "LV.7"; non-Equip modes write "LV.0", but Show hides TextLevel outside
			// Equip mode.
			UIHelper.SetText(TextLevel, "LV." + _level);
			UIHelper.SetText(TextMaxLevel, _maxLevel);
			UIHelper.SetText(TextCount, _count.ToString());
			UIHelper.SetText(TextName, _name);
			UIHelper.SetText(TextDesc, _desc);
			UIHelper.SetEnum(PropertyIcon, _property);
			UIHelper.SetEnum(AttackPropertyIcon, _property);
			UIHelper.SetEnum(PropertyMask, _property);
			UIHelper.SetEnum(PropertyText, _property);
			UIHelper.SetText(TextHp, _hp);
			UIHelper.SetText(TextAtk, _atk);
			UIHelper.SetText(TextDef, _def);
			UIHelper.SetText(TextExp, _exp);
			UIHelper.SetText(TextDesc, _desc);
			UIHelper.SetText(TextSkillDesc, _skillDesc);
			// _supplyDesc is assigned only by RefreshItem; in other modes Show hides
			// TextSupplyDesc.
			UIHelper.SetText(TextSupplyDesc, _supplyDesc);
			UIHelper.SetFillAmount(ImageExpBar, _expRate);
			UIHelper.SetEnum(LabelDesc, (int)Mode);
			// Favorite and New are read from save data here, not from cached fields.
			UIHelper.SetActive(ImageFavorite, Favorite);
			UIHelper.SetActive(ImageNew, New);
			if (StarUi != null)
			{
				StarUi.SetStar(_star);
			}
			RefreshEquipCharacter();
		}
		/// <summary>
		/// 更新狀態。
		/// </summary>
		private void RefreshEquipCharacter()
		{
			// Mode is checked before Equiped, so EquipData is read only in Equip mode. When the
			// check passes, the wearer's icon is loaded by CharacterID.
			if (!ModeEqual(EMode.Equip) || !Equiped || ImageEquipCharacter == null)
			{
				UIHelper.SetActive(ImageEquipCharacter, false);
				return;
			}
			baseCharacter baseCharacter = ManagerData.GameData.GetCharacter(EquipData.CharacterID);
			ManagerBundle.GameBundle.GetSpriteAsync(baseCharacter.IconID, E_BundleKind.Icon_Characters, ImageEquipCharacter, true);
			UIHelper.SetActive(ImageEquipCharacter, true);
		}
		/// <summary>
		/// 按下我的最愛按鈕時。
		/// </summary>
		public void OnButtonFavoriteClicked()
		{
			// Toggles the flag in save data, then reads it back to set the image.
			Favorite = !Favorite;
			UIHelper.SetActive(ImageFavorite, Favorite);
		}
		/// <summary>
		/// 比較眼前的Mode，任何一個成立，都會為true
		/// </summary>
		private bool ModeOr(params EMode[] inModes)
		{
			// With no arguments the result is false.
			bool ret = false;
			foreach (EMode mode in inModes)
			{
				ret |= Mode == mode;
			}
			return ret;
		}
		/// <summary>
		/// 比較眼前的Mode，全部成立，才會為true
		/// </summary>
		private bool ModeAnd(params EMode[] inModes)
		{
			// With no arguments the result is true; with two different modes it is always false,
			// since Mode holds one value.
			bool ret = true;
			foreach (EMode mode in inModes)
			{
				ret &= Mode == mode;
			}
			return ret;
		}
		/// <summary>
		/// 比較眼前的Mode
		/// </summary>
		private bool ModeEqual(EMode inMode)
		{
			return Mode == inMode;
		}
		/// <summary>
		/// 顯示與否。
		/// </summary>
		private void Show(bool inOnOff)
		{
			// Visibility per widget depends on Mode, so Mode must already be set. TextCount is
			// hidden for equipment and for PetToy shop items. SpecialtyIcon is always hidden.
			// LabelProperty ignores inOnOff and follows Equip mode only. LabelMaxLevel is set
			// twice, and the later call, which includes inOnOff, decides.
			UIHelper.SetActive(ImageIcon, inOnOff);
			UIHelper.SetActive(ImagePicture, inOnOff);
			UIHelper.SetActive(TextCount, inOnOff && !(Mode == EMode.Equip || (Mode == EMode.ShopItem && ShopItemData != null && ShopItemData.ShopKind == E_ShopItem.PetToy)));
			UIHelper.SetActive(TextLevel, inOnOff && ModeEqual(EMode.Equip));
			UIHelper.SetActive(TextName, inOnOff);
			UIHelper.SetActive(TextDesc, inOnOff);
			UIHelper.SetActive(ImageSelected, inOnOff);
			UIHelper.SetActive(PropertyText, inOnOff && ModeOr(EMode.Equip, EMode.Item));
			UIHelper.SetActive(PropertyIcon, inOnOff);
			UIHelper.SetActive(AttackPropertyIcon, inOnOff && ModeEqual(EMode.Item) && _isAttackItem);
			UIHelper.SetActive(PropertyMask, inOnOff && ModeEqual(EMode.Item));
			UIHelper.SetActive(SpecialtyIcon, false);
			UIHelper.SetActive(ImageFavorite, inOnOff && ModeOr(EMode.Equip, EMode.Item));
			UIHelper.SetActive(ImageNew, inOnOff);
			UIHelper.SetActive(ButtonFavorite, inOnOff && ModeOr(EMode.Equip, EMode.Item));
			UIHelper.SetActive(ImageEquipCharacter, inOnOff && ModeEqual(EMode.Equip));
			UIHelper.SetActive(ImageExpBar, inOnOff && ModeEqual(EMode.Equip));
			UIHelper.SetActive(ImageExpBarBg, inOnOff && ModeEqual(EMode.Equip));
			UIHelper.SetActive(TextMaxLevel, inOnOff && ModeEqual(EMode.Equip));
			UIHelper.SetActive(TextHp, inOnOff && ModeEqual(EMode.Equip));
			UIHelper.SetActive(TextAtk, inOnOff && ModeEqual(EMode.Equip));
			UIHelper.SetActive(TextDef, inOnOff && ModeEqual(EMode.Equip));
			UIHelper.SetActive(TextExp, inOnOff && ModeEqual(EMode.Equip));
			UIHelper.SetActive(TextDesc, inOnOff);
			UIHelper.SetActive(TextSkillDesc, inOnOff && ModeOr(EMode.Equip, EMode.Item));
			UIHelper.SetActive(TextSupplyDesc, inOnOff && ModeEqual(EMode.Item));
			UIHelper.SetActive(LabelProperty, ModeEqual(EMode.Equip));
			UIHelper.SetActive(LabelMaxLevel, ModeEqual(EMode.Equip));
			UIHelper.SetActive(LabelHp, inOnOff && ModeEqual(EMode.Equip));
			UIHelper.SetActive(LabelAtk, inOnOff && ModeEqual(EMode.Equip));
			UIHelper.SetActive(LabelDef, inOnOff && ModeEqual(EMode.Equip));
			UIHelper.SetActive(LabelMaxLevel, inOnOff && ModeEqual(EMode.Equip));
			UIHelper.SetActive(LabelDesc, inOnOff);
			UIHelper.SetActive(LabelSkillDesc, inOnOff && ModeOr(EMode.Equip, EMode.Item));
			UIHelper.SetActive(StarUi, inOnOff && !ModeEqual(EMode.ShopItem));
		}
		#endregion
	}
}
