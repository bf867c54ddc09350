/*
 * Hosts one DialogBody inside an NGUI panel, plays its entry and exit animations, and hands the
 * body's result to a finish callback. Awake hides the panel and copies the scale of the object
 * tagged "_myroot_". AddDialogBody then places the body under WindowMain, lifts depths and update
 * counts, and routes the body's OnClosed into Close. Show sets the title, activates the object and
 * registers the body with DialogManager, after which LateReposition runs the entry animation
 * picked by _animationType. Close runs at most once per show: it unregisters the body, plays the
 * exit animation, and on completion calls _actionOnFinish with _dialogResult and _data before
 * destroying the game object.
 */
using System;
using com.melnezo.garvibex.core.client.unity.model;
using com.melnezo.garvibex.core.share;
using com.melnezo.garvibex.unity.common;
using UnityEngine;

namespace com.melnezo.garvibex.unity.widgets.dialog
{
	public class DialogBase1 : MyMonoBehaviour
	{
		/// <summary>
		/// Returns early once _isInit is set, and the HideWhenClickBackground setter sets it
		/// whenever DimScreen is assigned. Panel alpha 0 keeps the dialog invisible until
		/// LateReposition sets it to 1. Errors, including the missing root, go to ExceptionManager
		/// instead of propagating.
		/// </summary>
		protected override void Awake()
		{
			try
			{
				base.Awake();
				if (this._isInit) { return; }
				GameObject goRoot = GameObject.FindGameObjectWithTag("_myroot_");
				if (goRoot == null) { throw new Exception("MY ERROR: not found root in DiaglogBase"); }
				HideWhenClickBackground = true;
				_panel = this.GetComponentInParent<UIPanel>();
				_panel.alpha = 0;
				_panel.transform.localScale = goRoot.transform.localScale;
				_widgetContainer = WidgetContainer.GetComponent<UIWidget>();
			}
			catch (Exception err) { ExceptionManager.ProcessException(err); }
		}

		/// <summary>
		/// Write-only. Does nothing when DimScreen is null. The handler is always removed before it
		/// is optionally re-added, so setting true twice still leaves one subscription.
		/// </summary>
		public bool HideWhenClickBackground
		{
			set
			{
				try
				{
					if (DimScreen == null) { return; }
					this._isInit = true;
					DimScreen.OnClicked -= OnDimScreenClicked;
					if (value) { DimScreen.OnClicked += OnDimScreenClicked; }
				}
				catch (Exception err) 
				{ 
					ExceptionManager.ProcessException(err); 
				}
			}
		}

		/// <summary>
		/// Does nothing outside play mode, and nothing while closing, so an entry tween never
		/// restarts over the exit tween. Pending tweens on the container are cancelled first. The
		/// body alpha is raised from the 0.01 set in AddDialogBody.
		/// </summary>
		protected override void LateReposition()
		{
			try
			{
				if (Application.isPlaying == false) { return; }
				base.LateReposition();
				if (this._isClosing) { return; }
				LeanTween.cancel(WidgetContainer.gameObject);
				if (this._widgetBody != null) { this._widgetBody.alpha = 1; }
				switch(this._animationType)
				{
				case AnimationType.NONE:
					this._panel.alpha = 1;
					break;
				case AnimationType.TOP_TO_CENTER:
					// The container starts above its resting y by the panel height plus 10 and
					// slides back in 0.5 s. For example, y 0 with a panel height of 720 starts at
					// 730 and ends at 0.
					Vector3 v3 = WidgetContainer.localPosition;
					WidgetContainer.localPosition = new Vector3(v3.x, v3.y + this._panel.height + 10f, v3.z);
					this._panel.alpha = 1;
					LeanTween.moveLocalY(WidgetContainer.gameObject, v3.y, ANIMATION_DURATION_SLIDE).setEase(LeanTweenType.easeOutQuint);
					break;
				case AnimationType.SCALE:
					// Grows from 0.1 to full scale in 0.25 s while a parallel value tween fades
					// the container alpha from 0 to 1.
					WidgetContainer.localScale = ANIMATION_SCALE_FROM;
					this._panel.alpha = 1;
					LeanTween.scale(WidgetContainer.gameObject, Vector3.one, ANIMATION_DURATION_SCALE).setEase(LeanTweenType.easeOutSine);
					if (_widgetContainer != null)
					{
						try
						{
							_widgetContainer.alpha = 0;
							LeanTween.value(WidgetContainer.gameObject, 0, 1, ANIMATION_DURATION_SCALE).setEase(LeanTweenType.linear).setOnUpdate(
								(float v) =>
								{
									try { _widgetContainer.alpha = v; }
									catch (Exception err) { ExceptionManager.ProcessException(err); }
								}
							);
						}
						catch (Exception err) { ExceptionManager.ProcessException(err); }
					}
					break;
				}
			}
			catch (Exception err) { ExceptionManager.ProcessException(err); }
		}

