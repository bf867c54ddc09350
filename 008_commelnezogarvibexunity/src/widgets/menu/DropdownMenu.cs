/*
 * Owns the hidden root of a collapsible menu tree made of DropdownMenuItem nodes, anchored at the
 * scroll view's transform. Whichever of Add, Reposition or Root is used first creates the root and
 * copies IsShowingChildren at that moment; later changes to the property do not reach the root.
 * Add appends a top-level row, and Reposition toggles and lays out the tree from the root.
 */
using System;
using com.melnezo.garvibex.unity.common;
using com.melnezo.garvibex.core.share;
using UnityEngine;

namespace com.melnezo.garvibex.unity.widgets.menu
{
    public class DropdownMenu : MonoBehaviour
    {
        public UIScrollView ScrollView;

        private DropdownMenuItem _root;

        public bool IsShowingChildren {
            get;
            set;
        }
            

        public DropdownMenuItem Add(Transform trans, Vector2 originalSize, bool isShowingChildren = false)
        {
            try
            {
                if (_root == null) SetupRoot();

                return _root.Add(trans, originalSize, isShowingChildren);
            }
            catch (Exception ex)
            {
                ExceptionManager.ProcessException(ex);
                return null;
            }
        }

        /// <summary>
        /// Can be run from the inspector context menu; each call flips the root's open state, so
        /// two calls return the tree to its original state.
        /// </summary>
        [ContextMenu("Execute")]
        public void Reposition()
        {
            try
            {
                if (_root == null) SetupRoot();

                _root.Reposition();
            }
            catch (Exception ex)
            {
                ExceptionManager.ProcessException(ex);
            }
        }

        public DropdownMenuItem Root
        {
            get
            {
                if (_root == null) SetupRoot();

                return _root;
            }
        }

        private void SetupRoot()
        {
            if (_root == null)
            {
                _root = new DropdownMenuItem();
                _root.IsShowingChildren = IsShowingChildren;
                // The root's own row has zero height, so its first child starts at the top.
                _root.OriginalSize = Vector2.zero;
                // Assigned last because the setter reads OriginalSize, which must already be set.
                _root.CachedTransform = ScrollView.transform;
            }
        }
    }
}
