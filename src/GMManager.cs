/*
 * Debug panel handlers that let a tester grant content to the current player through server tool
 * requests. Most Add handlers read a number from a UI Text, check it against ManagerData's tables,
 * and build a JSON body keyed by ManagerMain.GameMain.PlayerID. They send that body through
 * ManagerConnect.Tool. Each reply is checked first, then logged, and then usually merged into
 * ManagerSave. ReSetSignInfo and ChangeAccoutID instead rewrite locally stored sign-in data.
 * Handlers read the player id at click time, so requests made after ReSetSignInfo carry its id.
 */
using UnityEngine;
using UnityEngine.UI;
using System;
using UGUI = UnityEngine.UI; 


public class GMManager : MonoBehaviour
{

    /// <summary>
    /// Holds the result of the last ReSetSignInfo parse. Only that method reads or writes it.
    /// </summary>
    JSONObject testJson;
    
    /// <summary>
    /// Fixed sign-in record. ReSetSignInfo reads its user_playerId and user_token fields.
    /// </summary>
    string _json = "{\"user_playerId\":\"979724898\",\"user_deviceId\":\"2df66c1a-6720-4739-9af5-f1a3b27724b2\",\"user_password\":\"123\",\"user_accountName\":\"123\",\"user_token\":\"USER_TOKEN_PLACEHOLDER\",\"createtime\":\"2016-01-20 15:09:51\",\"updatatime\":\"2016-01-20 15:09:51\"}";

    public void ReSetSignInfo()
    {
        // Parsed again on every call, so the fields always come from the current _json text.
        testJson = new JSONObject(_json);

        ManagerMain.GameMain.PlayerID = testJson["user_playerId"].str;
        ManagerMain.GameMain.Token = testJson["user_token"].str;
        // The team index is reset to 0 together with the identity, before SaveLInfo runs.
        ManagerSave.Player.TeamIndex = 0;

        // Runs after all three assignments, so SaveLInfo sees the new id, token and team index.
        ManagerMain.GameMain.SaveLInfo();

    }


    [SerializeField]private Text CharacterID;
    public void AddCharacter()
    {
        // int.Parse throws on empty or non-numeric text, which ends the handler before the lookup
        // or any request.
        int t_characterid = int.Parse(CharacterID.text);
        // A table entry with ID 0 is treated as an unknown id. MsgText then says the id does not
        // exist, and nothing is sent.
        if(ManagerData.GameData.GetCharacter(t_characterid).ID == 0)
        {
            MsgText.text = "CharacterID：" + t_characterid.ToString() + "不存在";
            return;
        }
        
        JSONObject tempJson = new JSONObject();
        tempJson.AddField("playerid", ManagerMain.GameMain.PlayerID);
        tempJson.AddField("characterid", t_characterid);

        // The reply arrives later, in the lambda. The body was built from the values read at click
        // time.
        ManagerConnect.Tool.AddCharacter(tempJson,
                                         (JSONObject _callback) =>
                                         {
                                             string t_serverName = "GM Tool - AddCharacter";

                                             // When ServerCallbackCheck returns false, the reply
                                             // is neither logged nor merged into the save.
                                             if(!ManagerInfo.ServerCallbackCheck(t_serverName, _callback)) return;

                                             ManagerInfo.ValvatecLog(t_serverName,
                                                                 _callback.ToString(),
                                                                 ManagerInfo.LogType.Normal);

                                                // The whole reply is handed to AddCharacters, so the
                                                // local save changes only after the server accepts
                                                // the request.
                                                ManagerSave.GameSave.AddCharacters(_callback);

                                         });
        
    }
    [SerializeField]private Text EquipID;
    public void AddEquip()
    {
        int t_equipid = int.Parse(EquipID.text);
        // Same validation as AddCharacter, using GetEquip for the lookup.
        if(ManagerData.GameData.GetEquip(t_equipid).ID == 0)
        {
            MsgText.text = "EquipID：" + t_equipid.ToString() + "不存在";
            return;
        }
        JSONObject tempJson = new JSONObject();
        tempJson.AddField("playerid", ManagerMain.GameMain.PlayerID);
        tempJson.AddField("equipid", t_equipid);

        ManagerConnect.Tool.AddEquip(tempJson,
                                     (JSONObject _callback) =>
                                     {
                                         string t_serverName = "GM Tool - AddEquip";
                                         
                                         if(!ManagerInfo.ServerCallbackCheck(t_serverName, _callback)) return;
                                         
                                         ManagerInfo.ValvatecLog(t_serverName,
                                                             _callback.ToString(),
                                                             ManagerInfo.LogType.Normal);

                                            // AddEquips receives the full server reply, not the
                                            // equip id typed into the field.
                                            ManagerSave.GameSave.AddEquips(_callback);
                                                
                                     });

        
    }

