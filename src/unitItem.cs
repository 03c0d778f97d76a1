/*
 * Defines an item's static data as the baseItem struct, filled with defaults or from a JSON
 * record, and unitItem, one owned item that pairs that data from ManagerData.GameData with a UUID,
 * an owned count and a use count. Most unitItem properties read through Info, so replacing Info
 * through Item_SetInfo or SetData changes them all at once. Spend and FixDurability move UseCount,
 * and Favorite checks the UUID against the player's favorite item list.
 */
using UnityEngine;
using ZalviMex.NetworkData;

public struct baseItem
{
	public int ID { get; set; }
	public string Name { get; set; }
	public E_Specialty Specialty { get; set; }
	public E_Property Property { get; set; }
	public int Star { get; set; }
	public int MaxCounts { get; set; }
	/// <summary>技能</summary>
	public int[] SkillID { get; set; }
	/// <summary>說明</summary>
	public string Description { get; set; }
	/// <summary>Icon圖檔名</summary>
	public string IconID { get; set; }
	/// <summary>詳細內容圖檔名</summary>
	public string PictureID { get; set; }
	public int Price { get; set; }
	public bool Enable { get; set; }
	public float CoolDown { get; set; }

	public bool IsAttackType { get; set; }
	public bool IsSupplyType { get; set; }

	public string SimpleDescription;

	/// <summary>
	/// 清空數據
	/// </summary>
	public void Init()
	{
		ID = 0;
		Name = string.Empty;
		Specialty = E_Specialty.Medicine;
		Property = E_Property.Physical;
		Star = 1;
		MaxCounts = 1;
		Description = string.Empty;
		IconID = string.Empty;
		PictureID = string.Empty;
		Price = 0;
		SkillID = new int[2];
		SkillID[0] = 0;
		SkillID[1] = 0;
		Enable = false;
		// These defaults are what Init(JSONObject) keeps when its optional fields are missing: a
		// CoolDown of 30, attack type on, supply type off and an empty short description.
		CoolDown = 30f;
		IsAttackType = true;
		SimpleDescription = string.Empty;
		IsSupplyType = false;
	}

	/// <summary>
	/// 初始化數據
	/// </summary>
	public void Init(JSONObject _json)
	{
		// Required fields are read unconditionally; the four optional fields after Enable are set
		// only when present, so calling Init() first gives them defaults, while a fresh struct
		// would leave CoolDown at 0, IsAttackType false and SimpleDescription null.
		ID = _json["ID"].IntNum;
		Name = _json["Name"].str;
		Specialty = (E_Specialty)_json["Specialty"].IntNum;
		Property = (E_Property)_json["Property"].IntNum;
		Star = _json["Star"].IntNum;
		MaxCounts = _json["MaxCounts"].IntNum;
		Description = _json["Description"].str;
		IconID = _json["IconID"].str;
		PictureID = _json["PictureID"].str;
		Price = _json["Price"].IntNum;
		SkillID = new int[2];
		// SkillID always has two slots, taken from the first two entries of the JSON array.
		SkillID[0] = _json["SkillID"][0].IntNum;
		SkillID[1] = _json["SkillID"][1].IntNum;
		Enable = _json["Enable"].b;

		if (_json.HasField("CoolDown"))
			CoolDown = _json["CoolDown"].f;

		if (_json.HasField("IsAttackType"))
			IsAttackType = _json["IsAttackType"].b;

		if (_json.HasField("SimpleDescription"))
			SimpleDescription = _json[ "SimpleDescription" ].str;

		if( _json.HasField( "IsSupplyType" ) )
			IsSupplyType = _json["IsSupplyType"].b;
	}
}

public class unitItem
{
	/// <summary>可持有數量</summary>
	public int OwnerCount = 0;
	public int UseCount = 0;
	public int OriCount = 0;
	/// <summary>Item在DB中鍵值的所參照的基礎資料
	/// <para>包含名稱、持續削減性質、稀有度、可持有數、使用技能、簡易說明、圖檔等資訊</para></summary>
	public baseItem Info = new baseItem();
	public string UUID = string.Empty;

