/*
 * Base of the modal dialogs: an NGUI panel window that holds one DialogBody, animates in and out,
 * and reports a result to its owner. AddDialogBody comes first, then Show, which sets the title
 * and callback, activates the object and registers the body with DialogManager; LateReposition
 * then plays the entry animation. Close can be reached from the body's OnClosed event, a
 * background click, Hide or a failed Show. It plays the exit animation and, when that completes,
 * calls the finish callback with _dialogResult and _data and destroys the object. While the dialog
 * is up, other TextMeshPro texts in the scene are dimmed or hidden, and Close restores them.
 */
namespace com.melnezo.garvibex.unity.widgets.dialog
{
	using System;

	using com.melnezo.garvibex.core.client.unity;
	using com.melnezo.garvibex.core.client.unity.model;
	using com.melnezo.garvibex.core.share;
	using com.melnezo.garvibex.unity.common;
	using com.melnezo.garvibex.unity.widgets.list;

	using TMPro;

	using UnityEngine;
	using UnityEngine.UI;

	public class DialogBase : MyMonoBehaviour
	{
		/// <summary>
		/// Entry and exit motion. None and Zoom are aliases of NONE and SCALE. Only NONE,
		/// TOP_TO_CENTER and SCALE have an exit motion in Close.
		/// </summary>
		public enum AnimationType
		{
			NONE,

			TOP_TO_CENTER,

			LEFT_TO_RIGHT,

			RIGHT_TO_LEFT,

			FADEOUT_TO_LEFT,

			FADEOUT_TO_RIGHT,

			SCALE,

			None = NONE,

			Zoom = SCALE
		}

		/// <summary>
		/// The result a dialog's owner reads as OK; the project's dialogs close with 3 for OK.
		/// </summary>
		public enum ResultType
		{
			OK = 3
		}

		public Transform WidgetContainer;

		public UIWidget WindowMain;

		public UILabel LabelTitle;

		public DialogDimScreen DimScreen;

        // background colors
        public UISprite BackgroundSprite; // background
        public UISprite HeaderSprite;

		/// <summary>
		/// Result data handed to the finish callback. The body sets it through
		/// SetResultDataCallback or its OnClosed event.
		/// </summary>
		protected object _data;

		/// <summary>
		/// Result code passed to the finish callback. It defaults to the body's DefaultCancelResult
		/// and is replaced by the result the body closes with.
		/// </summary>
		protected int _dialogResult;

		protected Action<int, object> _actionOnFinish;

		protected DialogBody _widgetDialogBody;

		protected UIPanel _panel;

		private bool _isInit;

		/// <summary>
		/// Set when Close starts. It stops a second Close and keeps LateReposition from restarting
		/// the entry animation during the exit.
		/// </summary>
		private bool _isClosing;

		private const float ANIMATION_DURATION_SLIDE = 0.5f;

		private const float ANIMATION_DURATION_SCALE = 0.25f;

		private static readonly Vector3 ANIMATION_SCALE_FROM = new Vector3(0.1f, 0.1f, 1f);

		private const int STEP_DEPTH_INDEX = 1000;

		protected AnimationType _animationType = AnimationType.TOP_TO_CENTER;

		private Transform _transformContainer;

		private UIWidget _widgetContainer;

		private UIWidget _widgetBody;

		/// <summary>
		/// Shared by all dialogs. Each AddDialogBody raises it by STEP_DEPTH_INDEX, so a newer
		/// dialog's panel is pushed to a higher depth.
		/// </summary>
		private static int _offsetDepthIndex = 10000;

		/// <summary>
		/// Removes the handler before adding it, so setting true twice subscribes only once and
		/// setting false detaches it.
		/// </summary>
		public bool HideWhenClickBackground
		{
			set
			{
				try
				{
					if (DimScreen == null)
					{
						return;
					}

					DimScreen.OnClicked -= OnDimScreenClicked;

					if (!value)
					{
						return;
					}

					DimScreen.OnClicked += OnDimScreenClicked;
				}
				catch (Exception e)
				{
					ExceptionManager.ProcessException(e);
				}
			}
		}

