/*
 * Runs the recipe-learning panel, which has four element pages, each showing its own recipe tree.
 * On the first open, BeforeOpen builds the trees once, fills each with its page's hierarchy data
 * and hides it, then selects the default page. OnPageShow shows only the tree for the chosen page,
 * points the scroll view at it, and calls OnShow, which focuses an icon and fills the info area
 * with its item, CP cost, learn state and prerequisite slots. Learning sends the recipe id to the
 * server. A successful reply records the recipe, replaces the player's CP, refreshes the tree's
 * icons and opens the mix result panel. FocusIcon is not stored here: it reads and writes the
 * current tree's focus.
 */
using Obrivel;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
using WizardAholic;

namespace UGui
{
    public class RecipesPanel : BaseZalviMexPanel
    {
        /// <summary>
        /// The order of these values is the page index used by PageProperties, by the data
        /// manager's page data and by the RecipeTrees list.
        /// </summary>
        public enum ERecipesPage
        {
            Earth,
            Fire,
            Ice,
            Thunder
        }

        public const string Name = "UGuiPrefabs/RecipesPanel";

        /// <summary>
        /// Indexed by page index, so it must stay in the same order as ERecipesPage.
        /// </summary>
        protected static E_Property[] PageProperties =
        {
            E_Property.Earth,
            E_Property.Fire,
            E_Property.Ice,
            E_Property.Thunder
        };

        public RecipeTree PrefabTree;
        public GameObject TreeRoot;
        public ScrollRect ScrollView;
        public ItemInfoUI InfoUi;
        public Button ButtonRecipeLearn;
        public Image ImageRecipLearn;
        public Text TextCp;
        public Text TextCpCost;
        public Text TextLearn;
        public Text TextRecipeLearn;
        public List<RecipePreSkill> RecipePreSkills;

        protected bool FirstTimeOpen = true;

        public List<RecipeTree> RecipeTrees { get; protected set; }

        /// <summary>
        /// Returns null when there is no current tree. An assignment made while no tree is current
        /// is silently dropped.
        /// </summary>
        public RecipeIcon FocusIcon
        {
            get { return CurrentTree == null ? null : CurrentTree.FocusIcon; }
            set
            {
                if (CurrentTree == null)
                    return;
                CurrentTree.SetFocus(value);
            }
        }

        public RecipeTree CurrentTree { get; protected set; }

        /// <summary>
        /// Runs on every enable. Before the trees exist CurrentTree is null, so OnShow then only
        /// refreshes the CP text.
        /// </summary>
        private void OnEnable()
        {
            OnShow();
        }

        public override void BeforeOpen()
        {
            // Trees are built only on the first open; later opens keep the existing trees and the
            // page last shown.
            if (!FirstTimeOpen)
                return;
            MakeRecipeTree();
            // Passes the index of Fire, which is 1.
            SetDefaultPage((int)ERecipesPage.Fire);
            FirstTimeOpen = false;
        }

        public override void AfterOpen()
        {
            Util.FrameworkManager.GetFramework<TutorialManager>().StartTutorial(E_TutorialFlag.Recipe);
        }

        /// <summary>
        /// Has no bounds check: any index outside 0 to 3 throws IndexOutOfRangeException.
        /// </summary>
        public static E_Property GetPageProperty(int inPageIndex)
        {
            return PageProperties[inPageIndex];
        }

        protected void MakeRecipeTree()
        {
            var dataManager = Util.FrameworkManager.GetFramework<RecipesDataManager>();
            // Asks for one tree per ERecipesPage name, which is four. The loop runs over however
            // many trees come back, using i as page index, property index and data page.
            RecipeTrees = TreeRoot.GetComponentsInChildren(PrefabTree, System.Enum.GetNames(typeof (ERecipesPage)).Length);
            for (var i = 0; i < RecipeTrees.Count; ++i) {
                var recipeTree = RecipeTrees[i];
                var property = GetPageProperty(i);
                var data = dataManager.GetPageHierarchyData(i);
                recipeTree.Refresh(data);
                // Every tree starts hidden; OnPageShow activates only the selected one.
                recipeTree.gameObject.SetActive(false);
                recipeTree.name = "RecipeTree_" + property;
            }
        }

