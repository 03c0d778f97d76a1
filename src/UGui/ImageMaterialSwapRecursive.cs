/*
 * Assigning Active puts SwapMaterial on chosen Images in this hierarchy when true and clears
 * materials to null when false; the swap runs on every assignment, even when the value is
 * unchanged.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

namespace UGui
{
    public class ImageMaterialSwapRecursive : MonoBehaviour
    {
        public Material SwapMaterial;
        public bool AutoIncludes;
        public List<Image> Includes;
        public List<Image> Excludes;
        private bool _active;

        public bool Active
        {
            get { return _active; }
            set
            {
                _active = value;
                if (_active)
                    SwapOn();
                else
                    SwapOff();
            }
        }

        private void SwapOn()
        {
            Image[] imageList;
            // AutoIncludes takes every Image here, inactive ones included, minus Excludes;
            // otherwise only Includes is used and Excludes is ignored.
            if (AutoIncludes)
                imageList = gameObject.GetComponentsInChildren<Image>(true);
            else
                imageList = Includes.ToArray();
            for (int i = 0; i < imageList.Length; i++)
            {
                var image = imageList[i];
                if (AutoIncludes && Excludes.Count > 0 && Excludes.Contains(image))
                    continue;
                image.material = SwapMaterial;
            }
        }

        private void SwapOff()
        {
            // Clearing covers every Image in the hierarchy, not just those that were swapped on.
            var imageList = gameObject.GetComponentsInChildren<Image>(true);
            foreach (Image img in imageList)
            {
                img.material = null;
            }
        }
    }
}
