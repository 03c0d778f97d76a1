/*
 * Debug menu system drawn with Unity's immediate-mode GUI. GUIMenuManager holds an ordered list of
 * BaseGUIMenu pages and a current page. With no current page it draws a grid of title buttons;
 * otherwise it draws that page with a navigation bar. Pages call back into their manager, which
 * AddGUIMenu sets, to step to the previous, next or main view. OnGUI must be driven from a
 * MonoBehaviour's OnGUI, since GUI.Button only works there.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using UGui;
using UnityEngine;

namespace ZalviMex
{
    public class GUIMenuManager
    {
        public bool IsInitialed = false;

        private List<BaseGUIMenu> mGUIMenus;
        private BaseGUIMenu mCurrentMenu;

        //----------------------------------------------------------------
        public GUIMenuManager()
        {
            Initial();
        }
        //----------------------------------------------------------------
        private static GUIMenuManager _Instance = null;
        /// <summary>
        /// Creates the single instance lazily; the constructor stays public, so other instances can
        /// also be made.
        /// </summary>
        public static GUIMenuManager Instance()
        {
            if (_Instance == null)
                _Instance = new GUIMenuManager();

            return _Instance;
        }

        //----------------------------------------------------------------
        public static void Destroy()
        {
            // Only empties the page list; the instance itself is kept.
            _Instance.ClearGUIMenu();
        }
        //----------------------------------------------------------------
        private void Initial()
        {
            mGUIMenus = new List<BaseGUIMenu>();
        }
        //----------------------------------------------------------------
        public void OnGUI()
        {
            // A null current page means the main grid is shown.
            if (mCurrentMenu != null)
            {
                mCurrentMenu.OnUpdate();
            }
            else
            {
                OnGUIMain();
            }
        }
        //----------------------------------------------------------------
        public void GoPrevMenu()
        {
            if (mCurrentMenu == null)
                return;

            // IndexOf finds the first occurrence, so a page added twice navigates from its first
            // position.
            int index = mGUIMenus.IndexOf(mCurrentMenu);
            index--;

            if (mCurrentMenu != null)
                mCurrentMenu.OnDeactive();
            // Stepping back from the first page returns to the main grid.
            if (index < 0)
            {
                mCurrentMenu = null;
                return;
            }

            mCurrentMenu = mGUIMenus[index];
            if (mCurrentMenu != null)
                mCurrentMenu.OnActive();
        }
        //----------------------------------------------------------------
        public void GoNextMenu()
        {
            if (mCurrentMenu == null)
                return;

            int index = mGUIMenus.IndexOf(mCurrentMenu);
            index++;

            if (mCurrentMenu != null)
                mCurrentMenu.OnDeactive();

            // Stepping past the last page also returns to the main grid.
            if (index >= mGUIMenus.Count)
            {
                mCurrentMenu = null;
                return;
            }

            mCurrentMenu = mGUIMenus[index];
            if (mCurrentMenu != null)
                mCurrentMenu.OnActive();
        }
        //----------------------------------------------------------------
        public void GoMainMenu()
        {
            // The page is dropped without its OnDeactive being called.
            mCurrentMenu = null;
        }
        //----------------------------------------------------------------
        public void OnGUIMain()
        {
            int nX = 0;
            int nY = 0;
            int nCountEachLine = 0;
            foreach (BaseGUIMenu guiMenu in mGUIMenus)
            {
                // A clicked title deactivates the current page, if any, and activates the chosen
                // one.
                if (GUI.Button(new Rect(nX, nY, 100, 40), guiMenu.Title))
                {
                    if (mCurrentMenu != null)
                        mCurrentMenu.OnDeactive();

                    mCurrentMenu = guiMenu;

                    if (mCurrentMenu != null)
                        mCurrentMenu.OnActive();
                }

                nCountEachLine++;

                nX += 100;
                // Ten buttons per row, each 100 by 40. With 12 pages, pages 1 to 10 fill x 0 to
                // 900 on row y 0, and pages 11 and 12 start again at x 0, y 40.
                if (nCountEachLine > 9)
                {
                    nCountEachLine = 0;
                    nX = 0;
                    nY += 40;
                }
            }
        }
        //----------------------------------------------------------------
        public void AddGUIMenu(BaseGUIMenu inMenu)
        {
            mGUIMenus.Add(inMenu);
            // Gives the page the back-reference its navigation buttons need; duplicates are not
            // rejected.
            inMenu.Manager = this;
        }
        //----------------------------------------------------------------
        public void ClearGUIMenu()
        {
            mGUIMenus.Clear();
        }
        //----------------------------------------------------------------
        public int GetGUIMenuCount()
        {
            return mGUIMenus.Count;
        }
    }

    /// <summary>
    /// Base for one debug page: subclasses draw their content in OnGUI and may react to activation
    /// and deactivation.
    /// </summary>
    public abstract class BaseGUIMenu
    {
        protected int rectWidth = 100;
        protected int rectHeight = 40;

        //----------------------------------------------------------------
        public BaseGUIMenu(string inTitle)
        {
            Title = inTitle;
        }
        //----------------------------------------------------------------
        public GUIMenuManager Manager
        {
            get { return mManager; }
            set { mManager = value; }
        }
        //----------------------------------------------------------------
        public void OnUpdate()
        {
            // The navigation bar is drawn first. If one of its buttons changes the current page,
            // this page's own content is still drawn for the rest of this call.
            OnDefaultUI();
            OnGUI();
        }
        //----------------------------------------------------------------
        protected GUIMenuManager mManager;
        public abstract void OnGUI();
        //----------------------------------------------------------------
        protected void OnDefaultUI()
        {
            // Bar layout with the default 100 by 40 size: Main Menu at x 0, back at x 100, forward
            // at x 200.
            if (GUI.Button(new Rect(rectWidth, 0, rectWidth, rectHeight), "<--"))
            {
                GoPrevMenu();
            }

            if (GUI.Button(new Rect(0, 0, rectWidth, rectHeight), "Main Menu"))
            {
                GoMainMenu();
            }

            if (GUI.Button(new Rect(rectWidth*2, 0, rectWidth, rectHeight), "-->"))
            {
                GoNextMenu();
            }
        }

        #region Interface
        //----------------------------------------------------------------
        public virtual void OnActive()
        {
        }
        //----------------------------------------------------------------
        public virtual void OnDeactive()
        {
        }
        //----------------------------------------------------------------
        protected virtual void OnDestroy()
        {
        }

        // Get Title,user for view
        public string Title { get; private set; }
        //----------------------------------------------------------------
        public void GoMainMenu()
        {
            // A page that was never added has no manager, so its navigation buttons do nothing.
            if (mManager != null)
            {
                mManager.GoMainMenu();
            }
        }
        //----------------------------------------------------------------
        public void GoPrevMenu()
        {
            if (mManager != null)
            {
                mManager.GoPrevMenu();
            }
        }
        //----------------------------------------------------------------
        public void GoNextMenu()
        {
            if (mManager != null)
            {
                mManager.GoNextMenu();
            }
        }
        #endregion Interface
    }
}