        protected override void OnPageShow(int inPageIndex)
        {
            UIHelper.SetColor(ImageRecipLearn, MainBoardUi.ImageBase.color);
            // Clearing first means that a page index with no matching tree leaves no current tree
            // and no scroll content.
            CurrentTree = null;
            ScrollView.content = null;
            for (var i = 0; i < RecipeTrees.Count; ++i) {
                var recipeTree = RecipeTrees[i];
                var isCurPage = i == inPageIndex;
                UIHelper.SetActive(recipeTree, isCurPage);
                if (isCurPage) {
                    CurrentTree = recipeTree;
                    ScrollView.content = CurrentTree == null ? null : CurrentTree.GetComponent<RectTransform>();
                    recipeTree.RefreshLink();
                }
            }
            OnShow();
            // Runs after OnShow so that it scrolls to the icon OnShow just focused.
            ScrollToIcon(FocusIcon);
        }

        protected override void OnTitleChanged(string inString)
        {
            UIHelper.SetText(MainBoardUi.TextTitle, string.Format(ManagerData.GameData.GetMessage("PageTitle_Recipe"), inString));
        }

        protected void OnShow()
        {
            // Focuses the first icon that can be learned, or else the tree's first icon. An empty
            // tree leaves the focus unchanged, and only the CP text updates.
            var first = CurrentTree != null ? CurrentTree.FindFirstCanLearn() : null;
            if (first != null)
                OnIconClicked(first);
            else if (CurrentTree != null && CurrentTree.TreeIcons.Count > 0)
                OnIconClicked(CurrentTree.TreeIcons[0]);
            RefreshPlayerCp();
        }

        public void OnButtonRecipeLearnClicked()
        {
            UIAudioHelper.Play(eAudioType.MixStart);
            // The sound plays even when there is no focused icon to learn.
            if (FocusIcon == null)
                return;
            DoRecipeLearn(FocusIcon.Data);
        }

        public void OnIconClicked(RecipeIcon inIcon)
        {
            UIAudioHelper.Play(eAudioType.Select);
            FocusIcon = inIcon;
            RefreshInfo(FocusIcon);
        }

        public void RefreshPlayerCp()
        {
            TextCp.text = "/" + ManagerSave.Player.PlayerCreative;
        }

        public void RefreshInfo(RecipeIcon inIcon)
        {
            RefreshPlayerCp();
            UIHelper.SetActive(InfoUi, inIcon != null);
            // With no icon, the info area is hidden and reset, showing a green zero cost, a
            // disabled button and empty prerequisite slots.
            if (inIcon == null) {
                InfoUi.Refresh(null);
                UIHelper.SetInteractable(ButtonRecipeLearn, false);
                UIHelper.SetText(TextCpCost, "0");
                UIHelper.SetColor(TextCpCost, ZalviMex.ColorSetting.Instance.GetTextColor("TextGreen"));
                UIHelper.SetText(TextLearn, string.Empty);
                RefreshPreSkills(null);
                return;
            }
            // A learned recipe counts as costing 0, so it always shows as affordable. Example: a
            // Cp of 50 with 30 CP on hand gives red text reading 50, the "Button_CpNotEnough"
            // label and a disabled button.
            var cost = inIcon.Learned ? 0 : inIcon.Data.Cp;
            var enoughCp = (cost <= ManagerSave.Player.PlayerCreative);
            UIHelper.SetText(TextCpCost, cost.ToString());
            UIHelper.SetColor(TextCpCost,
                ZalviMex.ColorSetting.Instance.GetTextColor(enoughCp
                    ? "TextGreen"
                    : "TextRed"));
            // The button is enabled only when the player can afford the recipe, has not learned it
            // yet and its CanLearn is true.
            UIHelper.SetInteractable(ButtonRecipeLearn, enoughCp && !inIcon.Learned && inIcon.CanLearn);
            InfoUi.Refresh(new unitItem {Info = inIcon.Data.ItemData});
            UIHelper.SetText(TextRecipeLearn, ManagerData.GameData.GetMessage(enoughCp ? "Button_RecipeLearn" : "Button_CpNotEnough"));
            // Learned is checked before CanLearn, so a learned recipe always shows the green
            // learned text.
            if (inIcon.Learned) {
                UIHelper.SetText(TextLearn, ManagerData.GameData.GetMessage("Recipe_Learned"));
                UIHelper.SetColor(TextLearn, ZalviMex.ColorSetting.Instance.GetTextColor("TextGreen"));
            } else if (inIcon.CanLearn) {
                UIHelper.SetText(TextLearn, ManagerData.GameData.GetMessage("Recipe_CanLearn"));
                UIHelper.SetColor(TextLearn, ZalviMex.ColorSetting.Instance.GetTextColor("TextYellow"));
            } else {
                UIHelper.SetText(TextLearn, ManagerData.GameData.GetMessage("Recipe_Unlearn"));
                UIHelper.SetColor(TextLearn, ZalviMex.ColorSetting.Instance.GetTextColor("TextRed"));
            }
            RefreshPreSkills(inIcon.Data.Parents);
        }

