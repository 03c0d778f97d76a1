/*
 * Loads the game's master data tables from text assets under Resources and serves lookups into
 * them. Each reader decodes the asset text with valvatecCryptography.BinaryToObject, parses the
 * result as JSON and fills a static list or dictionary. The ReadFile coroutine drives every reader
 * in a fixed order, one per frame, and then sets IsReady. Because the tables are static, every
 * instance sees the same data, and GameData points at the first instance whose Init ran. Lookups
 * return the type's default or an empty result until ReadFile has finished, so callers should wait
 * for IsReady first.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using Valvatec.Communication;
using Model;

public class ManagerData : MonoBehaviour
{
    /// <summary>
    /// Points at the first instance that ran Init; later instances leave it unchanged but still
    /// share the same static tables.
    /// </summary>
    public static ManagerData  GameData = null; 
    private static bool m_isReady = false;
    
	/// <summary>
	/// Set to true only at the end of ReadFile, after every reader has run; it is also publicly
	/// writable.
	/// </summary>
	public static bool IsReady 	{
		set { m_isReady = value; }
		get { return m_isReady; }
	}
	
	/// <summary>
	/// Each table is static and is refilled by its reader, which clears it first, so running
	/// ReadFile again replaces the data instead of appending to it.
	/// </summary>
	private static List<baseBattle>			dBattles 		= new List<baseBattle>();
	private static List<baseCharacter>		dCharacters 	= new List<baseCharacter>();
    private static List<baseEquip>			dEquips 		= new List<baseEquip>();
    private static List<baseItem>			dItems 			= new List<baseItem>();
	private static List<baseMaterial>		dMaterials 		= new List<baseMaterial>();
	private static List<baseSkill>			dSkills 		= new List<baseSkill>();
	private static List<baseEvent>			dEvents 		= new List<baseEvent>();
	private static List<baseConversation>	dConversations 	= new List<baseConversation>();
	private static List<baseMix>			dMixs 			= new List<baseMix>();
	private static List<baseMission>		dMissions 		= new List<baseMission>();
    private static List<baseAchievement>    dAchievement    = new List<baseAchievement>();
    private static List<baseSkilltree>      dSkilltree      = new List<baseSkilltree>();
    private static List<baseAI>             dEnemyAI        = new List<baseAI>();
    private static int[][]                  dStarPrice      ;
	private static List<unitTips> 			dTips 			= new List<unitTips>();
	/// <summary>
	/// Maps each ParaKey from the Parameter section to its float ParaValue; GetParameterValue and
	/// GetParameterInt read it.
	/// </summary>
	private static Dictionary<string, float> gParameter = new Dictionary<string, float>();
    private static List<baseParaBiscuit>    dParaBiscuit    = new List<baseParaBiscuit>();
    private static List<baseParaMap>        dParaMap        = new List<baseParaMap>();
    private static List<baseParaBgmMap>     dBgmMapList     = new List<baseParaBgmMap>();
    /// <summary>
    /// Maps a localised message key to its text, with escaped "\n" pairs already turned into real
    /// newlines.
    /// </summary>
    private static Dictionary<string, string> dMessageList = new Dictionary<string, string>();
    private static List<baseMapData>        dMapDataList    = new List<baseMapData>();
    private static List<baseLottery>        dGachaData = new List<baseLottery>();
    private static List<baseDaily>          dDaily = new List<baseDaily>();
    private static List<baseShop>           dShop       = new List<baseShop>();
    private static List<baseShopItem>       dShopItem   = new List<baseShopItem>();
    /// <summary>
    /// The position in this list is the lookup key: the GetSkillKind... methods index it with the
    /// int value of E_SkillKind_Target, so the order of rows in the asset matters.
    /// </summary>
    private static List<SkillSettingData>   dSkillKindList   = new List<SkillSettingData>();
    /// <summary>
    /// Indexed by the int value of eLeaderSkill in the GetLeaderSkill... and IsLeaderShowHint
    /// methods, so row order in the asset matters.
    /// </summary>
    private static List<baseLeader>         dLeaderSkillList = new List<baseLeader>();
    private static List<baseChocoRemind>    dChocoRemindList  = new List<baseChocoRemind>();
    
    /// <summary>
    /// Holds one list per E_GrowClass value, indexed by the enum's int value. It is built lazily by
    /// GrowLists.
    /// </summary>
    private static List<List<baseClassList>> _growLists;

    /// <summary>
    /// On first access, creates one empty list for each value declared in E_GrowClass, so indexing
    /// by (int)class is in range only while the enum's values run from 0 to count minus one.
    /// </summary>
    public static List<List<baseClassList>> GrowLists
    {
        get
        {
            if (_growLists != null)
                return _growLists;
            _growLists = new List<List<baseClassList>>();

            // init _growLists with expected length
            var num = System.Enum.GetValues(typeof(E_GrowClass)).Length;
            for (var i = 0; i < num; i++)
                _growLists.Add(new List<baseClassList>());

            return _growLists;
        }
    }
    /// <summary>
    /// Registers this object as GameData only if no instance has done so yet.
    /// </summary>
    void Awake()
    {
        if(GameData == null)
        {
            Init();
        }
    }
    
    /// <summary>
    /// The guard makes the first caller win, so a second instance calling Init does not replace
    /// GameData.
    /// </summary>
    public void Init()
    {
		if(GameData!=null)
            return;
		
        GameData = this;
    }

    /// <summary>
    /// Runs as a coroutine and loads one asset per frame to spread the parsing cost over frames.
    /// </summary>
    public IEnumerator ReadFile()
    {
        // Each request pairs a data kind with the reader that parses its asset. Readers run in
        // list order, so Tips is parsed first and ChocoRemind last.
        var requestList = new List<DataReadRequest>()
        {
            new DataReadRequest(E_Datas.Tips, ReadTips),
            new DataReadRequest(E_Datas.Characters, ReadCharacter),
            new DataReadRequest(E_Datas.Equips, ReadEquip),
            new DataReadRequest(E_Datas.Items, ReadItem),
            new DataReadRequest(E_Datas.Materials, ReadMaterial),
            new DataReadRequest(E_Datas.ShopItems, ReadShopItem),
            new DataReadRequest(E_Datas.Skills, ReadSkill),
            new DataReadRequest(E_Datas.Events, ReadEvent),
            new DataReadRequest(E_Datas.Classes, ReadClass),
            new DataReadRequest(E_Datas.Battles, ReadBattle),
            new DataReadRequest(E_Datas.Conversation, ReadConversation),
            new DataReadRequest(E_Datas.Missions, ReadMission),
            new DataReadRequest(E_Datas.Mix, ReadMix),
            new DataReadRequest(E_Datas.Achievement, ReadAchievement),
            new DataReadRequest(E_Datas.Skilltree, ReadSkilltree),
            new DataReadRequest(E_Datas.EnemyAI, ReadEnemyAI),
            new DataReadRequest(E_Datas.Parameter, ReadParameter),
            new DataReadRequest(E_Datas.Shop, ReadShop),
            new DataReadRequest(E_Datas.Dailys, ReadDaily),
            new DataReadRequest(E_Datas.Message, ReadLocalMessage),
            new DataReadRequest(E_Datas.SkillSetting, ReadSkillSettingData),
            new DataReadRequest(E_Datas.Lottery, ReadGacha),
            new DataReadRequest(E_Datas.LeaderSkill, ReadLeaderSkillData),
            new DataReadRequest(E_Datas.ChocoRemind, ReadChocoRemindData),
        };
        foreach (var request in requestList)
        {
            // Resources.Load returns null when no asset matches the name; the reader then fails on
            // _file.text, the coroutine stops and IsReady stays false.
            var file = Resources.Load<TextAsset>(request.GetAssetName());
            request.FileReader(file);

            // Waiting for the end of the frame between files keeps each parse in its own frame.
            yield return new WaitForEndOfFrame();
        }
        // Yields one more frame after the last file before marking the data as ready.
        yield return 0;
        IsReady = true;
    }
    /// <summary>
    /// Builds dCharacters from a JSON array in file order, keeping only rows whose Enable flag is
    /// true. The equip, item, material, shop item, skill, event, battle, conversation, achievement,
    /// skill tree and enemy AI readers work the same way.
    /// </summary>
    void ReadCharacter(TextAsset _file)
    {
        dCharacters.Clear();

        // The asset text is decoded first and then converted to a string, because JSONObject needs
        // plain JSON text.
        string text = valvatecCryptography.BinaryToObject(_file.text).ToString();
        JSONObject json = new JSONObject(text);
        baseCharacter _data;

        for (int i = 0; i < json.Count; i++)
        {
            // Rows with Enable false are skipped entirely, so their IDs are not found by any
            // Get... lookup.
            if (!json[i]["Enable"].b) continue;
            _data = new baseCharacter();
            _data.Init(json[i]);
            dCharacters.Add(_data); 
        }

    }
    void ReadEquip(TextAsset _file)
    {
        dEquips.Clear();

        string text = valvatecCryptography.BinaryToObject(_file.text).ToString();
        JSONObject json = new JSONObject(text);
        baseEquip _data;

        for (int i = 0; i < json.Count; i++)
        {
            if (!json[i]["Enable"].b) continue;
            _data = new baseEquip();
            _data.Init(json[i]);
            dEquips.Add(_data);
        }

    }

    void ReadItem(TextAsset _file)
    {
        dItems.Clear();

        string text = valvatecCryptography.BinaryToObject(_file.text).ToString();
        JSONObject json = new JSONObject(text);
        baseItem _data;

        for (int i = 0; i < json.Count; i++)
        {
            if (!json[i]["Enable"].b) continue;
            _data = new baseItem();
            _data.Init(json[i]);
            dItems.Add(_data);
        }

    }

    void ReadMaterial(TextAsset _file)
    {
        dMaterials.Clear();

        string text = valvatecCryptography.BinaryToObject(_file.text).ToString();
        JSONObject json = new JSONObject(text);
        baseMaterial _data;

        for (int i = 0; i < json.Count; i++)
        {
            if (!json[i]["Enable"].b) continue;
            _data = new baseMaterial();
            _data.Init(json[i]);
            dMaterials.Add(_data);
        }

    }
    void ReadShopItem(TextAsset _file)
    {
        dShopItem.Clear();

        string text = valvatecCryptography.BinaryToObject(_file.text).ToString();
        JSONObject json = new JSONObject(text);
        baseShopItem _data;

        for (int i = 0; i < json.Count; i++)
        {
            if (!json[i]["Enable"].b) continue;
            _data = new baseShopItem();
            _data.Init(json[i]);
            dShopItem.Add(_data);
        }
    }
    void ReadSkill(TextAsset _file)
    {
        dSkills.Clear();

        string text = valvatecCryptography.BinaryToObject(_file.text).ToString();
        JSONObject json = new JSONObject(text);
        baseSkill _data;

        for (int i = 0; i < json.Count; i++)
        {
            if (!json[i]["Enable"].b) continue;
            _data = new baseSkill();
            _data.Init(json[i]);
            dSkills.Add(_data);
        }

    }

    void ReadEvent(TextAsset _file)
    {
        dEvents.Clear();

        string text = valvatecCryptography.BinaryToObject(_file.text).ToString();
        JSONObject json = new JSONObject(text);
        baseEvent _data;

        for (int i = 0; i < json.Count; i++)
        {
            if (!json[i]["Enable"].b) continue;
            _data = new baseEvent();
            _data.Init(json[i]);
            dEvents.Add(_data);
        }

    }
    /// <summary>
    /// Clears every grow list, then for each E_GrowClass except None reads the array stored under
    /// that member's name. For a member named Knight, for example, the array comes from
    /// json["Knight"].
    /// </summary>
    void ReadClass(TextAsset _file)
    {
        // Clearing through GrowLists also builds the lists on the first load, so GetClass below
        // always finds a slot.
        foreach (var list in GrowLists) list.Clear();

        string text = valvatecCryptography.BinaryToObject(_file.text).ToString();
        JSONObject json = new JSONObject(text);

        baseClassList _data;
        var classTypes = System.Enum.GetValues(typeof(E_GrowClass));

        foreach (E_GrowClass _class in classTypes)
        {
            // None has no section in the file and its list stays empty.
            if (_class == E_GrowClass.None) continue;
            var strClass = _class.ToString();
            var growList = GetClass(_class);

            for (int i = 0; i < json[strClass].Count; i++)
            {
                _data = new baseClassList();
                _data.Init(json[strClass][i]);
                growList.Add(_data);
            }

            // Runs after the whole class list is filled, so InitRecover sees every level of that
            // class at once.
            baseClassList.InitRecover(growList);
        }
    }

    void ReadBattle(TextAsset _file)
    {
        dBattles.Clear();

        string text = valvatecCryptography.BinaryToObject(_file.text).ToString();
        JSONObject json = new JSONObject(text);
        baseBattle _data;

        for (int i = 0; i < json.Count; i++)
        {
            if (!json[i]["Enable"].b) continue;
            _data = new baseBattle();
            _data.Init(json[i]);
            dBattles.Add(_data);
        }

    }
    void ReadConversation(TextAsset _file)
    {
        dConversations.Clear();

        string text = valvatecCryptography.BinaryToObject(_file.text).ToString();
        JSONObject json = new JSONObject(text);
        baseConversation _data;

        for (int i = 0; i < json.Count; i++)
        {
            if (!json[i]["Enable"].b) continue;
            _data = new baseConversation();
            _data.Init(json[i]);
            dConversations.Add(_data);
        }

    }
    /// <summary>
    /// Unlike most tables, missions sit under a "mission" key and use a lowercase "enable" flag.
    /// </summary>
    void ReadMission(TextAsset _file)
    {
        dMissions.Clear();

        string text = valvatecCryptography.BinaryToObject(_file.text).ToString();
        JSONObject json = new JSONObject(text);
        baseMission _data;

        for (int i = 0; i < json["mission"].Count; i++)
        {
            if (!json["mission"][i]["enable"].b) continue;
            _data = new baseMission();
            _data.Init(json["mission"][i]);
            // Turns the two-character sequence backslash plus n stored in the data into a real
            // line break.
            _data.Description = _data.Description.Replace("\\n", "\n");
            dMissions.Add(_data);
        }
    }
    void ReadMix(TextAsset _file)
    {
        dMixs.Clear();

        string text = valvatecCryptography.BinaryToObject(_file.text).ToString();
        JSONObject json = new JSONObject(text);
        baseMix _data;

        // Mix rows sit under a "mix" key and use a lowercase "enable" flag.
        for (int i = 0; i < json["mix"].Count; i++)
        {
            if (!json["mix"][i]["enable"].b) continue;
            _data = new baseMix();
            _data.Init(json["mix"][i]);
            dMixs.Add(_data);
        }

    }
    void ReadAchievement(TextAsset _file)
    {
        dAchievement.Clear();

        string text = valvatecCryptography.BinaryToObject(_file.text).ToString();
        JSONObject json = new JSONObject(text);
        baseAchievement _data;

        for (int i = 0; i < json.Count; i++)
        {
            if (!json[i]["Enable"].b) continue;
            _data = new baseAchievement();
            _data.Init(json[i]);
            dAchievement.Add(_data);
        }

    }
    void ReadSkilltree(TextAsset _file)
    {
        dSkilltree.Clear();

        string text = valvatecCryptography.BinaryToObject(_file.text).ToString();
        JSONObject json = new JSONObject(text);
        baseSkilltree _data;

        for (int i = 0; i < json.Count; i++)
        {
            if (!json[i]["Enable"].b) continue;
            _data = new baseSkilltree();
            _data.Init(json[i]);
            dSkilltree.Add(_data);
        }

    }

    void ReadEnemyAI(TextAsset _file)
    {
        dEnemyAI.Clear();

        string text = valvatecCryptography.BinaryToObject(_file.text).ToString();
        JSONObject json = new JSONObject(text);
        baseAI _data;

        for (int i = 0; i < json.Count; i++)
        {
            if (!json[i]["Enable"].b) continue;
            _data = new baseAI();
            _data.Init(json[i]);
            dEnemyAI.Add(_data);
        }
    }
    /// <summary>
    /// Tips have no Enable flag, so every row is kept. Each row is wrapped in a unitTips whose Info
    /// holds the parsed baseTips.
    /// </summary>
    void ReadTips(TextAsset _file)
    {
        dTips.Clear();

        string text = valvatecCryptography.BinaryToObject(_file.text).ToString();
        JSONObject json = new JSONObject(text);
        baseTips _data;

        for (int i = 0; i < json.Count; i++)
        {
            _data = new baseTips();
            _data.Init(json[i]);
            dTips.Add(new unitTips { Info = _data });
        }

    }
	/// <summary>
	/// Asks each loaded tip to load its icon, so it must run after ReadFile has filled dTips.
	/// </summary>
	public void LoadTipIcons()	{
		foreach( unitTips tip in dTips ) { tip.LoadIcon(); }
	}
    /// <summary>
    /// Refills five tables from one asset, each from its own top-level section: Parameter, Biscuit,
    /// Map, BgmMap and MapDataList.
    /// </summary>
    void ReadParameter(TextAsset _file)
    {
        gParameter.Clear();
        dParaBiscuit.Clear();
        dParaMap.Clear();
        dBgmMapList.Clear();
        dMapDataList.Clear();
        string text = valvatecCryptography.BinaryToObject(_file.text).ToString();
        JSONObject json = new JSONObject(text);
        baseParameter _data;
        for (int i = 0; i < json["Parameter"].Count; i++)
        {
            _data = new baseParameter();
            _data.Init(json["Parameter"][i]);
            // Dictionary.Add throws an ArgumentException on a repeated ParaKey, which stops the
            // reader partway through this file.
            gParameter.Add(json["Parameter"][i]["ParaKey"].str, json["Parameter"][i]["ParaValue"].f);
        }
        baseParaBiscuit _databiscuit;
        for (int i = 0; i < json["Biscuit"].Count; i++)
        {
            _databiscuit = new baseParaBiscuit();
            _databiscuit.Init(json["Biscuit"][i]);
            dParaBiscuit.Add(_databiscuit);
        }
        baseParaMap _datamap;
        for (int i = 0; i < json["Map"].Count; i++)
        {
            _datamap = new baseParaMap();
            _datamap.Init(json["Map"][i]);
            dParaMap.Add(_datamap);
        }

        baseParaBgmMap _datatemp;
        for (int i = 0; i < json["BgmMap"].Count; i++)
        {
            _datatemp = new baseParaBgmMap();
            _datatemp.Init(json["BgmMap"][i]);
            dBgmMapList.Add(_datatemp);
        }

        baseMapData _datatemp2;
        for (int i = 0; i < json["MapDataList"].Count; i++)
        {
            _datatemp2 = new baseMapData();
            _datatemp2.Init(json["MapDataList"][i]);
            dMapDataList.Add(_datatemp2);
        }    
    }

    void ReadShop(TextAsset _file)
    {
        dShop.Clear();

        string text = valvatecCryptography.BinaryToObject(_file.text).ToString();
        JSONObject json = new JSONObject(text);
        baseShop _data;

        for (int i = 0; i < json.Count; i++)
        {
            _data = new baseShop();
            _data.Init(json[i]);
            dShop.Add(_data);
        }

    }

    /// <summary>
    /// The whole JSON document becomes a single baseDaily, so dDaily holds exactly one entry after
    /// a load.
    /// </summary>
    void ReadDaily(TextAsset _file)
    {
        dDaily.Clear();

        string text = valvatecCryptography.BinaryToObject(_file.text).ToString();
        JSONObject json = new JSONObject(text);
        baseDaily _data;

            _data = new baseDaily();
            _data.Init(json);
            dDaily.Add(_data);
    }
    
    void ReadStarPrice(TextAsset _file)
    {
        string text = valvatecCryptography.BinaryToObject(_file.text).ToString();
        JSONObject json = new JSONObject(text);
        dStarPrice = new int[json["StarPrice"].Count][];
        for (int i = 0; i < json["StarPrice"].Count; i++)
        {
            dStarPrice[i] = new int[json["StarPrice"][i].Count];
            for (int j = 0; j < json["StarPrice"][i].Count; j++)
            {
                dStarPrice[i][j] = json["StarPrice"][i][j].IntNum;
            }
        }
    }


    /// <summary>
    /// A missing LocalMessage section leaves rowCount at 0, so the dictionary stays empty and no
    /// error is raised.
    /// </summary>
    void ReadLocalMessage(TextAsset _file)
    {
        dMessageList.Clear();

        string text         = valvatecCryptography.BinaryToObject(_file.text).ToString();
        string parentKey    = "LocalMessage";
        int rowCount     = 0;

        
        
        JSONObject json = new JSONObject(text);
        if (json.HasField(parentKey))
        {
            rowCount     = json[parentKey].Count;
        }

        for (int i = 0; i < rowCount; i++)
        {
            baseLocalMessage _data = new baseLocalMessage();
            _data.Init(json[parentKey][i]);


            if (!string.IsNullOrEmpty(_data.ItsMsg)) 
            {
               _data.ItsMsg = _data.ItsMsg.Replace("\\n", "\n");
            }
            
            // For a repeated key the first message is kept and each later one only logs a warning.
            if(dMessageList.ContainsKey(_data.ItsKey))
            {
                Debug.LogWarning("LocalMessage has same key: " + _data.ItsKey);
            }
            else
            {
                dMessageList.Add(_data.ItsKey,_data.ItsMsg);
            }
        }
    }

    /// <summary>
    /// Each row sets the spawn position, hint name and prefab name on a fresh SkillSettingData. The
    /// row's position in the file becomes its E_SkillKind_Target index.
    /// </summary>
    void ReadSkillSettingData(TextAsset inFileText)
    {
        string text = valvatecCryptography.BinaryToObject(inFileText.text).ToString();
        JSONObject json = new JSONObject(text);
        int numOfColumns = json.Count;
        dSkillKindList.Clear();

        for (int i = 0; i < numOfColumns; i++)
        {
            SkillSettingData _data = new SkillSettingData();
            _data.Init();

            _data.eSpawnPos = (ZalviMex.eEffectSpawnPos)json[i].GetIntValue("eSpawnPos");
            _data.HintName = json[i].GetStrValue("HintName");
            _data.PrefabName = json[i].GetStrValue("PrefabName");


            dSkillKindList.Add(_data);
        }
    }

    /// <summary>
    /// Each row is converted straight into a baseLeader through Util.JsonHelper, and rows are
    /// stored in file order to match eLeaderSkill values.
    /// </summary>
    void ReadLeaderSkillData(TextAsset inFileText)
    {
        string text = valvatecCryptography.BinaryToObject(inFileText.text).ToString();
        JSONObject json = new JSONObject(text);
        int numOfColumns = json.Count;
        dLeaderSkillList.Clear();

        for (int i = 0; i < numOfColumns; i++)
        {
            baseLeader newData = new baseLeader();
            newData.Init();

            newData = Util.JsonHelper.JSONObjectToObject<baseLeader>(json[i]);

            dLeaderSkillList.Add(newData);
        }
    }

    void ReadGacha(TextAsset _file)
    {
        dGachaData.Clear();

        string text = valvatecCryptography.BinaryToObject(_file.text).ToString();
        JSONObject json = new JSONObject(text);
        baseLottery _data;

        for (int i = 0; i < json.Count; i++)
        {
            _data = new baseLottery();
            _data.Init(json[i]);
            // Rows whose ID is 0 are left out of dGachaData, so GetGacha(0) returns the default.
            if(_data.ID != 0) dGachaData.Add(_data);
        }
    }

    /// <summary>
    /// Chocolate reminder rows have no enable flag, so every row is kept.
    /// </summary>
    void ReadChocoRemindData(TextAsset inFileText)
    {
        string text = valvatecCryptography.BinaryToObject(inFileText.text).ToString();
        JSONObject json = new JSONObject(text);
        int numOfColumns = json.Count;
        dChocoRemindList.Clear();

        for (int i = 0; i < numOfColumns; i++)
        {
            baseChocoRemind newData = new baseChocoRemind();
            newData.Init(json[i]);
            
            dChocoRemindList.Add(newData);
        }
    }
    //------------------------------------------------------------------------
    #region SingleData Get Func

    public List<baseCharacter> DataCharacters { get { return dCharacters; } }

    /// <summary>
    /// Like the other list properties, this returns the live static list, so any change a caller
    /// makes is seen everywhere.
    /// </summary>
    public List<baseEquip> DataEquips { get { return dEquips; } }

    public List<baseItem> DataItems { get { return dItems; } }

    public List<baseMaterial> DataMaterials { get { return dMaterials; } }

    public List<baseLottery> DataGachas { get { return dGachaData; } }

    /// <summary>
    /// The ID lookups below use List.Find: a linear scan that returns the first row with a matching
    /// ID, or the type's default when none matches.
    /// </summary>
    public baseCharacter GetCharacter(int _dataID)
    {
        return dCharacters.Find(x => x.ID == _dataID);
    }

    public baseSkill GetSkill(int _dataID)
    {
        return dSkills.Find(x => x.ID == _dataID);
    }

    public baseEquip GetEquip(int _dataID)
    {
        return dEquips.Find(x => x.ID == _dataID);
    }

    public baseItem GetItem(int _dataID)
    {
        return dItems.Find(x => x.ID == _dataID);
    }
    public baseMaterial GetMaterial(int _dataID)
    {
        return dMaterials.Find(x => x.ID == _dataID);
    }
    public baseEvent GetEvent(int _dataID)
    {
        return dEvents.Find(x => x.ID == _dataID);
    }
    /// <summary>
    /// Both bounds are inclusive; a call with 101 and 105 returns events 101 through 105 in list
    /// order.
    /// </summary>
    public List<baseEvent> GetStageEvents(int _beginID, int _endID)
    {
        return dEvents.FindAll(x => x.ID >= _beginID && x.ID <= _endID);
    }
	/// <summary>
	/// Compares the leading digits of each event ID with _headNum. For _headNum "12", ID 1203 gives
	/// "12", which equals 12, so it is kept. Every event ID must have at least as many digits as
	/// _headNum, and _headNum must parse as an int.
	/// </summary>
	public List<baseEvent> GetAllChapterEvents( string _headNum, int _limitLength = 0 )
	{
        var result = dEvents.FindAll(x => int.Parse(x.ID.ToString().Substring(0, _headNum.Length)) == int.Parse(_headNum) );
        // A positive _limitLength keeps only IDs with exactly that many digits; with 4, ID 1203
        // stays and ID 12031 is dropped.
        if (_limitLength > 0)
            result = result.FindAll(x => x.ID.ToString().Length == _limitLength);
        return result;
	}
    /// <summary>
    /// Activity events count only when bActivityBattle is also set.
    /// </summary>
    public List<baseEvent> GetAllActivityEvents()
    {
        return dEvents.FindAll(_ => _.Kind == E_EventKind.Activity && _.bActivityBattle);
    }

    public List<baseEvent> GetAllMainBattleEvents()
    {
        return dEvents.FindAll(_ => _.Kind == E_EventKind.Battle);
    }

    /// <summary>
    /// CharterIndex is a string compared with chapterindex.ToString(), so a stored "01" does not
    /// match chapter 1.
    /// </summary>
    public List<baseEvent> GetMainBattleEventsByChapterIndex(int chapterindex)
    {
        var result = dEvents.FindAll(_ => _.Kind == E_EventKind.Battle);
        result = result.FindAll(_ => _.CharterIndex.Equals(chapterindex.ToString()));
        return result;
    }

    /// <summary>
    /// Narrows to main battle events of the chapter and returns the first whose StageIndex string
    /// equals the stage number, or the default when none does.
    /// </summary>
    public baseEvent GetMainBattleEventsByChapterAndStage(int chapterindex, int stageindex)
    {
        var result = dEvents.FindAll(_ => _.Kind == E_EventKind.Battle);
        result = result.FindAll(_ => _.CharterIndex.Equals(chapterindex.ToString()));
        return result.Find(_ => _.StageIndex == stageindex.ToString());
    }

    public baseEvent GetActivityBattleEventsByChapterAndStage(int chapterindex, int stageindex)
    {
        var result = dEvents.FindAll(_ => _.Kind == E_EventKind.Activity && _.bActivityBattle);
        result = result.FindAll(_ => _.CharterIndex.Equals(chapterindex.ToString()));
        return result.Find(_ => _.StageIndex == stageindex.ToString());
    }

    public List<baseEvent> GetActivityBattleEventsByChapterIndex(int chapterindex)
    {
        var result = dEvents.FindAll(_ => _.Kind == E_EventKind.Activity && _.bActivityBattle);
        result = result.FindAll(_ => _.CharterIndex.Equals(chapterindex.ToString()));
        return result;
    }

    /// <summary>
    /// Starts at 1, so it returns 1 when there are no battle events. A CharterIndex that does not
    /// parse counts as 0.
    /// </summary>
    public int GetMainBattleEventMaxChapterIndex()
    {
        var result = dEvents.FindAll(_ => _.Kind == E_EventKind.Battle);
        var count = result.Count;
        var index = 1;
        for(int i = 0; i < count; i++)
        {
            int parsedChapterInt = 0;
            int.TryParse(result[i].CharterIndex, out parsedChapterInt);
            if (parsedChapterInt > index)
                index = parsedChapterInt;
        }
        return index;
    }

    /// <summary>
    /// Stage strings that do not parse count as 0, and the result is never below 1.
    /// </summary>
    public int GetMainBattleEventMaxStageIndex(int ChapterIndex)
    {
        var result = dEvents.FindAll(_ => _.Kind == E_EventKind.Battle);
        result = result.FindAll(_ => _.CharterIndex.Equals(ChapterIndex.ToString()));
        var count = result.Count;
        var index = 1;
        for (int i = 0; i < count; i++)
        {
            int parsedStageInt = 0;
            int.TryParse(result[i].StageIndex, out parsedStageInt);
            if (parsedStageInt > index)
                index = parsedStageInt;
        }
        return index;
    }

    /// <summary>
    /// The comparison is strict and index starts at 1, so a chapter whose stages all parse to 1 or
    /// less returns the freshly built baseEvent rather than a list entry. On ties, the first event
    /// with the highest stage is kept.
    /// </summary>
    public baseEvent GetMainBattleMaxStageIndexEvent(int ChapterIndex)
    {
        var result = dEvents.FindAll(_ => _.Kind == E_EventKind.Battle);
        result = result.FindAll(_ => _.CharterIndex.Equals(ChapterIndex.ToString()));
        var count = result.Count;
        var index = 1;
        baseEvent data = new baseEvent();
        for (int i = 0; i < count; i++)
        {
            int parsedStageInt = 0;
            int.TryParse(result[i].StageIndex, out parsedStageInt);
            if (parsedStageInt > index)
            {
                index = parsedStageInt;
                data = result[i];
            }
        }
        return data;
    }

    /// <summary>
    /// Returns the entry for that level from the class's grow list, or the default when the level
    /// is missing.
    /// </summary>
    public baseClassList GetClass(E_GrowClass _class, int _level)
    {
        return GetClass(_class).Find(x => x.Level == _level);
    }
    /// <summary>
    /// The cast value must be below the number of E_GrowClass members or the indexer throws. A null
    /// slot is replaced with an empty list so callers always get a list.
    /// </summary>
    public List<baseClassList> GetClass(E_GrowClass _class)
    {
        var l = GrowLists[(int) _class];
        if (l == null)
        {
            l = new List<baseClassList>();
            _growLists[(int) _class] = l;
        }
        return l;
    }

    public baseBattle GetBattle(int _dataID)
    {
        return dBattles.Find(x => x.ID == _dataID);
    }
    public baseConversation GetConversation(int _dataID)
    {
        return dConversations.Find(x => x.ID == _dataID);
    }
    public baseMission GetMission(int _dataID)
    {
        return dMissions.Find(x => x.ID == _dataID);
    }
    /// <summary>
    /// The int is cast straight to E_MissionSpecialty and compared with each mission's Specialty.
    /// </summary>
    public List<baseMission> GetMissionByKind(int _missionkind)
    {
        return dMissions.FindAll(x => x.Specialty == (E_MissionSpecialty)_missionkind);
    }
    public baseMix GetMix(int _dataID)
    {
        return dMixs.Find(x=>x.ID == _dataID);
    }
    public baseMix GetMix(baseElement _element1, baseElement _element2, baseElement _element3)
    {
        return default(baseMix);
    }
    public List<baseMix> GetMix()
    {
        return dMixs;
    }
    public baseAchievement GetAchievement(int _dataID)
    {
        return dAchievement.Find(x => x.ID == _dataID);
    }
    public List<baseAchievement> GetAllAchievement { get { return dAchievement; } }
    /// <summary>
    /// Daily and general achievements split on bDaily, so every achievement belongs to exactly one
    /// of the two groups.
    /// </summary>
    public List<baseAchievement> GetDailyAchievement()
    {
        return dAchievement.FindAll(x => x.bDaily);

    }
    public List<baseAchievement> GetDailyAchievementByKind(E_AchievementKind Kind)
    {
        return dAchievement.FindAll(x => x.bDaily && x.AchievementKind == Kind);
    }
    public List<baseAchievement> GetGeneralAchievement()
    {
        return dAchievement.FindAll(x => !x.bDaily);

    }
    public List<baseAchievement> GetGeneralAchievementByKind(E_AchievementKind Kind)
    {
        return dAchievement.FindAll(x => !x.bDaily && x.AchievementKind == Kind);
    }

    public List<baseSkilltree> SkillTrees { get { return dSkilltree; } }
    public baseSkilltree GetSkillTree(int _dataID)
    {
        return dSkilltree.Find(x => x.ID == _dataID);
    }
    public baseAI GetEnemyAI(int _dataID)
    {
        return dEnemyAI.Find(x => x.ID == _dataID);
    }

    public int GetStarPrice(int _star, int _level)
    {
        return 1;
    }
    
    /// <summary>
    /// Reads the parameter named "EquipReinforce_" followed by the star count; a star count of 3
    /// reads "EquipReinforce_3", and 0 is returned when that key is missing.
    /// </summary>
    public int GetStarPrice(int inStar)
    {
        return GetParameterInt("EquipReinforce_" + inStar);
    }

    /// <summary>
    /// Random.Range with int bounds excludes the upper bound, so num runs from 0 to Count minus
    /// one; at least one tip must be loaded.
    /// </summary>
    public unitTips GetLoadingTips
    {
        get
        {
            var num = Random.Range(0, dTips.Count);


            return dTips[num];
        }
    }

    public int GetTipCount
    {
        get 
        {
            return dTips.Count;
        }
    }

    public List<baseMission> AllMission
    {
        get { return dMissions; }
    }

    public Dictionary<string, float> Parameter
    {
        get { return gParameter; }
    }
    public List<baseParaBiscuit> ParaBiscuit
    {
        get { return dParaBiscuit; }
    }

    public List<baseDaily> AllDaily
    {
        get { return dDaily; }
    }
    public List<baseParaMap> ParaMap
    {
        get { return dParaMap; }
    }
    public baseShop GetShop(int _dataID)
    {
        return dShop.Find(x => x.ID == _dataID);
    }

    public baseShopItem GetShopItem(int _dataID)
    {
        return dShopItem.Find(x => x.ID == _dataID);
    }
    /// <summary>
    /// Matches an event when any of its first five ConversationID entries equals the ID, so each
    /// event's ConversationID must have at least five entries.
    /// </summary>
    public baseEvent GetEventByTalkID(int _dataID)
    {
        return dEvents.Find(x => x.ConversationID[0] == _dataID || x.ConversationID[1] == _dataID || x.ConversationID[2] == _dataID
            || x.ConversationID[3] == _dataID || x.ConversationID[4] == _dataID);
    }
    /// <summary>
    /// Mathf.RoundToInt sends halves to the even neighbour: a stored 2.5 gives 2 and 3.5 gives 4. A
    /// missing key returns inDefault and logs a warning.
    /// </summary>
    public int GetParameterInt(string inParamKey, int inDefault = 0)
    {
        return Mathf.RoundToInt(GetParameterValue(inParamKey,inDefault));
    }

    /// <summary>
    /// Returns the music of the first BgmMap row whose MapName matches exactly, or an empty string
    /// when none does.
    /// </summary>
    public string GetBgmFromMap(string inMap)
    {
        for (int i = 0; i < dBgmMapList.Count; i++)
        {
            var scanner = dBgmMapList[i];
            if (scanner.MapName == inMap)
            {
                return scanner.MapMusic;
            }
        }

        return string.Empty;
    }

    /// <summary>
    /// Scans dMapDataList for the first row with this MapID; an unknown ID gives an empty string.
    /// </summary>
    public string GetMapNameFromMapData(string mapid)
    {
        for (int i = 0; i < dMapDataList.Count; i++)
        {
            var scanner = dMapDataList[i];
            if (scanner.MapID == mapid)
            {
                return scanner.MapName;
            }
        }

        return string.Empty;
    }

    public string GetLocationNameFromMapData(string mapid)
    {
        for (int i = 0; i < dMapDataList.Count; i++)
        {
            baseMapData scanner = dMapDataList[i];
            if (scanner.MapID == mapid)
            {
                return scanner.LocationName;
            }
        }

        return string.Empty;
    }

    /// <summary>
    /// A missing key logs a warning and returns the key itself, so the raw key is shown instead of
    /// blank text.
    /// </summary>
    public string GetMessage(string inKey)
    {
        string result = string.Empty;

        if (!dMessageList.TryGetValue(inKey, out result))
        {
            Debug.LogWarning("Get local message failed by given key: " + inKey);
            result = inKey;
        }

        return result;
    }

    /// <summary>
    /// Allows a caller to test for a message without the warning that GetMessage logs.
    /// </summary>
    public bool CheckMessageKey(string inKey)
    {
        return dMessageList.ContainsKey(inKey);
    }

    /// <summary>
    /// Missing keys log a warning and return defaultValue.
    /// </summary>
    public float GetParameterValue(string inKey, float defaultValue=0f)
    {
        float result;
        if(!gParameter.TryGetValue(inKey, out result))
        {
            Debug.LogWarning("Get parameter failed by given key: " + inKey);
            result = defaultValue;
        }

        return result;
    }

    public bool IsParameterValueExist(string inKey)
    {
        return gParameter.ContainsKey(inKey);
    }

    /// <summary>
    /// Enum values at or beyond the list's count return false instead of indexing past the end;
    /// true means that row has a non-empty prefab name.
    /// </summary>
    public bool IsSkillSettingPrefabExist(E_SkillKind_Target eType)
    {
        int index = (int)eType;
        if (index > dSkillKindList.Count - 1)
        {
            return false;
        }

        return string.IsNullOrEmpty(dSkillKindList[index].PrefabName) == false;
    }

    /// <summary>
    /// Enum values at or beyond the loaded row count return an empty string; the hint and spawn
    /// getters below use the same guard.
    /// </summary>
    public string GetSkillKindDataPrefab(E_SkillKind_Target eType)
    {
        int index = (int)eType;
        if (index > dSkillKindList.Count - 1)
        {
            return string.Empty;
        }

        return dSkillKindList[index].PrefabName;
    }
    public string GetSkillKindDataHint(E_SkillKind_Target eType)
    {
        int index = (int)eType;
        if (index > dSkillKindList.Count - 1)
        {
            return string.Empty;
        }

        return dSkillKindList[index].HintName;
    }
    public ZalviMex.eEffectSpawnPos GetSkillKindDataSpawn(E_SkillKind_Target eType)
    {
        int index = (int)eType;
        if (index > dSkillKindList.Count - 1)
        {
            return ZalviMex.eEffectSpawnPos.None;
        }

        return dSkillKindList[index].eSpawnPos;
    }
    /// <summary>
    /// Rows past the end return default(SkillSettingData).
    /// </summary>
    public SkillSettingData GetSkillSettingData(E_SkillKind_Target eType)
    {
        int index = (int)eType;
        if (index > dSkillKindList.Count - 1)
        {
            return default(SkillSettingData);
        }

        return dSkillKindList[index];
    }

    public baseLottery GetGacha(int _dataID)
    {
        return dGachaData.Find(x => x.ID == _dataID);
    }

    public string GetLeaderSkillEffectPrefab(eLeaderSkill eType)
    {
        int index = (int)eType;
        if (index > dLeaderSkillList.Count - 1)
        {
            return string.Empty;
        }

        return dLeaderSkillList[index].PrefabName;
    }

    /// <summary>
    /// Out-of-range values return an empty string. A row with an empty Description falls back to
    /// the localised BattleLeader_None message through GetMessage.
    /// </summary>
    public string GetLeaderSkillDescription(eLeaderSkill eType)
    {
        int index = (int)eType;
        if (index > dLeaderSkillList.Count - 1)
        {
            return string.Empty;
        }

        if (string.IsNullOrEmpty(dLeaderSkillList[index].Description))
        {
            return GameData.GetMessage(Message.BattleLeader_None);
        }

        return dLeaderSkillList[index].Description;
    }

    /// <summary>
    /// Out-of-range values return false, so no hint is shown for them.
    /// </summary>
    public bool IsLeaderShowHint(eLeaderSkill eType)
    {
        int index = (int)eType;
        if (index > dLeaderSkillList.Count - 1)
        {
            return false;
        }

        return dLeaderSkillList[index].StartShowHint;
    }

    /// <summary>
    /// Returns every reminder for the given event kind, in load order; the result is empty when
    /// none match.
    /// </summary>
    public List<baseChocoRemind> GetChocoReminds(E_ChocoRemindKind _event)
    {
        return dChocoRemindList.FindAll(x => x.Event == _event);
    }

    #endregion

    //------------------------------------------------------------------------
}
