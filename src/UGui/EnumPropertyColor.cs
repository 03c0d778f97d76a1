/*
 * Tints a Graphic with the color that ColorSetting assigns to the given E_Property value.
 */
using UnityEngine;
using UnityEngine.UI;

namespace UGui
{
    public class EnumPropertyColor : MonoBehaviour
    {
        public Graphic Target;

        public void SetColor(E_Property inIndex)
        {
            UIHelper.SetColor(Target, ZalviMex.ColorSetting.Instance.GetPropertyColor(inIndex));
        }
    }
}