        public void RefreshPreSkills(List<RecipeData> inData)
        {
            // Slot i shows the i-th parent recipe, and slots without a parent get null. Example:
            // with three slots and one parent, slot 0 shows it and slots 1 and 2 are cleared.
            // Parents beyond the slot count are not shown.
            for (var i = 0; i < RecipePreSkills.Count; ++i) {
                var skill = RecipePreSkills[i];
                RecipeData data = null;
                if (inData != null && i < inData.Count)
                    data = inData[i];
                skill.Refresh(data);
            }
        }

        protected void DoRecipeLearn(RecipeData inData)
        {
            // These checks repeat the button's conditions, so nothing is sent for a learned,
            // locked or unaffordable recipe even if this is reached another way.
            if (inData.Learned)
                return;
            if (!inData.CheckCanLearn())
                return;
            if (inData.Cp > ManagerSave.Player.PlayerCreative)
                return;
            var obj = new JSONObject();

            // The request body carries only the recipe's info ID under "id".
            obj.AddField("id", inData.Info.ID);
            ManagerConnect.Revision.DoSkillTree(obj, _callback =>
            {
                var stepName = "upgrade Skilltree";
                var alert = ManagerInfo.CallbackCheck(stepName, _callback);
                // On a reported error, the message is shown and no local state changes.
                if (alert["hasError"].b)
                {
                    MessageBox.ShowMessage(MessageBox.E_MessageBoxTitle.Warning, alert["message"].str);
                    return;
                }
                var id = _callback.GetIntValue("id");
                // A missing or non-positive id in the reply ends the callback without updating
                // anything.
                if (id <= 0)
                    return;
                var cost = _callback.GetIntValue("cp");
                // The check keeps the recipe from being added to the flag list twice.
                if (!ManagerSave.Flags.MixtableFlags.Contains(id))
                    ManagerSave.Flags.MixtableFlags.Add(id);
                // The reply's "cp" value replaces the player's CP total outright; nothing is
                // subtracted here.
                ManagerSave.Player.PlayerCreative = cost;
              
                GoogleAnalyticsSingleton.Instance.LogEvent(eTrackerEvent.DoRecipeLearn.ToString(), id.ToString(), string.Empty);
                // Uses CurrentTree at the moment the reply arrives, so if the page changed while
                // waiting, the tree now shown is the one refreshed.
                foreach (var icon in CurrentTree.TreeIcons)
                    icon.RefreshLearn();
                RefreshInfo(FocusIcon);
                var panel = CanvasControl.Instance.ShowPanel<MixItemResultPanel>("UGuiPrefabs/MixItemResultPanel");
                // inData is captured from the enclosing call, so the result panel shows the recipe
                // that was requested.
                panel.Refresh(inData.Info.ID);
            });
        }

        public void ScrollToIcon(RecipeIcon inIcon)
        {
            if (inIcon == null)
                return;
            // Clamped to at least 1 so the division below never divides by zero, even with no
            // tree.
            var totalLevel = Mathf.Clamp(CurrentTree == null ? 0 : CurrentTree.HierarchyLevels.Count, 1, int.MaxValue);
            // Example: with 5 levels, level 0 scrolls to 1.0, the top; level 2 scrolls to 1 − 2/5
            // = 0.6; level 4 or deeper scrolls to 0, the bottom.
            if (inIcon.Data.HierarchyLevel >= totalLevel - 1)
                ScrollView.verticalNormalizedPosition = 0.0f;
            else
                ScrollView.verticalNormalizedPosition = 1.0f - Mathf.Clamp((float) inIcon.Data.HierarchyLevel/totalLevel, 0.0f, 1.0f);
        }
    }
}
