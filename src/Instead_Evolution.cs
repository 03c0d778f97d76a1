/*
 * Fills an evolution preview panel for one equipment item. Init finds the board and labels by
 * child name at Awake. SetEquip then loads the item by UUID from the player save into ChooseEquip
 * and writes its stats and skill text. The cost label resets to 0 until SetEvoPrice writes the
 * formatted price.
 */
using UnityEngine;
using GameStruct;
using GameDataEditor;

public class Instead_Evolution : MonoBehaviour {

	private ChildBoard tempEquip;
	private UILabel NumLevel;
	private UILabel NumHP;
	private UILabel NumAtk;
	private UILabel NumDef;
	private UILabel NumCost;
	private UILabel LabelSkillName;
	private UILabel LabelSkillInfo;

	public unitEquip ChooseEquip = new unitEquip();

    private void Awake()
    {
        Init();
    }
	private void Init(){
		tempEquip = GeneralUtility.GetTypeInChildren<ChildBoard> (this.transform, "ChildBoard");
		NumLevel = GeneralUtility.GetTypeInChildren<UILabel> (this.transform, "Num_level");
		NumHP = GeneralUtility.GetTypeInChildren<UILabel> (this.transform, "Num_hp");
		NumAtk = GeneralUtility.GetTypeInChildren<UILabel> (this.transform, "Num_atk");
		NumDef = GeneralUtility.GetTypeInChildren<UILabel> (this.transform, "Num_def");
		NumCost = GeneralUtility.GetTypeInChildren<UILabel> (this.transform, "Num_Cost");
		LabelSkillName = GeneralUtility.GetTypeInChildren<UILabel>(this.transform, "Label_SkillName");
		LabelSkillInfo = GeneralUtility.GetTypeInChildren<UILabel>(this.transform, "Label_SkillInfo");
	}
	public void SetEquip(string _uuid){
		ChooseEquip = ManagerSave.Player.FindEquip (_uuid);
        tempEquip.SetData(_uuid, E_OwnerKind.Equip);

		// The level appears in red markup while it is below MaxLevel and plain once it reaches it,
		// so 3/10 is red and 10/10 is plain.
		NumLevel.text = ChooseEquip.Level >= ChooseEquip.MaxLevel
			? string.Format ("{0}/{1}", 
				ChooseEquip.Level, 
				ChooseEquip.MaxLevel)
			: string.Format ("[ff0000]{0}[-]/{1}", 
				ChooseEquip.Level, 
				ChooseEquip.MaxLevel);
		NumHP.text = ChooseEquip.FinalHP.ToString ();
		NumAtk.text = ChooseEquip.FinalAtk.ToString ();
		NumDef.text = ChooseEquip.FinalDef.ToString ();
		NumCost.text = "0";
		LabelSkillName.text = ChooseEquip.Skill.Name;
		LabelSkillInfo.text = ChooseEquip.Skill.ShowDescription;
	}
	public void SetEvoPrice(int _price){
		// N0 adds the current culture's group separators and no decimals, for example 12500 as
		// 12,500.
		NumCost.text = string.Format ("{0:N0}", _price);

	}
}
