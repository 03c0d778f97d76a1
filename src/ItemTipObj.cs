using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// The tip of the battle backpack (NGUI): a long press on an item slot shows the item's name and
/// skill text above that slot, and a highlight frame marks the slot being tapped or dragged.
/// </summary>
public class ItemTipObj : MonoBehaviour
{
    public GameObject TipRoot;
    public UILabel NameLabel;
    public UILabel DescLabel;
    public Transform Highlight;
    /// <summary>
    /// Where the tip sits from its slot, in the pack's local space.
    /// </summary>
    public Vector3 TipOffset = new Vector3(0, 120, 0);

    Dictionary<int, Vector3> _slotPos = new Dictionary<int, Vector3>();

    GameObject Root { get { return TipRoot != null ? TipRoot : gameObject; } }

    /// <summary>
    /// Remembers the local position of slot _index, so Show can put the tip above it.
    /// </summary>
    public void SetItemPos(Vector3 _localPos, int _index)
    {
        _slotPos[_index] = _localPos;
    }

    /// <summary>
    /// Shows the item's name and its first skill's text (the item text when the skill has none).
    /// </summary>
    public void Show(unitItem _item, int _index)
    {
        if (_item == null)
            return;
        if (NameLabel != null)
            NameLabel.text = _item.Name;
        if (DescLabel != null)
        {
            string desc = _item.SkillInfo[0].ShowDescription;
            DescLabel.text = string.IsNullOrEmpty(desc) ? _item.Description : desc;
        }
        Vector3 pos;
        if (_slotPos.TryGetValue(_index, out pos))
            Root.transform.localPosition = pos + TipOffset;
        Root.SetActive(true);
    }

    public void Hide()
    {
        Root.SetActive(false);
    }

    /// <summary>
    /// Puts the highlight frame on the given slot and shows it.
    /// </summary>
    public void PopHighlight(Transform _target)
    {
        if (Highlight == null || _target == null)
            return;
        Highlight.position = _target.position;
        Highlight.gameObject.SetActive(true);
    }

    public void HideHighlight()
    {
        if (Highlight != null)
            Highlight.gameObject.SetActive(false);
    }
}
