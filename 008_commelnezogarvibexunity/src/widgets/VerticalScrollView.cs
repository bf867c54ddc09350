using System;
using com.melnezo.garvibex.unity.common;
using UnityEngine;
using com.melnezo.garvibex.core.share;

namespace com.melnezo.garvibex.unity.widgets
{
    /// <summary>
    /// This widget support child script a vertical scrollview, and call reposition it when awake.
    ///
    /// Plus: it add colider and drag scrollview to child (but will not add when child is invisible).
    /// </summary>
    public class VerticalScrollView : MonoBehaviour
    {
        #region Properties

        /// <summary>
        /// Child's height
        /// </summary>
        public int Height;

        private UIScrollView _scrollView;

        public bool HideInactive = true;
        #endregion

        #region Unity call back methods
        void Awake()
        {
            Reposition();
        }
        #endregion

        #region Public methods
        public void Reposition()
        {
            try
            {
                if (_scrollView == null)
                {
                    _scrollView = GetComponent<UIScrollView>();
                }

                //get child
                Transform parent = _scrollView.transform;
                int childCount = parent.childCount;

                // Rows stack downward from 0: the first at 0, the next at -Height, and so on.
                int currentY = 0;
                for (int i = 0; i < childCount; i++)
                {
                    Transform child = parent.GetChild(i);
                    UIWidget widget = child.GetComponent<UIWidget>();
                    if (widget == null)
                    {
                        continue;
                    }

                    //do not process invisible
                    if (HideInactive && !Definition.GetActive(widget))
                    {
                        continue;
                    }

                    //set anchor (follow its parent position)
                    widget.leftAnchor.Set(parent, 0, 0);
                    widget.rightAnchor.Set(parent, 1, 0);

                    //set height
                    widget.height = Height;

                    GameObject childGameObject = widget.gameObject;

                    //update position
                    Vector3 oldPosition = childGameObject.transform.localPosition;
                    childGameObject.transform.localPosition = new Vector3(oldPosition.x, currentY, oldPosition.z);

                    //add collider for swipe
                    if (childGameObject.GetComponent<BoxCollider>() == null)
                    {
                        // A trigger collider lets the row receive drag events without physical
                        // collision.
                        childGameObject.AddComponent<BoxCollider>().isTrigger = true;
                    }

                    widget.autoResizeBoxCollider = true;

                    //register scroll view for child
                    if (childGameObject.GetComponent<UIDragScrollView>() == null)
                    {
                        UIDragScrollView scrollViewActionNotify = childGameObject.AddComponent<UIDragScrollView>();
                        scrollViewActionNotify.scrollView = _scrollView;
                    }

                    //plus for next
                    currentY -= Height;
                }
                // Run after the layout so the scroll view starts at the top of the new content.
                _scrollView.ResetPosition();
            }
            catch (Exception e)
            {
                ExceptionManager.ProcessException(e);
            }
        }
        #endregion
    }
}