		protected override void Awake()
		{
			try
			{
				base.Awake();

				if (_isInit)
				{
					return;
				}

				// A scene object tagged _myroot_ is required. Without it the exception is
				// reported, _isInit stays false and the rest of the setup is skipped.
				var myRoot = GameObject.FindGameObjectWithTag("_myroot_");
				if (myRoot == null)
				{
					throw new Exception("MY ERROR: not found root in DiaglogBase");
				}

				_isInit = true;

				HideWhenClickBackground = true;

				_panel = GetComponentInParent<UIPanel>();
				// The panel stays invisible until LateReposition sets its alpha, and it takes the
				// root's scale.
				_panel.alpha = 0;
				_panel.transform.localScale = myRoot.transform.localScale;

				// add to canvas for display on VR
				var canvas = GameObject.Find("Canvas");
				if (canvas != null)
				{
					_panel.transform.parent = canvas.transform;
				}

				_widgetContainer = WindowMain;
				_transformContainer = WindowMain.transform;
			}
			catch (Exception e)
			{
				ExceptionManager.ProcessException(e);
			}
		}

		protected override void InitStart()
		{
			try
			{
				base.InitStart();

				// The dialog's own TextMeshPro texts start hidden at zero scale; LateReposition
				// brings them back.
				var textMeshRoot = TextMeshProUtils.GetTextMeshList(_panel.gameObject);
				TextMeshProUtils.SetTextMeshProperties(textMeshRoot, 0, Vector3.zero);

				// get all label behind dialog
				if (_widgetBody != null)
				{
					try
					{
						// Passing null collects every TextMeshPro text; removing the dialog's own
						// texts leaves the ones behind it.
						var textMeshAll = TextMeshProUtils.GetTextMeshList(null);

						// subtract
						textMeshAll.ExceptWith(textMeshRoot);

						// find list label population on dialog body
						var p = _widgetBody.transform.position;
						foreach (var label in textMeshAll)
						{
							var lp = label.transform.position;

							// A text counts as over the body when its x lies within the body's
							// width, or its y within the body's height, measured from the body's
							// center. Such texts become fully transparent; all others drop to
							// alpha 150/255.
							if ((lp.x >= p.x - _widgetBody.width/2 && lp.x <= p.x + _widgetBody.width/2)
							    || (lp.y >= p.y - _widgetBody.height/2 && lp.y <= p.y + _widgetBody.height/2))
							{
								// label population on dialog body ==> hide it
								label.color = new Color(label.color.r, label.color.g, label.color.b, 0);
							}
							else
							{
								// hide it but not completely
								label.color = new Color(label.color.r, label.color.g, label.color.b, 150f / 255);
							}
						}
					}
					catch (Exception)
					{
					}
				}
			}
			catch (Exception e)
			{
				ExceptionManager.ProcessException(e);
			}
		}

