using System;
using UnityEngine;

namespace UGui
{
    /// <summary>
    /// The UGui canvas that every panel is shown on. Each scene has its own, so the panels under it
    /// go with their scene and each scene's entry opens its own (loading screen, dock, header).
    /// Panels are loaded from Resources once a scene and then hidden and shown again.
    /// </summary>
    public class CanvasControl : MonoBehaviour
    {
        /// <summary>
        /// Orders left free below each panel, for what a panel draws under itself (LittleGamePanel
        /// puts its black background and child game two orders below its own).
        /// </summary>
        private const int PanelOrderGap = 2;

        public static CanvasControl Instance { get; private set; }

        private Canvas _canvas;

        public Canvas Canvas
        {
            get { return _canvas != null ? _canvas : (_canvas = GetComponent<Canvas>()); }
        }

        public RectTransform CanvasRect
        {
            get { return transform as RectTransform; }
        }

        void Awake()
        {
            // The scene's own canvas; the one before went with its scene.
            Instance = this;
        }

        /// <summary>
        /// Returns the open T as it is. Otherwise reuses the hidden T or loads the prefab at inPath
        /// under inParent (the canvas by default), moves it last, opens it, and then tells the
        /// other open panels through AfterOtherPanelShow.
        /// </summary>
        public T ShowPanel<T>(string inPath, Transform inParent = null) where T : BaseUiPanel
        {
            T panel = FindPanel<T>();
            if (panel != null)
            {
                return panel;
            }

            panel = FindLoaded<T>(inParent) ?? LoadPanel<T>(inPath, inParent);
            if (panel == null)
            {
                return null;
            }
            panel.transform.SetAsLastSibling();
            panel.OpenPanel();

            foreach (BaseUiPanel other in GetComponentsInChildren<BaseUiPanel>())
            {
                if (other != panel) other.AfterOtherPanelShow();
            }
            return panel;
        }

        /// <summary>
        /// The loaded T, open or hidden. When none is loaded, the prefab is loaded and left hidden.
        /// </summary>
        public T GetPanel<T>(string inPath, Transform inParent = null) where T : BaseUiPanel
        {
            T panel = FindLoaded<T>(inParent);
            if (panel == null)
            {
                panel = LoadPanel<T>(inPath, inParent);
                if (panel != null) panel.gameObject.SetActive(false);
            }
            return panel;
        }

        /// <summary>
        /// The open T on the canvas, or null when it is not shown.
        /// </summary>
        public T FindPanel<T>() where T : BaseUiPanel
        {
            T[] panels = GetComponentsInChildren<T>();
            return panels.Length > 0 ? panels[0] : null;
        }

        public bool IsPanelShow<T>() where T : BaseUiPanel
        {
            return FindPanel<T>() != null;
        }

        /// <summary>
        /// Closes the open T; inCallback is passed to ClosePanel. Nothing happens when T is not
        /// shown.
        /// </summary>
        public void HidePanel<T>(Action inCallback = null) where T : BaseUiPanel
        {
            T panel = FindPanel<T>();
            if (panel != null)
            {
                panel.ClosePanel(inCallback);
            }
        }

        /// <summary>
        /// Gives the panel its own canvas on the main canvas's sorting layer, so ResortingPanel can
        /// order it.
        /// </summary>
        public void InitPanelCanvas(BaseUiPanel inPanel)
        {
            Canvas panelCanvas = inPanel.PanelCanvas;
            panelCanvas.overrideSorting = true;
            panelCanvas.sortingLayerID = Canvas.sortingLayerID;
            panelCanvas.sortingLayerName = Canvas.sortingLayerName;
            inPanel.gameObject.layer = gameObject.layer;
        }

        /// <summary>
        /// Gives the open panels on the canvas rising sorting orders in sibling order, so the last
        /// sibling draws on top. Each panel takes its orders through AddSortOrder.
        /// </summary>
        public void ResortingPanel()
        {
            int lastOrder = 0;
            foreach (Transform child in transform)
            {
                if (!child.gameObject.activeSelf) continue;
                foreach (BaseUiPanel panel in child.GetComponents<BaseUiPanel>())
                {
                    lastOrder = panel.ApplySortOrder(lastOrder + PanelOrderGap);
                }
            }
        }

        /// <summary>
        /// Puts the particle renderers under inObject on inCanvas's layer and order, so they draw
        /// with that canvas.
        /// </summary>
        public static void ParticleRendererResort(GameObject inObject, Canvas inCanvas)
        {
            foreach (ParticleSystemRenderer r in inObject.GetComponentsInChildren<ParticleSystemRenderer>(true))
            {
                r.gameObject.layer = inCanvas.gameObject.layer;
                r.sortingLayerName = inCanvas.sortingLayerName;
                r.sortingOrder = inCanvas.sortingOrder;
            }
        }

        /// <summary>
        /// A world position of a UI element in the canvas's local space.
        /// </summary>
        public Vector2 WorldToCanvasPoint(Vector3 inWorldPos)
        {
            return CanvasRect.InverseTransformPoint(inWorldPos);
        }

        /// <summary>
        /// A world position seen by inCamera (a pet in the room, say) in the canvas's local space,
        /// through the screen point and the canvas camera.
        /// </summary>
        public Vector2 WorldToCanvasPoint(Camera inCamera, Vector3 inWorldPos)
        {
            Vector3 screenPoint = RectTransformUtility.WorldToScreenPoint(inCamera, inWorldPos);
            Camera canvasCamera = Canvas.worldCamera;
            return WorldToCanvasPoint(canvasCamera == null ? screenPoint : canvasCamera.ScreenToWorldPoint(screenPoint));
        }

        private T FindLoaded<T>(Transform inParent) where T : BaseUiPanel
        {
            T[] panels = (inParent != null ? inParent : transform).GetComponentsInChildren<T>(true);
            return panels.Length > 0 ? panels[0] : null;
        }

        private T LoadPanel<T>(string inPath, Transform inParent) where T : BaseUiPanel
        {
            GameObject prefab = Resources.Load<GameObject>(inPath);
            if (prefab == null)
            {
                Debug.LogError("Panel prefab not found: " + inPath);
                return null;
            }
            GameObject instance = Instantiate(prefab, inParent != null ? inParent : transform);
            T panel = instance.GetComponent<T>();
            if (panel == null)
            {
                Debug.LogError(inPath + " has no " + typeof(T).Name);
                Destroy(instance);
                return null;
            }
            InitPanelCanvas(panel);
            return panel;
        }
    }
}