		/// <summary>
		/// Unregisters the body and drops references. base.Destroy sits outside the try, so it
		/// still runs if this cleanup throws.
		/// </summary>
		protected override void Destroy()
		{
			try
			{
				DialogManager.UnregisterShowingDialog(this._widgetDialogBody);
				this._widgetDialogBody = null;
				this._data = null;
				this._actionOnFinish = null;
				this._panel = null;
				this._widgetContainer = null;
				this._widgetBody = null;
			}
			catch (Exception err) { ExceptionManager.ProcessException(err); }
			base.Destroy();
		}

		public virtual void AddDialogBody(DialogBody widget)
		{
			AddDialogBody(widget, false);
		}

		/// <summary>
		/// The body starts at alpha 0.01 so it stays hidden until LateReposition. Each call takes a
		/// new depth base from GetDepthIndexOffset, and the whole dialog is shifted up by its
		/// distance from the panel's depth, so later dialogs draw above earlier ones. For example,
		/// a panel depth of 50 with a base of 11000 shifts by 10950. _dialogResult is seeded with
		/// the body's DefaultCancelResult, so a close that supplies no result reports cancel.
		/// </summary>
		public virtual void AddDialogBody(DialogBody widget, bool keepLocalPosition)
		{
			try
			{
				if (widget == null) { return; }
				_widgetDialogBody = widget;
				this._widgetBody = widget.GetComponent<UIWidget>();
				if (this._widgetBody != null) { this._widgetBody.alpha = 0.01f; }
				UIPanel panelFromGameObject = this.gameObject.GetComponent<UIPanel>();
				if (panelFromGameObject != null)
				{
					int offset = DialogBase1.GetDepthIndexOffset() - panelFromGameObject.depth;
					if (offset > 0) { NormalizeDepth.NormalizeOffset(this.gameObject, offset); }
				}
				UpdateMyMonoBehaviour(widget);
				// The position is read before AddChildEx and applied again after it. The
				// FlexBoxContainer is disabled when the position is kept, so the layout cannot
				// move the body.
				Vector3 position = keepLocalPosition ? widget.transform.localPosition : Vector3.zero;
				Definition.AddChildEx(WindowMain, widget);
				widget.transform.localPosition = position;
				_dialogResult = widget.DefaultCancelResult;
				widget.SetResultDataCallback = this.SetResultData;
				FlexBoxContainer flex = WindowMain.GetComponent<FlexBoxContainer>();
				if (flex != null) { flex.enabled = !keepLocalPosition; }
				// The body reports its close here: the result and data are stored, then Close runs
				// the exit animation and the finish callback.
				widget.OnClosed += (int result, object data) =>
				{
					try
					{
						_dialogResult = result;
						_data = data;
						this.Close();
					}
					catch (Exception err) { ExceptionManager.ProcessException(err); }
				};
				// Places the body's depths just above WindowMain so it draws over the window.
				NormalizeDepth.NormalizeOffset(_widgetDialogBody.gameObject, WindowMain.depth + 1);
				ResetUpdateOnceReposition();
			}
			catch (Exception err) { ExceptionManager.ProcessException(err); }
		}

		public virtual void Show(string title, Action<int, object> actionOnFinish = null)
		{
			try
			{
				// Resets the result for reuse to the body's default-cancel value, or -1 when no
				// body has been added.
				this._dialogResult = this._widgetDialogBody != null ? this._widgetDialogBody.DefaultCancelResult : -1;
				this._actionOnFinish = actionOnFinish;
				if (LabelTitle != null) { LabelTitle.text = title; }
				// Clearing _isClosing lets LateReposition play the entry animation. If anything
				// throws, the dialog is closed instead of being left half shown.
				NGUITools.SetActive(this.gameObject, true);
				ResetUpdateOnceReposition();
				this._isClosing = false;
				DialogManager.RegisterShowingDialog(_widgetDialogBody);
			}
			catch (Exception err)
			{
				ExceptionManager.ProcessException(err);
				this.Close();
			}
		}