    [SerializeField]private Text ItemID;
    public void AddItem()
    {
        int t_itemid = int.Parse(ItemID.text);
        // Same validation as AddCharacter, using GetItem.
        if(ManagerData.GameData.GetItem(t_itemid).ID ==0)
        {
            MsgText.text = "ItemID：" + t_itemid.ToString() + "不存在";
            return;
        }
        JSONObject tempJson = new JSONObject();
        tempJson.AddField("playerid", ManagerMain.GameMain.PlayerID);
        tempJson.AddField("itemid", t_itemid);

        ManagerConnect.Tool.AddItem(tempJson,
                                    (JSONObject _callback) =>
                                    {
                                        string t_serverName = "GM Tool - AddItem";
                                        
                                        if(!ManagerInfo.ServerCallbackCheck(t_serverName, _callback)) return;
                                        
                                        ManagerInfo.ValvatecLog(t_serverName,
                                                            _callback.ToString(),
                                                            ManagerInfo.LogType.Normal);

                                            // The reply, not the typed id, is what AddItems merges
                                            // into the save.
                                            ManagerSave.GameSave.AddItems(_callback);
                                                
                                    });

        
    }
    [SerializeField]private Text MaterialID;
    public void AddMaterial()
    {
        int t_materialid = int.Parse(MaterialID.text);
        // Same validation as AddCharacter, using GetMaterial.
        if(ManagerData.GameData.GetMaterial(t_materialid).ID ==0)
        {
            MsgText.text = "MaterialID：" + t_materialid.ToString() + "不存在";
            return;
        }
        
        JSONObject tempJson = new JSONObject();
        tempJson.AddField("playerid", ManagerMain.GameMain.PlayerID);
        tempJson.AddField("materialid", t_materialid);

        ManagerConnect.Tool.AddMaterial(tempJson,
                                        (JSONObject _callback) =>
                                        {
                                            string t_serverName = "GM Tool - AddMaterial";

                                            // Unlike the other handlers, this one uses
                                            // CallbackCheck, which returns a JSON object. Its
                                            // hasError flag decides the branch.
                                            JSONObject t_back = ManagerInfo.CallbackCheck(t_serverName,
                                                                                          _callback);

                                            if(t_back["hasError"].b)
                                            {
                                                // The check's message is shown in MsgText, and the
                                                // reply is not logged.
                                                MsgText.text = t_back["message"].str;
                                                return;
                                            }
                                            
                                            // On success the reply is only logged. Nothing in this
                                            // handler writes it to ManagerSave.
                                            ManagerInfo.ValvatecLog(t_serverName,
                                                                _callback.ToString(),
                                                                ManagerInfo.LogType.Normal);
                                            
                                        });
        
    }
    [SerializeField]private Text CoinCount;
    public void AddCoin()
    {
        JSONObject tempJson = new JSONObject();

        tempJson.AddField("playerid", ManagerMain.GameMain.PlayerID);
        // No table lookup comes before the amount. Any integer int.Parse accepts, including zero
        // or a negative, goes into coincount.
        tempJson.AddField("coincount", int.Parse(CoinCount.text));
        
        ManagerConnect.Tool.AddCoin(tempJson,
                                    (JSONObject _callback) =>
                                    {
                                        string t_serverName = "GM Tool - AddCoin";
                                        
                                        if(!ManagerInfo.ServerCallbackCheck(t_serverName, _callback)) return;
                                        
                                        ManagerInfo.ValvatecLog(t_serverName,
                                                            _callback.ToString(),
                                                            ManagerInfo.LogType.Normal);

                                            // The save is updated from the reply first, so the
                                            // panel refresh below reads the new totals.
                                            ManagerSave.GameSave.UpdatePlayerInfo(_callback);
                                        
                                            UGui.InspectPanel t_panel = UGui.CanvasControl.Instance.FindPanel<UGui.InspectPanel>();
                                            // FindPanel returning null is taken to mean no
                                            // InspectPanel is open, and the refresh is skipped.
                                            if(t_panel != null)
                                            {
                                                t_panel.Refresh(true);
                                            }

                                    });

        
    }
    [SerializeField]private Text CrystalCount;
    public void AddCrystal()
    {
        JSONObject tempJson = new JSONObject();

        tempJson.AddField("playerid", ManagerMain.GameMain.PlayerID);
        // Same flow as AddCoin, with the amount sent as crystalcount.
        tempJson.AddField("crystalcount", int.Parse(CrystalCount.text));
        
        ManagerConnect.Tool.AddCrystal(tempJson,
                                       (JSONObject _callback) =>
                                       {
                                           string t_serverName = "GM Tool - AddCrystal";
                                           
                                           if(!ManagerInfo.ServerCallbackCheck(t_serverName, _callback)) return;
                                           
                                           ManagerInfo.ValvatecLog(t_serverName,
                                                               _callback.ToString(),
                                                               ManagerInfo.LogType.Normal);

                                               // Same save update and InspectPanel refresh as
                                               // AddCoin.
                                               ManagerSave.GameSave.UpdatePlayerInfo(_callback);
                                            
                                               UGui.InspectPanel t_panel = UGui.CanvasControl.Instance.FindPanel<UGui.InspectPanel>();
                                               if(t_panel != null)
                                               {
                                                 t_panel.Refresh(true);
                                               }
                                        });

        
    }
    
