/*
 * Puts SwapMaterial on every Image in TargetImages while the component is enabled and sets their
 * material back to null when it is disabled, in edit mode as well.
 */
using UnityEngine;
using UnityEngine.UI;

namespace UGui
{
    /// <summary>
    /// 物件更換材質共用方法
    /// </summary>
    [ExecuteInEditMode]
    public class ImageMaterialSwap : MonoBehaviour
    {
        public Material SwapMaterial;
        public System.Collections.Generic.List<Image> TargetImages;

        private void OnEnable()
        {
            foreach (Image img in TargetImages)
            {
                img.material = SwapMaterial;
            }
        }

        private void OnDisable()
        {
            foreach (Image img in TargetImages)
            {
                img.material = null;
            }
        }
    }
}