		/// <summary>
		/// Goes through the cancel path, so the reported result is whatever _dialogResult holds at
		/// that moment.
		/// </summary>
		public virtual void Hide()
		{
			this.CloseOnCancel();
		}

		/// <summary>
		/// The fluent setters return this, so calls can be chained.
		/// </summary>
		public virtual DialogBase1 SetActionOnFinish(Action<int, object> actionOnFinish)
		{
			_actionOnFinish = actionOnFinish;
			return this;
		}

		public virtual DialogBase1 SetBackgroundColor(Color color)
		{
			if (BackgroundSprite != null) { BackgroundSprite.color = color; }
			return this;
		}

		public virtual DialogBase1 SetHeaderBackgroundColor(Color color)
		{
			if (HeaderSprite != null) { HeaderSprite.color = color; }
			return this;
		}

		/// <summary>
		/// Picks the entry and exit animation. Subclasses can change it before the dialog is shown.
		/// </summary>
		protected AnimationType _animationType = AnimationType.TOP_TO_CENTER;
		/// <summary>
		/// The _isClosing guard makes repeated calls no-ops. NONE uses a zero-length value tween
		/// only to get a completion callback. TOP_TO_CENTER slides up by the panel height plus 10
		/// in 0.5 s, and SCALE shrinks to 0.1 in 0.25 s while fading.
		/// </summary>
		protected virtual void Close()
		{
			try
			{
				if (this._isClosing) { return; }
				this._isClosing = true;
				LeanTween.cancel(WidgetContainer.gameObject);
				DialogManager.UnregisterShowingDialog(_widgetDialogBody);
				LTDescr ltd = null;
				switch(this._animationType)
				{
				case AnimationType.NONE:
					ltd = LeanTween.value(WidgetContainer.gameObject, 1, 1, 0);
					break;
				case AnimationType.TOP_TO_CENTER:
					ltd = LeanTween.moveLocalY(WidgetContainer.gameObject, WidgetContainer.localPosition.y + _panel.height + 10f, ANIMATION_DURATION_SLIDE).setEase(LeanTweenType.easeInExpo);
					break;
				case AnimationType.SCALE:
					WidgetContainer.localScale = Vector3.one;
					ltd = LeanTween.scale(WidgetContainer.gameObject, ANIMATION_SCALE_FROM, ANIMATION_DURATION_SCALE).setEase(LeanTweenType.easeInExpo);
					if (_widgetContainer != null)
					{
						try
						{
							_widgetContainer.alpha = 1;
							LeanTween.value(WidgetContainer.gameObject, 1, 0, ANIMATION_DURATION_SCALE).setEase(LeanTweenType.linear).setOnUpdate(
								(float v) =>
								{
									try { _widgetContainer.alpha = v; }
									catch (Exception err) { ExceptionManager.ProcessException(err); }
								}
							);
						}
						catch (Exception err) { ExceptionManager.ProcessException(err); }
					}
					break;
				}
				// The callback and the destroy each have their own try, so a throwing callback
				// still lets the object be destroyed.
				ltd.setOnComplete(() =>
				{
					try 
					{ 
						if (_actionOnFinish != null) 
						{ 
							_actionOnFinish(_dialogResult, _data); 
						} 
					}
					catch (Exception err) { ExceptionManager.ProcessException(err); }
					try { NGUITools.Destroy(this.gameObject); }
					catch (Exception err) { ExceptionManager.ProcessException(err); }
				});
			}
			catch (Exception err) { ExceptionManager.ProcessException(err); }
		}

		protected virtual void CloseOnCancel()
		{
			this.Close();
		}

		/// <summary>
		/// The body's SetResultDataCallback points here, so the body can stash data before closing.
		/// Its OnClosed handler later replaces _data with the data passed to Close.
		/// </summary>
		protected virtual void SetResultData(object data)
		{
			this._data = data;
		}

