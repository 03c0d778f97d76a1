using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UGui;

/// <summary>
/// The older NGUI result board of BattleManager: the three end conditions with the stars won,
/// then the rewards, then back to the scene the battle came from. Each step goes on by itself
/// after a pause; the cheat win skips the pauses.
/// </summary>
public class Panel_BattleResult : MonoBehaviour {
    private const int ConditionCount = 3;
    private const float StepWait = 2f;

    private UILabel[] conditionLabels = new UILabel[ConditionCount];
    private GameObject[] stars = new GameObject[ConditionCount];
    private UILabel coinLabel;
    private UILabel crystalLabel;
    private UILabel pointLabel;
    private GridManager rewardGrid;
    private UITweener myTween;

    private JSONObject endInfo;
    private bool fastStep;

    void Awake() {
        for (int i = 0; i < ConditionCount; i++) {
            conditionLabels[i] = GeneralUtility.GetTypeInChildren<UILabel>(transform, "Label_Condition" + (i + 1));
            stars[i] = GeneralUtility.GetTypeInChildren<Transform>(transform, "Star" + (i + 1)).gameObject;
        }
        coinLabel = GeneralUtility.GetTypeInChildren<UILabel>(transform, "Num_Coin");
        crystalLabel = GeneralUtility.GetTypeInChildren<UILabel>(transform, "Num_Crystal");
        pointLabel = GeneralUtility.GetTypeInChildren<UILabel>(transform, "Num_Point");
        rewardGrid = GetComponentInChildren<GridManager>();
        myTween = GetComponent<UITweener>();
    }

    /// <summary>
    /// 設置過關條件: unused (None) slots stay blank.
    /// </summary>
    public void SetConditionTips(baseBattle _battle) {
        for (int i = 0; i < ConditionCount; i++) {
            bool used = _battle.BattleEndCondition != null && i < _battle.BattleEndCondition.Length &&
                        _battle.BattleEndCondition[i] != E_BattleEndCondition.None;
            conditionLabels[i].text = used
                ? BattleConditionText.GetConditionDescription(_battle.BattleEndCondition[i], _battle.ConditionValue[i])
                : string.Empty;
        }
    }

    /// <summary>
    /// 開啟結算: _info is the Battle_End reply (null in standalone mode), _stars the conditions met.
    /// The amounts shown are the gains; the totals were already fetched again after Battle_End.
    /// </summary>
    public void OpenBoard(JSONObject _info, bool[] _stars) {
        endInfo = _info;
        gameObject.SetActive(true);
        myTween.PlayForward();
        for (int i = 0; i < ConditionCount; i++) {
            stars[i].SetActive(_stars != null && i < _stars.Length && _stars[i]);
        }
        coinLabel.text = Num("coin").ToString();
        crystalLabel.text = Num("starreward").ToString();
        pointLabel.text = Num("player_creative_point").ToString();
        rewardGrid.Create_Child(0);
        StartCoroutine(NextSteps());
    }

    /// <summary>
    /// Cheat win: the pauses are skipped, now or once the board opens.
    /// </summary>
    public void FastNextStepForCheat() {
        fastStep = true;
    }

    int Num(string _key) {
        return endInfo == null ? 0 : endInfo.GetIntValue(_key);
    }

    IEnumerator NextSteps() {
        yield return StartCoroutine(StepWaiting());

        // Rewards in BattleEndHelper's order: equips, items, materials, then currencies.
        List<NewBattleCache.LotteryCacheData> rewards = BattleEndHelper.GetBattleEndReward(endInfo == null ? null : endInfo["reward"]);
        rewardGrid.Create_Child(rewards.Count);
        for (int i = 0; i < rewards.Count; i++) {
            ChildBoard child = rewardGrid.Grid_List.GetChildList()[i].GetComponentInChildren<ChildBoard>();
            child.SetData(rewards[i].ID, (E_OwnerKind)rewards[i].Kind, false);
            child.SetMsg("X" + rewards[i].Count);
        }
        yield return StartCoroutine(StepWaiting());

        Leave();
    }

    IEnumerator StepWaiting() {
        float end = Time.time + StepWait;
        while (!fastStep && Time.time < end) {
            yield return null;
        }
    }

    /// <summary>
    /// Characters and the equips, items and materials won are saved before the scene changes.
    /// </summary>
    void Leave() {
        fastStep = false;
        if (endInfo != null) {
            ManagerSave.GameSave.UpdateCharacter(endInfo);
            JSONObject reward = endInfo["reward"];
            if (reward != null) {
                if (reward.HasField("equips") && reward["equips"].Count > 0)
                    ManagerSave.GameSave.AddEquips(reward);
                if (reward.HasField("items") && reward["items"].Count > 0)
                    ManagerSave.GameSave.AddItems(reward);
                if (reward.HasField("materials") && reward["materials"].Count > 0)
                    ManagerSave.GameSave.AddMaterials(reward);
            }
        }
        myTween.PlayReverse();
        ManagerTempInfo.Temp.BattleCache.ClearCache(); // the battle is over: the next one starts afresh
        FindObjectOfType<BattleManager>().BattleEndChangeScene();
    }
}
