/*
 * Tints a row's background sprite for the normal, hover and selected states and reports clicks to
 * a callback set by the owning list. The selected state changes only while UseSelection is on.
 * Hover replaces the tint while the pointer is over the row, and on exit the selected or normal
 * colour comes back. OnHover(bool) follows NGUI's hover message signature.
 */
using System;
using com.melnezo.garvibex.core.share;
using UnityEngine;

namespace com.melnezo.garvibex.unity.widgets.list
{
    public class ScrollListItem : MonoBehaviour
    {
        public UISprite SpriteBackground;
        public Color SelectedColor = new Color(14.0f / 255.0f, 25.0f / 255.0f, 35.0f / 255.0f);
        public Color HoverColor = new Color(71.0f / 255.0f, 149.0f / 255.0f, 227.0f / 255.0f);
        /// <summary>
        /// Color.clear here means "take the sprite's own colour at Awake".
        /// </summary>
        public Color NormalColor = Color.clear;

        private bool _isSelected;

        private MyUIWrapContentItem _myUIWrapContentItem;
        protected Action<MyUIWrapContentItem> _callbackOnClicked;

        /// <summary>
        /// Writable from outside but readable only inside this class.
        /// </summary>
        public bool UseSelection { private get; set; }

        public void SetSelected(bool select)
        {
            try
            {
                if (!UseSelection) return;
                // Repeating the current state does nothing, so the colour is not rewritten.
                if (select == _isSelected) return;

                if (SpriteBackground != null)
                {
                    // The check above guarantees that select is the opposite of _isSelected, so
                    // the branch on the old state picks the new colour.
                    if (_isSelected)
                    {
                        SpriteBackground.color = NormalColor;
                    }
                    else
                    {
                        SpriteBackground.color = SelectedColor;
                    }
                }

                _isSelected = select;
            }
            catch (Exception ex)
            {
                ExceptionManager.ProcessException(ex);
            }
        }

        public void ClearHoverColor()
        {
            try
            {
                // Resets only a tint that is exactly HoverColor, so a selected tint is left alone.
                if (SpriteBackground != null && SpriteBackground.color == HoverColor)
                {
                    SpriteBackground.color = NormalColor;
                }
            }
            catch (Exception ex)
            {
                ExceptionManager.ProcessException(ex);
            }
        }

        public void OnClicked()
        {
            try
            {
                // With selection on, clicks on a row that is already selected stop here.
                if (UseSelection && _isSelected) return;

                // Looked up once and then reused; if the component is missing the callback gets
                // null, which ScrollList ignores.
                if (_myUIWrapContentItem == null) _myUIWrapContentItem = GetComponent<MyUIWrapContentItem>();

                if (_callbackOnClicked != null) _callbackOnClicked(_myUIWrapContentItem);
            }
            catch (Exception ex)
            {
                ExceptionManager.ProcessException(ex);
            }
        }

        public void SetOnClickedCallback(Action<MyUIWrapContentItem> callback)
        {
            _callbackOnClicked = callback;
        }

        private void Awake()
        {
            try
            {
                // A row whose NormalColor is left clear takes the sprite's authored colour, so a
                // fully transparent normal colour cannot be set through this field.
                if (SpriteBackground != null && NormalColor == Color.clear)
                {
                    NormalColor = SpriteBackground.color;
                }
            }
            catch (Exception ex)
            {
                ExceptionManager.ProcessException(ex);
            }
        }

        private void OnHover(bool isHover)
        {
            try
            {
                if (SpriteBackground != null)
                {
                    if (isHover)
                    {
                        SpriteBackground.color = HoverColor;
                    }
                    else
                    {
                        // On exit, the colour matching the row's selected state is restored.
                        if (_isSelected)
                        {
                            SpriteBackground.color = SelectedColor;
                        }
                        else
                        {
                            SpriteBackground.color = NormalColor;
                        }
                    }
                }
            }
            catch (Exception ex)
            {
                ExceptionManager.ProcessException(ex);
            }
        }
    }
}