    [SerializeField]private Text TeamIndex, TeamExp;
    public void AddExp()
    {
        JSONObject tempJson = new JSONObject();

        tempJson.AddField("playerid", ManagerMain.GameMain.PlayerID);
        // Both numbers are parsed before the request, so if either text is not an integer, nothing
        // is sent.
        tempJson.AddField("teamindex", int.Parse(TeamIndex.text));
        tempJson.AddField("teamexp", int.Parse(TeamExp.text));
        
        ManagerConnect.Tool.AddExp(tempJson,
                                   (JSONObject _callback) =>
                                   {
                                       string t_serverName = "GM Tool - AddExp";
                                       
                                       if(!ManagerInfo.ServerCallbackCheck(t_serverName, _callback)) return;
                                       
                                       ManagerInfo.ValvatecLog(t_serverName,
                                                           _callback.ToString(),
                                                           ManagerInfo.LogType.Normal);

                                        // The reply goes to UpdateCharacter rather than
                                        // UpdatePlayerInfo, and no panel is refreshed.
                                        ManagerSave.GameSave.UpdateCharacter(_callback);
                                        
                                   });

        
    }


    [SerializeField]private Text MGiftID, MGiftCount;   //mail gifts
    /// <summary>
    /// Shared by every handler for validation and error messages. The text persists until another
    /// handler overwrites it.
    /// </summary>
    [SerializeField]private Text MsgText;
    [SerializeField]private Text Text_playerid, Text_token;
    /// <summary>
    /// The Dropdown value is zero-based. AddMail adds 1, so the first option sends gift kind 1.
    /// </summary>
    [SerializeField]private Dropdown MGiftKind;

    public void AddMail(){
        // Builds one mail with five gift slots. Slot 0 holds the chosen gift, and slots 1 to 4 are
        // zero-filled.
        JSONObject tempJson = new JSONObject();
        
        tempJson.AddField("playerid", ManagerMain.GameMain.PlayerID);
        tempJson.AddField("mail", new JSONObject());
        // kind and event_no are fixed at 1 for every mail sent from this panel.
        tempJson["mail"].AddField("kind", 1);
        tempJson["mail"].AddField("event_no", 1);
        tempJson["mail"].AddField("gifts", new JSONObject(JSONObject.Type.ARRAY));
        tempJson["mail"]["gifts"].Add(new JSONObject(JSONObject.Type.OBJECT));
        // For example, dropdown index 2 and MGiftID text 30 give gifts[0] = {kind 3, id 30, count
        // 1}.
        tempJson["mail"]["gifts"][0].AddField("kind", MGiftKind.value + 1);
        tempJson["mail"]["gifts"][0].AddField("id", int.Parse(MGiftID.text));
        tempJson["mail"]["gifts"][0].AddField("count", 1);
        // Each Add appends at the next index, so the zero-filled entries land at 1, 2, 3 and 4 and
        // the array always has five elements.
        tempJson["mail"]["gifts"].Add(new JSONObject(JSONObject.Type.OBJECT));
        tempJson["mail"]["gifts"][1].AddField("kind", 0);
        tempJson["mail"]["gifts"][1].AddField("id", 0);
        tempJson["mail"]["gifts"][1].AddField("count", 0);
        tempJson["mail"]["gifts"].Add(new JSONObject(JSONObject.Type.OBJECT));
        tempJson["mail"]["gifts"][2].AddField("kind", 0);
        tempJson["mail"]["gifts"][2].AddField("id", 0);
        tempJson["mail"]["gifts"][2].AddField("count", 0);
        tempJson["mail"]["gifts"].Add(new JSONObject(JSONObject.Type.OBJECT));
        tempJson["mail"]["gifts"][3].AddField("kind", 0);
        tempJson["mail"]["gifts"][3].AddField("id", 0);
        tempJson["mail"]["gifts"][3].AddField("count", 0);
        tempJson["mail"]["gifts"].Add(new JSONObject(JSONObject.Type.OBJECT));
        tempJson["mail"]["gifts"][4].AddField("kind", 0);
        tempJson["mail"]["gifts"][4].AddField("id", 0);
        tempJson["mail"]["gifts"][4].AddField("count", 0);

        ManagerConnect.Tool.AddMail(tempJson,
                                    (JSONObject _callback) => {
                                        string t_serverName = "AddMail";

                                        // A rejected reply stops here. An accepted one is only
                                        // logged, with no save update.
                                        if (!ManagerInfo.ServerCallbackCheck(t_serverName, _callback)) return;

                                        ManagerInfo.ValvatecLog(t_serverName,
                                                            _callback.ToString(),
                                                            ManagerInfo.LogType.Normal);

                                    });
    }

