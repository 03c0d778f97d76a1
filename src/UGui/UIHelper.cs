/*
 * Wraps common reads and writes on UGui widgets and GameObjects behind a null check, so an
 * unassigned reference does nothing instead of throwing. Setters forward to the widget's own
 * property or method. Getters return a fallback of false or an empty string when the widget is
 * missing. The Component overload of SetActive resolves its gameObject and calls the GameObject
 * form, so both share one rule.
 */
using UnityEngine;
using UnityEngine.UI;

namespace UGui
{
    /// <summary>
    /// Shortcuts for setting UGui widgets, callable as UIHelper.X(widget, value) or as extension
    /// methods. A null widget is ignored, so a panel works with parts left unassigned.
    /// </summary>
    public static class UIHelper
    {
        public static void SetActive(GameObject inTarget, bool inActive)
        {
            // Comparing activeSelf first skips the SetActive call when the state already matches;
            // activeSelf is the object's own flag, so a child of an inactive parent can still
            // report true.
            if (inTarget != null && inTarget.activeSelf != inActive) inTarget.SetActive(inActive);
        }

        public static void SetActive(this Component inTarget, bool inActive)
        {
            if (inTarget != null) SetActive(inTarget.gameObject, inActive);
        }

        public static bool GetActive(GameObject inTarget)
        {
            return inTarget != null && inTarget.activeSelf;
        }

        public static bool GetActive(Component inTarget)
        {
            return inTarget != null && inTarget.gameObject.activeSelf;
        }

        public static void SetText(this Text inText, string inValue)
        {
            if (inText != null) inText.text = inValue;
        }

        public static string GetText(Text inText)
        {
            // An absent Text reads as an empty string rather than null, so callers can use the
            // result without their own null check.
            return inText != null ? inText.text : string.Empty;
        }

        public static void SetSprite(Image inImage, Sprite inSprite)
        {
            if (inImage != null) inImage.sprite = inSprite;
        }

        public static void SetColor(Graphic inGraphic, Color inColor)
        {
            if (inGraphic != null) inGraphic.color = inColor;
        }

        /// <summary>
        /// Changes only the alpha of the graphic's colour.
        /// </summary>
        public static void SetAlpha(this Graphic inGraphic, float inAlpha)
        {
            if (inGraphic == null) return;
            // Color is a struct, so the colour is copied, changed and assigned back; setting
            // inGraphic.color.a directly would not compile.
            Color color = inGraphic.color;
            color.a = inAlpha;
            inGraphic.color = color;
        }

        public static void SetEnable(this Behaviour inTarget, bool inEnable)
        {
            if (inTarget != null) inTarget.enabled = inEnable;
        }

        public static void SetFillAmount(Image inImage, float inAmount)
        {
            if (inImage != null) inImage.fillAmount = inAmount;
        }

        public static void SetInteractable(Selectable inTarget, bool inInteractable)
        {
            if (inTarget != null) inTarget.interactable = inInteractable;
        }

        public static bool GetInteractable(Selectable inTarget)
        {
            // An absent Selectable reports false, the same as a non-interactable one.
            return inTarget != null && inTarget.interactable;
        }

        #region SetEnum: picks the entry of an Enum* component by index
        public static void SetEnum(EnumIcon inTarget, int inIndex)
        {
            if (inTarget != null) inTarget.SetImage(inIndex);
        }

        public static void SetEnum(EnumIconManual inTarget, int inIndex)
        {
            if (inTarget != null) inTarget.SetImage(inIndex);
        }

        public static void SetEnum(EnumText inTarget, int inIndex)
        {
            if (inTarget != null) inTarget.SetText(inIndex);
        }

        public static void SetEnum(EnumColor inTarget, int inIndex)
        {
            if (inTarget != null) inTarget.SetColor(inIndex);
        }

        public static void SetEnum(EnumOutlineColor inTarget, int inIndex)
        {
            if (inTarget != null) inTarget.SetColor(inIndex);
        }

        /// <summary>
        /// Unlike the other SetEnum overloads, this one selects by an E_Property value rather than
        /// by an index.
        /// </summary>
        public static void SetEnum(EnumPropertyColor inTarget, E_Property inProperty)
        {
            if (inTarget != null) inTarget.SetColor(inProperty);
        }
        #endregion

        /// <summary>
        /// Large amounts in short form: 123456 gives "123K", 12345678 gives "12M"; amounts under
        /// 100000 are shown in full.
        /// </summary>
        public static string NumberToShortString(int inNumber)
        {
            // Integer division truncates: 12345678 / 1000000 gives 12, so "12M"; values from
            // 100000 to 9999999 take the next branch, so 9999999 gives "9999K".
            if (inNumber >= 10000000) return (inNumber / 1000000) + "M";
            if (inNumber >= 100000) return (inNumber / 1000) + "K";
            // Below 100000, including zero and negative numbers, the number is printed in full.
            return inNumber.ToString();
        }
    }
}
