/*
 * Lets the player pick one skill-tree node at a time and spend a creative point on it.
 * SetSkillTree resets the view and clears any pending pick. ChooseSkillTree records the toggled
 * node's SkillID and enables or disables the Done button based on the points left.
 * UpGradeSkillTree sends the pick to the server; on success it lowers the points, stores the reply
 * and calls SetSkillTree again to redraw.
 */
using UnityEngine;
using System.Collections.Generic;
using DG.Tweening;

public class Containt_Skilltree : MonoBehaviour
{

    /// <summary>
    /// Holds at most one SkillID, because each new pick clears it first; UpGradeSkillTree sends
    /// whatever it holds.
    /// </summary>
    List<int> upgradeList = new List<int>();
    Button_Skilltree[] skills;
    UIPanel ScrollPanel;

    void Awake()
    {
        Transform skillContain = GeneralUtility.GetTypeInChildren<Transform>(transform, "Container_Skill");
        skills = skillContain.GetComponentsInChildren<Button_Skilltree>();
        ScrollPanel = GeneralUtility.GetTypeInChildren<UIPanel>(transform, "Scroll View");
    }

    public void SetSkillTree()
    {
        ScrollPanel.transform.localPosition = Vector2.zero;
        ScrollPanel.clipOffset = Vector2.zero;
        ManagerUI.GameUI.UI_Boad.Creative.text = string.Format("創意點數：{0}", ManagerSave.Player.PlayerCreative);
        upgradeList.Clear();
        // Shrinks the info panel back to width 60 over 0.3 s only when it is wider, so a repeated
        // call at width 60 starts no tween.
        if (ManagerUI.GameUI.UI_Boad.SkilltreeInfo.width > 60)
            DOTween.To(() => ManagerUI.GameUI.UI_Boad.SkilltreeInfo.width,
                x => ManagerUI.GameUI.UI_Boad.SkilltreeInfo.width = x, 60, .3f)
                .SetEase(Ease.InOutCirc);
        for (int i = 0; i < skills.Length; i++)
        {
            skills[i].SetSkill();
        }
    }

    public void ChooseSkillTree(UIToggle _toggle)
    {
        UIButton btn = ManagerUI.GameUI.UI_Button_Done.GetComponent<UIButton>();
        btn.isEnabled = true;
        // Turning a toggle on with no points left disables Done and records nothing; turning one
        // off keeps the earlier pick in the list.
        if (_toggle.value && ManagerSave.Player.PlayerCreative <= 0)
        {
            btn.isEnabled = false;
            return;
        }
        if (!_toggle.value)
            return;
        upgradeList.Clear();
        Button_Skilltree sk = _toggle.GetComponent<Button_Skilltree>();
        upgradeList.Add(sk.SkillID);
    }

    public void UpGradeSkillTree()
    {
        if (upgradeList.Count <= 0)
            return;
        JSONObject sendJson = new JSONObject();
        // Builds {"skilltrees":[{"skilltree_id":id,"skilltree_value":1}]}, with one entry per
        // pending ID.
        sendJson.AddField("skilltrees", new JSONObject(JSONObject.Type.ARRAY));
        for (int i = 0; i < upgradeList.Count; i++)
        {
            sendJson["skilltrees"].Add(new JSONObject(JSONObject.Type.OBJECT));
            sendJson["skilltrees"][i].AddField("skilltree_id", upgradeList[i]);
            sendJson["skilltrees"][i].AddField("skilltree_value", 1);
        }
        ManagerConnect.Revision.DoSkillTree(sendJson, (_callback) =>
        {
            var FuncN = "upgrade Skilltree";
            var Json = ManagerInfo.CallbackCheck(FuncN, _callback);
            if (Json["hasError"].b)
            {
                ManagerUI.GameUI.UI_Message.BoardOpen(Json["message"].str, 1, Tips.eTipButton.OKnCancel
                    , () => { ManagerUI.GameUI.UI_Message.BoardClose(); });
                return;
            }

            ManagerSave.Player.PlayerCreative--;
            ManagerSave.GameSave.UpdateSkillTree(_callback);
            SetSkillTree();
        });
    }
}
