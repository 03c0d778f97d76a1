/*
 * Shows and hides one icon at a time out of a fixed set by playing each icon's child position and
 * scale tweens forward to show it or in reverse to hide it. Awake gathers those tweens under each
 * icon, and ShowBtnsUI and DisAppearAll then go through PlayAnim and update the shared _curIcon.
 * ChangeIcon picks two icons by the last character of their names and, after a one second wait,
 * moves each into the other's local position with DOTween.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using DG.Tweening;

public class ActionUI : MonoBehaviour
{
    [System.Serializable]
    public class IconObj
    {
        public UISprite Icon;
        [HideInInspector]
        public TweenPosition[] _posTweens;
        [HideInInspector]
        public TweenScale[] _scaleTweens;
    }

    /// <summary>
    /// Every entry needs its Icon set, because InitTweens reads Icons[i].Icon.gameObject for each
    /// slot.
    /// </summary>
    public IconObj[] Icons = new IconObj[6];

    private IconObj _curIcon = null;

    private void Awake()
    {
        InitTweens();
    }

    private void InitTweens()
    {
        for (int i = 0; i < Icons.Length; i++)
        {
            GameObject _go = Icons[i].Icon.gameObject;
            // GetComponentsInChildren without includeInactive also searches the icon's own object,
            // but skips tweens on inactive objects.
            Icons[i]._posTweens = _go.GetComponentsInChildren<TweenPosition>();
            Icons[i]._scaleTweens = _go.GetComponentsInChildren<TweenScale>();
        }
    }

    // Start is called before the first frame update
    void Start()
    {
        StartCoroutine(Init());
    }

    IEnumerator Init()
    {
        yield return 0;
    }

    public void ShowBtnsUI(string _name)
    {
        if(_curIcon != null)
        {
            // Naming the icon that is already current toggles it: it is hidden and nothing stays
            // current.
            if (_name.Equals(_curIcon.Icon.name))
            {
                PlayAnim(_curIcon, false);
                _curIcon = null;
                return;
            }
            else
            {
                // A different name hides the old icon before the loop below looks for the new one.
                PlayAnim(_curIcon, false);
            }
        }

        foreach(var _icon in Icons)
        {
            if (_icon.Icon.name.Equals(_name))
            {
                _curIcon = _icon;                
                //Appear _curIcon             
                PlayAnim(_curIcon, true);
                // The first icon whose name matches wins, and any later duplicates are ignored.
                break;
            }
        }
    }

    void PlayAnim(IconObj _obj, bool _isAppear)
    {
        bool _appear = true;

        // True plays the tweens forward to show the icon, and false plays them in reverse to hide
        // it.
        if (_isAppear == _appear)
        {
            foreach (var _tween in _obj._posTweens)
            {
                _tween.PlayForward();
            }
            foreach (var _tween in _obj._scaleTweens)
            {
                _tween.PlayForward();
            }
        }
        else
        {
            foreach (var _tween in _obj._posTweens)
            {
                _tween.PlayReverse();
            }
            foreach (var _tween in _obj._scaleTweens)
            {
                _tween.PlayReverse();
            }
        }
    }

    /// <summary>
    /// Plays the hide and clears _curIcon, so the next ShowBtnsUI with any name shows that icon.
    /// </summary>
    public void DisAppearAll()
    {
        if (_curIcon == null)
            return;

        //Remove _curIcon
        PlayAnim(_curIcon, false);
        _curIcon = null;
    }

    public void ChangeIcon(string _A, string _B)
    {
        Transform _tfA = null, _tfB = null;

        foreach(var _obj in Icons)
        {
            // Only the last characters are compared. With _A "Skill2" and _B "Skill5", an icon
            // named "Icon2" gives _tfA and "Icon5" gives _tfB. An empty name makes Substring
            // throw.
            string _objName = _obj.Icon.name, _char_A = _A.Substring(_A.Length - 1), _char_B = _B.Substring(_B.Length - 1);
            if (_objName.Substring(_objName.Length - 1) == _char_A)
            {
                _tfA = _obj.Icon.transform;

                // The loop stops as soon as both transforms are found.
                if (_tfB != null)
                    break;
            }
            if (_objName.Substring(_objName.Length - 1) == _char_B)
            {
                _tfB = _obj.Icon.transform;

                if (_tfA != null)
                    break;
            }
        }

        // Both names must match an icon, since ExchangePos reads localPosition from both
        // transforms.
        StartCoroutine(ExchangePos(_tfA, _tfB));
    }

    IEnumerator ExchangePos(Transform _A, Transform _B)
    {
        // The targets are taken before the one second wait, so each icon ends at the other's
        // starting position and the move takes 0.75 s with OutCubic easing.
        Vector3 _posA = _A.localPosition, _posB = _B.localPosition;

        yield return new WaitForSeconds(1f);

        DOTween.To(() => _A.localPosition, x => _A.localPosition = x, _posB, 0.75f).SetEase(Ease.OutCubic);
        DOTween.To(() => _B.localPosition, x => _B.localPosition = x, _posA, 0.75f).SetEase(Ease.OutCubic);
    }
}
