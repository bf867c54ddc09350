/*
 * Builds a tree of menu rows, each linked to its first child, last child and next sibling.
 * Clicking a row that has children animates them open or closed; clicking a leaf runs its
 * callback. Opening and closing tween a vertical scale between 0 and 1 over 0.25 s. Each tween
 * step walks the subtree, placing each row below the one before by its scaled height, squashing
 * its Y scale, and then moving the later siblings. Rows shorter than 2 units count as collapsed.
 * When the tween ends, the scroll view position is refreshed.
 */
using System;
using com.melnezo.garvibex.unity.common;
using com.melnezo.garvibex.core.share;
using UnityEngine;

namespace com.melnezo.garvibex.unity.widgets.menu
{
    public class DropdownMenuItem
    {
        public object Data { get; set; }

        public DropdownMenuItem FirstChild;
        /// <summary>
        /// Kept so that Add can append to the end of the child chain without walking it.
        /// </summary>
        public DropdownMenuItem LastChild;
        public DropdownMenuItem NextSibling;
        public Vector2 OriginalSize = Vector2.zero;
        public bool IsShowingChildren;

        private UIWidget _widget;
        private Transform _transform;
        /// <summary>
        /// The setter sizes the widget from OriginalSize with a top pivot and wires a collider, a
        /// click trigger and drag scrolling to _scrollView, so both values must be set before
        /// assigning.
        /// </summary>
        public Transform CachedTransform
        {
            get
            {
                return _transform;
            }
            set
            {
                _transform = value;

                _widget = _transform.GetComponent<UIWidget>();
                if (_widget != null)
                {
                    _widget.pivot = UIWidget.Pivot.Top;
                    _widget.width = Mathf.RoundToInt(OriginalSize.x);
                    _widget.height = Mathf.RoundToInt(OriginalSize.y);

                    NGUITools.AddWidgetCollider(_widget.gameObject);

                    UIEventTrigger uiEvent = NGUITools.AddMissingComponent<UIEventTrigger>(_widget.gameObject);
                    EventDelegate.Set(uiEvent.onClick, OnClicked);

                    UIDragScrollView comp = NGUITools.AddMissingComponent<UIDragScrollView>(_widget.gameObject);
                    comp.scrollView = _scrollView;
                }
            }
        }
        /// <summary>
        /// Shared down the tree: each child receives its parent's scroll view in Add.
        /// </summary>
        private UIScrollView _scrollView;

        private const float TIME_ANIMATION = 0.25f;
        private Action<DropdownMenuItem> _callback;
        /// <summary>
        /// -1 means no tween has started yet; the running tween is cancelled before a new one
        /// starts, so quick repeated clicks do not stack.
        /// </summary>
        private int _animationHandlerID = -1;
        /// <summary>
        /// 0 is collapsed and 1 is open; the tween starts from the first child's value, so
        /// reversing mid-animation continues from where it is.
        /// </summary>
        private float _currentScaleY = 1f;
        public DropdownMenuItem Add(Transform trans, Vector2 originalSize, bool isShowingChildren = false, Action<DropdownMenuItem> callback = null)
        {
            try
            {
                // GetComponentInParent also checks this row's own object.
                if (_scrollView == null) _scrollView = _transform.GetComponentInParent<UIScrollView>();

                DropdownMenuItem item = new DropdownMenuItem();
                item.OriginalSize = originalSize;
                item._callback = callback;
                item.IsShowingChildren = isShowingChildren;
                item._scrollView = _scrollView;
                // A new child starts fully shown or hidden according to this parent's state; the
                // isShowingChildren argument only sets the child's own submenu state.
                if (IsShowingChildren) {
                    item._currentScaleY = 1;
                    NGUITools.SetActive(trans.gameObject, true);
                } else {
                    item._currentScaleY = 0f;
                    NGUITools.SetActive(trans.gameObject, false);
                }

                if (FirstChild == null) FirstChild = item;
                if (LastChild != null) LastChild.NextSibling = item;
                LastChild = item;

                trans.parent = _transform;
                trans.localPosition = Vector3.zero;
                trans.localRotation = Quaternion.identity;
                trans.localScale = Vector3.one;
                // The child is placed on the parent's layer.
                trans.gameObject.layer = _transform.gameObject.layer;
                // Assigned last because the setter reads OriginalSize and _scrollView set above.
                item.CachedTransform = trans;
                return item;
            }
            catch (Exception ex)
            {
                ExceptionManager.ProcessException(ex);
                return null;
            }
        }

        public void Reposition()
        {
            try
            {
                // On a leaf this does nothing; it does not run the callback.
                if (FirstChild == null) return;

                OnClicked();
            }
            catch (Exception ex)
            {
                ExceptionManager.ProcessException(ex);
            }
        }

