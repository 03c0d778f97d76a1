/*
 * Shows one skill-tree node's details on the board. SetSkill looks up the node by SkillID and must
 * run before OnClick, which reads SkillTree.ID. OnClick widens or narrows the info panel by toggle
 * state and fills in its title, description and cost.
 */
using UnityEngine;
using DG.Tweening;

public class Button_Skilltree : MonoBehaviour 
{
	public int SkillID;
	public UIToggle TreeToggle;

	private baseSkilltree SkillTree;
	
	void Awake()
	{
		TreeToggle = GetComponent<UIToggle>();
	}
	
	public void SetSkill()
	{
		SkillTree = ManagerData.GameData.GetSkillTree(SkillID);
	}
	
	public void OnClick()
	{
		unitSkilltree _skill = null;
		
		// With the toggle off, the panel is tweened to width 250 over 0.3 seconds and the Done
		// button is enabled. With it on, the panel shrinks to 60. The width checks keep a panel
		// that is already open or closed from being tweened again.
		if ( TreeToggle.value == false)
		{
			if (ManagerUI.GameUI.UI_Boad.SkilltreeInfo.width <= 60)
			{
				DOTween.To(()=> ManagerUI.GameUI.UI_Boad.SkilltreeInfo.width, 
				           x=> ManagerUI.GameUI.UI_Boad.SkilltreeInfo.width = x,  
				           250, 0.3f).SetEase(Ease.InOutCirc);
			}
			UIButton _btn = ManagerUI.GameUI.UI_Button_Done.GetComponent<UIButton>();
			_btn.isEnabled = true;
		}
		else
		{
			if (ManagerUI.GameUI.UI_Boad.SkilltreeInfo.width > 60)
			{
				DOTween.To(()=> ManagerUI.GameUI.UI_Boad.SkilltreeInfo.width, 
				           x=> ManagerUI.GameUI.UI_Boad.SkilltreeInfo.width = x,  
				           60, 0.3f).SetEase(Ease.InOutCirc);
			}


		}

		_skill = ManagerSave.Player.FindSkillTree(SkillTree.ID);
		// If the player has no saved entry for this node, a fresh one built from its ID supplies
		// the text and cost shown.
		if (_skill == null)
		{
			_skill = new unitSkilltree();
			_skill.SetInfo(SkillTree.ID);
		}
		
		ManagerUI.GameUI.UI_Boad.SkilltreeTitle.text = SkillTree.Name;
		ManagerUI.GameUI.UI_Boad.SkilltreeMain.text = _skill.Description;
		ManagerUI.GameUI.UI_Boad.SkilltreeCost.text = _skill.Cp.ToString();
	}

	
}
