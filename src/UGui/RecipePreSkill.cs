/*
 * Shows the name of one prerequisite recipe, colored by its learn state, and hides both the
 * background and the text when none is given.
 */
namespace UGui
{
    using UnityEngine;
    using UnityEngine.UI;

    public class RecipePreSkill : MonoBehaviour
    {
        public Image ImageBg;
        public Text TextName;

        public void Refresh(RecipeData inPreSkillData)
        {
            bool active = inPreSkillData != null;
            UIHelper.SetActive(this.ImageBg, active);
            UIHelper.SetActive(this.TextName, active);
            if (active)
            {
                UIHelper.SetText(this.TextName, inPreSkillData.ItemData.Name);
                Color inColor = new Color();
                // Green when learned, yellow when learnable, red otherwise; the background and the
                // text share the color.
                if (inPreSkillData.Learned)
                {
                    inColor = ZalviMex.ColorSetting.Instance.GetTextColor("TextGreen");
                }
                else if (inPreSkillData.CheckCanLearn())
                {
                    inColor = ZalviMex.ColorSetting.Instance.GetTextColor("TextYellow");
                }
                else
                {
                    inColor = ZalviMex.ColorSetting.Instance.GetTextColor("TextRed");
                }
                UIHelper.SetColor(this.TextName, inColor);
                UIHelper.SetColor(this.ImageBg, inColor);
            }
        }
    }
}
