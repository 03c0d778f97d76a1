using System.Collections.Generic;
using UnityEngine;

namespace ZalviMex
{
    /// <summary>
    /// The tap target on a fighter. Tapping a living enemy marks it as the player's target (tapping
    /// it again clears the mark); tapping a player fighter launches its special skill when its rage
    /// is full. One target at a time is marked, with a sign symbol over its head.
    /// </summary>
    public class FighterInputObject : MonoBehaviour
    {
        public BoxCollider MyCollider;
        public GameObject SignObject;
        public float SignOffset = 0.2f;
        private FighterCommander MyFighter;
        private bool bSignActive = true;
        private static FighterInputObject SelectObject;
        private static bool bShowSign = true;
        private static readonly List<FighterInputObject> AllObjects = new List<FighterInputObject>();

        void Awake()
        {
            MyFighter = GetComponentInParent<FighterCommander>();
            AllObjects.Add(this);
            SignObject.SetActive(false);
        }

        void OnDestroy()
        {
            AllObjects.Remove(this);
            if (SelectObject == this) SelectObject = null;
        }

        /// <summary>Unity's tap on the collider.</summary>
        public void OnMouseUpAsButton()
        {
            if (MyFighter == null || MyFighter.IsDead || !MyCollider.enabled) return;
            if (MyFighter.MySide == E_Side.Player)
            {
                MyFighter.LaunchActiveSkill();
                return;
            }
            SelectObject = SelectObject == this ? null : this;
            RefreshAll();
        }

        public static FighterCommander GetSelectFighter()
        {
            if (SelectObject == null || SelectObject.MyFighter == null || SelectObject.MyFighter.IsDead) return null;
            return SelectObject.MyFighter;
        }

        public static void ClearSignTarget()
        {
            SelectObject = null;
            RefreshAll();
        }

        public static void ClearSignTarget(FighterCommander inFighter)
        {
            if (SelectObject != null && SelectObject.MyFighter == inFighter) ClearSignTarget();
        }

        public static void ShowSignSymbol(bool bShow)
        {
            bShowSign = bShow;
            RefreshAll();
        }

        private static void RefreshAll()
        {
            for (int i = 0; i < AllObjects.Count; i++)
                AllObjects[i].SignObject.SetActive(bShowSign && AllObjects[i].bSignActive && AllObjects[i] == SelectObject);
        }

        public void ActiveCollider(bool bActive)
        {
            MyCollider.enabled = bActive;
        }

        public void ActiveSignObject(bool bActive)
        {
            bSignActive = bActive;
            RefreshAll();
        }

        /// <summary>The collider covers the fighter's skeleton, from its feet up.</summary>
        public void UpdateColliderSize()
        {
            if (MyFighter == null) return;
            MyFighter.RefreshBound();
            MyCollider.size = new Vector3(MyFighter.BoundSizeX, MyFighter.BoundSizeY, 1f);
            MyCollider.center = new Vector3(0f, MyFighter.BoundSizeY / 2f, 0f);
        }

        /// <summary>The sign symbol floats just over the fighter's head.</summary>
        public void UpdateSignSize()
        {
            if (MyFighter == null) return;
            SignObject.transform.localPosition = new Vector3(0f, MyFighter.BoundSizeY + SignOffset, 0f);
        }
    }
}
