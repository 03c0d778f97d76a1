/*
 * Shows one chapter's main-battle stage map. Refresh takes the chapter's first-stage event and
 * fills the chapter texts. It loads the boss and background sprites only when the chapter ID
 * differs from the one shown before. It then places one stage entry per chapter event, sorted by
 * stage index, at the matching StagePositionList transforms, and picks a stage to focus.
 * RefreshFocusStageInfo fills the reward and biscuit-cost panel for FocusStage; it runs again on a
 * stage click, on SetFocusStage and after the biscuit purchase callback. StageEntryList is built
 * by Refresh, so SetFocusStage and AutoFocusStage need Refresh to have run first.
 */
using UGui;
using ManagerFactory;
using UnityEngine;
using UnityEngine.UI;
using System.Collections.Generic;

public class MainBattleStageUI : MonoBehaviour
{
    private unitEvent _data;
    public Image ChapterBg;
    public Image BossImage;
    public Text StageLocalName;
    public Text ChapterName;
    public Text ChapterSlogan1;
    public Text ChapterSlogan2;
    public StageEntryHandler StageEntryPrefab;
    public List<Transform> StagePositionList;
    /// <summary>
    /// The first-stage event passed to the previous Refresh, compared by ID so that chapter sprites
    /// load only when the chapter changes.
    /// </summary>
    baseEvent event_ChapterFirstStage;
    /// <summary>
    /// Entries built by Refresh, indexed in step with the sorted events and with StagePositionList.
    /// </summary>
    List<StageEntryHandler> StageEntryList;
    public					UGui.BattleMenuPanel			Panel;

    public                  Image                           Reward1BG;
    public                  EnumIcon                        Reward1KindIcon;
    public                  Image                           Reward1Icon;
    public                  Image                           Reward1Star1;
    public                  Image                           Reward1Star2;
    public                  Image                           Reward1Star3;

    public                  Image                           Reward2BG;
    public                  EnumIcon                        Reward2KindIcon;
    public                  Image                           Reward2Icon;
    public                  Image                           Reward2Star1;
    public                  Image                           Reward2Star2;
    public                  Image                           Reward2Star3;
    
    public                  Image                           Reward3BG;
    public                  EnumIcon                        Reward3KindIcon;
    public                  Image                           Reward3Icon;
    public                  Image                           Reward3Star1;
    public                  Image                           Reward3Star2;
    public                  Image                           Reward3Star3;

    /// <summary>
    /// The stage whose rewards and cost are shown and which the launch button starts; it stays null
    /// until something assigns it.
    /// </summary>
    public                  UGui.StageEntryHandler			FocusStage;

    public                  Text                            BisuitCost;
    public					UGui.EnumColor					BisuitCostColor;
    public                  Button                          LanuchMainBattleButton;

    public GameObject CostBisuit; 

    /// <summary>
    /// The prefab's name, captured in Awake and used to name spawned entries, for example "Name_0",
    /// "Name_1".
    /// </summary>
    private string _prefabName = string.Empty;
    // Use this for initialization
    void Awake()
    {
        _prefabName = StageEntryPrefab.name;
    }