		protected override void LateReposition()
		{
			try
			{
				// The entry animation runs only in play mode, and not once closing has begun.
				if (!Application.isPlaying)
				{
					return;
				}

				base.LateReposition();

				if (_isClosing)
				{
					return;
				}

				// Cancels any tweens left on the container, so a repeated reposition starts fresh.
				LeanTween.cancel(_transformContainer.gameObject);

				if (_widgetBody != null)
				{
					// Undoes the 0.01 alpha that AddDialogBody set.
					_widgetBody.alpha = 1;
				}

				// With SCALE, the dialog's texts fade and grow along with the window; every other
				// type shows them at once.
				if (_animationType != AnimationType.SCALE)
				{
					TextMeshProUtils.SetTextMeshProperties(TextMeshProUtils.GetTextMeshList(_panel.gameObject), 1, Vector3.one);
				}

				switch (_animationType)
				{
					case AnimationType.NONE:
						_panel.alpha = 1;
						break;

					case AnimationType.TOP_TO_CENTER:
					{
						var start = _transformContainer.localPosition;
						// Starts one panel height plus 10 above its place and slides down. With a
						// panel 600 high and y at 0, it starts at 610 and eases to 0 over 0.5 s.
						_transformContainer.localPosition = new Vector3(start.x, start.y + _panel.height + 10, start.z);
						_panel.alpha = 1;
						LeanTween.moveLocalY(_transformContainer.gameObject, start.y, ANIMATION_DURATION_SLIDE).setEase(LeanTweenType.easeOutQuint);
					}
					break;

					case AnimationType.LEFT_TO_RIGHT:
					{
						var start = _transformContainer.localPosition;
						_transformContainer.localPosition = new Vector3(start.x - _panel.width - 10, start.y, start.z);
						_panel.alpha = 1;
						LeanTween.moveLocalX(_transformContainer.gameObject, start.x, ANIMATION_DURATION_SLIDE)
                            .setEase(LeanTweenType.easeOutQuint);
					}
					break;

					case AnimationType.RIGHT_TO_LEFT:
					{
						// move from (right + panle.width) to to right (visible)
						var start = _transformContainer.localPosition;
						// Starts offset to the right by the panel width plus the window width plus
						// 10, then slides left back to its place.
						_transformContainer.localPosition = new Vector3(start.x + _panel.width + _widgetContainer.width + 10, start.y, start.z);
						_panel.alpha = 1;
						LeanTween.moveLocalX(_transformContainer.gameObject, start.x, ANIMATION_DURATION_SLIDE)
                            .setEase(LeanTweenType.easeOutQuint);
					}
					break;

					case AnimationType.FADEOUT_TO_LEFT:
					{
						// this case do not need to change transform 
						var start = _transformContainer.localPosition;
						// The two FADEOUT cases slide the container away from where it already is
						// and leave the panel alpha unchanged.
						LeanTween.moveLocalX(_transformContainer.gameObject, start.x - _panel.width - 10, ANIMATION_DURATION_SLIDE)
                            .setEase(LeanTweenType.easeOutQuint);
					}
					break;

					case AnimationType.FADEOUT_TO_RIGHT:
					{
						// this case do not need to change transform 
						var start = _transformContainer.localPosition;
						LeanTween.moveLocalX(_transformContainer.gameObject, start.x + _panel.width + _widgetContainer.width + 10, ANIMATION_DURATION_SLIDE)
                            .setEase(LeanTweenType.easeOutQuint);
					}
					break;

					case AnimationType.SCALE:
					{
						// animation for panel
						_transformContainer.localScale = ANIMATION_SCALE_FROM;
						_panel.alpha = 1;
						LeanTween.scale(_transformContainer.gameObject, Vector3.one, ANIMATION_DURATION_SCALE).setEase(LeanTweenType.easeOutSine);

						// animation for widget container
						if (_widgetContainer != null)
						{
							try
							{
								_widgetContainer.alpha = 0;
								LeanTween.value(_transformContainer.gameObject, 0, 1, ANIMATION_DURATION_SCALE).setEase(LeanTweenType.linear).
                                    setOnUpdate(delegate(float v)
								{
									try
									{
										_widgetContainer.alpha = v;
									}
									catch (Exception e)
									{
										ExceptionManager.ProcessException(e);
									}
								});
							}
							catch (Exception e)
							{
								ExceptionManager.ProcessException(e);
							}
						}

						// animation for panel
						var textMeshRoot = TextMeshProUtils.GetTextMeshList(_panel.gameObject);
						TextMeshProUtils.AnimateTextMeshProperties(textMeshRoot, 1, Vector3.one, ANIMATION_DURATION_SCALE);
					}
					break;
				}
			}
			catch (Exception e)
			{
				ExceptionManager.ProcessException(e);
			}
		}

		protected override void Destroy()
		{
			try
			{
				// Also unregisters here, which covers a dialog destroyed without going through
				// Close; the references are then dropped.
				DialogManager.UnregisterShowingDialog(_widgetDialogBody);

				_widgetDialogBody = null;

				_data = null;
				_actionOnFinish = null;
				_panel = null;

				// released widget and ignore
				_widgetContainer = null;
				_widgetBody = null;
			}
			catch (Exception e)
			{
				ExceptionManager.ProcessException(e);
			}

			base.Destroy();
		}

		/// <summary>
		/// Attaches the body at the window's origin.
		/// </summary>
		public virtual void AddDialogBody(DialogBody widget)
		{
			AddDialogBody(widget, false);
		}

		public virtual void AddDialogBody(DialogBody widget, bool keepLocalPosition)
		{
			try
			{
				if (widget == null)
				{
					return;
				}

				// cache widget body
				_widgetDialogBody = widget;
				_widgetBody = widget.GetComponent<UIWidget>();

				// hide here for not blink when shown data after async update
				if (_widgetBody != null)
				{
					// A near-zero alpha hides the body until LateReposition sets it to 1, so data
					// filled in asynchronously does not flash.
					_widgetBody.alpha = 0.01f;
				}

				var p = gameObject.GetComponent<UIPanel>();

				if (p != null)
				{
					// Each call takes the next depth slot: the first returns 11000 and the second
					// 12000. With a panel depth of 10, the first call passes an offset of 10990.
					// Depths are only ever shifted upward.
					var offset = GetDepthIndexOffset() - p.depth;
					if (offset > 0)
					{
						NormalizeDepth.NormalizeOffset(gameObject, offset);
					}
				}

				// Compares the window's UpdateOnceCount with the body's before the body is
				// attached.
				UpdateMyMonoBehaviour(widget);

                // With keepLocalPosition, the body keeps its own offset after reparenting;
                // otherwise it sits at the window origin.
                var pos = keepLocalPosition ? widget.transform.localPosition : Vector3.zero;

				Definition.AddChildEx(WindowMain, widget);
                widget.transform.localPosition = pos;

                _dialogResult = widget.DefaultCancelResult;

                widget.SetResultDataCallback = (SetResultData);

                // disable flex box
                var flextBox = WindowMain.GetComponent<FlexBoxContainer>();
                if (flextBox != null)
                {
					// The window's FlexBoxContainer stays on only when the body is not keeping its
					// own position.
					flextBox.enabled = !keepLocalPosition;
                }

				// this event will raise when call Close on dialog body
                widget.OnClosed += delegate(int result, object data)
                {
                    try
                    {
                        _dialogResult = result;
			            _data = data;
			            Close();
                    }
                    catch (Exception e)
                    {
                        ExceptionManager.ProcessException(e);
                    }
				};

				NormalizeDepth.NormalizeOffset(_widgetDialogBody.gameObject, WindowMain.depth + 1);

				ResetUpdateOnceReposition();
			}
			catch (Exception e)
			{
				ExceptionManager.ProcessException(e);
			}
		}