        private void OnClicked()
        {
            try
            {
                if (FirstChild == null)
                {
                    if (_callback != null) _callback(this);
                    return;
                }

                LeanTween.cancel(_animationHandlerID);

                // Every child is made active but transparent first; OnAnimated gives rows their
                // alpha back once they have height.
                for (DropdownMenuItem item = FirstChild; item != null; item = item.NextSibling)
                {
                    NGUITools.SetActive(item._transform.gameObject, true);

                    if (item._widget != null)
                    {
                        item._widget.alpha = 0f;
                    }
                }

                // Worked out from the state before the flip: open goes to 0, closed goes to 1.
                float targetScaleY = IsShowingChildren ? 0 : 1;
                float duration = TIME_ANIMATION;
                IsShowingChildren = !IsShowingChildren;
                var tween = LeanTween.value(_transform.gameObject, OnAnimated, FirstChild._currentScaleY,
                    targetScaleY, duration);
                    tween.setOnComplete(OnAnimationCompleted);
                _animationHandlerID = tween.id;
            }
            catch (Exception ex)
            {
                ExceptionManager.ProcessException(ex);
            }
        }

        private void OnAnimationCompleted()
        {
            try
            {
                if (_scrollView != null) _scrollView.UpdatePosition();
            }
            catch (Exception ex)
            {
                ExceptionManager.ProcessException(ex);
            }
        }
        private void OnAnimated(float scaleY)
        {
            try
            {
                if (FirstChild == null) return;
                
                // This row's own scaled height; its children start just below it, for example at
                // -40 for a 40-high row at scale 1.
                float posY = OriginalSize.y * _currentScaleY;
                if (FirstChild != null)
                {
                    // The flag was already flipped, so hideOnZero is true only while collapsing.
                    posY += OnAnimated(FirstChild, -posY, scaleY, !IsShowingChildren);
                }
                // Converts this row's bottom into the parent's space: a row at y = -40, 40 high,
                // with children 60 high gives 40 + 60 + 40 = 140, so the next sibling goes to
                // -140.
                posY -= _transform.localPosition.y;

                if (NextSibling != null)
                {
                    // Siblings keep their own scale and are never hidden by this pass.
                    OnAnimated(NextSibling, -posY, NextSibling._currentScaleY, false);
                }
            }
            catch (Exception ex)
            {
                ExceptionManager.ProcessException(ex);
            }
        }

        /// <summary>
        /// Places obj at posY and returns the total height of obj, its visible subtree and every
        /// later sibling in its chain.
        /// </summary>
        private float OnAnimated(DropdownMenuItem obj, float posY, float scaleY, bool hideOnZero)
        {
            try
            {
                // An inactive row adds nothing, and the siblings after it in the chain are not
                // visited.
                if (!obj._transform.GetActive()) return 0;

                float h = obj.OriginalSize.y * scaleY;
                // For example, 40 × 0.04 = 1.6, which is treated as 0.
                if (h < 2)
                {
                    h = 0;
                }

                obj._currentScaleY = scaleY;
                if (obj._widget != null)
                {
                    if (h == 0)
                    {
                        // Zero-height rows are hidden only while collapsing; while opening they
                        // stay active with alpha 0.
                        if (hideOnZero) NGUITools.SetActive(obj._transform.gameObject, false);
                    }
                    else
                    {
                        obj._widget.alpha = 1f;

                        Vector3 pos = obj._transform.localPosition;
                        obj._transform.localPosition = new Vector3(pos.x, posY, pos.z);

                        Vector3 scale = obj._transform.localScale;
                        // The Y scale follows the tween value, so the row looks squashed during
                        // the animation.
                        obj._transform.localScale = new Vector3(scale.x, scaleY, scale.z);
                        NGUITools.SetActive(obj._transform.gameObject, true);
                    }
                }

                if (obj.FirstChild != null)
                {
                    if (!hideOnZero && obj.IsShowingChildren)
                    {
                        // An open submenu whose rows were hidden by an ancestor's collapse shows
                        // them again, transparent until they have height.
                        for (DropdownMenuItem child = obj.FirstChild; child != null; child = child.NextSibling)
                        {
                            if (child._transform.GetActive()) continue;
                            NGUITools.SetActive(child._transform.gameObject, true);
                            if (child._widget != null) child._widget.alpha = 0f;
                        }
                    }
                    // Children are placed in this row's local space directly under it, and their
                    // height is added to h.
                    h += OnAnimated(obj.FirstChild, -h, scaleY, hideOnZero);
                }

                if (obj.NextSibling != null)
                {
                    // h now includes the subtree, so the next sibling goes right below it in the
                    // parent's space.
                    h += OnAnimated(obj.NextSibling, posY - h, scaleY, hideOnZero);
                }

                return h;
            }
            catch (Exception ex)
            {
                ExceptionManager.ProcessException(ex);
                // A row that fails adds no height.
                return 0;
            }
        }
    }
}
