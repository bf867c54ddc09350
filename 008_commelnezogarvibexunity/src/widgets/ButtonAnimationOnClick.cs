/*
 * Gives press feedback when the object is clicked: a short vibration, one shrink-and-return of the
 * target's scale and, optionally, one color flash on its NGUI widget or label. Start caches the
 * target and its components, and OnClick calls Start itself if it has not run yet. Each click
 * first cancels the previous tweens by their saved ids, so rapid clicks restart the animation
 * instead of stacking it. OnHover switches the widget color while the pointer is over it.
 */
namespace com.melnezo.garvibex.unity.widgets
{
	using System;

	using com.melnezo.garvibex.core.share;
	using com.melnezo.garvibex.unity.common;

	using UnityEngine;

	/// <summary>
	/// button animation sample
	/// </summary>
	[RequireComponent(typeof(BoxCollider))]
	public class ButtonAnimationOnClick : MonoBehaviour
	{
		/// <summary>
		/// Object that is scaled and recolored; Start uses this object's own transform when it is
		/// left empty.
		/// </summary>
		public Transform tweenTarget;

		public Vector3 pressed = new Vector3(0.95f, 0.95f, 1f);

		public float duration = 0.2f;

		public bool DisableAfterCompleted;

		public Color PingColor = Color.white;

		public Color PongColor = Color.clear;

		public bool AnimateColor;

		public Color HoverColor = Color.clear;
		/// <summary>
		/// Widget color read at Start, used as the resting color and restored when hover ends. It
		/// stays clear when no widget is found, and a clear value turns off the click color
		/// animation.
		/// </summary>
		private Color _localColor = Color.clear;

		private bool _isStarted;

		private BoxCollider _collider;
		private UIWidget _targetWidget;
		private UILabel _targetLabel;

		/// <summary>
		/// LeanTween ids saved so the next click can cancel the running tweens; -1 until the first
		/// click.
		/// </summary>
		private int _idLeanTweenScale = -1;
		private int _idLeanTweenColor = -1;

		private void Start()
		{
			if (!_isStarted)
			{
				_isStarted = true;
				if (tweenTarget == null)
				{
					tweenTarget = transform;
				}
				var widget = tweenTarget.GetComponent<UIWidget>();
				if (widget != null)
				{
					_localColor = widget.color;
				}
				if (_collider == null)
				{
					_collider = GetComponent<BoxCollider>();
				}
				if (_targetWidget == null)
				{
					_targetWidget = tweenTarget.GetComponent<UIWidget>();
				}
				if (_targetLabel == null)
				{
					_targetLabel = tweenTarget.GetComponent<UILabel>();
				}
			}
		}

		private void OnClick()
		{
			try
			{
				if (!enabled)
				{
					return;
				}

				if (!_isStarted)
				{
					Start();
				}

				Device.Vibrate(50);

				// Kill current animation scale ping pong
				try
				{
					LeanTween.cancel(tweenTarget.gameObject, _idLeanTweenScale);
				}
				catch (Exception)
				{
				}

				// kill current animation color ping pong
				try
				{
					LeanTween.cancel(tweenTarget.gameObject, _idLeanTweenColor);
				}
				catch (Exception)
				{
				}

				// Reset first so a tween cancelled mid-shrink does not become the new base size.
				// With pressed at 0.95, the target goes to 95% over 0.2 s and back over another
				// 0.2 s.
				tweenTarget.localScale = Vector3.one;

				var leanTweenPingpongWithTween = LeanTween.scale(tweenTarget.gameObject, pressed, duration).setLoopPingPong(1);

				// save id for kill
				_idLeanTweenScale = leanTweenPingpongWithTween.id;

				// Turns off the collider once the press animation ends, so the button takes no
				// further clicks.
				if (DisableAfterCompleted && Application.isPlaying)
				{
					leanTweenPingpongWithTween.setOnComplete(delegate
					{
						try
						{
							_collider.enabled = false;
						}
						catch (Exception e)
						{
							ExceptionManager.ProcessException(e);
						}
					});
				}

				if (AnimateColor)
				{
					if (_targetWidget != null || _targetLabel != null)
					{
						if (_localColor != Color.clear)
						{
							// Ping-pongs once, from PongColor (or the color read at Start when
							// PongColor is clear) to PingColor and back.
							leanTweenPingpongWithTween = LeanTween.value(
								tweenTarget.gameObject,
								PongColor == Color.clear ? _localColor : PongColor, PingColor, duration)
								.setLoopPingPong(1)
								.setOnUpdateColor(delegate(Color c)
								{
									try
									{
										if (_targetWidget != null)
										{
											_targetWidget.color = c;
										}
										if (_targetLabel != null)
										{
											_targetLabel.color = c;
										}
									}
									catch (Exception e)
									{
										ExceptionManager.ProcessException(e);
									}
								});
							_idLeanTweenColor = leanTweenPingpongWithTween.id;
						}
					}
				}
			}
			catch (Exception e)
			{
				ExceptionManager.ProcessException(e);
			}
		}

		private void OnHover(bool isHover)
		{
			try
			{
				// A clear HoverColor turns hover coloring off.
				if (HoverColor == Color.clear || _targetWidget == null)
				{
					return;
				}

				_targetWidget.color = isHover ? HoverColor : _localColor;
			}
			catch (Exception e)
			{
				ExceptionManager.ProcessException(e);
			}
		}
	}
}