		public virtual void Show(string title, Action<int, object> actionOnFinish = null)
		{
			try
			{
				// Reset to the body's DefaultCancelResult if AddDialogBody ran first, as it does
				// in Dialog.Show, and to -1 otherwise.
				_dialogResult = _widgetDialogBody != null ? _widgetDialogBody.DefaultCancelResult : -1;

				_actionOnFinish = actionOnFinish;
				if (LabelTitle != null)
				{
					LabelTitle.text = title;
				}

				NGUITools.SetActive(gameObject, true);
				ResetUpdateOnceReposition();

				// Clears the closing flag so the dialog can animate in and close again.
				_isClosing = false;

				DialogManager.RegisterShowingDialog(_widgetDialogBody);
			}
			catch (Exception e)
			{
				ExceptionManager.ProcessException(e);
				// A failure while showing closes the dialog at once, so the owner still receives
				// its callback.
				Close();
			}
		}

		/// <summary>
		/// Closes with whatever result is current, which is the body's cancel result unless
		/// something has changed it.
		/// </summary>
		public virtual void Hide()
		{
			CloseOnCancel();
		}

		public virtual DialogBase SetActionOnFinish(Action<int, object> actionOnFinish)
		{
			_actionOnFinish = actionOnFinish;
			return this;
		}

		public virtual DialogBase SetBackgroundColor(Color color)
		{
			if (BackgroundSprite != null)
			{
				BackgroundSprite.color = color;
			}

			return this;
		}

		public virtual DialogBase SetHeaderBackgroundColor(Color color)
		{
			if (HeaderSprite != null)
			{
				HeaderSprite.color = color;
			}

			return this;
		}

