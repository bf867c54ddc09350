/*
 * Keeps the caret of a UIInput text box visible inside a scroll view. A key press only sets a
 * flag; in the next LateUpdate, UpdateScroll reads the caret texture's vertices, compares their
 * extent with the visible clip rectangle, and moves the scroll view by the overflow on each axis.
 * The clip rectangle is measured against the panel's clip offset captured on the first LateUpdate.
 * The view is reset to its start position in Start and on the first four LateUpdate calls.
 */
using UnityEngine;
using com.melnezo.garvibex.core.share;

namespace com.melnezo.garvibex.unity.widgets
{
    /// <summary>
    /// Script for text area
    /// </summary>
    [RequireComponent(typeof(UIInput))]
    public class TextArea : MonoBehaviour
    {
        #region Properties


        public UILabel Label;
        public UIScrollView Scroll;

        /// <summary>
        /// Caret extent from the last CalcCaretLimit. The Y pair is swapped: _maxCaretY ends as the
        /// lowest vertex y and _minCaretY as the highest, and UpdateScroll relies on that.
        /// </summary>
        private float _maxCaretX = float.MinValue;
        private float _minCaretX = float.MaxValue;
        private float _maxCaretY = float.MaxValue;
        private float _minCaretY = float.MinValue;
        /// <summary>
        /// Visible region in the same coordinates, rebuilt by CalcScrollViewLimit before each
        /// adjustment.
        /// </summary>
        private float _minclipX, _maxClipX, _minclipY, _maxClipY;

        private float _initialOffsetX;
        private float _initialOffsetY;

        private bool _needUpdate;
        private bool _isInitOffset;
        private int _resetScrollCount;

        private UIPanel _scrollViewPanel;
        private UIInput _input;

        #endregion

        #region Unity Call backs
        void Start()
        {
            _scrollViewPanel = Scroll.GetComponent<UIPanel>();
            _input = this.GetComponent<UIInput>();

            Scroll.ResetPosition();
        }

        void OnKey()
        {
            // The work waits for LateUpdate, which runs after every Update of the frame, so
            // several keys in one frame cause one adjustment.
            _needUpdate = true;
        }

        void LateUpdate()
        {

            if (_needUpdate)
            {
                _needUpdate = false;
                UpdateScroll();
            }

            if (!_isInitOffset)
            {
                _isInitOffset = true;
                // The first clip offset seen becomes the zero point that later offsets are
                // measured from.
                _initialOffsetX = _scrollViewPanel.clipOffset.x;
                _initialOffsetY = _scrollViewPanel.clipOffset.y;
            }

            // Counts 0 to 3 pass, so ResetPosition runs on four frames; after that the counter
            // only keeps growing.
            if (_resetScrollCount++ < 4)
            {
                Scroll.ResetPosition();
            }
            
        }
        #endregion

        #region Update Scroll

        private void CalcCaretLimit(UITexture caret)
        {
            //change max/min caret values
            _maxCaretX = float.MinValue;
            _minCaretX = float.MaxValue;
            _maxCaretY = float.MaxValue;
            _minCaretY = float.MinValue;

            //get vert
            Vector3[] arr = caret.geometry.verts;
            // The start values are chosen so the first vertex replaces them. With no vertices,
            // _maxCaretX stays float.MinValue, which UpdateScroll reads as having no caret to
            // follow.
            foreach (var vert in arr)
            {
                if (vert.x > _maxCaretX)
                {
                    _maxCaretX = vert.x;
                }
                if (vert.x < _minCaretX)
                {
                    _minCaretX = vert.x;
                }

                if (vert.y > _minCaretY)
                {
                    _minCaretY = vert.y;
                }
                if (vert.y < _maxCaretY)
                {
                    _maxCaretY = vert.y;
                }
            }
        }

        private void CalcScrollViewLimit()
        {
            //change min/max clip scroll view
            _minclipX = _scrollViewPanel.clipOffset.x - _initialOffsetX;
            _maxClipX = _minclipX + _scrollViewPanel.finalClipRegion.z;

            _minclipY = _scrollViewPanel.clipOffset.y - _initialOffsetY;
            // finalClipRegion.w is the height. It is negated so that _maxClipY is the bottom edge,
            // below _minclipY. With no offset change and a height of 100, the limits are 0 and
            // -100.
            _maxClipY = _minclipY + _scrollViewPanel.finalClipRegion.w * (-1);
        }

        public void UpdateScroll()
        {
            //get caret
            UITexture caret = _input.caret;

            //calc limit of caret
            CalcCaretLimit(caret);

            // No caret geometry, so only the scrollbars are refreshed.
            if (_maxCaretX == float.MinValue)
            {
                Scroll.UpdateScrollbars(true);
                return;
            }

            //calc limit of scroll view
            CalcScrollViewLimit();

            //-------------------------------------
            //check x

            //check show entire caret
            if (_maxCaretX > _minclipX && _maxCaretX < _maxClipX)
            {
                //do nothing
            }

                //show the right side number
            else if (_maxCaretX > _maxClipX)
            {
                // Example: clip x runs from 0 to 300 and the caret from 310 to 312, so the view
                // moves by -12 and brings the caret's right edge to the clip edge.
                Scroll.MoveRelative(new Vector3(_maxClipX - _maxCaretX, 0, 0));
            }

                //show the left side number
            else if (_minCaretX < _minclipX)
            {
                // A caret at -5..-3 fails both earlier tests and moves the view by +5.
                Scroll.MoveRelative(new Vector3(_minclipX - _minCaretX, 0, 0));
            }

            //-------------------------------------

            //check y

            //check show entire caret
            if (_maxCaretY > _minclipY && _maxCaretY < _maxClipY)
            {
                //do nothing
            }
            
            //show the middle side number
            else
            {
                // Example: clip y runs from 0 to -100 and the caret from -120 to -100, so the
                // lowest vertex -120 is below -100 and the view moves up by 20. Otherwise a caret
                // above the top edge moves the view down by its overshoot.
                if (_maxCaretY < _maxClipY)
                {
                    Scroll.MoveRelative(new Vector3(0, _maxClipY - _maxCaretY, 0));
                }
                else if (_minCaretY > _minclipY)
                {
                    Scroll.MoveRelative(new Vector3(0, _minclipY - _minCaretY, 0));
                }
            }

            // The scrollbars are refreshed on every path that has a caret.
            Scroll.UpdateScrollbars(true);

        }
        #endregion

    }


}
