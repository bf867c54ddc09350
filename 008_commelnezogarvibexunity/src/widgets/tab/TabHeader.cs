/*
 * Tab header that shows the active or inactive borders and the tab body, and sets the background
 * color and depth whenever SetActive is called. Clicks are passed to the callback given to
 * SetCallback. On Awake it raises the depth of every descendant widget by two, but labels keep
 * their own depth.
 */
using System;
using UnityEngine;

namespace com.melnezo.garvibex.unity.widgets.tab
{
	[RequireComponent(typeof(UISprite))]
	public class TabHeader : MonoBehaviour
	{
		public Transform InactiveBorderSprite;
		public Transform ActiveBorderSprite;
		public Transform ActiveBorderBottomSprite;
		public Transform TabBody;

		Action<TabHeader> _callback = null;
		UISprite _spriteBackground;

		private void Awake()
		{
			if (_spriteBackground == null)
			{
				_spriteBackground = GetComponent<UISprite>();
			}

			Transform trans = transform;
			for (int i = 0; i < trans.childCount; i++)
			{
				SetDepth(trans.GetChild(i));
			}
		}

		public TabHeader SetActive(bool active, Color32 color, int depth)
		{
			NGUITools.SetActive(InactiveBorderSprite.gameObject, !active);
			NGUITools.SetActive(ActiveBorderSprite.gameObject, active);
			NGUITools.SetActive(ActiveBorderBottomSprite.gameObject, active);

			if (TabBody != null)
				NGUITools.SetActive(TabBody.gameObject, active);

			// SetActive can run before Awake has run, for example while the object is inactive, so
			// the sprite is fetched here as well.
			if (_spriteBackground == null)
			{
				_spriteBackground = GetComponent<UISprite>();
			}

			_spriteBackground.color = color;
			_spriteBackground.depth = depth;

			return this;
		}

		public TabHeader SetCallback(Action<TabHeader> callback)
		{
			_callback = callback;

			return this;
		}

        public void OnClicked()
		{
			if (_callback != null)
			{
				_callback(this);
			}
		}

		private void SetDepth(Transform trans)
		{
			UILabel label = trans.GetComponent<UILabel>();
			// A label keeps its depth, but its children are still visited below. For example, a
			// sprite at depth 3 becomes 5.
			if (label == null)
			{
				UIWidget widget = trans.GetComponent<UIWidget>();
				if (widget != null)
				{
					widget.depth += 2;
				}
			}

			for (int i = 0; i < trans.childCount; i++)
			{
				SetDepth(trans.GetChild(i));
			}
		}
	}
}
