/*
 * Turns the TabHeader components below this object into a tab strip where one tab is selected at a
 * time. Awake marks DefaultTab active and every other header inactive, and registers
 * OnTabClickedCallback with each one. A click on a different tab swaps the state of the two
 * headers and raises OnTabClicked. Active headers get ActiveColor and a depth one above
 * HeaderBottomBorderSprite, inactive ones get InactiveColor and one below, so a border depth of 5
 * gives 6 and 4. Exceptions go to ExceptionManager.
 */
using System;
using UnityEngine;
using com.melnezo.garvibex.core.share;

namespace com.melnezo.garvibex.unity.widgets.tab
{
    /// <summary>
    /// Widget create tab control
    /// </summary>
    public class TabWidget : MonoBehaviour
    {
        #region Properties
        /// <summary>
        /// Raised only when the selection actually changes, after both headers have been updated.
        /// </summary>
        public event Action<TabHeader> OnTabClicked;

        public TabHeader DefaultTab;
        public UISprite HeaderBottomBorderSprite;

        public Color32 ActiveColor = new Color32(116, 109, 81, 255);
        public Color32 InactiveColor = new Color32(58, 56, 41, 255);

        private TabHeader[] _tabHeaders;
        private TabHeader _currentSelectedTab;
        #endregion

        void Awake()
        {
            try
            {
                int depth = HeaderBottomBorderSprite.depth;
                _tabHeaders = GetComponentsInChildren<TabHeader>();
                if (_tabHeaders != null)
                {
                    foreach (var tab in _tabHeaders)
                    {
                        bool isActive = (tab == DefaultTab);
                        tab.SetActive(isActive, (isActive ? ActiveColor : InactiveColor), (isActive ? depth + 1 : depth - 1)).
                            SetCallback(OnTabClickedCallback);
                    }    
                }
                
                _currentSelectedTab = DefaultTab;
            }
            catch (Exception e)
            {
                ExceptionManager.ProcessException(e);
            }
        }

        void OnTabClickedCallback(TabHeader tab)
        {
            try
            {
                // Clicking the tab that is already selected does nothing and raises no event.
                if (_currentSelectedTab == tab)
                {
                    return;
                }
                    

                int depth = HeaderBottomBorderSprite.depth;
                // Null when DefaultTab was left unset.
                if (_currentSelectedTab != null)
                {
                    _currentSelectedTab.SetActive(false, InactiveColor, depth - 1);   
                }

                _currentSelectedTab = tab;
                tab.SetActive(true, ActiveColor, depth + 1);

                if(OnTabClicked != null)
                    OnTabClicked(tab);
            }
            catch (Exception e)
            {
                ExceptionManager.ProcessException(e);
            }
        }
    }
}
