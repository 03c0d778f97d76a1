using System.Collections.Generic;
using UnityEngine;

namespace UGui
{
    /// <summary>
    /// The using-item slots shown before a battle, one PrepareItemUnit per slot. The grid keeps its
    /// own working copy of the player's UsingItems (slot positions kept, 0 for an empty slot); the
    /// panel sends it to the server and the reply is written back to the player.
    /// </summary>
    public class PrepareItemGrid : MonoBehaviour
    {
        public const int SlotCount = 5;

        public GameObject UnitContainer;
        public PrepareItemUnit UnitPrefab;

        int[] slotIDs = new int[SlotCount];
        List<PrepareItemUnit> units = new List<PrepareItemUnit>();

        /// <summary>
        /// Reloads the slots from the player's saved picks. Text that is not a number counts as an
        /// empty slot.
        /// </summary>
        public void RefreshPlayerUsingItem()
        {
            string[] usingItems = ManagerSave.Player.UsingItems;
            for (int i = 0; i < SlotCount; i++)
            {
                int id = 0;
                if (usingItems != null && i < usingItems.Length)
                    int.TryParse(usingItems[i], out id);
                slotIDs[i] = id;
            }
            RefreshUsingItem();
        }

        /// <summary>
        /// Redraws every slot from the player's current counts. A picked item the player no longer
        /// owns shows with a count of 0; an empty slot gets blank data, so its GetDataID() is 0.
        /// </summary>
        public void RefreshUsingItem()
        {
            if (UnitContainer == null || UnitPrefab == null)
                return;
            units = UnitContainer.GetComponentsInChildren<PrepareItemUnit>(UnitPrefab, SlotCount);
            PrepareItemPanel panel = GetComponentInParent<PrepareItemPanel>();
            for (int i = 0; i < units.Count; i++)
            {
                PrepareItemUnit unit = units[i];
                unitItem item = null;
                if (slotIDs[i] > 0)
                {
                    item = ManagerSave.Player.FindItem(slotIDs[i]);
                    if (item == null)
                    {
                        item = new unitItem();
                        item.Item_SetInfo(slotIDs[i]);
                    }
                }
                unit.RefreshImage(item ?? new unitItem());
                unit.RefreshPrepareCount(item);
                unit.RefreshMask(false);
                unit.SetCountActive(item != null);
                if (item == null)
                    UIHelper.SetActive(unit.MaxCountText, false);

                // A tap on a slot in the item panel takes the item out again.
                if (unit.ButtonBtn != null && panel != null)
                {
                    unit.ButtonBtn.onClick.RemoveAllListeners();
                    unit.ButtonBtn.onClick.AddListener(() => panel.OnUsingItemClick(unit));
                }
            }
        }

        /// <summary>
        /// Puts the item into the first empty slot; nothing happens when the grid is full.
        /// </summary>
        public void Add(unitItem inItem)
        {
            if (inItem == null)
                return;
            int idx = System.Array.IndexOf(slotIDs, 0);
            if (idx < 0)
                return;
            slotIDs[idx] = inItem.DataID;
            RefreshUsingItem();
        }

        public void Remove(PrepareItemUnit inUnit)
        {
            if (inUnit != null)
                Remove(inUnit.GetDataID());
        }

        /// <summary>
        /// Empties the first slot holding this item; the other slots keep their places.
        /// </summary>
        public void Remove(int inDataID)
        {
            int idx = System.Array.IndexOf(slotIDs, inDataID);
            if (inDataID == 0 || idx < 0)
                return;
            slotIDs[idx] = 0;
            RefreshUsingItem();
        }

        public bool IsGridFull()
        {
            return System.Array.IndexOf(slotIDs, 0) < 0;
        }

        /// <summary>
        /// One ID per slot in slot order, 0 for an empty slot (the server and SetUseItem read 0 as
        /// empty).
        /// </summary>
        public List<int> GetUsingItemID()
        {
            return new List<int>(slotIDs);
        }
    }
}