	public unitItem()
	{

	}

	public void Item_SetInfo(int _dataID)
	{
		this.Info = ManagerData.GameData.GetItem(_dataID);
	}

	public void SetData(ItemData inData)
	{
		this.Info = ManagerData.GameData.GetItem(inData.item_id);
		UUID = inData.item_uuid;

		// CountDiff records the change from the previous owned count before it is overwritten:
		// owning 3 and receiving 5 gives 2; on the first call OwnerCount is 0, so it equals the
		// new count.
		inData.CountDiff = inData.item_count - OwnerCount;
		OwnerCount = inData.item_count;
	}

	/// <summary>
	/// Item在DB中鍵值的所參照的基礎資料
	/// <para>包含名稱、持續削減性質、稀有度、可持有數、使用技能、簡易說明、圖檔等資訊</para>
	/// </summary>
	public baseItem ItemInfo { get { return Info; } }

	/// <summary>獲得唯一鍵值</summary>
	public int DataID { get { return Info.ID; } }
	public string Name { get { return Info.Name; } }
	/// <summary>專武</summary>
	public E_Specialty Specialty { get { return Info.Specialty; } }
	/// <summary>屬性</summary>
	public E_Property Property { get { return Info.Property; } }
	public int Star { get { return Info.Star; } }
	public string Icon { get { return Info.IconID; } }
	public string Picture { get { return Info.PictureID; } }
	public string Description { get { return Info.Description; } }

	/// <summary>使用技能，從該技能能得知Item是消費或永久性質</summary>
	public baseSkill[] SkillInfo
	{
		get
		{
			baseSkill[] SkillCollect = new baseSkill[0];
			int SkillCount = Info.SkillID.Length;
			// The result always has two entries; a slot past the length of Info.SkillID stays a
			// new baseSkill value.
			SkillCollect = new baseSkill[2] { new baseSkill(), new baseSkill() };
			for (int i = 0; i < SkillCount; i++)
			{
				SkillCollect[i] = ManagerData.GameData.GetSkill(Info.SkillID[i]);
			}
			return SkillCollect;
		}
	}

	/// <summary>物品種類</summary>
	public E_SkillBaseKind ItemKind { get { return SkillInfo[0].SkillBaseKind; } }

	/// <summary>
	/// IsAttack and IsAssist are exact opposites, both taken from Info.IsAttackType.
	/// </summary>
	public bool IsAttack { get { return IsAttackTypeIcon; } }
	public bool IsAssist { get { return !IsAttackTypeIcon; } }
	/// <summary>顯示最大數量</summary>
	public int MaxCounts { get { return Info.MaxCounts; } }
	/// <summary>持續時間</summary>
	public float CoolDownTime { get { return Info.CoolDown; } }
	/// <summary>是否為攻擊系</summary>
	public bool IsAttackTypeIcon { get { return Info.IsAttackType; } }
	/// <summary>是否為補助系</summary>
	public bool IsSupplyType { get { return Info.IsSupplyType; } }

	/// <summary>
	/// 扣 _time 的耐久度
	/// </summary>
	public void Spend(int _time = 1)
	{
		// A use count at or below zero is left alone; a positive one drops by the full amount, so
		// 1 with _time 3 becomes -2.
		if (UseCount <= 0)
			return;

		UseCount -= _time;
	}

	/// <summary>
	/// 修復 _time 的耐久度
	///没填默認所有
	/// </summary>
	public void FixDurability(int _time = 0)
	{
		// Zero or a negative amount restores to Info.MaxCounts, e.g. MaxCounts 5 gives UseCount 5;
		// any other value replaces UseCount as given, even above MaxCounts.
		if (_time <= 0)
			_time = Info.MaxCounts;

		UseCount = _time;
	}

	public string SimpleDescription { get { return Info.SimpleDescription; } }
	public bool Favorite
	{
		get
		{
			return ManagerSave.Player.FavoriteItems.Contains(this.UUID);
		}
	}
}
