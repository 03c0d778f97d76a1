/*
 * Shows an equipment evolution result as an old-versus-new comparison. Awake caches matching
 * labels and sprites from the Container_Old and Container_New children. SetEvoInfo builds both
 * equipment records from IDs and fills each side. Show and Hide play the panel tween forward or
 * backward together with the effect particles.
 */
using UnityEngine;

public class Panel_EvoDone : MonoBehaviour 
{
	//===== 欄位 =====
	private ParticleSystem EvoFex;
	private UILabel _oLV;
	private UILabel _oHP;
	private UILabel _oATK;
	private UILabel _oDEF;
	private UILabel _oSkill;
	private UILabel _oInfo;
	private UILabel _nLV;
	private UILabel _nHP;
	private UILabel _nATK;
	private UILabel _nDEF;
	private UILabel _nSkill;
	private UILabel _nInfo;
	private UI2DSprite _oSprite;
	private UI2DSprite _nSprite;
	
	private UITweener myTween;

	private void Awake()
	{
		EvoFex = transform.GetComponentInChildren<ParticleSystem>();
		// This one UITweener drives both Show and Hide.
		myTween = transform.GetComponent<UITweener>();

		Transform olds = transform.GetTypeInChildren<Transform>("Container_Old");
		Transform news = transform.GetTypeInChildren<Transform>("Container_New");

		_oLV = olds.GetTypeInChildren<UILabel>("Label_LV");
		_oHP  = olds.GetTypeInChildren<UILabel>("Label_HP");
		_oATK = olds.GetTypeInChildren<UILabel>("Label_ATK");
		_oDEF = olds.GetTypeInChildren<UILabel>("Label_DEF");
		_oSkill = olds.GetTypeInChildren<UILabel>("Label_SkillName");
		_oInfo = olds.GetTypeInChildren<UILabel>("Label_SkillInfo");
		_oSprite = olds.GetTypeInChildren<UI2DSprite>("2D Sprite");
		
		_nLV = news.GetTypeInChildren<UILabel>("Label_LV");
		_nHP  = news.GetTypeInChildren<UILabel>("Label_HP");
		_nATK = news.GetTypeInChildren<UILabel>("Label_ATK");
		_nDEF = news.GetTypeInChildren<UILabel>("Label_DEF");
		_nSkill = news.GetTypeInChildren<UILabel>("Label_SkillName");
		_nInfo = news.GetTypeInChildren<UILabel>("Label_SkillInfo");
		_nSprite = news.GetTypeInChildren<UI2DSprite>("2D Sprite");
	}

	public void SetEvoInfo(int _oldID, int _newID)
	{
		unitEquip old = new unitEquip();
		unitEquip evo = new unitEquip();

		old.Equip_SetInfo(_oldID);
		// The old item is shown at its maximum level and the evolved item at level 1. Both levels
		// are set after Equip_SetInfo and before any stat is read.
		old.Level = old.MaxLevel;
		evo.Equip_SetInfo(_newID);
		evo.Level = 1;

		// Sprites load asynchronously, so the images can appear after the text fields below are
		// already filled.
		ManagerBundle.GameBundle.GetSpriteAsync(old.Picture, E_BundleKind.Equips, _oSprite, true);
		ManagerBundle.GameBundle.GetSpriteAsync(evo.Picture, E_BundleKind.Equips, _nSprite, true);

		// Renders level over max level; for example, an old item with MaxLevel 10 shows "10/10"
		// and a new one with MaxLevel 20 shows "1/20".
		_oLV.text = string.Format ("{0}/{1}", old.Level, old.MaxLevel);
 		_nLV.text = string.Format ("{0}/{1}", evo.Level, evo.MaxLevel);
		
		_oHP.text = old.FinalHP.ToString();
 		_nHP.text = evo.FinalHP.ToString();
		
		_oATK.text = old.FinalAtk.ToString();
 		_nATK.text = evo.FinalAtk.ToString();
		
		_oDEF.text = old.FinalDef.ToString();
 		_nDEF.text = evo.FinalDef.ToString();
			
		_oSkill.text = old.Skill.Name;
		_nSkill.text = evo.Skill.Name;
		
		_oInfo.text = old.Skill.ShowDescription;
		_nInfo.text = evo.Skill.ShowDescription;
	}

	public void Show()
	{
		myTween.PlayForward();
		EvoFex.Play();
	}
	public void Hide()
	{
		// The particles are stopped before the tween reverses, so the effect does not keep playing
		// while the panel fades out.
		EvoFex.Stop();
		if (EvoFex.isPlaying)
			EvoFex.Stop();
		
		myTween.PlayReverse();
	}
}
