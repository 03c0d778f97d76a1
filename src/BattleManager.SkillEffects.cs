/*
 * Applies one skill's effects to a list of fighters as a Unity coroutine. There is a basic pass,
 * then a short wait, then an add pass, so the add pass usually runs in a later frame than the
 * basic one. Each pass turns one group of the skill's kind, target and amount fields into a single
 * E_SkillEffectType through ConvertToType and runs the matching case. A case may change the
 * fighter at once through ApplyDamage or ApplyMana, record the effect through AddSkillEffectPort,
 * or do both, and it may also show a hit effect, a tip and an icon. Only the element cases edit
 * the shared SkillEffects table directly, by clearing a fighter's opposing element marks under its
 * _IdName. Fighters' Bef_Buff and Bak_Buff tables are only read, to skip immune targets, and in
 * the add pass every target must also pass ConfirmLaunching.
 */
using System.Collections;
using System.Collections.Generic;
using System;
using Tween = DG.Tweening.Tween;
using DG.Tweening;
using TouchScript.Gestures;
using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.UI;
using Facebook.Unity;
using TouchScript.Hit;
using UnityEngine.AI;



public partial class BattleManager : MonoBehaviour
{

    /// <summary>
    /// Coroutine that applies a skill to every target in two passes. The basic effect (SkillKind
    /// and its fields) goes first; the add effect (EffectKind and its fields) follows after a
    /// pause. Each pass resolves to a single effect type, so a skill applies at most one basic and
    /// one add effect. Dead fighters and empty slots are skipped in both passes. When _playVFX is
    /// false, no hit effects are spawned, but damage, mana, records, tips and icons are still
    /// applied.
    /// </summary>
    private IEnumerator LateAssignSkillEffect(baseSkill _skill, List<FightCharacter> _tarList, bool _playVFX = true)
    {
        // Both effect types are resolved before anything is applied, so nothing done in the basic
        // pass can change which add effect runs. Both calls pass SkillStartup; only the kind,
        // target and amount fields differ between them.
        E_SkillEffectType _basicEffectType = ConvertToType(_skill.SkillKind, _skill.SkillKindTraget, _skill.SkillValueAmount, _skill.SkillStartup);
        // When this resolves to None, the second switch matches no case, so the skill does nothing
        // after the basic pass. The two types may also be equal. For example, a skill whose basic
        // and add types are both aft_Damage hits each living, idle target once in each pass, so
        // twice in all, as long as ConfirmLaunching passes for the second hit.
        E_SkillEffectType _addEffectType = ConvertToType(_skill.EffectKind, _skill.EffectKindTraget, _skill.EffectValueAmount, _skill.SkillStartup);
        // The pause only happens when a basic effect exists. A skill whose basic type is None
        // applies its add effect in the same frame.
        bool _needToWait = !(_basicEffectType == E_SkillEffectType.None)? true : false;
        // Seconds between the two passes, so the basic hit effect plays before the add effect
        // starts.
        float _delayTime = 0.8f;
        // Exactly one case runs. A type with no case here, None included, does nothing in this
        // pass. For None the pause below is skipped as well, so the add pass starts in the same
        // frame.
        switch (_basicEffectType)
        {
            // Immediate damage. A target that is not attacking takes the hit now, and it is
            // recorded only if the effect lasts more than one round. A target that is attacking
            // takes nothing now and is only recorded, with false as the fifth argument.
            case E_SkillEffectType.aft_Damage:
                // A plain index loop over the caller's list. Nothing here removes or reorders
                // entries, so every index is visited once. The loop does not filter duplicates, so
                // a fighter listed twice gets the effect twice in this pass. An empty list makes
                // the loop do nothing. Every per-target case below uses the same loop shape.
                for (int i = 0; i < _tarList.Count; i++)
                {
                    // Entries must not be null. The first member read from each entry is isDead,
                    // which would throw a NullReferenceException, and the coroutine would stop
                    // before the later targets and the add pass.
                    var _fc = _tarList[i];
                    // Dead fighters and empty slots get no effect, no visual and no record. The
                    // same check opens every per-target case in both passes.
                    if (_fc.isDead || _fc.IsEmpty)
                        continue; ///trigger
                    // isAttacking is read at the moment this pass runs. The add pass reads it
                    // again after the pause, so a fighter can take the immediate hit in one pass
                    // and receive only a record in the other.
                    if (!_fc.isAttacking)  //trigger
                    {
                        // The hit effect name is the skill ID with "_H" appended; for example, ID
                        // 1203 plays "1203_H".
                        if (_playVFX == true)
                            PlayVFX(_skill.ID.ToString() + "_H", _fc.transform.position, _fc);
                        // The second argument is true here and false in aft_NoDefDamage below.
                        // That flag is the only difference between the two damage cases.
                        _fc.ApplyDamage(SkillUtility.Aft_Dmg(_skill, SkillEffect.EffectType.BasicEffect, _fc), true, false);
                        // A one-round effect is fully applied by the line above and is not
                        // recorded. Only effects lasting longer are kept for later rounds.
                        if (_skill.UseEffectRound && _skill.EffectRound > 1)
                        {                    
                            // Inside this branch UseEffectRound is already known to be true, so
                            // the last argument is always true here. For example, EffectRound 3
                            // with UseEffectRound true gives an immediate hit plus a record.
                            // EffectRound 1 gives the hit alone, and so does UseEffectRound false
                            // with EffectRound 5.
                            AddSkillEffectPort(_fc._IdName, _skill, E_SkillEffectType.aft_Damage, SkillEffect.EffectType.BasicEffect, true, _skill.UseEffectRound);
                        }
                    }
                    else
                    {
                        // Nothing is applied to an attacking target in this pass; the record is
                        // all it receives.
                        AddSkillEffectPort(_fc._IdName, _skill, E_SkillEffectType.aft_Damage, SkillEffect.EffectType.BasicEffect, false, _skill.UseEffectRound);
                    }
                   
                }
                break;
            // Damage multiplier: it is recorded for every living target, attacking or not, and no
            // damage is dealt now. The tip follows SkillKind: Promotion shows "atkUp", and any
            // other kind shows "atkDown".
            case E_SkillEffectType.bef_MultiplyDamage:
                // This case has no isAttacking check, so attacking targets get the same hit
                // effect, tip and record as idle ones. No amount is computed and no ApplyDamage
                // call is made here.
                for (int i = 0; i < _tarList.Count; i++)
                {					
					var _fc = _tarList[i];
                    if (_fc.isDead || _fc.IsEmpty)
                        continue; ///trigger
					// The position is read from the target's transform at the moment of the call,
					// so the hit effect appears where the fighter stands now, not where it stood
					// when the skill began.
					if (_playVFX == true)
                        PlayVFX(_skill.ID.ToString() + "_H", _fc.transform.position, _fc);
                    // Only the exact value Promotion yields the up tip. Every other SkillKind
                    // falls to atkDown, so a newly added kind would also show atkDown.
                    PlayBuffTip(_fc, _skill.SkillKind == E_SkillKind.Promotion ? "atkUp" : "atkDown");
                    // No EffectRound test guards this record, so even a one-round multiplier is
                    // recorded. UseEffectRound is passed as it stands, so unlike the multi-round
                    // damage record above, the last argument can be false here.
                    AddSkillEffectPort(_fc._IdName, _skill, E_SkillEffectType.bef_MultiplyDamage, SkillEffect.EffectType.BasicEffect, true, _skill.UseEffectRound);
                }
                break;
            // Same flow as aft_Damage, except that ApplyDamage gets false as its second argument.
            case E_SkillEffectType.aft_NoDefDamage:
                // The loop shape, the dead and empty skip, and the attacking split all match
                // aft_Damage. Only the immediate ApplyDamage call differs.
                for (int i = 0; i < _tarList.Count; i++)
                {
                    var _fc = _tarList[i];
                    if (_fc.isDead || _fc.IsEmpty)
                        continue; ///trigger
                    if(!_fc.isAttacking) //trigger
                    {
                        if (_playVFX == true)
                            PlayVFX(_skill.ID.ToString() + "_H", _fc.transform.position, _fc);
                        // Aft_Dmg is called with BasicEffect and the current target, so the amount
                        // is worked out again for every target. The third argument is false in
                        // every ApplyDamage call in this coroutine.
                        _fc.ApplyDamage(SkillUtility.Aft_Dmg(_skill,SkillEffect.EffectType.BasicEffect,_fc), false, false);
                        if (_skill.UseEffectRound && _skill.EffectRound > 1)
                        {
                           
                            AddSkillEffectPort(_fc._IdName, _skill, E_SkillEffectType.aft_NoDefDamage, SkillEffect.EffectType.BasicEffect, true, _skill.UseEffectRound);
                        }
                    }
                    else
                    {
                        // The attacking branch has no EffectRound test, so an attacking target is
                        // recorded even for a one-round skill. For example, with EffectRound 1 an
                        // idle target takes the hit and gets no record, while an attacking target
                        // takes no hit and gets a record.
                        AddSkillEffectPort(_fc._IdName, _skill, E_SkillEffectType.aft_NoDefDamage, SkillEffect.EffectType.BasicEffect, false, _skill.UseEffectRound);
                    }
                  
                }
                break;
            // Recovery goes through ApplyDamage with the amount from Aft_Rev. Unlike the damage
            // cases, the multi-round record here passes false as the fifth argument.
            case E_SkillEffectType.aft_Recover:
                // The gates are the same as in the damage cases: dead or empty targets are
                // skipped, and then the isAttacking split chooses between an immediate change and
                // a record only.
                for (int i = 0; i < _tarList.Count; i++)
                {
                    var _fc = _tarList[i];
                    if (_fc.isDead || _fc.IsEmpty)
                        continue; ///trigger
                    if (!_fc.isAttacking) //trigger
                    {
                        if (_playVFX == true)
                            PlayVFX(_skill.ID.ToString() + "_H", _fc.transform.position, _fc);
                        // Aft_Rev gives the amount, and it goes through ApplyDamage with both
                        // flags false, the same flags that the no-defense damage case uses.
                        _fc.ApplyDamage(SkillUtility.Aft_Rev(_skill, SkillEffect.EffectType.BasicEffect, _fc),false,false);
                        if (_skill.UseEffectRound && _skill.EffectRound > 1)
                        {
                          
                            // The last argument is UseEffectRound, which the enclosing test has
                            // already shown to be true, so it is always true here.
                            AddSkillEffectPort(_fc._IdName, _skill, E_SkillEffectType.aft_Recover, SkillEffect.EffectType.BasicEffect, false, _skill.UseEffectRound);
                        }
                    }
                    else
                    {
                        // An attacking target is recorded whatever EffectRound holds.
                        // UseEffectRound is passed through unchecked, so here it may be false.
                        AddSkillEffectPort(_fc._IdName, _skill, E_SkillEffectType.aft_Recover, SkillEffect.EffectType.BasicEffect, false, _skill.UseEffectRound);
                    }
					
                }
                break;
            // Mana change through ApplyMana, with the amount from Aft_Agr. It uses the same
            // attacking and recording split as the damage cases.
            case E_SkillEffectType.aft_MP:
                // An idle target always has ApplyMana called exactly once, and the record is made
                // in addition to that call, never in place of it.
                for (int i = 0; i < _tarList.Count; i++)
                {
                    var _fc = _tarList[i];
                    if (_fc.isDead || _fc.IsEmpty)
                        continue; ///trigger
                    if (!_fc.isAttacking)
                    {
                        if (_playVFX == true)
                            PlayVFX(_skill.ID.ToString() + "_H", _fc.transform.position, _fc);
                        // BasicEffect is passed here and AddEffect in the add pass. That enum
                        // value is the only argument that differs between the two passes' Aft_Agr
                        // calls.
                        _fc.ApplyMana(SkillUtility.Aft_Agr(_skill, SkillEffect.EffectType.BasicEffect, _fc));
                        if (_skill.UseEffectRound && _skill.EffectRound > 1)
                        {
                           
                            // Multi-round mana records pass false as the fifth argument, as the
                            // recovery records do, while the damage records pass true.
                            AddSkillEffectPort(_fc._IdName, _skill, E_SkillEffectType.aft_MP, SkillEffect.EffectType.BasicEffect, false, _skill.UseEffectRound);
                        }
                    }
                    else
                    {
                        AddSkillEffectPort(_fc._IdName, _skill, E_SkillEffectType.aft_MP, SkillEffect.EffectType.BasicEffect, false, _skill.UseEffectRound);
                    }
                    
                }
                break;
            // Recorded for every living target, with no immediate change and no tip.
            case E_SkillEffectType.bef_Angry:
                // There is no isAttacking check and no tip. Every living, non-empty target gets
                // the hit effect and a record, and no value changes at once.
                for (int i = 0; i < _tarList.Count; i++)
                {
                    var _fc = _tarList[i];
                    if (_fc.isDead || _fc.IsEmpty)
                        continue; ///trigger
                    if (_playVFX == true)
                        PlayVFX(_skill.ID.ToString() + "_H", _fc.transform.position, _fc);
                    // The fifth argument is true and UseEffectRound is passed through unchanged,
                    // so a one-round effect is recorded here as well.
                    AddSkillEffectPort(_fc._IdName, _skill, E_SkillEffectType.bef_Angry, SkillEffect.EffectType.BasicEffect, true, _skill.UseEffectRound);
                }
                break;
            // Defense change: recorded for every living target regardless of attack state. The tip
            // is "defUp" for Promotion and "defDown" for any other kind.
            case E_SkillEffectType.bak_Def:
                // Like the multiplier case, this has no attacking split and no EffectRound test,
                // so a one-round defense change is still recorded.
                for (int i = 0; i < _tarList.Count; i++)
                {
                    var _fc = _tarList[i];
                    if (_fc.isDead || _fc.IsEmpty)
                        continue; ///trigger
                    if (_playVFX == true)
                        PlayVFX(_skill.ID.ToString() + "_H", _fc.transform.position, _fc);
                    // The tip depends only on SkillKind and never on SkillValueAmount, so the sign
                    // of the amount does not choose the text.
                    PlayBuffTip(_fc, _skill.SkillKind == E_SkillKind.Promotion ? "defUp" : "defDown");
                    AddSkillEffectPort(_fc._IdName, _skill, E_SkillEffectType.bak_Def, SkillEffect.EffectType.BasicEffect, true, _skill.UseEffectRound);
                }
                break;
            // Speed change: no value is applied now. A target that is not attacking gets the hit
            // effect, plus a record only when the effect lasts more than one round. An attacking
            // target is recorded only.
            case E_SkillEffectType.bef_Speed:
                // Unlike bef_Atk and bak_Def, a speed change shows no tip, and no speed value is
                // passed to the fighter in this call.
                for (int i = 0; i < _tarList.Count; i++)
                {
                    var _fc = _tarList[i];
                    if (_fc.isDead || _fc.IsEmpty)
                        continue; ///trigger
                    if (!_fc.isAttacking)
                    {
                        if (_playVFX == true)
                            PlayVFX(_skill.ID.ToString() + "_H", _fc.transform.position, _fc);
                        // For example, UseEffectRound true with EffectRound 2 records an idle
                        // target. With EffectRound 1, an idle target receives only the hit effect
                        // from this case.
                        if (_skill.UseEffectRound && _skill.EffectRound > 1)
                        {
                            AddSkillEffectPort(_fc._IdName, _skill, E_SkillEffectType.bef_Speed, SkillEffect.EffectType.BasicEffect, false, _skill.UseEffectRound);
                        }
                    }
                    else
                    {
                        // Attacking targets are recorded with no EffectRound test, so they always
                        // get a record here, even when idle targets do not.
                        AddSkillEffectPort(_fc._IdName, _skill, E_SkillEffectType.bef_Speed, SkillEffect.EffectType.BasicEffect, false, _skill.UseEffectRound);
                    }
                }
                
                break;
            // Evasion change: recorded for every living target. The tip is "evaUp" for Promotion
            // and "evaDown" otherwise.
            case E_SkillEffectType.bak_EvasionRate:
                // The pattern is the same as bak_Def: a visual, a tip and a record for every
                // living target, with no attacking split and no EffectRound test.
                for (int i = 0; i < _tarList.Count; i++)
                {
                    var _fc = _tarList[i];
                    if (_fc.isDead || _fc.IsEmpty)
                        continue; ///trigger
                    if (_playVFX == true)
                        PlayVFX(_skill.ID.ToString() + "_H", _fc.transform.position, _fc);
                    // The text again follows SkillKind alone. For example, Promotion gives evaUp,
                    // and every other kind gives evaDown.
                    PlayBuffTip(_fc, _skill.SkillKind == E_SkillKind.Promotion ? "evaUp" : "evaDown");
                    AddSkillEffectPort(_fc._IdName, _skill, E_SkillEffectType.bak_EvasionRate, SkillEffect.EffectType.BasicEffect, true, _skill.UseEffectRound);
                }
                break;
            // Poison: a target that is not attacking takes damage from Aft_Poison now. The
            // "poison" tip and icon are shown for every living target.
            case E_SkillEffectType.aft_Poison:
                // Poison is the only basic case that both makes an immediate change through the
                // attacking split and always shows a tip and an icon afterwards.
                for (int i = 0; i < _tarList.Count; i++)
                {
                    var _fc = _tarList[i];
                    if (_fc.isDead || _fc.IsEmpty)
                        continue; 
                    
                    if (!_fc.isAttacking)
                    {
                        if (_playVFX == true)
                            PlayVFX(_skill.ID.ToString() + "_H", _fc.transform.position, _fc);
                        // Aft_Poison supplies the amount, and it goes through ApplyDamage with
                        // both flags false.
                        _fc.ApplyDamage(SkillUtility.Aft_Poison(_skill, SkillEffect.EffectType.BasicEffect,_fc),false,false);
                        if (_skill.UseEffectRound && _skill.EffectRound > 1)
                        {
                          
                            // Multi-round poison records pass false as the fifth argument, where
                            // the multi-round aft_Damage record passes true.
                            AddSkillEffectPort(_fc._IdName, _skill, E_SkillEffectType.aft_Poison, SkillEffect.EffectType.BasicEffect, false, _skill.UseEffectRound);
                        }
                    }
                    else
                    {
                        AddSkillEffectPort(_fc._IdName, _skill, E_SkillEffectType.aft_Poison, SkillEffect.EffectType.BasicEffect, false, _skill.UseEffectRound);
                    }
                    
                    // This sits outside the attacking check, so the tip and icon appear even when
                    // the damage was only recorded.
                    PlayBuffTip(_fc, "poison");
                    // AddBuffIcon runs for every poison hit, so a fighter poisoned twice gets two
                    // calls. This loop leaves any handling of repeats to AddBuffIcon.
                    AddBuffIcon(_fc, "poison");
                }
                break;
            // Elemental mark. Before recording Thunder, any Ice, Fire, Earth or Physical mark on
            // this fighter is cleared, so the fighter keeps marks of only one element at a time.
            // Existing Thunder entries are left in place and the new one is added to them.
            case E_SkillEffectType.bef_Thunder:
                // Clearing happens per target, before the hit effect and the record. By the time
                // AddSkillEffectPort is called, this fighter's four other element lists are
                // already empty.
                for (int i = 0; i < _tarList.Count; i++)
                {
                   
                    var _fc = _tarList[i];
                    if (_fc.isDead || _fc.IsEmpty)
                        continue; ///trigger
                    // ContainsKey guards the inner lookup, because the indexer throws for a
                    // fighter with no entry. The outer SkillEffects lookup expects entries for all
                    // five element types.
                    if (SkillEffects[E_SkillEffectType.bef_Ice].ContainsKey(_fc._IdName) && SkillEffects[E_SkillEffectType.bef_Ice][_fc._IdName].Count > 0)
                        SkillEffects[E_SkillEffectType.bef_Ice][_fc._IdName].Clear();
                    // Each element key is checked on its own. For a fighter that has never held
                    // Fire, ContainsKey is false, so nothing is created or cleared for it.
                    if (SkillEffects[E_SkillEffectType.bef_Fire].ContainsKey(_fc._IdName) && SkillEffects[E_SkillEffectType.bef_Fire][_fc._IdName].Count > 0)
                        SkillEffects[E_SkillEffectType.bef_Fire][_fc._IdName].Clear();
                    if (SkillEffects[E_SkillEffectType.bef_Earth].ContainsKey(_fc._IdName) && SkillEffects[E_SkillEffectType.bef_Earth][_fc._IdName].Count > 0)
                        SkillEffects[E_SkillEffectType.bef_Earth][_fc._IdName].Clear();
                    // Clear empties the list but keeps the key. A later ContainsKey on this
                    // fighter still succeeds, and the Count test then passes over the empty list.
                    if (SkillEffects[E_SkillEffectType.bef_Physical].ContainsKey(_fc._IdName) && SkillEffects[E_SkillEffectType.bef_Physical][_fc._IdName].Count > 0)
                        SkillEffects[E_SkillEffectType.bef_Physical][_fc._IdName].Clear();
                    if (_playVFX == true)
                        PlayVFX(_skill.ID.ToString() + "_H", _fc.transform.position, _fc);
                    // The marks are keyed by _IdName, so fighters that share an _IdName share the
                    // same element lists and clear each other's marks.
                    AddSkillEffectPort(_fc._IdName, _skill, E_SkillEffectType.bef_Thunder, SkillEffect.EffectType.BasicEffect, true, _skill.UseEffectRound);
                }
                break;
            // Same rule as Thunder: recording Ice clears the other four elements first.
            case E_SkillEffectType.bef_Ice:
                // Ice runs the same four checks as Thunder, with Thunder in place of Ice. Only the
                // key left untouched differs.
                for (int i = 0; i < _tarList.Count; i++)
                {
                    var _fc = _tarList[i];
                    if (_fc.isDead || _fc.IsEmpty)
                        continue; ///trigger
                    if (SkillEffects[E_SkillEffectType.bef_Thunder].ContainsKey(_fc._IdName) && SkillEffects[E_SkillEffectType.bef_Thunder][_fc._IdName].Count > 0)
                        SkillEffects[E_SkillEffectType.bef_Thunder][_fc._IdName].Clear();
                    if (SkillEffects[E_SkillEffectType.bef_Fire].ContainsKey(_fc._IdName) && SkillEffects[E_SkillEffectType.bef_Fire][_fc._IdName].Count > 0)
                        SkillEffects[E_SkillEffectType.bef_Fire][_fc._IdName].Clear();
                    if (SkillEffects[E_SkillEffectType.bef_Earth].ContainsKey(_fc._IdName) && SkillEffects[E_SkillEffectType.bef_Earth][_fc._IdName].Count > 0)
                        SkillEffects[E_SkillEffectType.bef_Earth][_fc._IdName].Clear();
                    if (SkillEffects[E_SkillEffectType.bef_Physical].ContainsKey(_fc._IdName) && SkillEffects[E_SkillEffectType.bef_Physical][_fc._IdName].Count > 0)
                        SkillEffects[E_SkillEffectType.bef_Physical][_fc._IdName].Clear();
                    if (_playVFX == true)
                        PlayVFX(_skill.ID.ToString() + "_H", _fc.transform.position, _fc);
                    // The record uses the Ice type with the fifth argument true, as every element
                    // record in the basic pass does.
                    AddSkillEffectPort(_fc._IdName, _skill, E_SkillEffectType.bef_Ice, SkillEffect.EffectType.BasicEffect, true, _skill.UseEffectRound);
                }
                break;
            // Same rule: recording Fire clears Ice, Thunder, Earth and Physical first.
            case E_SkillEffectType.bef_Fire:
                // Fire takes the same steps, with Fire as the key left untouched.
                for (int i = 0; i < _tarList.Count; i++)
                {
                    var _fc = _tarList[i];
                    if (_fc.isDead || _fc.IsEmpty)
                        continue; ///trigger
                    if (SkillEffects[E_SkillEffectType.bef_Ice].ContainsKey(_fc._IdName) && SkillEffects[E_SkillEffectType.bef_Ice][_fc._IdName].Count > 0)
                        SkillEffects[E_SkillEffectType.bef_Ice][_fc._IdName].Clear();
                    if (SkillEffects[E_SkillEffectType.bef_Thunder].ContainsKey(_fc._IdName) && SkillEffects[E_SkillEffectType.bef_Thunder][_fc._IdName].Count > 0)
                        SkillEffects[E_SkillEffectType.bef_Thunder][_fc._IdName].Clear();
                    if (SkillEffects[E_SkillEffectType.bef_Earth].ContainsKey(_fc._IdName) && SkillEffects[E_SkillEffectType.bef_Earth][_fc._IdName].Count > 0)
                        SkillEffects[E_SkillEffectType.bef_Earth][_fc._IdName].Clear();
                    if (SkillEffects[E_SkillEffectType.bef_Physical].ContainsKey(_fc._IdName) && SkillEffects[E_SkillEffectType.bef_Physical][_fc._IdName].Count > 0)
                        SkillEffects[E_SkillEffectType.bef_Physical][_fc._IdName].Clear();
                    if (_playVFX == true)
                        PlayVFX(_skill.ID.ToString() + "_H", _fc.transform.position, _fc);
                    AddSkillEffectPort(_fc._IdName, _skill, E_SkillEffectType.bef_Fire, SkillEffect.EffectType.BasicEffect, true, _skill.UseEffectRound);
                }
                break;
            // Same rule: recording Earth clears Ice, Fire, Thunder and Physical first.
            case E_SkillEffectType.bef_Earth:
                // Earth takes the same steps, with Earth left untouched.
                for (int i = 0; i < _tarList.Count; i++)
                {
                    var _fc = _tarList[i];
                    if (_fc.isDead || _fc.IsEmpty)
                        continue; ///trigger
                    if (SkillEffects[E_SkillEffectType.bef_Ice].ContainsKey(_fc._IdName) && SkillEffects[E_SkillEffectType.bef_Ice][_fc._IdName].Count > 0)
                        SkillEffects[E_SkillEffectType.bef_Ice][_fc._IdName].Clear();
                    if (SkillEffects[E_SkillEffectType.bef_Fire].ContainsKey(_fc._IdName) && SkillEffects[E_SkillEffectType.bef_Fire][_fc._IdName].Count > 0)
                        SkillEffects[E_SkillEffectType.bef_Fire][_fc._IdName].Clear();
                    if (SkillEffects[E_SkillEffectType.bef_Thunder].ContainsKey(_fc._IdName) && SkillEffects[E_SkillEffectType.bef_Thunder][_fc._IdName].Count > 0)
                        SkillEffects[E_SkillEffectType.bef_Thunder][_fc._IdName].Clear();
                    if (SkillEffects[E_SkillEffectType.bef_Physical].ContainsKey(_fc._IdName) && SkillEffects[E_SkillEffectType.bef_Physical][_fc._IdName].Count > 0)
                        SkillEffects[E_SkillEffectType.bef_Physical][_fc._IdName].Clear();
                    if (_playVFX == true)
                        PlayVFX(_skill.ID.ToString() + "_H", _fc.transform.position, _fc);
                    AddSkillEffectPort(_fc._IdName, _skill, E_SkillEffectType.bef_Earth, SkillEffect.EffectType.BasicEffect, true, _skill.UseEffectRound);
                }
                break;
            // Same rule: recording Physical clears Ice, Fire, Earth and Thunder first.
            case E_SkillEffectType.bef_Physical:
                // Physical is handled as a fifth element: the other four clear it, and it clears
                // them in turn.
                for (int i = 0; i < _tarList.Count; i++)
                {
                    var _fc = _tarList[i];
                    if (_fc.isDead || _fc.IsEmpty)
                        continue; ///trigger
                    if (SkillEffects[E_SkillEffectType.bef_Ice].ContainsKey(_fc._IdName) && SkillEffects[E_SkillEffectType.bef_Ice][_fc._IdName].Count > 0)
                        SkillEffects[E_SkillEffectType.bef_Ice][_fc._IdName].Clear();
                    if (SkillEffects[E_SkillEffectType.bef_Fire].ContainsKey(_fc._IdName) && SkillEffects[E_SkillEffectType.bef_Fire][_fc._IdName].Count > 0)
                        SkillEffects[E_SkillEffectType.bef_Fire][_fc._IdName].Clear();
                    if (SkillEffects[E_SkillEffectType.bef_Earth].ContainsKey(_fc._IdName) && SkillEffects[E_SkillEffectType.bef_Earth][_fc._IdName].Count > 0)
                        SkillEffects[E_SkillEffectType.bef_Earth][_fc._IdName].Clear();
                    if (SkillEffects[E_SkillEffectType.bef_Thunder].ContainsKey(_fc._IdName) && SkillEffects[E_SkillEffectType.bef_Thunder][_fc._IdName].Count > 0)
                        SkillEffects[E_SkillEffectType.bef_Thunder][_fc._IdName].Clear();
                    if (_playVFX == true)
                        PlayVFX(_skill.ID.ToString() + "_H", _fc.transform.position, _fc);
                    AddSkillEffectPort(_fc._IdName, _skill, E_SkillEffectType.bef_Physical, SkillEffect.EffectType.BasicEffect, true, _skill.UseEffectRound);
                }
                break;
            // Silence: skipped for a fighter whose Bef_Buff holds bak_SilenceInvalid, and no
            // visual is played for that fighter. Silence shows no tip or icon.
            case E_SkillEffectType.bef_Silence:
                // The immunity test comes after the dead check but before any visual, so an immune
                // fighter shows no sign of having been targeted.
                for (int i = 0; i < _tarList.Count; i++)
                {
                    var _fc = _tarList[i];
                    if (_fc.isDead || _fc.IsEmpty)
                        continue; ///trigger
                    // Bef_Buff is read by key only. The value stored under bak_SilenceInvalid is
                    // never looked at, so any entry under that key blocks silence.
                    if (_fc.Bef_Buff.ContainsKey(E_SkillEffectType.bak_SilenceInvalid))
                        continue; //abnormalStatusInvalid
                    if (_playVFX == true)
                        PlayVFX(_skill.ID.ToString() + "_H", _fc.transform.position, _fc);
                    // Silence has neither tip nor icon in either pass, so the record is its only
                    // trace.
                    AddSkillEffectPort(_fc._IdName, _skill, E_SkillEffectType.bef_Silence, SkillEffect.EffectType.BasicEffect, true, _skill.UseEffectRound);
                }
                break;
            // Confusion: the immunity check comes first, so an immune fighter gets no tip, icon or
            // record.
            case E_SkillEffectType.bef_Confusion:
                // This follows the common status order: dead check, immunity, visual, tip, icon,
                // record. Most of the status cases below share it.
                for (int i = 0; i < _tarList.Count; i++)
                {
                    var _fc = _tarList[i];
                    if (_fc.isDead || _fc.IsEmpty)
                        continue; ///trigger

                    if (_fc.Bef_Buff.ContainsKey(E_SkillEffectType.bak_ConfusionInvalid))
                        continue;
                    if (_playVFX == true)
                        PlayVFX(_skill.ID.ToString() + "_H", _fc.transform.position, _fc);
                    // In every status case that shows them, the tip comes before the icon, and
                    // both come before the record.
                    PlayBuffTip(_fc, "confusion");
                    AddBuffIcon(_fc, "confusion");
                    AddSkillEffectPort(_fc._IdName, _skill, E_SkillEffectType.bef_Confusion, SkillEffect.EffectType.BasicEffect, true, _skill.UseEffectRound);
                }
                break;
            // Attack change: recorded for every living target. The tip is "atkUp" for Promotion
            // and "atkDown" otherwise.
            case E_SkillEffectType.bef_Atk:
                // bef_Atk and bef_MultiplyDamage show the same atkUp and atkDown tips, so the tip
                // text alone does not tell them apart.
                for (int i = 0; i < _tarList.Count; i++)
                {
                    var _fc = _tarList[i];
                    if (_fc.isDead || _fc.IsEmpty)
                        continue; ///trigger
                    if (_playVFX == true)
                        PlayVFX(_skill.ID.ToString() + "_H", _fc.transform.position, _fc);
                    PlayBuffTip(_fc, _skill.SkillKind == E_SkillKind.Promotion ? "atkUp" : "atkDown");
                    AddSkillEffectPort(_fc._IdName, _skill, E_SkillEffectType.bef_Atk, SkillEffect.EffectType.BasicEffect, true, _skill.UseEffectRound);
                }
                break;
            // Hit-rate change: the tip is "hitUp" for Promotion and "hitDown" otherwise.
            case E_SkillEffectType.bef_HitRate:
                // A hit-rate change gives a visual, a tip and a record for every living target,
                // with no attacking split and no EffectRound test.
                for (int i = 0; i < _tarList.Count; i++)
                {
                    var _fc = _tarList[i];
                    if (_fc.isDead || _fc.IsEmpty)
                        continue; ///trigger
                    if (_playVFX == true)
                        PlayVFX(_skill.ID.ToString() + "_H", _fc.transform.position, _fc);
                    PlayBuffTip(_fc, _skill.SkillKind == E_SkillKind.Promotion ? "hitUp" : "hitDown");
                    AddSkillEffectPort(_fc._IdName, _skill, E_SkillEffectType.bef_HitRate, SkillEffect.EffectType.BasicEffect, true, _skill.UseEffectRound);
                }
                break;
            // Critical-rate change: the tip is "criUp" for Promotion and "criDown" otherwise.
            case E_SkillEffectType.bef_CritRate:
                for (int i = 0; i < _tarList.Count; i++)
                {
                    var _fc = _tarList[i];
                    if (_fc.isDead || _fc.IsEmpty)
                        continue; ///trigger
                    if (_playVFX == true)
                        PlayVFX(_skill.ID.ToString() + "_H", _fc.transform.position, _fc);
                    // The tip names use cri, not crit: criUp for Promotion and criDown for every
                    // other kind.
                    PlayBuffTip(_fc, _skill.SkillKind == E_SkillKind.Promotion ? "criUp" : "criDown");
                    AddSkillEffectPort(_fc._IdName, _skill, E_SkillEffectType.bef_CritRate, SkillEffect.EffectType.BasicEffect, true, _skill.UseEffectRound);
                }
                break;
            // Fascination: skipped for a fighter holding bak_FascinationInvalid in Bef_Buff. All
            // other targets get the tip, the icon and a record.
            case E_SkillEffectType.bef_Fascination:
				// The blocking key is bak_FascinationInvalid, read from Bef_Buff like the other
				// status immunities apart from burn and poison.
				for (int i = 0; i < _tarList.Count; i++)
                {
                    var _fc = _tarList[i];
                    if (_fc.isDead || _fc.IsEmpty)
                        continue; ///trigger

                    if (_fc.Bef_Buff.ContainsKey(E_SkillEffectType.bak_FascinationInvalid))
                        continue; //abnormal invalid
                    if (_playVFX == true)
                        PlayVFX(_skill.ID.ToString() + "_H", _fc.transform.position, _fc);
                    PlayBuffTip(_fc, "fascination");
                    AddBuffIcon(_fc, "fascination");
                    AddSkillEffectPort(_fc._IdName, _skill, E_SkillEffectType.bef_Fascination, SkillEffect.EffectType.BasicEffect, true, _skill.UseEffectRound);
                }
				break;
            // Not per target: the function starts once for the side of the first target, and
            // neither the dead nor the empty check applies. The list must hold at least one entry.
            case E_SkillEffectType.aft_AddFunction:
                {
                    // The cast binds before the subtraction, so the value passed is Type minus
                    // one. For example, a Type of 3 starts the member with value 2. Type must be
                    // at least 1 for the value to stay non-negative.
                    AddFuncController.AdFunc.StartFunc(_tarList[0].Side, (E_AddFuncType)_skill.AddFunc.Type - 1); ///trigger
                }
                // This type makes no hit effect, tip or record in either pass, and _playVFX has no
                // effect on it.
                break;
            // Attack-self: skipped for a fighter holding bak_AttackSelfInvalid in Bef_Buff.
            case E_SkillEffectType.bef_AttackSelf:
                // Attack-self uses the common status order, with bak_AttackSelfInvalid as its
                // blocking key.
                for (int i = 0; i < _tarList.Count; i++)
                {
                    var _fc = _tarList[i];
                    if (_fc.isDead || _fc.IsEmpty)
                        continue; ///trigger

                    if (_fc.Bef_Buff.ContainsKey(E_SkillEffectType.bak_AttackSelfInvalid))
                        continue; //abnormal invalid
                    if (_playVFX == true)
                        PlayVFX(_skill.ID.ToString() + "_H", _fc.transform.position, _fc);
                    PlayBuffTip(_fc, "attackSelf");
                    AddBuffIcon(_fc, "attackSelf");
                    AddSkillEffectPort(_fc._IdName, _skill, E_SkillEffectType.bef_AttackSelf, SkillEffect.EffectType.BasicEffect, true, _skill.UseEffectRound);
                }
                break;
            // Paralysis: skipped for a fighter holding bak_ParalysisInvalid in Bef_Buff.
            case E_SkillEffectType.bef_Paralysis:
                // Paralysis uses the common status order with bak_ParalysisInvalid, and shows its
                // own tip and icon.
                for (int i = 0; i < _tarList.Count; i++)
                {
                    var _fc = _tarList[i];
                    if (_fc.isDead || _fc.IsEmpty)
                        continue; ///trigger

                    if (_fc.Bef_Buff.ContainsKey(E_SkillEffectType.bak_ParalysisInvalid))
                        continue; //abnormal invalid
                    if (_playVFX == true)
                        PlayVFX(_skill.ID.ToString() + "_H", _fc.transform.position, _fc);
                    PlayBuffTip(_fc, "paralysis");
                    AddBuffIcon(_fc, "paralysis");
                    AddSkillEffectPort(_fc._IdName, _skill, E_SkillEffectType.bef_Paralysis, SkillEffect.EffectType.BasicEffect, true, _skill.UseEffectRound);
                }
                break;
            // Depressed: skipped when bak_DepressedInvalid is in Bef_Buff. No tip or icon is
            // shown.
            case E_SkillEffectType.bef_Depressed:
                // Depressed, imprison and curse differ from the other statuses only in showing
                // nothing but the hit effect.
                for (int i = 0; i < _tarList.Count; i++)
                {
                    var _fc = _tarList[i];
                    if (_fc.isDead || _fc.IsEmpty)
                        continue; ///trigger

                    if (_fc.Bef_Buff.ContainsKey(E_SkillEffectType.bak_DepressedInvalid))
                        continue; //abnormal invalid
                    if (_playVFX == true)
                        PlayVFX(_skill.ID.ToString() + "_H", _fc.transform.position, _fc);
                    AddSkillEffectPort(_fc._IdName, _skill, E_SkillEffectType.bef_Depressed, SkillEffect.EffectType.BasicEffect, true, _skill.UseEffectRound);
                }
                break;
            // Imprison: skipped when bak_ImprisonInvalid is in Bef_Buff. No tip or icon is shown.
            case E_SkillEffectType.bef_Imprison:
                // Imprison uses its own key, bak_ImprisonInvalid, and otherwise matches depressed.
                for (int i = 0; i < _tarList.Count; i++)
                {
                    var _fc = _tarList[i];
                    if (_fc.isDead || _fc.IsEmpty)
                        continue; ///trigger

                    if (_fc.Bef_Buff.ContainsKey(E_SkillEffectType.bak_ImprisonInvalid))
                        continue; //abnormal invalid
                    if (_playVFX == true)
                        PlayVFX(_skill.ID.ToString() + "_H", _fc.transform.position, _fc);
                    AddSkillEffectPort(_fc._IdName, _skill, E_SkillEffectType.bef_Imprison, SkillEffect.EffectType.BasicEffect, true, _skill.UseEffectRound);
                }
                break;
            // Curse: skipped when bak_CurseInvalid is in Bef_Buff. No tip or icon is shown.
            case E_SkillEffectType.bef_Curse:
                // Curse uses bak_CurseInvalid and otherwise matches depressed.
                for (int i = 0; i < _tarList.Count; i++)
                {
                    var _fc = _tarList[i];
                    if (_fc.isDead || _fc.IsEmpty)
                        continue; ///trigger

                    if (_fc.Bef_Buff.ContainsKey(E_SkillEffectType.bak_CurseInvalid))
                        continue; //abnormal invalid
                    if (_playVFX == true)
                        PlayVFX(_skill.ID.ToString() + "_H", _fc.transform.position, _fc);
                    AddSkillEffectPort(_fc._IdName, _skill, E_SkillEffectType.bef_Curse, SkillEffect.EffectType.BasicEffect, true, _skill.UseEffectRound);
                }
                break;
            // Freeze: skipped when bak_FreezeInvalid is in Bef_Buff. Otherwise the tip, the icon
            // and a record are added.
            case E_SkillEffectType.bef_Freeze:
                // Freeze uses the common status order, with bak_FreezeInvalid as its blocking key
                // and freeze as its tip and icon.
                for (int i = 0; i < _tarList.Count; i++)
                {
                    var _fc = _tarList[i];
                    if (_fc.isDead || _fc.IsEmpty)
                        continue; ///trigger

                    if (_fc.Bef_Buff.ContainsKey(E_SkillEffectType.bak_FreezeInvalid))
                        continue; //abnormal invalid
                    if (_playVFX == true)
                        PlayVFX(_skill.ID.ToString() + "_H", _fc.transform.position, _fc);
                    PlayBuffTip(_fc, "freeze");
                    AddBuffIcon(_fc, "freeze");
                    AddSkillEffectPort(_fc._IdName, _skill, E_SkillEffectType.bef_Freeze, SkillEffect.EffectType.BasicEffect, true, _skill.UseEffectRound);
                }
                break;
            // Burn immunity is read from Bak_Buff, not from Bef_Buff as the other statuses are. No
            // damage is applied in this case. A target that is not attacking gets the hit effect,
            // and a record only when the effect lasts more than one round.
            case E_SkillEffectType.aft_Burn:
                // Burn has no immediate call. In the idle branch only the visual and possibly a
                // record happen, so no value on the fighter changes at once.
                for (int i = 0; i < _tarList.Count; i++)
                {
                    var _fc = _tarList[i];
                    if (_fc.isDead || _fc.IsEmpty)
                        continue; ///trigger

                    if (_fc.Bak_Buff.ContainsKey(E_SkillEffectType.bak_BurnInvalid))
                        continue; //abnormal invalid
                    if (!_fc.isAttacking)
                    {
                        if (_playVFX == true)
                            PlayVFX(_skill.ID.ToString() + "_H", _fc.transform.position, _fc);
                        if (_skill.UseEffectRound && _skill.EffectRound > 1)
                        {
                           
                            // The multi-round burn record passes false, as poison does.
                            AddSkillEffectPort(_fc._IdName, _skill, E_SkillEffectType.aft_Burn, SkillEffect.EffectType.BasicEffect, false, _skill.UseEffectRound);
                        }
                    }
                    else
                    {
                        AddSkillEffectPort(_fc._IdName, _skill, E_SkillEffectType.aft_Burn, SkillEffect.EffectType.BasicEffect, false, _skill.UseEffectRound);
                    }
                    
                    // Shown for every living, non-immune target, whether or not a record was made.
                    PlayBuffTip(_fc, "burn");
                    // Because the tip and icon sit outside the branch, a target hit with
                    // UseEffectRound false and EffectRound 1 still shows burn while holding no
                    // record of it.
                    AddBuffIcon(_fc, "burn");
                }
                break;
            // Disable: skipped when bak_DisableInvalid is in Bef_Buff.
            case E_SkillEffectType.bef_Disable:
                // Disable uses the common status order with bak_DisableInvalid, and shows its own
                // tip and icon.
                for (int i = 0; i < _tarList.Count; i++)
                {
                    var _fc = _tarList[i];
                    if (_fc.isDead || _fc.IsEmpty)
                        continue; ///trigger

                    if (_fc.Bef_Buff.ContainsKey(E_SkillEffectType.bak_DisableInvalid))
                        continue; //abnormal invalid
                    if (_playVFX == true)
                        PlayVFX(_skill.ID.ToString() + "_H", _fc.transform.position, _fc);
                    PlayBuffTip(_fc, "disable");
                    AddBuffIcon(_fc, "disable");
                    AddSkillEffectPort(_fc._IdName, _skill, E_SkillEffectType.bef_Disable, SkillEffect.EffectType.BasicEffect, true, _skill.UseEffectRound);
                }
                break;
           // Recorded for every living target; nothing is applied now.
           case E_SkillEffectType.bef_BloodSucking:
                // Blood sucking is only recorded: there is no tip, icon, attacking split or
                // EffectRound test.
                for (int i = 0; i < _tarList.Count; i++)
                {
                    var _fc = _tarList[i];
                    if (_fc.isDead || _fc.IsEmpty)
                        continue; ///trigger

                    if (_playVFX == true)
                        PlayVFX(_skill.ID.ToString() + "_H", _fc.transform.position, _fc);
                    AddSkillEffectPort(_fc._IdName, _skill, E_SkillEffectType.bef_BloodSucking, SkillEffect.EffectType.BasicEffect, true, _skill.UseEffectRound);
                }
                break;
            #region
            // Cure cases record the removal for every living target. Only statuses that show an
            // icon (confusion, fascination, poison, attackSelf, paralysis, freeze, burn, disable)
            // also have that icon removed. Silence shows no icon, so it has none to remove.
            case E_SkillEffectType.bef_RemoveSilence:
                // Cures have no immunity check and no attacking split, so they reach every living,
                // non-empty target.
                for (int i = 0; i < _tarList.Count; i++)
                {
                    var _fc = _tarList[i];
                    if (_fc.isDead || _fc.IsEmpty)
                        continue; ///trigger

                    if (_playVFX == true)
                        PlayVFX(_skill.ID.ToString() + "_H", _fc.transform.position, _fc);
                    AddSkillEffectPort(_fc._IdName, _skill, E_SkillEffectType.bef_RemoveSilence, SkillEffect.EffectType.BasicEffect, true, _skill.UseEffectRound);
                }
                break;
            // The icon is removed now, before AddSkillEffectPort is called with the cure type.
            case E_SkillEffectType.bef_RemoveConfusion:
                for (int i = 0; i < _tarList.Count; i++)
                {
                    var _fc = _tarList[i];
                    if (_fc.isDead || _fc.IsEmpty)
                        continue; ///trigger

                    if (_playVFX == true)
                        PlayVFX(_skill.ID.ToString() + "_H", _fc.transform.position, _fc);
                    // DelBuffIcon is called even when the fighter shows no confusion icon, because
                    // this loop does not check first.
                    DelBuffIcon(_fc, "confusion");
                    AddSkillEffectPort(_fc._IdName, _skill, E_SkillEffectType.bef_RemoveConfusion, SkillEffect.EffectType.BasicEffect, true, _skill.UseEffectRound);
                }
                break;
            // The fascination cure removes the fascination icon, which only the fascination status
            // cases add.
            case E_SkillEffectType.bef_RemoveFascination:
                for (int i = 0; i < _tarList.Count; i++)
                {
                    var _fc = _tarList[i];
                    if (_fc.isDead || _fc.IsEmpty)
                        continue; ///trigger

                    if (_playVFX == true)
                        PlayVFX(_skill.ID.ToString() + "_H", _fc.transform.position, _fc);
                    DelBuffIcon(_fc, "fascination");
                    AddSkillEffectPort(_fc._IdName, _skill, E_SkillEffectType.bef_RemoveFascination, SkillEffect.EffectType.BasicEffect, true, _skill.UseEffectRound);
                }
                break;
            // The poison cure removes the poison icon, which both aft_Poison cases add.
            case E_SkillEffectType.bef_RemovePoison:
                for (int i = 0; i < _tarList.Count; i++)
                {
                    var _fc = _tarList[i];
                    if (_fc.isDead || _fc.IsEmpty)
                        continue; ///trigger

                    if (_playVFX == true)
                        PlayVFX(_skill.ID.ToString() + "_H", _fc.transform.position, _fc);
                    DelBuffIcon(_fc, "poison");
                    AddSkillEffectPort(_fc._IdName, _skill, E_SkillEffectType.bef_RemovePoison, SkillEffect.EffectType.BasicEffect, true, _skill.UseEffectRound);
                }
                break;
            // The attack-self cure removes the attackSelf icon and records bef_RemoveAttackSelf.
            case E_SkillEffectType.bef_RemoveAttackSelf:
                for (int i = 0; i < _tarList.Count; i++)
                {
                    var _fc = _tarList[i];
                    if (_fc.isDead || _fc.IsEmpty)
                        continue; ///trigger

                    if (_playVFX == true)
                        PlayVFX(_skill.ID.ToString() + "_H", _fc.transform.position, _fc);
                    DelBuffIcon(_fc, "attackSelf");
                    AddSkillEffectPort(_fc._IdName, _skill, E_SkillEffectType.bef_RemoveAttackSelf, SkillEffect.EffectType.BasicEffect, true, _skill.UseEffectRound);
                }
                break;
            // The paralysis cure removes the paralysis icon and records bef_RemoveParalysis.
            case E_SkillEffectType.bef_RemoveParalysis:
                for (int i = 0; i < _tarList.Count; i++)
                {
                    var _fc = _tarList[i];
                    if (_fc.isDead || _fc.IsEmpty)
                        continue; ///trigger

                    if (_playVFX == true)
                        PlayVFX(_skill.ID.ToString() + "_H", _fc.transform.position, _fc);
                    DelBuffIcon(_fc, "paralysis");
                    AddSkillEffectPort(_fc._IdName, _skill, E_SkillEffectType.bef_RemoveParalysis, SkillEffect.EffectType.BasicEffect, true, _skill.UseEffectRound);
                }
                break;
            // Depressed, imprison and curse show no icon, so their cures only record the removal.
            case E_SkillEffectType.bef_RemoveDepressed:
                // Only the record is made, with the fifth argument true and UseEffectRound passed
                // through.
                for (int i = 0; i < _tarList.Count; i++)
                {
                    var _fc = _tarList[i];
                    if (_fc.isDead || _fc.IsEmpty)
                        continue; ///trigger

                    if (_playVFX == true)
                        PlayVFX(_skill.ID.ToString() + "_H", _fc.transform.position, _fc);
                    AddSkillEffectPort(_fc._IdName, _skill, E_SkillEffectType.bef_RemoveDepressed, SkillEffect.EffectType.BasicEffect, true, _skill.UseEffectRound);
                }
                break;
            case E_SkillEffectType.bef_RemoveImprison:
                for (int i = 0; i < _tarList.Count; i++)
                {
                    var _fc = _tarList[i];
                    if (_fc.isDead || _fc.IsEmpty)
                        continue; ///trigger

                    if (_playVFX == true)
                        PlayVFX(_skill.ID.ToString() + "_H", _fc.transform.position, _fc);
                    AddSkillEffectPort(_fc._IdName, _skill, E_SkillEffectType.bef_RemoveImprison, SkillEffect.EffectType.BasicEffect, true, _skill.UseEffectRound);
                }
                break;
            case E_SkillEffectType.bef_RemoveCurse:
                for (int i = 0; i < _tarList.Count; i++)
                {
                    var _fc = _tarList[i];
                    if (_fc.isDead || _fc.IsEmpty)
                        continue; ///trigger

                    if (_playVFX == true)
                        PlayVFX(_skill.ID.ToString() + "_H", _fc.transform.position, _fc);
                    AddSkillEffectPort(_fc._IdName, _skill, E_SkillEffectType.bef_RemoveCurse, SkillEffect.EffectType.BasicEffect, true, _skill.UseEffectRound);
                }
                break;
            // The freeze cure removes the freeze icon, which both freeze cases add.
            case E_SkillEffectType.bef_RemoveFreeze:
                for (int i = 0; i < _tarList.Count; i++)
                {
                    var _fc = _tarList[i];
                    if (_fc.isDead || _fc.IsEmpty)
                        continue; ///trigger

                    if (_playVFX == true)
                        PlayVFX(_skill.ID.ToString() + "_H", _fc.transform.position, _fc);
                    DelBuffIcon(_fc, "freeze");
                    AddSkillEffectPort(_fc._IdName, _skill, E_SkillEffectType.bef_RemoveFreeze, SkillEffect.EffectType.BasicEffect, true, _skill.UseEffectRound);
                }
                break;
            // The burn cure removes the burn icon, which both aft_Burn cases add.
            case E_SkillEffectType.bef_RemoveBurn:
                for (int i = 0; i < _tarList.Count; i++)
                {
                    var _fc = _tarList[i];
                    if (_fc.isDead || _fc.IsEmpty)
                        continue; ///trigger

                    if (_playVFX == true)
                        PlayVFX(_skill.ID.ToString() + "_H", _fc.transform.position, _fc);
                    DelBuffIcon(_fc, "burn");
                    AddSkillEffectPort(_fc._IdName, _skill, E_SkillEffectType.bef_RemoveBurn, SkillEffect.EffectType.BasicEffect, true, _skill.UseEffectRound);
                }
                break;
            // The disable cure removes the disable icon and records bef_RemoveDisable.
            case E_SkillEffectType.bef_RemoveDisable:
                for (int i = 0; i < _tarList.Count; i++)
                {
                    var _fc = _tarList[i];
                    if (_fc.isDead || _fc.IsEmpty)
                        continue; ///trigger

                    if (_playVFX == true)
                        PlayVFX(_skill.ID.ToString() + "_H", _fc.transform.position, _fc);
                    DelBuffIcon(_fc, "disable");
                    AddSkillEffectPort(_fc._IdName, _skill, E_SkillEffectType.bef_RemoveDisable, SkillEffect.EffectType.BasicEffect, true, _skill.UseEffectRound);
                }
                break;
            #endregion
            // Resistance buffs: recorded for every living target, with no tip or icon.
            case E_SkillEffectType.bak_AntiPhysical:
                // Each resistance records its matching Anti type with no tip and no icon. The loop
                // is the same for all seven resistance cases.
                for (int i = 0; i < _tarList.Count; i++)
                {
                    var _fc = _tarList[i];
                    if (_fc.isDead || _fc.IsEmpty)
                        continue; ///trigger

                    if (_playVFX == true)
                        PlayVFX(_skill.ID.ToString() + "_H", _fc.transform.position, _fc);
                    AddSkillEffectPort(_fc._IdName, _skill, E_SkillEffectType.bak_AntiPhysical, SkillEffect.EffectType.BasicEffect, true, _skill.UseEffectRound);
                }
                break;
            case E_SkillEffectType.bak_AntiThunder:
                for (int i = 0; i < _tarList.Count; i++)
                {
                    var _fc = _tarList[i];
                    if (_fc.isDead || _fc.IsEmpty)
                        continue; ///trigger

                    if (_playVFX == true)
                        PlayVFX(_skill.ID.ToString() + "_H", _fc.transform.position, _fc);
                    AddSkillEffectPort(_fc._IdName, _skill, E_SkillEffectType.bak_AntiThunder, SkillEffect.EffectType.BasicEffect, true, _skill.UseEffectRound);
                }
                break;
            case E_SkillEffectType.bak_AntiIce:
                for (int i = 0; i < _tarList.Count; i++)
                {
                    var _fc = _tarList[i];
                    if (_fc.isDead || _fc.IsEmpty)
                        continue; ///trigger

                    if (_playVFX == true)
                        PlayVFX(_skill.ID.ToString() + "_H", _fc.transform.position, _fc);
                    AddSkillEffectPort(_fc._IdName, _skill, E_SkillEffectType.bak_AntiIce, SkillEffect.EffectType.BasicEffect, true, _skill.UseEffectRound);
                }
                break;
            case E_SkillEffectType.bak_AntiFire:
                for (int i = 0; i < _tarList.Count; i++)
                {
                    var _fc = _tarList[i];
                    if (_fc.isDead || _fc.IsEmpty)
                        continue; ///trigger

                    if (_playVFX == true)
                        PlayVFX(_skill.ID.ToString() + "_H", _fc.transform.position, _fc);
                    AddSkillEffectPort(_fc._IdName, _skill, E_SkillEffectType.bak_AntiFire, SkillEffect.EffectType.BasicEffect, true, _skill.UseEffectRound);
                }
                break;
            case E_SkillEffectType.bak_AntiEarth:
                for (int i = 0; i < _tarList.Count; i++)
                {
                    var _fc = _tarList[i];
                    if (_fc.isDead || _fc.IsEmpty)
                        continue; ///trigger

                    if (_playVFX == true)
                        PlayVFX(_skill.ID.ToString() + "_H", _fc.transform.position, _fc);
                    AddSkillEffectPort(_fc._IdName, _skill, E_SkillEffectType.bak_AntiEarth, SkillEffect.EffectType.BasicEffect, true, _skill.UseEffectRound);
                }
                break;
            // Covers all elements under a single key, recorded like the single-element
            // resistances.
            case E_SkillEffectType.bak_AntiAll:
                // Like the others, this resistance has no attacking split or EffectRound test.
                for (int i = 0; i < _tarList.Count; i++)
                {
                    var _fc = _tarList[i];
                    if (_fc.isDead || _fc.IsEmpty)
                        continue; ///trigger
                    if (_playVFX == true)
                        PlayVFX(_skill.ID.ToString() + "_H", _fc.transform.position, _fc);
                    AddSkillEffectPort(_fc._IdName, _skill, E_SkillEffectType.bak_AntiAll, SkillEffect.EffectType.BasicEffect, true, _skill.UseEffectRound);
                }
                break;
            // bak_AntiBoss uses the same recording path as the element resistances.
            case E_SkillEffectType.bak_AntiBoss:
                for (int i = 0; i < _tarList.Count; i++)
                {
                    var _fc = _tarList[i];
                    if (_fc.isDead || _fc.IsEmpty)
                        continue; ///trigger

                    if (_playVFX == true)
                        PlayVFX(_skill.ID.ToString() + "_H", _fc.transform.position, _fc);
                    AddSkillEffectPort(_fc._IdName, _skill, E_SkillEffectType.bak_AntiBoss, SkillEffect.EffectType.BasicEffect, true, _skill.UseEffectRound);
                }
                break;
            #region Bef AbnormalStatusInvalid         
            // Immunities: recorded for every living target. The status cases skip any fighter
            // whose Bef_Buff holds the matching key.
            case E_SkillEffectType.bak_SilenceInvalid:
                // An immunity is recorded even when the fighter already holds it, because the loop
                // does not check Bef_Buff or Bak_Buff first.
                for (int i = 0; i < _tarList.Count; i++)
                {
                    var _fc = _tarList[i];
                    if (_fc.isDead || _fc.IsEmpty)
                        continue; ///trigger

                    if (_playVFX == true)
                        PlayVFX(_skill.ID.ToString() + "_H", _fc.transform.position, _fc);
                    AddSkillEffectPort(_fc._IdName, _skill, E_SkillEffectType.bak_SilenceInvalid, SkillEffect.EffectType.BasicEffect, true, _skill.UseEffectRound);
                }
                break;
            case E_SkillEffectType.bak_ConfusionInvalid:
                for (int i = 0; i < _tarList.Count; i++)
                {
                    var _fc = _tarList[i];
                    if (_fc.isDead || _fc.IsEmpty)
                        continue; ///trigger

                    if (_playVFX == true)
                        PlayVFX(_skill.ID.ToString() + "_H", _fc.transform.position, _fc);
                    AddSkillEffectPort(_fc._IdName, _skill, E_SkillEffectType.bak_ConfusionInvalid, SkillEffect.EffectType.BasicEffect, true, _skill.UseEffectRound);
                }
                break;
            // This is the key that the fascination cases read from Bef_Buff.
            case E_SkillEffectType.bak_FascinationInvalid:
                for (int i = 0; i < _tarList.Count; i++)
                {
                    var _fc = _tarList[i];
                    if (_fc.isDead || _fc.IsEmpty)
                        continue; ///trigger

                    if (_playVFX == true)
                        PlayVFX(_skill.ID.ToString() + "_H", _fc.transform.position, _fc);
                    AddSkillEffectPort(_fc._IdName, _skill, E_SkillEffectType.bak_FascinationInvalid, SkillEffect.EffectType.BasicEffect, true, _skill.UseEffectRound);
                }
                break;
            // The poison case in the add pass checks for this key in Bak_Buff.
            case E_SkillEffectType.bak_PoisonInvalid:
                for (int i = 0; i < _tarList.Count; i++)
                {
                    var _fc = _tarList[i];
                    if (_fc.isDead || _fc.IsEmpty)
                        continue; ///trigger

                    if (_playVFX == true)
                        PlayVFX(_skill.ID.ToString() + "_H", _fc.transform.position, _fc);
                    AddSkillEffectPort(_fc._IdName, _skill, E_SkillEffectType.bak_PoisonInvalid, SkillEffect.EffectType.BasicEffect, true, _skill.UseEffectRound);
                }
                break;
            // This is the key that the attack-self cases read from Bef_Buff.
            case E_SkillEffectType.bak_AttackSelfInvalid:
                for (int i = 0; i < _tarList.Count; i++)
                {
                    var _fc = _tarList[i];
                    if (_fc.isDead || _fc.IsEmpty)
                        continue; ///trigger

                    if (_playVFX == true)
                        PlayVFX(_skill.ID.ToString() + "_H", _fc.transform.position, _fc);
                    AddSkillEffectPort(_fc._IdName, _skill, E_SkillEffectType.bak_AttackSelfInvalid, SkillEffect.EffectType.BasicEffect, true, _skill.UseEffectRound);
                }
                break;
            case E_SkillEffectType.bak_ParalysisInvalid:
                for (int i = 0; i < _tarList.Count; i++)
                {
                    var _fc = _tarList[i];
                    if (_fc.isDead || _fc.IsEmpty)
                        continue; ///trigger

                    if (_playVFX == true)
                        PlayVFX(_skill.ID.ToString() + "_H", _fc.transform.position, _fc);
                    AddSkillEffectPort(_fc._IdName, _skill, E_SkillEffectType.bak_ParalysisInvalid, SkillEffect.EffectType.BasicEffect, true, _skill.UseEffectRound);
                }
                break;
            // This is the key that the depressed cases read from Bef_Buff.
            case E_SkillEffectType.bak_DepressedInvalid:
                for (int i = 0; i < _tarList.Count; i++)
                {
                    var _fc = _tarList[i];
                    if (_fc.isDead || _fc.IsEmpty)
                        continue; ///trigger

                    if (_playVFX == true)
                        PlayVFX(_skill.ID.ToString() + "_H", _fc.transform.position, _fc);
                    AddSkillEffectPort(_fc._IdName, _skill, E_SkillEffectType.bak_DepressedInvalid, SkillEffect.EffectType.BasicEffect, true, _skill.UseEffectRound);
                }
                break;
            case E_SkillEffectType.bak_ImprisonInvalid:
                for (int i = 0; i < _tarList.Count; i++)
                {
                    var _fc = _tarList[i];
                    if (_fc.isDead || _fc.IsEmpty)
                        continue; ///trigger

                    if (_playVFX == true)
                        PlayVFX(_skill.ID.ToString() + "_H", _fc.transform.position, _fc);
                    AddSkillEffectPort(_fc._IdName, _skill, E_SkillEffectType.bak_ImprisonInvalid, SkillEffect.EffectType.BasicEffect, true, _skill.UseEffectRound);
                }
                break;
            case E_SkillEffectType.bak_CurseInvalid:
                for (int i = 0; i < _tarList.Count; i++)
                {
                    var _fc = _tarList[i];
                    if (_fc.isDead || _fc.IsEmpty)
                        continue; ///trigger

                    if (_playVFX == true)
                        PlayVFX(_skill.ID.ToString() + "_H", _fc.transform.position, _fc);
                    AddSkillEffectPort(_fc._IdName, _skill, E_SkillEffectType.bak_CurseInvalid, SkillEffect.EffectType.BasicEffect, true, _skill.UseEffectRound);
                }
                break;
            // This is the key that the freeze cases read from Bef_Buff.
            case E_SkillEffectType.bak_FreezeInvalid:
                for (int i = 0; i < _tarList.Count; i++)
                {
                    var _fc = _tarList[i];
                    if (_fc.isDead || _fc.IsEmpty)
                        continue; ///trigger

                    if (_playVFX == true)
                        PlayVFX(_skill.ID.ToString() + "_H", _fc.transform.position, _fc);
                    AddSkillEffectPort(_fc._IdName, _skill, E_SkillEffectType.bak_FreezeInvalid, SkillEffect.EffectType.BasicEffect, true, _skill.UseEffectRound);
                }
                break;
            // Both burn cases check for this key in Bak_Buff, not Bef_Buff.
            case E_SkillEffectType.bak_BurnInvalid:
                for (int i = 0; i < _tarList.Count; i++)
                {
                    var _fc = _tarList[i];
                    if (_fc.isDead || _fc.IsEmpty)
                        continue; ///trigger

                    if (_playVFX == true)
                        PlayVFX(_skill.ID.ToString() + "_H", _fc.transform.position, _fc);
                    AddSkillEffectPort(_fc._IdName, _skill, E_SkillEffectType.bak_BurnInvalid, SkillEffect.EffectType.BasicEffect, true, _skill.UseEffectRound);
                }
                break;
            // This is the key that the disable cases read from Bef_Buff.
            case E_SkillEffectType.bak_DisableInvalid:
                for (int i = 0; i < _tarList.Count; i++)
                {
                    var _fc = _tarList[i];
                    if (_fc.isDead || _fc.IsEmpty)
                        continue; ///trigger

                    if (_playVFX == true)
                        PlayVFX(_skill.ID.ToString() + "_H", _fc.transform.position, _fc);
                    AddSkillEffectPort(_fc._IdName, _skill, E_SkillEffectType.bak_DisableInvalid, SkillEffect.EffectType.BasicEffect, true, _skill.UseEffectRound);
                }
                break;
            #endregion
        }
        // Pauses only when a basic effect exists; see the flag above.
        if (_needToWait)
            yield return new WaitForSeconds(_delayTime);

        // Add-effect pass. It differs from the basic pass in three ways. ConfirmLaunching is asked
        // for each target, and a false result skips that target. Multi-round records depend only
        // on EffectRound, not UseEffectRound. The last record argument is always true. Tips follow
        // EffectKind instead of SkillKind. Fighters killed in the basic pass are skipped, because
        // isDead is read again here. Types with no case here, such as the immunities, do nothing
        // in this pass.
        switch (_addEffectType)
        {
            // Every looping case in this pass checks in the same order: dead or empty, then any
            // immunity key, then ConfirmLaunching, then the effect itself.
            case E_SkillEffectType.aft_Damage:
                for (int i = 0; i < _tarList.Count; i++)
                {
                    var _fc = _tarList[i];
                    // isDead is read after the pause, so a fighter killed by anything that ran
                    // during the wait is skipped here too.
                    if (_fc.isDead || _fc.IsEmpty)
                        continue; ///trigger
                    // Called inside the loop, once for every living target, after the dead check.
                    if (!ConfirmLaunching(_skill))
                        continue;
                    // ConfirmLaunching has already passed by the time isAttacking is checked, so
                    // an attacking target also needs it before it gets its record.
                    if (!_fc.isAttacking)  //trigger
                    {                        
                        if (_playVFX == true)
                          PlayVFX(_skill.ID.ToString() + "_H", _fc.transform.position, _fc);
                        // AddEffect replaces BasicEffect in the Aft_Dmg call. The second flag is
                        // true, as in the basic aft_Damage case.
                        _fc.ApplyDamage(SkillUtility.Aft_Dmg(_skill, SkillEffect.EffectType.AddEffect, _fc), true, false);
                        // Any EffectRound above 1 is recorded, whatever UseEffectRound holds.
                        if (_skill.EffectRound > 1)
                        {               
                            // The sixth argument is a constant true in this pass, not
                            // UseEffectRound. For example, UseEffectRound false with EffectRound 3
                            // gives no record in the basic pass but a record here.
                            AddSkillEffectPort(_fc._IdName, _skill, E_SkillEffectType.aft_Damage, SkillEffect.EffectType.AddEffect, true, true);
                        }
                    }
                    else
                    {
                        // Attacking targets are recorded with false and true whatever EffectRound
                        // holds.
                        AddSkillEffectPort(_fc._IdName, _skill, E_SkillEffectType.aft_Damage, SkillEffect.EffectType.AddEffect, false, true);
                    }
                }
                break;
            // The multiplier record here passes false as the fifth argument, where the basic pass
            // passes true.
            case E_SkillEffectType.bef_MultiplyDamage:
                // There is no attacking split, as in the basic pass.
                for (int i = 0; i < _tarList.Count; i++)
                {
                    var _fc = _tarList[i];
                    if (_fc.isDead || _fc.IsEmpty)
                        continue; ///trigger
                    if (!ConfirmLaunching(_skill))
                        continue;
                    if (_playVFX == true)
                        PlayVFX(_skill.ID.ToString() + "_H", _fc.transform.position, _fc);
                    // EffectKind chooses the text here. A skill with SkillKind Promotion and any
                    // other EffectKind shows atkUp in the basic pass and atkDown in this one.
                    PlayBuffTip(_fc, _skill.EffectKind == E_SkillKind.Promotion ? "atkUp" : "atkDown");
                    // No EffectRound test guards this record, so a one-round multiplier is
                    // recorded here too.
                    AddSkillEffectPort(_fc._IdName, _skill, E_SkillEffectType.bef_MultiplyDamage, SkillEffect.EffectType.AddEffect, false, true);
                }
                break;
            // Same flow as aft_Damage above, with false as the second ApplyDamage argument.
            case E_SkillEffectType.aft_NoDefDamage:
                // The steps match aft_Damage in this pass; only the second ApplyDamage flag
                // differs.
                for (int i = 0; i < _tarList.Count; i++)
                {
                    var _fc = _tarList[i];
                    if (_fc.isDead || _fc.IsEmpty)
                        continue; ///trigger
                    if (!ConfirmLaunching(_skill))
                        continue;
                    if (!_fc.isAttacking) //trigger
                    {
                        if (_playVFX == true)
                          PlayVFX(_skill.ID.ToString() + "_H", _fc.transform.position, _fc);
                        // The amount again comes from Aft_Dmg, now asked with AddEffect for this
                        // target.
                        _fc.ApplyDamage(SkillUtility.Aft_Dmg(_skill, SkillEffect.EffectType.AddEffect, _fc), false, false);
                        if (_skill.EffectRound > 1)
                        {
                            
                            AddSkillEffectPort(_fc._IdName, _skill, E_SkillEffectType.aft_NoDefDamage, SkillEffect.EffectType.AddEffect, true, true);
                        }
                    }
                    else
                    {
                        AddSkillEffectPort(_fc._IdName, _skill, E_SkillEffectType.aft_NoDefDamage, SkillEffect.EffectType.AddEffect, false, true);
                    }
                }
                break;
            // Recovery through ApplyDamage with Aft_Rev. Here the multi-round record passes true,
            // where the basic pass passes false.
            case E_SkillEffectType.aft_Recover:
                // The gates match the add damage cases, including the launch check before the
                // attacking split.
                for (int i = 0; i < _tarList.Count; i++)
                {
                    var _fc = _tarList[i];
                    if (_fc.isDead || _fc.IsEmpty)
                        continue; ///trigger
                    if (!ConfirmLaunching(_skill))
                        continue;
                    if (!_fc.isAttacking) //trigger
                    {
                        if (_playVFX == true)
                          PlayVFX(_skill.ID.ToString() + "_H", _fc.transform.position, _fc);
                        // Aft_Rev is asked for the AddEffect amount, which goes through
                        // ApplyDamage with both flags false.
                        _fc.ApplyDamage(SkillUtility.Aft_Rev(_skill, SkillEffect.EffectType.AddEffect, _fc), false, false);
                        if (_skill.EffectRound > 1)
                        {                          
                            AddSkillEffectPort(_fc._IdName, _skill, E_SkillEffectType.aft_Recover, SkillEffect.EffectType.AddEffect, true, true);
                        }
                    }
                    else
                    {
                        AddSkillEffectPort(_fc._IdName, _skill, E_SkillEffectType.aft_Recover, SkillEffect.EffectType.AddEffect, false, true);
                    }
                }
                break;
            // Mana through ApplyMana with Aft_Agr. The multi-round record passes true here, where
            // the basic pass passes false.
            case E_SkillEffectType.aft_MP:
                // Mana uses the same gate order as the damage cases in this pass.
                for (int i = 0; i < _tarList.Count; i++)
                {
                    var _fc = _tarList[i];
                    if (_fc.isDead || _fc.IsEmpty)
                        continue; ///trigger

                    if (!ConfirmLaunching(_skill))
                        continue;
                    if (!_fc.isAttacking)
                    {
                        if (_playVFX == true)
                            PlayVFX(_skill.ID.ToString() + "_H", _fc.transform.position, _fc);
                        // ApplyMana is called once per idle target that passed the launch check.
                        _fc.ApplyMana(SkillUtility.Aft_Agr(_skill, SkillEffect.EffectType.AddEffect, _fc));
                        if (_skill.EffectRound > 1)
                        {
                            
                            AddSkillEffectPort(_fc._IdName, _skill, E_SkillEffectType.aft_MP, SkillEffect.EffectType.AddEffect, true, true);
                        }
                    }
                    else
                    {
                        AddSkillEffectPort(_fc._IdName, _skill, E_SkillEffectType.aft_MP, SkillEffect.EffectType.AddEffect, false, true);
                    }
                }
                break;
            // Recorded with false, where the basic pass passes true.
            case E_SkillEffectType.bef_Angry:
                // There is no tip or icon; only the visual and the record.
                for (int i = 0; i < _tarList.Count; i++)
                {
                    var _fc = _tarList[i];
                    if (_fc.isDead || _fc.IsEmpty)
                        continue; ///trigger

                    if (!ConfirmLaunching(_skill))
                        continue;
                    if (_playVFX == true)
                        PlayVFX(_skill.ID.ToString() + "_H", _fc.transform.position, _fc);
                    // The sixth argument is the constant true, whatever UseEffectRound holds.
                    AddSkillEffectPort(_fc._IdName, _skill, E_SkillEffectType.bef_Angry, SkillEffect.EffectType.AddEffect, false, true);
                }
                break;
            // The defense add effect has no EffectRound test; its tip comes from EffectKind and
            // its record passes false and true.
            case E_SkillEffectType.bak_Def:
                for (int i = 0; i < _tarList.Count; i++)
                {
                    var _fc = _tarList[i];
                    if (_fc.isDead || _fc.IsEmpty)
                        continue; ///trigger

                    if (!ConfirmLaunching(_skill))
                        continue;
                    if (_playVFX == true)
                        PlayVFX(_skill.ID.ToString() + "_H", _fc.transform.position, _fc);
                    PlayBuffTip(_fc, _skill.EffectKind == E_SkillKind.Promotion ? "defUp" : "defDown");
                    AddSkillEffectPort(_fc._IdName, _skill, E_SkillEffectType.bak_Def, SkillEffect.EffectType.AddEffect, false, true);
                }
                break;
            // Speed: no value is applied now. The multi-round record passes true here, where the
            // basic pass passes false.
            case E_SkillEffectType.bef_Speed:
                // No speed value is applied now; an idle target gets only the visual and possibly
                // a record.
                for (int i = 0; i < _tarList.Count; i++)
                {
                    var _fc = _tarList[i];
                    if (_fc.isDead || _fc.IsEmpty)
                        continue; ///trigger

                    if (!ConfirmLaunching(_skill))
                        continue;
                    if (!_fc.isAttacking)
                    {
                        if (_playVFX == true)
                            PlayVFX(_skill.ID.ToString() + "_H", _fc.transform.position, _fc);
                        // EffectRound alone decides. For example, EffectRound 2 records an idle
                        // target here even when UseEffectRound is false.
                        if (_skill.EffectRound > 1)
                        {
                            AddSkillEffectPort(_fc._IdName, _skill, E_SkillEffectType.bef_Speed, SkillEffect.EffectType.AddEffect, true, true);
                        }
                    }
                    else
                    {
                        AddSkillEffectPort(_fc._IdName, _skill, E_SkillEffectType.bef_Speed, SkillEffect.EffectType.AddEffect, false, true);
                    }
                }
                
                break;
            // The evasion add effect shows its tip from EffectKind and records with false and
            // true.
            case E_SkillEffectType.bak_EvasionRate:
                for (int i = 0; i < _tarList.Count; i++)
                {
                    var _fc = _tarList[i];
                    if (_fc.isDead || _fc.IsEmpty)
                        continue; ///trigger

                    if (!ConfirmLaunching(_skill))
                        continue;
                    if (_playVFX == true)
                        PlayVFX(_skill.ID.ToString() + "_H", _fc.transform.position, _fc);
                    PlayBuffTip(_fc, _skill.EffectKind == E_SkillKind.Promotion ? "evaUp" : "evaDown");
                    AddSkillEffectPort(_fc._IdName, _skill, E_SkillEffectType.bak_EvasionRate, SkillEffect.EffectType.AddEffect, false, true);
                }
                break;
            // Poison immunity is read from Bak_Buff and checked before ConfirmLaunching, so an
            // immune target never reaches that call.
            case E_SkillEffectType.aft_Poison:
                // This is the only case in this pass that applies an immediate change, shows a tip
                // and an icon, and reads an immunity key.
                for (int i = 0; i < _tarList.Count; i++)
                {
                    var _fc = _tarList[i];
                    if (_fc.isDead || _fc.IsEmpty)
                        continue; ///trigger
                    // The key is read from Bak_Buff. An entry for bak_PoisonInvalid in Bef_Buff
                    // alone would not stop this case.
                    if (_fc.Bak_Buff.ContainsKey(E_SkillEffectType.bak_PoisonInvalid))
                        continue;
                    if (!ConfirmLaunching(_skill))
                        continue;
                    if (!_fc.isAttacking)
                    {
                        if (_playVFX == true)
                            PlayVFX(_skill.ID.ToString() + "_H", _fc.transform.position, _fc);
                        // Aft_Poison is asked for the AddEffect amount, which goes through
                        // ApplyDamage with both flags false.
                        _fc.ApplyDamage(SkillUtility.Aft_Poison(_skill, SkillEffect.EffectType.AddEffect, _fc), false, false);
                        if (_skill.EffectRound > 1)
                        {
                           
                            // In this pass the multi-round poison record passes true, where the
                            // basic pass passes false.
                            AddSkillEffectPort(_fc._IdName, _skill, E_SkillEffectType.aft_Poison, SkillEffect.EffectType.AddEffect, true, true);
                        }
                    }
                    else
                    {
                        AddSkillEffectPort(_fc._IdName, _skill, E_SkillEffectType.aft_Poison, SkillEffect.EffectType.AddEffect, false, true);
                    }
                    // Shown for every living, non-immune target that passed the launch check,
                    // attacking or not.
                    PlayBuffTip(_fc, "poison");
                    // The icon is added once for each poison add hit, as in the basic pass.
                    AddBuffIcon(_fc, "poison");
                }
                break;
            // Same element clearing as the basic pass, but only after ConfirmLaunching. A failed
            // launch leaves the old marks in place.
            case E_SkillEffectType.bef_Thunder:
                // The element clearing here uses the same checks and the same untouched key as the
                // basic Thunder case.
                for (int i = 0; i < _tarList.Count; i++)
                {
                    var _fc = _tarList[i];
                    if (_fc.isDead || _fc.IsEmpty)
                        continue; ///trigger
                    if (!ConfirmLaunching(_skill))
                        continue;
                    if (SkillEffects[E_SkillEffectType.bef_Ice].ContainsKey(_fc._IdName) && SkillEffects[E_SkillEffectType.bef_Ice][_fc._IdName].Count > 0)
                        SkillEffects[E_SkillEffectType.bef_Ice][_fc._IdName].Clear();
                    if (SkillEffects[E_SkillEffectType.bef_Fire].ContainsKey(_fc._IdName) && SkillEffects[E_SkillEffectType.bef_Fire][_fc._IdName].Count > 0)
                        SkillEffects[E_SkillEffectType.bef_Fire][_fc._IdName].Clear();
                    if (SkillEffects[E_SkillEffectType.bef_Earth].ContainsKey(_fc._IdName) && SkillEffects[E_SkillEffectType.bef_Earth][_fc._IdName].Count > 0)
                        SkillEffects[E_SkillEffectType.bef_Earth][_fc._IdName].Clear();
                    if (SkillEffects[E_SkillEffectType.bef_Physical].ContainsKey(_fc._IdName) && SkillEffects[E_SkillEffectType.bef_Physical][_fc._IdName].Count > 0)
                        SkillEffects[E_SkillEffectType.bef_Physical][_fc._IdName].Clear();
                    if (_playVFX == true)
                        PlayVFX(_skill.ID.ToString() + "_H", _fc.transform.position, _fc);
                    // Element records in this pass pass false as the fifth argument, where the
                    // basic pass passes true.
                    AddSkillEffectPort(_fc._IdName, _skill, E_SkillEffectType.bef_Thunder, SkillEffect.EffectType.AddEffect, false, true);
                    
                }
                break;
            // Ice clears the other four elements once the launch check passes.
            case E_SkillEffectType.bef_Ice:
                // The Ice steps match the basic pass, behind the launch check.
                for (int i = 0; i < _tarList.Count; i++)
                {
                    var _fc = _tarList[i];
                    if (_fc.isDead || _fc.IsEmpty)
                        continue; ///trigger
                    if (!ConfirmLaunching(_skill))
                        continue;
                    if (SkillEffects[E_SkillEffectType.bef_Thunder].ContainsKey(_fc._IdName) && SkillEffects[E_SkillEffectType.bef_Thunder][_fc._IdName].Count > 0)
                        SkillEffects[E_SkillEffectType.bef_Thunder][_fc._IdName].Clear();
                    if (SkillEffects[E_SkillEffectType.bef_Fire].ContainsKey(_fc._IdName) && SkillEffects[E_SkillEffectType.bef_Fire][_fc._IdName].Count > 0)
                        SkillEffects[E_SkillEffectType.bef_Fire][_fc._IdName].Clear();
                    if (SkillEffects[E_SkillEffectType.bef_Earth].ContainsKey(_fc._IdName) && SkillEffects[E_SkillEffectType.bef_Earth][_fc._IdName].Count > 0)
                        SkillEffects[E_SkillEffectType.bef_Earth][_fc._IdName].Clear();
                    if (SkillEffects[E_SkillEffectType.bef_Physical].ContainsKey(_fc._IdName) && SkillEffects[E_SkillEffectType.bef_Physical][_fc._IdName].Count > 0)
                        SkillEffects[E_SkillEffectType.bef_Physical][_fc._IdName].Clear();
                    if (_playVFX == true)
                        PlayVFX(_skill.ID.ToString() + "_H", _fc.transform.position, _fc);

                    AddSkillEffectPort(_fc._IdName, _skill, E_SkillEffectType.bef_Ice, SkillEffect.EffectType.AddEffect, false, true);
                
                }
                break;
            // Fire clears the other four elements once the launch check passes.
            case E_SkillEffectType.bef_Fire:
                // The Fire steps match the basic pass, behind the launch check.
                for (int i = 0; i < _tarList.Count; i++)
                {
                    var _fc = _tarList[i];
                    if (_fc.isDead || _fc.IsEmpty)
                        continue; ///trigger
                    if (!ConfirmLaunching(_skill))
                        continue;
                    if (SkillEffects[E_SkillEffectType.bef_Ice].ContainsKey(_fc._IdName) && SkillEffects[E_SkillEffectType.bef_Ice][_fc._IdName].Count > 0)
                        SkillEffects[E_SkillEffectType.bef_Ice][_fc._IdName].Clear();
                    if (SkillEffects[E_SkillEffectType.bef_Thunder].ContainsKey(_fc._IdName) && SkillEffects[E_SkillEffectType.bef_Thunder][_fc._IdName].Count > 0)
                        SkillEffects[E_SkillEffectType.bef_Thunder][_fc._IdName].Clear();
                    if (SkillEffects[E_SkillEffectType.bef_Earth].ContainsKey(_fc._IdName) && SkillEffects[E_SkillEffectType.bef_Earth][_fc._IdName].Count > 0)
                        SkillEffects[E_SkillEffectType.bef_Earth][_fc._IdName].Clear();
                    if (SkillEffects[E_SkillEffectType.bef_Physical].ContainsKey(_fc._IdName) && SkillEffects[E_SkillEffectType.bef_Physical][_fc._IdName].Count > 0)
                        SkillEffects[E_SkillEffectType.bef_Physical][_fc._IdName].Clear();
                    if (_playVFX == true)
                        PlayVFX(_skill.ID.ToString() + "_H", _fc.transform.position, _fc);

                    AddSkillEffectPort(_fc._IdName, _skill, E_SkillEffectType.bef_Fire, SkillEffect.EffectType.AddEffect, false, true);
                   
                }
                break;
            // Earth clears the other four elements once the launch check passes.
            case E_SkillEffectType.bef_Earth:
                // The Earth steps match the basic pass, behind the launch check.
                for (int i = 0; i < _tarList.Count; i++)
                {
                    var _fc = _tarList[i];
                    if (_fc.isDead || _fc.IsEmpty)
                        continue; ///trigger
                    if (!ConfirmLaunching(_skill))
                        continue;
                    if (SkillEffects[E_SkillEffectType.bef_Ice].ContainsKey(_fc._IdName) && SkillEffects[E_SkillEffectType.bef_Ice][_fc._IdName].Count > 0)
                        SkillEffects[E_SkillEffectType.bef_Ice][_fc._IdName].Clear();
                    if (SkillEffects[E_SkillEffectType.bef_Fire].ContainsKey(_fc._IdName) && SkillEffects[E_SkillEffectType.bef_Fire][_fc._IdName].Count > 0)
                        SkillEffects[E_SkillEffectType.bef_Fire][_fc._IdName].Clear();
                    if (SkillEffects[E_SkillEffectType.bef_Thunder].ContainsKey(_fc._IdName) && SkillEffects[E_SkillEffectType.bef_Thunder][_fc._IdName].Count > 0)
                        SkillEffects[E_SkillEffectType.bef_Thunder][_fc._IdName].Clear();
                    if (SkillEffects[E_SkillEffectType.bef_Physical].ContainsKey(_fc._IdName) && SkillEffects[E_SkillEffectType.bef_Physical][_fc._IdName].Count > 0)
                        SkillEffects[E_SkillEffectType.bef_Physical][_fc._IdName].Clear();
                    if (_playVFX == true)
                        PlayVFX(_skill.ID.ToString() + "_H", _fc.transform.position, _fc);

                    AddSkillEffectPort(_fc._IdName, _skill, E_SkillEffectType.bef_Earth, SkillEffect.EffectType.AddEffect, false, true);
                   
                }
                break;
            // Physical clears the other four elements once the launch check passes.
            case E_SkillEffectType.bef_Physical:
                // The Physical steps match the basic pass, behind the launch check.
                for (int i = 0; i < _tarList.Count; i++)
                {
                    var _fc = _tarList[i];
                    if (_fc.isDead || _fc.IsEmpty)
                        continue; ///trigger
                    if (!ConfirmLaunching(_skill))
                        continue;
                    if (SkillEffects[E_SkillEffectType.bef_Ice].ContainsKey(_fc._IdName) && SkillEffects[E_SkillEffectType.bef_Ice][_fc._IdName].Count > 0)
                        SkillEffects[E_SkillEffectType.bef_Ice][_fc._IdName].Clear();
                    if (SkillEffects[E_SkillEffectType.bef_Fire].ContainsKey(_fc._IdName) && SkillEffects[E_SkillEffectType.bef_Fire][_fc._IdName].Count > 0)
                        SkillEffects[E_SkillEffectType.bef_Fire][_fc._IdName].Clear();
                    if (SkillEffects[E_SkillEffectType.bef_Earth].ContainsKey(_fc._IdName) && SkillEffects[E_SkillEffectType.bef_Earth][_fc._IdName].Count > 0)
                        SkillEffects[E_SkillEffectType.bef_Earth][_fc._IdName].Clear();
                    if (SkillEffects[E_SkillEffectType.bef_Thunder].ContainsKey(_fc._IdName) && SkillEffects[E_SkillEffectType.bef_Thunder][_fc._IdName].Count > 0)
                        SkillEffects[E_SkillEffectType.bef_Thunder][_fc._IdName].Clear();
                    if (_playVFX == true)
                        PlayVFX(_skill.ID.ToString() + "_H", _fc.transform.position, _fc);

                   AddSkillEffectPort(_fc._IdName, _skill, E_SkillEffectType.bef_Physical, SkillEffect.EffectType.AddEffect, false, true);
                   
                }
                break;
            // The immunity check comes before the launch check, so an immune fighter never reaches
            // ConfirmLaunching.
            case E_SkillEffectType.bef_Silence:
                // The immunity key is read from Bef_Buff, as in the basic silence case.
                for (int i = 0; i < _tarList.Count; i++)
                {
                    var _fc = _tarList[i];
                    if (_fc.isDead || _fc.IsEmpty)
                        continue; ///trigger
                    if (_fc.Bef_Buff.ContainsKey(E_SkillEffectType.bak_SilenceInvalid))
                        continue; //abnormalStatusInvalid
                    if (!ConfirmLaunching(_skill))
                        continue;
                    if (_playVFX == true)
                        PlayVFX(_skill.ID.ToString() + "_H", _fc.transform.position, _fc);
                    // Silence still shows no tip or icon; the record is the only trace.
                    AddSkillEffectPort(_fc._IdName, _skill, E_SkillEffectType.bef_Silence, SkillEffect.EffectType.AddEffect, false, true);
                }
                break;
            // Same order as silence: immunity first, then the launch check, then the tip, icon and
            // record.
            case E_SkillEffectType.bef_Confusion:
                // Confusion reads bak_ConfusionInvalid from Bef_Buff before the launch check.
                for (int i = 0; i < _tarList.Count; i++)
                {
                    var _fc = _tarList[i];
                    if (_fc.isDead || _fc.IsEmpty)
                        continue; ///trigger
                    if (_fc.Bef_Buff.ContainsKey(E_SkillEffectType.bak_ConfusionInvalid))
                        continue;
                    if (!ConfirmLaunching(_skill))
                        continue;
                    if (_playVFX == true)
                        PlayVFX(_skill.ID.ToString() + "_H", _fc.transform.position, _fc);
                    PlayBuffTip(_fc, "confusion");
                    AddBuffIcon(_fc, "confusion");
                    AddSkillEffectPort(_fc._IdName, _skill, E_SkillEffectType.bef_Confusion, SkillEffect.EffectType.AddEffect, false, true);
                }
                break;
            // The attack tip follows EffectKind, as in the other stat cases of this pass.
            case E_SkillEffectType.bef_Atk:
                for (int i = 0; i < _tarList.Count; i++)
                {
                    var _fc = _tarList[i];
                    if (_fc.isDead || _fc.IsEmpty)
                        continue; ///trigger
                    if (!ConfirmLaunching(_skill))
                        continue;
                    if (_playVFX == true)
                        PlayVFX(_skill.ID.ToString() + "_H", _fc.transform.position, _fc);
                    PlayBuffTip(_fc, _skill.EffectKind == E_SkillKind.Promotion ? "atkUp" : "atkDown");
                    AddSkillEffectPort(_fc._IdName, _skill, E_SkillEffectType.bef_Atk, SkillEffect.EffectType.AddEffect, false, true);
                }
                break;
            // The hit-rate tip follows EffectKind: hitUp for Promotion, hitDown otherwise.
            case E_SkillEffectType.bef_HitRate:
                for (int i = 0; i < _tarList.Count; i++)
                {
                    var _fc = _tarList[i];
                    if (_fc.isDead || _fc.IsEmpty)
                        continue; ///trigger
                    if (!ConfirmLaunching(_skill))
                        continue;
                    if (_playVFX == true)
                        PlayVFX(_skill.ID.ToString() + "_H", _fc.transform.position, _fc);
                    PlayBuffTip(_fc, _skill.EffectKind == E_SkillKind.Promotion ? "hitUp" : "hitDown");
                    AddSkillEffectPort(_fc._IdName, _skill, E_SkillEffectType.bef_HitRate, SkillEffect.EffectType.AddEffect, false, true);
                }
                break;
            // The crit tip follows EffectKind: criUp for Promotion, criDown otherwise.
            case E_SkillEffectType.bef_CritRate:
                for (int i = 0; i < _tarList.Count; i++)
                {
                    var _fc = _tarList[i];
                    if (_fc.isDead || _fc.IsEmpty)
                        continue; ///trigger
                    if (!ConfirmLaunching(_skill))
                        continue;
                    if (_playVFX == true)
                        PlayVFX(_skill.ID.ToString() + "_H", _fc.transform.position, _fc);
                    PlayBuffTip(_fc, _skill.EffectKind == E_SkillKind.Promotion ? "criUp" : "criDown");
                    AddSkillEffectPort(_fc._IdName, _skill, E_SkillEffectType.bef_CritRate, SkillEffect.EffectType.AddEffect, false, true);
                }
                break;
            // Immunity in Bef_Buff, then the launch check, then the tip, icon and record.
            case E_SkillEffectType.bef_Fascination:
                // The fascination immunity key is read from Bef_Buff, as in the basic pass.
                for (int i = 0; i < _tarList.Count; i++)
                {
                    var _fc = _tarList[i];
                    if (_fc.isDead || _fc.IsEmpty)
                        continue; ///trigger

                    if (_fc.Bef_Buff.ContainsKey(E_SkillEffectType.bak_FascinationInvalid))
                        continue; //abnormal invalid
                    if (!ConfirmLaunching(_skill))
                        continue;
                    if (_playVFX == true)
                        PlayVFX(_skill.ID.ToString() + "_H", _fc.transform.position, _fc);
                    PlayBuffTip(_fc, "fascination");
                    AddBuffIcon(_fc, "fascination");
                    AddSkillEffectPort(_fc._IdName, _skill, E_SkillEffectType.bef_Fascination, SkillEffect.EffectType.AddEffect, false, true);
                }
                break;
            // Runs once for the whole list, with no ConfirmLaunching, dead or empty check.
            case E_SkillEffectType.aft_AddFunction:
                {
                    // Side comes from the first entry of _targetList, not from the _tarList being
                    // looped. That list needs at least one entry, and the Type minus one rule
                    // above applies.
                    AddFuncController.AdFunc.StartFunc(_targetList[0].Side, (E_AddFuncType)_skill.AddFunc.Type - 1); ///trigger
                }
                // This type makes no visual, tip or record here, and it has no launch check.
                break;
            // Immunity first, then the launch check, as in the other status cases.
            case E_SkillEffectType.bef_AttackSelf:
                // The attack-self immunity is read from Bef_Buff, then ConfirmLaunching is asked,
                // then the tip, icon and record follow.
                for (int i = 0; i < _tarList.Count; i++)
                {
                    var _fc = _tarList[i];
                    if (_fc.isDead || _fc.IsEmpty)
                        continue; ///trigger

                    if (_fc.Bef_Buff.ContainsKey(E_SkillEffectType.bak_AttackSelfInvalid))
                        continue; //abnormal invalid
                    if (!ConfirmLaunching(_skill))
                        continue;
                    if (_playVFX == true)
                        PlayVFX(_skill.ID.ToString() + "_H", _fc.transform.position, _fc);
                    PlayBuffTip(_fc, "attackSelf");
                    AddBuffIcon(_fc, "attackSelf");
                    AddSkillEffectPort(_fc._IdName, _skill, E_SkillEffectType.bef_AttackSelf, SkillEffect.EffectType.AddEffect, false, true);
                }
                break;
            case E_SkillEffectType.bef_Paralysis:
                for (int i = 0; i < _tarList.Count; i++)
                {
                    var _fc = _tarList[i];
                    if (_fc.isDead || _fc.IsEmpty)
                        continue; ///trigger

                    if (_fc.Bef_Buff.ContainsKey(E_SkillEffectType.bak_ParalysisInvalid))
                        continue; //abnormal invalid
                    if (!ConfirmLaunching(_skill))
                        continue;
                    if (_playVFX == true)
                        PlayVFX(_skill.ID.ToString() + "_H", _fc.transform.position, _fc);
                    PlayBuffTip(_fc, "paralysis");
                    AddBuffIcon(_fc, "paralysis");
                    AddSkillEffectPort(_fc._IdName, _skill, E_SkillEffectType.bef_Paralysis, SkillEffect.EffectType.AddEffect, false, true);
                }
                break;
            // In this pass too, depressed, imprison and curse show only the visual before their
            // record.
            case E_SkillEffectType.bef_Depressed:
                for (int i = 0; i < _tarList.Count; i++)
                {
                    var _fc = _tarList[i];
                    if (_fc.isDead || _fc.IsEmpty)
                        continue; ///trigger

                    if (_fc.Bef_Buff.ContainsKey(E_SkillEffectType.bak_DepressedInvalid))
                        continue; //abnormal invalid
                    if (!ConfirmLaunching(_skill))
                        continue;
                    if (_playVFX == true)
                        PlayVFX(_skill.ID.ToString() + "_H", _fc.transform.position, _fc);
                    AddSkillEffectPort(_fc._IdName, _skill, E_SkillEffectType.bef_Depressed, SkillEffect.EffectType.AddEffect, false, true);
                }
                break;
            case E_SkillEffectType.bef_Imprison:
                for (int i = 0; i < _tarList.Count; i++)
                {
                    var _fc = _tarList[i];
                    if (_fc.isDead || _fc.IsEmpty)
                        continue; ///trigger

                    if (_fc.Bef_Buff.ContainsKey(E_SkillEffectType.bak_ImprisonInvalid))
                        continue; //abnormal invalid
                    if (!ConfirmLaunching(_skill))
                        continue;
                    if (_playVFX == true)
                        PlayVFX(_skill.ID.ToString() + "_H", _fc.transform.position, _fc);
                    AddSkillEffectPort(_fc._IdName, _skill, E_SkillEffectType.bef_Imprison, SkillEffect.EffectType.AddEffect, false, true);
                }
                break;
            case E_SkillEffectType.bef_Curse:
                for (int i = 0; i < _tarList.Count; i++)
                {
                    var _fc = _tarList[i];
                    if (_fc.isDead || _fc.IsEmpty)
                        continue; ///trigger

                    if (_fc.Bef_Buff.ContainsKey(E_SkillEffectType.bak_CurseInvalid))
                        continue; //abnormal invalid
                    if (!ConfirmLaunching(_skill))
                        continue;
                    if (_playVFX == true)
                        PlayVFX(_skill.ID.ToString() + "_H", _fc.transform.position, _fc);
                    AddSkillEffectPort(_fc._IdName, _skill, E_SkillEffectType.bef_Curse, SkillEffect.EffectType.AddEffect, false, true);
                }
                break;
            // Freeze reads bak_FreezeInvalid from Bef_Buff, then asks ConfirmLaunching, then shows
            // the tip and icon.
            case E_SkillEffectType.bef_Freeze:
                for (int i = 0; i < _tarList.Count; i++)
                {
                    var _fc = _tarList[i];
                    if (_fc.isDead || _fc.IsEmpty)
                        continue; ///trigger

                    if (_fc.Bef_Buff.ContainsKey(E_SkillEffectType.bak_FreezeInvalid))
                        continue; //abnormal invalid
                    if (!ConfirmLaunching(_skill))
                        continue;
                    if (_playVFX == true)
                        PlayVFX(_skill.ID.ToString() + "_H", _fc.transform.position, _fc);
                    PlayBuffTip(_fc, "freeze");
                    AddBuffIcon(_fc, "freeze");
                    AddSkillEffectPort(_fc._IdName, _skill, E_SkillEffectType.bef_Freeze, SkillEffect.EffectType.AddEffect, false, true);
                }
                break;
            // Burn immunity is read from Bak_Buff. Unlike the basic pass, the tip and icon appear
            // here only for a target that is not attacking.
            case E_SkillEffectType.aft_Burn:
                // Burn checks in this order: dead check, Bak_Buff immunity, launch check, then the
                // attacking split.
                for (int i = 0; i < _tarList.Count; i++)
                {
                    var _fc = _tarList[i];
                    if (_fc.isDead || _fc.IsEmpty)
                        continue; ///trigger
                    if (_fc.Bak_Buff.ContainsKey(E_SkillEffectType.bak_BurnInvalid))
                        continue;
                    if (!ConfirmLaunching(_skill))
                        continue;
                    if (!_fc.isAttacking)
                    {
                        if (_playVFX == true)
                            PlayVFX(_skill.ID.ToString() + "_H", _fc.transform.position, _fc);
                        PlayBuffTip(_fc, "burn");
                        AddBuffIcon(_fc, "burn");
                        // For example, EffectRound 1 on an idle target shows the tip and icon but
                        // makes no record, while EffectRound 2 makes a record as well.
                        if (_skill.EffectRound > 1)
                        {
                           
                            AddSkillEffectPort(_fc._IdName, _skill, E_SkillEffectType.aft_Burn, SkillEffect.EffectType.AddEffect, true, true);
                        }
                    }
                    else
                    {
                        // An attacking target gets a record but, in this pass, no tip or icon.
                        AddSkillEffectPort(_fc._IdName, _skill, E_SkillEffectType.aft_Burn, SkillEffect.EffectType.AddEffect, false, true);
                    }


                }
                break;
            // Disable reads bak_DisableInvalid from Bef_Buff, then asks ConfirmLaunching, then
            // shows the tip and icon.
            case E_SkillEffectType.bef_Disable:
                for (int i = 0; i < _tarList.Count; i++)
                {
                    var _fc = _tarList[i];
                    if (_fc.isDead || _fc.IsEmpty)
                        continue; ///trigger

                    if (_fc.Bef_Buff.ContainsKey(E_SkillEffectType.bak_DisableInvalid))
                        continue; //abnormal invalid
                    if (!ConfirmLaunching(_skill))
                        continue;
                    if (_playVFX == true)
                        PlayVFX(_skill.ID.ToString() + "_H", _fc.transform.position, _fc);
                    PlayBuffTip(_fc, "disable");
                    AddBuffIcon(_fc, "disable");
                    AddSkillEffectPort(_fc._IdName, _skill, E_SkillEffectType.bef_Disable, SkillEffect.EffectType.AddEffect, false, true);
                }
                break;
            #region
            // Cure cases, as in the basic pass, each behind ConfirmLaunching. Icons are removed
            // only for statuses that show one.
            case E_SkillEffectType.bef_RemoveSilence:
                // A failed launch check for a cure leaves the icon untouched and makes no cure
                // record for that target.
                for (int i = 0; i < _tarList.Count; i++)
                {
                    var _fc = _tarList[i];
                    if (_fc.isDead || _fc.IsEmpty)
                        continue; ///trigger
                    if (!ConfirmLaunching(_skill))
                        continue;
                    if (_playVFX == true)
                        PlayVFX(_skill.ID.ToString() + "_H", _fc.transform.position, _fc);
                    AddSkillEffectPort(_fc._IdName, _skill, E_SkillEffectType.bef_RemoveSilence, SkillEffect.EffectType.AddEffect, false, true);
                }
                break;
            // The confusion icon is removed only after the launch check passes.
            case E_SkillEffectType.bef_RemoveConfusion:
                for (int i = 0; i < _tarList.Count; i++)
                {
                    var _fc = _tarList[i];
                    if (_fc.isDead || _fc.IsEmpty)
                        continue; ///trigger
                    if (!ConfirmLaunching(_skill))
                        continue;
                    if (_playVFX == true)
                        PlayVFX(_skill.ID.ToString() + "_H", _fc.transform.position, _fc);
                    DelBuffIcon(_fc, "confusion");
                    AddSkillEffectPort(_fc._IdName, _skill, E_SkillEffectType.bef_RemoveConfusion, SkillEffect.EffectType.AddEffect, false, true);
                }
                break;
            case E_SkillEffectType.bef_RemoveFascination:
                for (int i = 0; i < _tarList.Count; i++)
                {
                    var _fc = _tarList[i];
                    if (_fc.isDead || _fc.IsEmpty)
                        continue; ///trigger
                    if (!ConfirmLaunching(_skill))
                        continue;
                    if (_playVFX == true)
                        PlayVFX(_skill.ID.ToString() + "_H", _fc.transform.position, _fc);
                    DelBuffIcon(_fc, "fascination");
                    AddSkillEffectPort(_fc._IdName, _skill, E_SkillEffectType.bef_RemoveFascination, SkillEffect.EffectType.AddEffect, false, true);
                }
                break;
            case E_SkillEffectType.bef_RemovePoison:
                for (int i = 0; i < _tarList.Count; i++)
                {
                    var _fc = _tarList[i];
                    if (_fc.isDead || _fc.IsEmpty)
                        continue; ///trigger
                    if (!ConfirmLaunching(_skill))
                        continue;
                    if (_playVFX == true)
                        PlayVFX(_skill.ID.ToString() + "_H", _fc.transform.position, _fc);
                    // The poison icon is removed before the cure record is added.
                    DelBuffIcon(_fc, "poison");
                    AddSkillEffectPort(_fc._IdName, _skill, E_SkillEffectType.bef_RemovePoison, SkillEffect.EffectType.AddEffect, false, true);
                }
                break;
            case E_SkillEffectType.bef_RemoveAttackSelf:
                for (int i = 0; i < _tarList.Count; i++)
                {
                    var _fc = _tarList[i];
                    if (_fc.isDead || _fc.IsEmpty)
                        continue; ///trigger
                    if (!ConfirmLaunching(_skill))
                        continue;
                    if (_playVFX == true)
                        PlayVFX(_skill.ID.ToString() + "_H", _fc.transform.position, _fc);
                    DelBuffIcon(_fc, "attackSelf");
                    AddSkillEffectPort(_fc._IdName, _skill, E_SkillEffectType.bef_RemoveAttackSelf, SkillEffect.EffectType.AddEffect, false, true);
                }
                break;
            case E_SkillEffectType.bef_RemoveParalysis:
                for (int i = 0; i < _tarList.Count; i++)
                {
                    var _fc = _tarList[i];
                    if (_fc.isDead || _fc.IsEmpty)
                        continue; ///trigger
                    if (!ConfirmLaunching(_skill))
                        continue;
                    if (_playVFX == true)
                        PlayVFX(_skill.ID.ToString() + "_H", _fc.transform.position, _fc);
                    DelBuffIcon(_fc, "paralysis");
                    AddSkillEffectPort(_fc._IdName, _skill, E_SkillEffectType.bef_RemoveParalysis, SkillEffect.EffectType.AddEffect, false, true);
                }
                break;
            // Depressed, imprison and curse show no icon, so their cures only record.
            case E_SkillEffectType.bef_RemoveDepressed:
                for (int i = 0; i < _tarList.Count; i++)
                {
                    var _fc = _tarList[i];
                    if (_fc.isDead || _fc.IsEmpty)
                        continue; ///trigger
                    if (!ConfirmLaunching(_skill))
                        continue;
                    if (_playVFX == true)
                        PlayVFX(_skill.ID.ToString() + "_H", _fc.transform.position, _fc);
                    AddSkillEffectPort(_fc._IdName, _skill, E_SkillEffectType.bef_RemoveDepressed, SkillEffect.EffectType.AddEffect, false, true);
                }
                break;
            case E_SkillEffectType.bef_RemoveImprison:
                for (int i = 0; i < _tarList.Count; i++)
                {
                    var _fc = _tarList[i];
                    if (_fc.isDead || _fc.IsEmpty)
                        continue; ///trigger
                    if (!ConfirmLaunching(_skill))
                        continue;
                    if (_playVFX == true)
                        PlayVFX(_skill.ID.ToString() + "_H", _fc.transform.position, _fc);
                    AddSkillEffectPort(_fc._IdName, _skill, E_SkillEffectType.bef_RemoveImprison, SkillEffect.EffectType.AddEffect, false, true);
                }
                break;
            case E_SkillEffectType.bef_RemoveCurse:
                for (int i = 0; i < _tarList.Count; i++)
                {
                    var _fc = _tarList[i];
                    if (_fc.isDead || _fc.IsEmpty)
                        continue; ///trigger
                    if (!ConfirmLaunching(_skill))
                        continue;
                    if (_playVFX == true)
                        PlayVFX(_skill.ID.ToString() + "_H", _fc.transform.position, _fc);
                    AddSkillEffectPort(_fc._IdName, _skill, E_SkillEffectType.bef_RemoveCurse, SkillEffect.EffectType.AddEffect, false, true);
                }
                break;
            case E_SkillEffectType.bef_RemoveFreeze:
                for (int i = 0; i < _tarList.Count; i++)
                {
                    var _fc = _tarList[i];
                    if (_fc.isDead || _fc.IsEmpty)
                        continue; ///trigger
                    if (!ConfirmLaunching(_skill))
                        continue;
                    if (_playVFX == true)
                        PlayVFX(_skill.ID.ToString() + "_H", _fc.transform.position, _fc);
                    DelBuffIcon(_fc, "freeze");
                    AddSkillEffectPort(_fc._IdName, _skill, E_SkillEffectType.bef_RemoveFreeze, SkillEffect.EffectType.AddEffect, false, true);
                }
                break;
            case E_SkillEffectType.bef_RemoveBurn:
                for (int i = 0; i < _tarList.Count; i++)
                {
                    var _fc = _tarList[i];
                    if (_fc.isDead || _fc.IsEmpty)
                        continue; ///trigger
                    if (!ConfirmLaunching(_skill))
                        continue;
                    if (_playVFX == true)
                        PlayVFX(_skill.ID.ToString() + "_H", _fc.transform.position, _fc);
                    // The burn icon is removed before the cure record is added.
                    DelBuffIcon(_fc, "burn");
                    AddSkillEffectPort(_fc._IdName, _skill, E_SkillEffectType.bef_RemoveBurn, SkillEffect.EffectType.AddEffect, false, true);
                }
                break;
            // The disable cure removes the icon and then records, once the launch check has
            // passed.
            case E_SkillEffectType.bef_RemoveDisable:
                for (int i = 0; i < _tarList.Count; i++)
                {
                    var _fc = _tarList[i];
                    if (_fc.isDead || _fc.IsEmpty)
                        continue; ///trigger
                    if (!ConfirmLaunching(_skill))
                        continue;
                    if (_playVFX == true)
                        PlayVFX(_skill.ID.ToString() + "_H", _fc.transform.position, _fc);
                    DelBuffIcon(_fc, "disable");
                    AddSkillEffectPort(_fc._IdName, _skill, E_SkillEffectType.bef_RemoveDisable, SkillEffect.EffectType.AddEffect, false, true);
                }
                break; 
            #endregion
            // Resistance buffs, as in the basic pass, recorded with false once the launch check
            // passes.
            case E_SkillEffectType.bak_AntiPhysical:
                // In this pass each resistance also needs ConfirmLaunching to pass for each
                // target.
                for (int i = 0; i < _tarList.Count; i++)
                {
                    var _fc = _tarList[i];
                    if (_fc.isDead || _fc.IsEmpty)
                        continue; ///trigger
                    if (!ConfirmLaunching(_skill))
                        continue;
                    if (_playVFX == true)
                        PlayVFX(_skill.ID.ToString() + "_H", _fc.transform.position, _fc);
                    AddSkillEffectPort(_fc._IdName, _skill, E_SkillEffectType.bak_AntiPhysical, SkillEffect.EffectType.AddEffect, false, true);
                }
                break;
            case E_SkillEffectType.bak_AntiThunder:
                for (int i = 0; i < _tarList.Count; i++)
                {
                    var _fc = _tarList[i];
                    if (_fc.isDead || _fc.IsEmpty)
                        continue; ///trigger
                    if (!ConfirmLaunching(_skill))
                        continue;
                    if (_playVFX == true)
                        PlayVFX(_skill.ID.ToString() + "_H", _fc.transform.position, _fc);
                    AddSkillEffectPort(_fc._IdName, _skill, E_SkillEffectType.bak_AntiThunder, SkillEffect.EffectType.AddEffect, false, true);
                }
                break;
            case E_SkillEffectType.bak_AntiIce:
                for (int i = 0; i < _tarList.Count; i++)
                {
                    var _fc = _tarList[i];
                    if (_fc.isDead || _fc.IsEmpty)
                        continue; ///trigger
                    if (!ConfirmLaunching(_skill))
                        continue;
                    if (_playVFX == true)
                        PlayVFX(_skill.ID.ToString() + "_H", _fc.transform.position, _fc);
                    AddSkillEffectPort(_fc._IdName, _skill, E_SkillEffectType.bak_AntiIce, SkillEffect.EffectType.AddEffect, false, true);
                }
                break;
            case E_SkillEffectType.bak_AntiFire:
                for (int i = 0; i < _tarList.Count; i++)
                {
                    var _fc = _tarList[i];
                    if (_fc.isDead || _fc.IsEmpty)
                        continue; ///trigger
                    if (!ConfirmLaunching(_skill))
                        continue;
                    if (_playVFX == true)
                        PlayVFX(_skill.ID.ToString() + "_H", _fc.transform.position, _fc);
                    AddSkillEffectPort(_fc._IdName, _skill, E_SkillEffectType.bak_AntiFire, SkillEffect.EffectType.AddEffect, false, true);
                }
                break;
            case E_SkillEffectType.bak_AntiEarth:
                for (int i = 0; i < _tarList.Count; i++)
                {
                    var _fc = _tarList[i];
                    if (_fc.isDead || _fc.IsEmpty)
                        continue; ///trigger
                    if (!ConfirmLaunching(_skill))
                        continue;
                    if (_playVFX == true)
                        PlayVFX(_skill.ID.ToString() + "_H", _fc.transform.position, _fc);
                    AddSkillEffectPort(_fc._IdName, _skill, E_SkillEffectType.bak_AntiEarth, SkillEffect.EffectType.AddEffect, false, true);
                }
                break;
            // bak_AntiAll is recorded like the single-element resistances.
            case E_SkillEffectType.bak_AntiAll:
                for (int i = 0; i < _tarList.Count; i++)
                {
                    var _fc = _tarList[i];
                    if (_fc.isDead || _fc.IsEmpty)
                        continue; ///trigger
                    if (!ConfirmLaunching(_skill))
                        continue;
                    if (_playVFX == true)
                        PlayVFX(_skill.ID.ToString() + "_H", _fc.transform.position, _fc);
                    AddSkillEffectPort(_fc._IdName, _skill, E_SkillEffectType.bak_AntiAll, SkillEffect.EffectType.AddEffect, false, true);
                }
                break;
            // bak_AntiBoss is recorded like the other resistances.
            case E_SkillEffectType.bak_AntiBoss:
                for (int i = 0; i < _tarList.Count; i++)
                {
                    var _fc = _tarList[i];
                    if (_fc.isDead || _fc.IsEmpty)
                        continue; ///trigger
                    if (!ConfirmLaunching(_skill))
                        continue;
                    if (_playVFX == true)
                        PlayVFX(_skill.ID.ToString() + "_H", _fc.transform.position, _fc);
                    AddSkillEffectPort(_fc._IdName, _skill, E_SkillEffectType.bak_AntiBoss, SkillEffect.EffectType.AddEffect, false, true);
                }
                // After the add pass the coroutine yields once more and then ends; nothing else
                // runs in it.
                break;

        }
        // Returning 0 waits one frame before the coroutine ends.
        yield return 0;   
    }

}