    public void Refresh(baseEvent ChapterFirstStage)
    {
        // Every position marker and the Panel renderer are hidden first, so only markers
        // re-enabled in the loop below end up visible.
        CloseAllStagePosDisplay();

        StageLocalName.text = ChapterFirstStage.SceneryName;
        ChapterName.text = ChapterFirstStage.ChapterTitle + " " + ChapterFirstStage.ChapterName;
        ChapterSlogan1.text = ChapterFirstStage.StageSlogan1;
        ChapterSlogan2.text = ChapterFirstStage.StageSlogan2;
        if (event_ChapterFirstStage.ID != ChapterFirstStage.ID)
        {
            ManagerBundle.GameBundle.GetSpriteAsync(ChapterFirstStage.Facial, E_BundleKind.Characters, BossImage, true);
            ManagerBundle.GameBundle.GetSpriteAsync(ChapterFirstStage.ChapterBackGround, E_BundleKind.Chapters, ChapterBg, true);

        }
        // This is stored only after the ID check above, so the check always compares against the
        // previously shown chapter.
        event_ChapterFirstStage = ChapterFirstStage;
        // CharterIndex is text; int.Parse throws FormatException if it does not hold an integer.
        int nCharterIndex = int.Parse(ChapterFirstStage.CharterIndex);
        List<baseEvent> events = ManagerData.GameData.GetMainBattleEventsByChapterIndex(nCharterIndex);
        SortOption sortOption = new SortOption();
        sortOption.FieldNames = new string[] { "nStageIndex" };
        // Ascending by nStageIndex, so entry i is the i-th stage of the chapter.
        events = SortHelper.Sort(events, sortOption, ESortDirection.Asc);
        // The returned list is indexed in step with events and StagePositionList below, so
        // StagePositionList needs at least as many transforms as there are entries.
        StageEntryList = GameObjectExtensions.GetComponentsInChildren<StageEntryHandler>(this.gameObject, StageEntryPrefab, events.Count);
        for (int i = 0; i < StageEntryList.Count; i++)
        {
            StageEntryList[i].transform.position = StagePositionList[i].position;
            StageEntryList[i].name = _prefabName + "_" + i;
            // The last entry's marker is never switched on here; for example, with 5 entries only
            // markers 0 to 3 can become visible.
            if (i < (StageEntryList.Count -1))
            {
                // A marker shows once the stage's battle flag is set, or once a battle-less stage
                // has its mission marked finished.
                if (ManagerSave.Flags.HasBattleFlag(events[i].BattleID) || IsLockStagePass(events[i]))
                {
                    StagePositionList[i].gameObject.SetActive(true);                                        
                }
            }

            StageEntryList[i].Refresh(events[i]);
        }

	    // AutoFocusStage needs StageEntryList built above. The extra refresh covers the case where
	    // auto-focus matched nothing and FocusStage kept its earlier value.
	    AutoFocusStage(ChapterFirstStage);
	    RefreshFocusStageInfo();
    }

    /// <summary>
    /// Passes only for events with no battle (BattleID 0): true when the saved mission whose ID is
    /// MarkFinishedMissionID has Step 1. Any event with a battle returns false, and so does a
    /// missing mission.
    /// </summary>
    bool IsLockStagePass(baseEvent eventdata)
    {
        if (eventdata.BattleID != 0)
        {
            return false;
        }
        List<unitMission> mission_flags = ManagerSave.Flags.MissionFlags;
        foreach (unitMission mission in mission_flags)
        {
            if (mission.ID == eventdata.MarkFinishedMissionID)
            {
                if (mission.Step == 1)
                {
                    return true;
                }
            }
        }
        return false;
    }
    /// <summary>
    /// Does nothing without a focused stage. Battle ID 0 means the stage has no battle. In that
    /// case the cost is hidden, launching is allowed and all three reward slots are hidden.
    /// </summary>
    public void RefreshFocusStageInfo()
    {
        if (FocusStage == null)
        {
            return;
        }
        baseBattle battle = ManagerData.GameData.GetBattle(FocusStage.EventData.BattleID);
        if (battle.ID != 0)
        {
            UIHelper.SetActive(CostBisuit, true);
            // Only the first three gifts have slots; further gifts fall to default and are
            // ignored.
            for ( int i = 0; i < battle.Gift.Length; i++)
            {
                switch(i)
                {
                    case 0:
                        SetRewardInfo(Reward1BG, Reward1KindIcon, Reward1Icon, battle.Gift[i].GiftKind, battle.Gift[i].GiftID, Reward1Star1, Reward1Star2, Reward1Star3);
                        break;
                    case 1:
                        SetRewardInfo(Reward2BG, Reward2KindIcon, Reward2Icon, battle.Gift[i].GiftKind, battle.Gift[i].GiftID, Reward2Star1, Reward2Star2, Reward2Star3);
                        break;
                    case 2:
                        SetRewardInfo(Reward3BG, Reward3KindIcon, Reward3Icon, battle.Gift[i].GiftKind, battle.Gift[i].GiftID, Reward3Star1, Reward3Star2, Reward3Star3);
                        break;
                    default:
                        break;
                }
            }

            // The cost turns red and launch is disabled when the cost exceeds the player's
            // biscuits; for example, cost 8 with 5 owned shows "8/5" in red with the button off.
            // Cost 5 with 5 owned stays white.
            if (battle.Biscuit > ManagerSave.Player.PlayerBiscuit)
            {
                UIHelper.SetEnum(BisuitCostColor, (int)EnumColor.ColorType.Cream_Red);
                UIHelper.SetInteractable(LanuchMainBattleButton, false);
            }
            else
            {
                UIHelper.SetEnum(BisuitCostColor, (int)EnumColor.ColorType.Cream_White);
                UIHelper.SetInteractable(LanuchMainBattleButton, true);
            }
            BisuitCost.text = battle.Biscuit.ToString() + "/" + ManagerSave.Player.PlayerBiscuit.ToString();
        }
        else
        {
            UIHelper.SetActive(CostBisuit, false);
            UIHelper.SetInteractable(LanuchMainBattleButton, true);
            UIHelper.SetActive(Reward1BG, false);
            UIHelper.SetActive(Reward2BG, false);
            UIHelper.SetActive(Reward3BG, false);
        }
    }

