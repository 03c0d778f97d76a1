/*
 * Keeps a fighter's floating bar in step with that fighter. Init fills it from a FighterCommander,
 * and callers then push changes through the update, status, emoji and talk methods. Root is active
 * only while both bShow and bVisable are true, so ShowUI and SetVisable each change one flag and
 * then recompute the same expression. The delayed show and the timed talk bubble run as
 * coroutines, and each is stopped before a new one starts, so the latest call always wins. Status
 * icons are Text objects created on demand under StatusRoot; StatusMap tracks them by key and
 * destroys them.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

namespace ZalviMex
{
    /// <summary>
    /// The bar that floats over a fighter: HP, rage (player side only), property icon, buff and
    /// debuff icons with their counts, the love emoji of an idle fighter and a talk bubble.
    /// ShowUI shows or hides the bar, SetVisable hides it on top of that (skill cut-ins).
    /// </summary>
    public class FighterHUD : MonoBehaviour
    {
        public GameObject Root;
        public Image HpBar;
        public Image ApBar;
        public EnumIcon PropertyIcon;
        public Transform StatusRoot;
        public GameObject LoveEmoji;
        public GameObject TalkObject;
        public Text TalkText;
        /// <summary>
        /// Keys are "Buff_" or "Debuff_" followed by the kind's enum name, so a buff and a debuff
        /// of the same kind get separate icons, and each kind appears at most once per side.
        /// </summary>
        private readonly Dictionary<string, Text> StatusMap = new Dictionary<string, Text>();
        /// <summary>
        /// Both start true, so Root keeps whatever active state it was given until ShowUI or
        /// SetVisable is first called.
        /// </summary>
        private bool bShow = true, bVisable = true;
        /// <summary>
        /// These hold the pending delayed show and the pending bubble hide, so that a newer call
        /// can stop them; each is null when nothing is pending.
        /// </summary>
        private Coroutine ShowRoutine, TalkRoutine;

        public void Init(FighterCommander inFighter)
        {
            // TempTotalHP counts as the full bar, so Hp 30 of a total of 120 fills the bar to
            // 0.25.
            UpdateHP(inFighter.Hp, inFighter.TempTotalHP);
            // Mp is measured against a fixed 100, so Mp 40 fills the bar to 0.4; Image clamps
            // fillAmount to the range 0 to 1, so an Mp above 100 shows a full bar.
            UpdateAP(inFighter.Mp, 100);
            // The rage bar is filled for every fighter, but it is shown only on the player side.
            ApBar.gameObject.SetActive(inFighter.MySide == E_Side.Player);
            SetPropertyImage(inFighter.Property);
            // Removes any icons this HUD already holds, so a fighter starts with no status icons.
            ClearStatus();
            ShowLoveEmoji(false);
            TalkObject.SetActive(false);
        }

        public Transform GetTransform()
        {
            return transform;
        }

        public void UpdatePosition(Vector3 inPos)
        {
            transform.position = inPos;
        }

        public void ShowUI(bool inShow, float delay = 0f)
        {
            // Cancels a show that is still waiting, so a hide issued during the delay is not
            // undone when the wait ends.
            if (ShowRoutine != null) StopCoroutine(ShowRoutine);
            ShowRoutine = null;
            // The delay applies only to showing, and only while the object is active, because
            // Unity cannot start a coroutine on an inactive object. In every other case the change
            // happens at once: ShowUI(false, 2f) hides immediately, and ShowUI(true, 2f) on an
            // inactive HUD shows immediately.
            if (delay > 0f && inShow && gameObject.activeInHierarchy)
                ShowRoutine = StartCoroutine(ShowLater(delay));
            else
                SetShown(inShow);
        }

        private IEnumerator ShowLater(float delay)
        {
            yield return new WaitForSeconds(delay);
            // Sets only bShow, so if SetVisable(false) arrived during the wait, Root stays hidden.
            SetShown(true);
        }

        private void SetShown(bool inShow)
        {
            bShow = inShow;
            Root.SetActive(bShow && bVisable);
        }

        public void SetVisable(bool inVisable)
        {
            // Leaves a pending delayed show running; when it fires, it applies both flags again.
            bVisable = inVisable;
            Root.SetActive(bShow && bVisable);
        }

        public void UpdateHP(int inCurrent, int inTotal)
        {
            // The cast to float keeps integer division from rounding the fraction to 0. A total of
            // 0 or less gives an empty bar instead of a division by zero.
            HpBar.fillAmount = inTotal > 0 ? (float)inCurrent / inTotal : 0f;
        }

        public void UpdateAP(int inCurrent, int inTotal)
        {
            ApBar.fillAmount = inTotal > 0 ? (float)inCurrent / inTotal : 0f;
        }

        public void SetPropertyImage(E_Property inProperty)
        {
            PropertyIcon.SetImage((int)inProperty);
        }

        /// <summary>One icon per buff (or debuff) kind; adding it again updates its count.</summary>
        public void AddStatus(E_SkillKind_Target eType, bool bGood, int inCount)
        {
            // The key is built the same way in RemoveStatus, so the two must stay in step; a
            // mismatch would leave icons that nothing can remove.
            string key = (bGood ? "Buff_" : "Debuff_") + eType;
            Text icon;
            if (!StatusMap.TryGetValue(key, out icon))
            {
                // For a key seen for the first time, a GameObject named after the key carries the
                // Text. Passing false to SetParent keeps its local layout instead of its world
                // position.
                icon = new GameObject(key).AddComponent<Text>();
                icon.transform.SetParent(StatusRoot, false);
                StatusMap.Add(key, icon);
            }
            // Only the count text is rewritten, so calling AddStatus again for the same key
            // updates the count without adding a second icon.
            icon.text = inCount.ToString();
        }

        public void RemoveStatus(E_SkillKind_Target eType, bool bGood)
        {
            string key = (bGood ? "Buff_" : "Debuff_") + eType;
            Text icon;
            // Removing a status that has no icon does nothing.
            if (!StatusMap.TryGetValue(key, out icon)) return;
            StatusMap.Remove(key);
            // The map entry is removed before Destroy takes effect at the end of the frame, so an
            // AddStatus in the same frame builds a fresh icon.
            Destroy(icon.gameObject);
        }

        public void ClearStatus()
        {
            // The map is cleared after the loop rather than inside it, because changing a
            // Dictionary while enumerating it throws.
            foreach (Text icon in StatusMap.Values) Destroy(icon.gameObject);
            StatusMap.Clear();
        }

        public void ShowLoveEmoji(bool bShowEmoji)
        {
            LoveEmoji.SetActive(bShowEmoji);
        }

        public void ShowTalk(string inMsg, float inDuration)
        {
            // Stops the earlier hide timer, so the new message stays up for its full inDuration.
            if (TalkRoutine != null) StopCoroutine(TalkRoutine);
            TalkText.text = inMsg;
            TalkObject.SetActive(true);
            // On an inactive object no timer starts, and the bubble stays up until the next
            // ShowTalk or Init.
            TalkRoutine = gameObject.activeInHierarchy ? StartCoroutine(HideTalk(inDuration)) : null;
        }

        private IEnumerator HideTalk(float inDuration)
        {
            yield return new WaitForSeconds(inDuration);
            TalkObject.SetActive(false);
            // Marks that no hide is pending.
            TalkRoutine = null;
        }
    }
}