		/// <summary>
		/// Runs once per showing; any later call returns at the guard.
		/// </summary>
		protected virtual void Close()
		{
			try
			{
				if (_isClosing)
				{
					return;
				}

				_isClosing = true;

				LeanTween.cancel(_transformContainer.gameObject);

				DialogManager.UnregisterShowingDialog(_widgetDialogBody);

				LTDescr ltDescrPanel = null;

				// need fadeout all label in Panel of dialog
				var textMeshRoot = TextMeshProUtils.GetTextMeshList(_panel.gameObject);

				// get all, need show all label behind dialog
				var backgroundLabels = TextMeshProUtils.GetTextMeshList(null);

				// need show 
				backgroundLabels.ExceptWith(textMeshRoot);

				if (_animationType == AnimationType.NONE)
				{
					// A zero-length tween provides a completion callback without any motion.
					ltDescrPanel = LeanTween.value(_transformContainer.gameObject, 1, 1, 0);
				}
				else if (_animationType == AnimationType.TOP_TO_CENTER)
				{
                    // Slides up by the panel height plus 10, accelerating out over 0.5 s.
                    ltDescrPanel =
						LeanTween.moveLocalY(
							_transformContainer.gameObject,
							_transformContainer.localPosition.y + _panel.height + 10,
							ANIMATION_DURATION_SLIDE).
							setEase(LeanTweenType.easeInExpo);
				}
				else if (_animationType == AnimationType.SCALE)
				{
					// Shrinks from full size to 10% over 0.25 s. Meanwhile the window alpha fades
					// from 1 to 0, and the dialog's texts fade and shrink to nothing.
					_transformContainer.localScale = Vector3.one;

					// animation for panel
					ltDescrPanel = LeanTween.scale(
						_transformContainer.gameObject,
						ANIMATION_SCALE_FROM,
						ANIMATION_DURATION_SCALE).
						setEase(LeanTweenType.easeInExpo);

					// animation for window main (background of dialog)
					if (_widgetContainer != null)
					{
						try
						{
							_widgetContainer.alpha = 1;
							LeanTween.value(_transformContainer.gameObject, 1, 0, ANIMATION_DURATION_SCALE).setEase(LeanTweenType.linear).
                                setOnUpdate(delegate(float v)
							{
								try
								{
									_widgetContainer.alpha = v;
								}
								catch (Exception e)
								{
									ExceptionManager.ProcessException(e);
								}
							});
						}
						catch (Exception e)
						{
							ExceptionManager.ProcessException(e);
						}
					}

					TextMeshProUtils.AnimateTextMeshProperties(textMeshRoot, 0, Vector3.zero, ANIMATION_DURATION_SCALE);
				}

				// LEFT_TO_RIGHT, RIGHT_TO_LEFT and the FADEOUT types have no exit motion and
				// finish through this zero-length tween.
				if (ltDescrPanel == null)
				{
					ltDescrPanel = LeanTween.value(_transformContainer.gameObject, 1, 1, 0);
				}

				// On completion the callback receives the result and data, and then the object is
				// destroyed. Each step has its own catch, so a callback that throws still leads to
				// destruction.
				ltDescrPanel.setOnComplete(delegate
				{
					try
					{
						// Set all label to normal
						TextMeshProUtils.SetTextMeshProperties(backgroundLabels, 1, Vector3.one);

						if (_actionOnFinish != null)
						{
							_actionOnFinish(_dialogResult, _data);
						}
					}
					catch (Exception e)
					{
						ExceptionManager.ProcessException(e);
					}

					try
					{
						NGUITools.Destroy(gameObject);
					}
					catch (Exception e)
					{
						ExceptionManager.ProcessException(e);
					}
				});
			}
			catch (Exception e)
			{
				ExceptionManager.ProcessException(e);
			}
		}

		protected virtual void CloseOnCancel()
		{
			Close();
		}

		/// <summary>
		/// Called by the body through SetResultDataCallback to set result data without closing the
		/// dialog.
		/// </summary>
		protected virtual void SetResultData(object data)
		{
			_data = data;
		}

		private void OnDimScreenClicked()
		{
			CloseOnCancel();
		}

		/// <summary>
		/// Returns the counter plus one step and advances the counter by the same step, so
		/// consecutive calls yield 11000, 12000 and so on.
		/// </summary>
		private static int GetDepthIndexOffset()
		{
			var offset = _offsetDepthIndex;
			offset += STEP_DEPTH_INDEX;

			_offsetDepthIndex += STEP_DEPTH_INDEX;

			return offset;
		}

		/// <summary>
		/// If the body's highest UpdateOnceCount exceeds the window's, adds the difference plus 2
		/// to every MyMonoBehaviour under this dialog's transform. For example, a window count of 1
		/// and a body count of 4 add 5.
		/// </summary>
		private void UpdateMyMonoBehaviour(DialogBody widget)
		{
			var updateCount = GetMaxUpdateCount(WindowMain.transform);
			var updateCountWidget = GetMaxUpdateCount(widget.transform);

			if (updateCountWidget <= updateCount)
			{
				return;
			}

			UpdateMyMonoBehaviour(transform, updateCountWidget - updateCount + 2);
		}

		private void UpdateMyMonoBehaviour(Transform trans, int offset)
		{
			try
			{
				var mon = trans.GetComponents<MyMonoBehaviour>();
				if (mon != null)
				{
					foreach (var m in mon)
					{
						m.UpdateOnceCount += offset;
					}
				}

				for (int i = 0, ni = trans.childCount; i < ni; i++)
				{
					UpdateMyMonoBehaviour(trans.GetChild(i), offset);
				}
			}
			catch (Exception e)
			{
				ExceptionManager.ProcessException(e);
			}
		}

		/// <summary>
		/// Checks only the components on this transform, not on its children. Returns 0 when there
		/// are none or when the lookup fails.
		/// </summary>
		private int GetMaxUpdateCount(Transform trans)
		{
			try
			{
				var monArray = trans.GetComponents<MyMonoBehaviour>();
				if (monArray == null || monArray.Length <= 0)
				{
					return 0;
				}

				var count = 0;
				foreach (var mon in monArray)
				{
					count = Mathf.Max(count, mon.UpdateOnceCount);
				}

				return count;
			}
			catch (Exception e)
			{
				ExceptionManager.ProcessException(e);
				return 0;
			}
		}
	}
}