    /// <summary>
    /// The slot is hidden first and shown again only for an Equip, Item or Material gift with a
    /// non-zero ID, so any other kind or ID 0 leaves it hidden.
    /// </summary>
    private void SetRewardInfo(Image Reward, EnumIcon RewardKindIcon, Image RewardIcon, E_OwnerKind GiftKind, int GiftID, Image Star1, Image Star2, Image Star3)
    {
        UIHelper.SetActive(Reward, false);
        if (GiftID != 0)
        {
            if (GiftKind == E_OwnerKind.Equip || GiftKind == E_OwnerKind.Item || GiftKind == E_OwnerKind.Material)
            {
                UIHelper.SetEnum(RewardKindIcon, (int)GiftKind);
                UIHelper.SetActive(Reward, true);
                if (GiftKind == E_OwnerKind.Equip)
                {
                    baseEquip equip = ManagerData.GameData.GetEquip(GiftID);
                    ManagerBundle.GameBundle.GetSpriteAsync(equip.IconID, E_BundleKind.Icon_Equips, RewardIcon, true);
                    // The stars fill up to the gift's Star value; for example, Star 2 shows stars
                    // 1 and 2 and hides star 3. A value of 0 hides all three.
                    UIHelper.SetActive(Star1, equip.Star >= 1 ? true : false);
                    UIHelper.SetActive(Star2, equip.Star >= 2 ? true : false);
                    UIHelper.SetActive(Star3, equip.Star >= 3 ? true : false);
                }
                if (GiftKind == E_OwnerKind.Item)
                {
                    baseItem item = ManagerData.GameData.GetItem(GiftID);
                    ManagerBundle.GameBundle.GetSpriteAsync(item.IconID, E_BundleKind.Icon_Items, RewardIcon, true);
                    UIHelper.SetActive(Star1, item.Star >= 1 ? true : false);
                    UIHelper.SetActive(Star2, item.Star >= 2 ? true : false);
                    UIHelper.SetActive(Star3, item.Star >= 3 ? true : false);
                }
                if (GiftKind == E_OwnerKind.Material)
                {
                    baseMaterial material = ManagerData.GameData.GetMaterial(GiftID);
                    ManagerBundle.GameBundle.GetSpriteAsync(material.IconID, E_BundleKind.Icon_Materials, RewardIcon, true);
                    UIHelper.SetActive(Star1, material.Star >= 1 ? true : false);
                    UIHelper.SetActive(Star2, material.Star >= 2 ? true : false);
                    UIHelper.SetActive(Star3, material.Star >= 3 ? true : false);
                }
            }
        }
    }
    /// <summary>
    /// Clicking the stage that is already focused only plays the sound; it does not refresh
    /// anything.
    /// </summary>
    public void OnButtonMainBattleStageUIClicked(StageEntryHandler inStageEntryHandler)
    {
        UIAudioHelper.Play(eAudioType.Select);
        if (FocusStage != inStageEntryHandler)
        {
            FocusStage = inStageEntryHandler;            
            FocusStage.Refresh(inStageEntryHandler.EventData);            
            RefreshFocusStageInfo();
        }
    }

