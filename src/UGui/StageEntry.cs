/*
 * Draws one stage node on the battle map from a battle event. It shows the battle name, a finished
 * marker, up to three stars from the saved battle flag, and full or dimmed alpha depending on
 * whether the stage is cleared or its precondition holds. It also moves the shared AndyRenderer
 * owned by Panel under this node when this node is, or becomes, MainBattleStage's focus stage.
 * Refresh resets the visuals before applying state, and SetBossStage stops that reset from hiding
 * the finished marker.
 */
using System;
using UnityEngine;
using UnityEngine.UI;

namespace UGui {
public class StageEntry : MonoBehaviour
{
    public Image CircleImage;
    public Image FinishedImage;
    public Image FinishedStar1;
    public Image FinishedStar2;
    public Image FinishedStar3;
    public Text StageBattleName;

    public Button StageButton;

    public baseEvent StageEvent;
    public MainBattlePage MBP;
    /// <summary>
    /// Set only by SetBossStage. It keeps ResetStageEntryStatus from hiding FinishedImage.
    /// </summary>
    bool bBoss = false;

    public BattleMenuPanel Panel;
    public MainBattleStageUI MainBattleStage;

    public StageEntryHandler ParentsHandlder;

    public Image StageLine;

    public void Refresh(baseEvent inEvent)
    {
        StageEvent = inEvent;
        // The reset comes first so that a reused entry does not keep stars, the marker or an
        // active button from its previous event.
        ResetStageEntryStatus();
        var battle = ManagerData.GameData.GetBattle(inEvent.BattleID);

        if (ManagerSave.Flags.HasBattleFlag(inEvent.BattleID))
        {
            var data = ManagerSave.Flags.GetBattleFlag(inEvent.BattleID);
            FinishedImage.gameObject.SetActive(true);
            SetBattleStar(data);
        }
        // A battle ID of 0 leaves the name empty.
        if (battle.ID != 0)
        {
            UIHelper.SetText(StageBattleName, battle.Name);
        }
        else
        {
            UIHelper.SetText(StageBattleName, string.Empty);
        }

        // Unity's bool conversion is false when no line is assigned or it was destroyed.
        if (StageLine)
        {
            // Every CharterIndex other than "1" makes the line fully opaque; for "1" the line's
            // alpha is left as set in the scene.
            if (!StageEvent.CharterIndex.Equals("1"))
                StageLine.color = new Color(StageLine.color.r, StageLine.color.g, StageLine.color.b, 1.0f);
        }

        // For the event with ID 101011, once its battle is cleared, the node is dimmed to 0.3
        // alpha, its line becomes invisible and its button stays inactive. Unlike other branches,
        // StageLine is used here without the null check.
        if (inEvent.ID == 101011 && ManagerSave.Flags.HasBattleFlag(inEvent.BattleID))
        {
            CircleImage.color = new Color(CircleImage.color.r, CircleImage.color.g, CircleImage.color.b, 0.3f);
            StageBattleName.color = new Color(StageBattleName.color.r, StageBattleName.color.g, StageBattleName.color.b, 0.3f);
            FinishedImage.color = new Color(FinishedImage.color.r, FinishedImage.color.g, FinishedImage.color.b, 0.3f);
            StageLine.color = new Color(StageLine.color.r, StageLine.color.g, StageLine.color.b, 0f);
        }
        else if (ManagerSave.Flags.HasBattleFlag(inEvent.BattleID) || Util.EventHelper.CheckEventPreCondition(inEvent))
        {
            // A cleared stage, or one whose precondition holds, is interactive and drawn at full
            // alpha.
            StageButton.gameObject.SetActive(true);
            CircleImage.color = new Color(CircleImage.color.r, CircleImage.color.g, CircleImage.color.b, 1.0f);
            StageBattleName.color = new Color(StageBattleName.color.r, StageBattleName.color.g, StageBattleName.color.b, 1.0f);
            FinishedImage.color = new Color(FinishedImage.color.r, FinishedImage.color.g, FinishedImage.color.b, 1.0f);

            if (!ManagerSave.Flags.HasBattleFlag(inEvent.BattleID))
            {
                // A stage with no battle always takes Andy, whatever the focus stage is. If its
                // mark-finished mission is at step 1, Refresh stops here without updating
                // FocusStage.
                if (inEvent.BattleID == 0)
                {
                    Panel.AndyRenderer.transform.gameObject.SetActive(true);
                    Panel.AndyRenderer.transform.SetParent(this.transform, false);

                    unitMission mission = ManagerSave.Flags.MissionFlags.Find(x => x.ID == inEvent.MarkFinishedMissionID);
                    //判斷安迪是否播放教學
                    if (mission != null && mission.ID != 0 && mission.Step == 1)
                    {
                        return;
                    }
                }

                if (MainBattleStage != null)
                {
                    //还没有安迪在关卡里面,则显示安迪
                    if (MainBattleStage.FocusStage == null)
                    {
                        // The first available uncleared node that refreshes claims the focus, and
                        // later uncleared nodes leave Andy where he is.
                        MainBattleStage.FocusStage = ParentsHandlder;
                        Panel.AndyRenderer.transform.gameObject.SetActive(true);
                        Panel.AndyRenderer.transform.SetParent(this.transform, false);
                    }
                    else if (MainBattleStage.FocusStage == ParentsHandlder)
                    {
                        Panel.AndyRenderer.transform.gameObject.SetActive(true);
                        Panel.AndyRenderer.transform.SetParent(this.transform, false);
                    }
                }
            }
            else if (MainBattleStage != null)
            {
                // A cleared node takes Andy only if it already holds the focus.
                if (MainBattleStage.FocusStage == ParentsHandlder)
                {
                    Panel.AndyRenderer.transform.gameObject.SetActive(true);
                    Panel.AndyRenderer.transform.SetParent(this.transform, false);
                }
            }
        }
        else
        {
            // Locked stages are drawn at 0.3 alpha, and their button stays hidden from the reset.
            CircleImage.color = new Color(
                CircleImage.color.r,
                CircleImage.color.g,
                CircleImage.color.b,
                0.3f);

            StageBattleName.color = new Color(
                StageBattleName.color.r,
                StageBattleName.color.g,
                StageBattleName.color.b,
                0.3f);

            FinishedImage.color = new Color(
                FinishedImage.color.r,
                FinishedImage.color.g,
                FinishedImage.color.b,
                0.3f);
        }
    }

    private void ResetStageEntryStatus()
    {
        // Boss entries keep FinishedImage in whatever active state it already has.
        if(!bBoss)
            FinishedImage.gameObject.SetActive(false);
        FinishedStar1.gameObject.SetActive(false);
        FinishedStar2.gameObject.SetActive(false);
        FinishedStar3.gameObject.SetActive(false);
        StageButton.gameObject.SetActive(false);
    }

    private void SetBattleStar(BattleFlag flag)
    {
        bool[] arr = flag.BattleStarArray;

        // Entries 0 to 2 light stars 1 to 3, and any further entries are ignored. Example: {true,
        // false, true} shows stars 1 and 3.
        for (int i = 0; i < arr.Length; i++)
        {
            if (arr[i])
            {
                switch (i)
                {
                    case 0:
                        FinishedStar1.gameObject.SetActive(true);
                        break;
                    case 1:
                        FinishedStar2.gameObject.SetActive(true);
                        break;
                    case 2:
                        FinishedStar3.gameObject.SetActive(true);
                        break;
                    default:
                        break;
                }
            }
        }
    }

    /// <summary>
    /// Must be called before Refresh to affect that Refresh's reset.
    /// </summary>
    public void SetBossStage()
    {
        bBoss = true;
    }
}
}
