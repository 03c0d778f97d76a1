using System;
using UnityEngine;

namespace UGui
{
    /// <summary>
    /// Base of the panels that CanvasControl shows. A panel is opened and closed by activating its
    /// GameObject; the virtual hooks around that are where each panel does its own work.
    /// </summary>
    public class BaseUiPanel : MonoBehaviour
    {
        /// <summary>
        /// Blocks input in front of the panel; panels show it while they animate.
        /// </summary>
        public GameObject FrontMask;

        private Canvas _panelCanvas;

        /// <summary>
        /// The panel's own canvas, which carries its sorting order. It is added when the panel has
        /// none.
        /// </summary>
        public Canvas PanelCanvas
        {
            get
            {
                if (_panelCanvas == null)
                {
                    _panelCanvas = GetComponent<Canvas>();
                    if (_panelCanvas == null) _panelCanvas = gameObject.AddComponent<Canvas>();
                }
                return _panelCanvas;
            }
        }

        /// <summary>
        /// BeforeOpen runs while the panel may still be hidden, AfterOpen once it is shown and
        /// sorted.
        /// </summary>
        public void OpenPanel()
        {
            BeforeOpen();
            gameObject.SetActive(true);
            CanvasControl.Instance.ResortingPanel();
            AfterOpen();
        }

        /// <summary>
        /// Hides the panel, then runs AfterClose and then inCallback.
        /// </summary>
        public virtual void ClosePanel(Action inCallback = null)
        {
            gameObject.SetActive(false);
            AfterClose();
            if (inCallback != null) inCallback();
        }

        public virtual void BeforeOpen()
        {
        }

        public virtual void AfterOpen()
        {
        }

        public virtual void AfterClose()
        {
        }

        /// <summary>
        /// Called on each open panel after CanvasControl has opened another one.
        /// </summary>
        public virtual void AfterOtherPanelShow()
        {
        }

        /// <summary>
        /// Takes the orders this panel needs above inLastOrder and returns the last one taken; by
        /// default the panel canvas takes the next one.
        /// </summary>
        public virtual int AddSortOrder(int inLastOrder)
        {
            PanelCanvas.sortingOrder = ++inLastOrder;
            return inLastOrder;
        }

        /// <summary>
        /// Runs after every AddSortOrder; by default the panel's particles follow its canvas.
        /// </summary>
        protected virtual void ParticleRendererResort()
        {
            CanvasControl.ParticleRendererResort(gameObject, PanelCanvas);
        }

        public string GetSortName()
        {
            return PanelCanvas.sortingLayerName;
        }

        public int GetSortOrder()
        {
            return PanelCanvas.sortingOrder;
        }

        internal int ApplySortOrder(int inLastOrder)
        {
            int lastOrder = AddSortOrder(inLastOrder);
            ParticleRendererResort();
            return lastOrder;
        }
    }
}