		/// <summary>
		/// The transform every entry and exit tween moves or scales.
		/// </summary>
		public Transform WidgetContainer;
		public UIWidget WindowMain;
		public UILabel LabelTitle;
		public DialogDimScreen DimScreen;
		public UISprite BackgroundSprite;
		public UISprite HeaderSprite;
		/// <summary>
		/// These two values are what _actionOnFinish receives on completion.
		/// </summary>
		protected object _data;
		protected Int32 _dialogResult;
		protected Action<int, object> _actionOnFinish;
		protected DialogBody _widgetDialogBody;
		protected UIPanel _panel;
		private Boolean _isInit;
		/// <summary>
		/// Set by Close and cleared by Show. It blocks both a second Close and the entry animation.
		/// </summary>
		private Boolean _isClosing;
		private UIWidget _widgetContainer;
		private UIWidget _widgetBody;
		private void OnDimScreenClicked()
		{
			CloseOnCancel();
		}

		/// <summary>
		/// Tween durations in seconds: 0.5 for the slide and 0.25 for the scale.
		/// </summary>
		private const float ANIMATION_DURATION_SLIDE = 500f / 1000f;
		private const float ANIMATION_DURATION_SCALE = 250f / 1000f;
		private static readonly Vector3 ANIMATION_SCALE_FROM = new Vector3(0.1f, 0.1f, 1f);
		public enum AnimationType
		{
			NONE,
			TOP_TO_CENTER,
			SCALE,
		}

		/// <summary>
		/// A static counter shared by all dialogs and never reset. Each call advances it by 1000,
		/// so the first returns 11000 and the next 12000.
		/// </summary>
		private static Int32 _offsetDepthIndex = 10000;
		private const Int32 STEP_DEPTH_INDEX = 1000;
		private static Int32 GetDepthIndexOffset()
		{
			Int32 value = _offsetDepthIndex;
			value += STEP_DEPTH_INDEX;
			_offsetDepthIndex += STEP_DEPTH_INDEX;
			return value;
		}

		/// <summary>
		/// Compares the largest UpdateOnceCount among the components on WindowMain's own transform
		/// with the one on the body's root. If the body's is larger, every MyMonoBehaviour under
		/// this dialog gets the difference plus 2. For example, window 1 and body 3 add 4 to each.
		/// </summary>
		private void UpdateMyMonoBehaviour(DialogBody widget)
		{
			Int32 iOldCount = GetMaxUpdateCount(WindowMain.transform);
			Int32 iNewCount = GetMaxUpdateCount(widget.transform);
			if (iNewCount <= iOldCount) { return; }
			UpdateMyMonoBehaviour(this.transform, iNewCount - iOldCount + 2);	// +2 execute more 1 time to ensure everthing was set
		}

		/// <summary>
		/// Depth-first walk that adds the offset to every MyMonoBehaviour on trans and all of its
		/// descendants.
		/// </summary>
		private void UpdateMyMonoBehaviour(Transform trans, Int32 offset)
		{
			try
			{
				MyMonoBehaviour[] aMMB = trans.GetComponents<MyMonoBehaviour>();
				if (aMMB != null)
				{
					foreach(MyMonoBehaviour mmb in aMMB)
					{
						mmb.UpdateOnceCount += offset;
					}
				}
				for (Int32 i = 0, iMax = trans.childCount; i < iMax; i++)
				{
					UpdateMyMonoBehaviour(trans.GetChild(i), offset);
				}
			}
			catch (Exception err) { ExceptionManager.ProcessException(err); }
		}

		/// <summary>
		/// Looks only at components on trans itself, not its children. Returns 0 when there are
		/// none or on error.
		/// </summary>
		private Int32 GetMaxUpdateCount(Transform trans)
		{
			try
			{
				MyMonoBehaviour[] aMMB = trans.GetComponents<MyMonoBehaviour>();
				if (aMMB == null || aMMB.Length <= 0) { return 0; }
				Int32 iRet = 0;
				foreach(MyMonoBehaviour mmb in aMMB)
				{
					iRet = Mathf.Max(iRet, mmb.UpdateOnceCount);
				}
				return iRet;
			}
			catch (Exception err) 
			{ 
				ExceptionManager.ProcessException(err);
				return 0;
			}
		}
	}
}