    public void OnButtonMainBattleStageLaunchClicked()
    {   
        UIAudioHelper.Play(eAudioType.Enter);
        if (FocusStage != null)
        {
            FocusStage.LaunchMainBattleEvent();
        }
    }
    void CloseAllStagePosDisplay()
    {
        for (int i = 0; i < StagePositionList.Count; i++)
        {
            StagePositionList[i].gameObject.SetActive(false);
        }
		Panel.AndyRenderer.gameObject.SetActive(false);
    }

    public void OnButtionBiscuitClicked()
    {
        UIAudioHelper.Play(eAudioType.Enter);
        // The callback re-reads the player's biscuits so the cost colour and the launch button
        // reflect the purchase.
        ZalviMex.CostCrystalHelper.BuyBattery(() =>
        {
            RefreshFocusStageInfo();
        });
    }

    /// <summary>
    /// Matches by event ID within the current StageEntryList; when nothing matches, the focus is
    /// left unchanged.
    /// </summary>
    public void SetFocusStage(baseEvent focusevent)
    {
        foreach (StageEntryHandler handler in StageEntryList)
        {
            if (handler.EventData.ID == focusevent.ID)
            {
                FocusStage = handler;
                FocusStage.Refresh(focusevent);
                RefreshFocusStageInfo();
                break;
            }
        }
    }

    /// <summary>
    /// Auto-focus happens only once the chapter's highest-index stage is passed, either through its
    /// mission for a battle-less stage or through its battle flag. Focus then goes to stage 3 in
    /// chapter 1 and to stage 1 in any other chapter. Both branches look up the same target; when
    /// neither condition holds, FocusStage keeps its earlier value.
    /// </summary>
    private void AutoFocusStage(baseEvent ChapterFirstStage)
    {
        int nCharterIndex = int.Parse(ChapterFirstStage.CharterIndex);
        baseEvent event_maxstage = ManagerData.GameData.GetMainBattleMaxStageIndexEvent(nCharterIndex);
        if (IsLockStagePass(event_maxstage))
        {
            foreach (StageEntryHandler handler in StageEntryList)
            {
                baseEvent targetevent;
                if (nCharterIndex == 1)
                {
                    targetevent = ManagerData.GameData.GetMainBattleEventsByChapterAndStage(nCharterIndex, 3);
                }
                else
                {
                    targetevent = ManagerData.GameData.GetMainBattleEventsByChapterAndStage(nCharterIndex, 1);
                }
                if (handler.EventData.ID == targetevent.ID)
                {
                    FocusStage = handler;
                    FocusStage.Refresh(targetevent);
                    RefreshFocusStageInfo();
                    return;
                }
            }
        }
        else
        {
            if (ManagerSave.Flags.HasBattleFlag(event_maxstage.BattleID))
            {
                foreach (StageEntryHandler handler in StageEntryList)
                {
                    baseEvent targetevent;
                    if (nCharterIndex == 1)
                    {
                        targetevent = ManagerData.GameData.GetMainBattleEventsByChapterAndStage(nCharterIndex, 3);
                    }
                    else
                    {
                        targetevent = ManagerData.GameData.GetMainBattleEventsByChapterAndStage(nCharterIndex, 1);
                    }
                    if (handler.EventData.ID == targetevent.ID)
                    {
                        FocusStage = handler;
                        FocusStage.Refresh(targetevent);
                        RefreshFocusStageInfo();
                        return;
                    }
                }
            }
        }
    }
}