    public void ShowDebugConsole()
    {

    }

    /// <summary>
    /// _tar chooses a fixed event. 1 sends eventkind 5 with eventid 10001, and 2 sends eventkind 5
    /// with eventid 10002. Any other value adds no fields.
    /// </summary>
    public void eventTrigger(int _tar)
    {
        JSONObject tempJson = new JSONObject();

        switch (_tar)
        {
            case 1:
                tempJson.AddField("eventkind", 5);
                tempJson.AddField("eventid", 10001);
                break;
            case 2:
                tempJson.AddField("eventkind", 5);
                tempJson.AddField("eventid", 10002);
                break;
            default:
                break;
        }

        // Goes through ManagerConnect.Event rather than Tool, and reads the reply's error block
        // directly instead of using ManagerInfo's checks.
        ManagerConnect.Event.DoEventTrigger(tempJson,
                                            (JSONObject _callback) => {
                                                string errorStatus = string.Empty;
                                                // A nonzero code is formatted as code:description,
                                                // so code 3 with description x logs "3:x". With code
                                                // 0 the logged string is empty.
                                                if (_callback["error"]["code"].IntNum != 0)
                                                {
                                                    errorStatus = string.Format("{0}:{1}", _callback["error"]["code"].IntNum, _callback["error"]["description"].str);
                                                }
                                                UnityEngine.Debug.Log(errorStatus);
                                            });
    }

    [SerializeField]private Text EventID;
    public void AddEvent()
    {
        // int.Parse throws on non-numeric text before the flag check.
        int t_eventid = int.Parse(EventID.text);
        
        // If the save's flags already hold this event id, MsgText reports it and no request is
        // sent.
        if(ManagerSave.Flags.ChcekEvent(t_eventid))
        {
            MsgText.text = "_eventid：" + t_eventid.ToString() + "event已經存在";
            return;
        }

        // The event record stores CharterIndex and StageIndex as strings, and both are parsed to
        // ints for the body.
        baseEvent t_event = ManagerData.GameData.GetEvent(t_eventid);

        JSONObject tempJson = new JSONObject();
        
        // Unlike the other tool bodies, this one has no playerid field. It carries only cindex and
        // sindex.
        tempJson.AddField("cindex", int.Parse(t_event.CharterIndex));
        tempJson.AddField("sindex", int.Parse(t_event.StageIndex));
        
        ManagerConnect.Tool.AddEvent(tempJson,
                                     (JSONObject _callback) => {
                                         string t_serverName = "GM Tool - AddEvent";

                                         if (!ManagerInfo.ServerCallbackCheck(t_serverName, _callback)) return;

                                         ManagerInfo.ValvatecLog(t_serverName,
                                                             _callback.ToString(),
                                                             ManagerInfo.LogType.Normal);

                                         // After an accepted reply, the event, mission and battle
                                         // flags are refreshed in that order, each called with
                                         // null.
                                         ManagerSave.Flags.RefreshEventFlags(null);
                                         ManagerSave.Flags.RefreshMissionFlags(null);
                                         ManagerSave.Flags.RefreshBattleFlags(null);

                                     });
    }

    //更換ID用function
    [SerializeField]public InputField AccountInput;

    /// <summary>
    /// Writes only the accountName preference. PlayerID and Token in ManagerMain.GameMain are left
    /// unchanged.
    /// </summary>
    public void ChangeAccoutID()
    {
        string account = AccountInput.text;
        PlayerPrefs.SetString("accountName", account);
        // PlayerPrefs.Save writes the preference to disk at once rather than waiting for the
        // application to quit.
        PlayerPrefs.Save();
    }
}
