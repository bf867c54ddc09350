/*
 * Dialog body that collects single-line or multi-line text. It closes with OK and the entered
 * string, or with Cancel and null. SetData fills both inputs the same way but shows only the
 * chosen one and sizes the widget from the screen. OnOKButtonClicked runs the optional validator
 * before closing.
 */
using System;
using com.melnezo.garvibex.core.client.unity.extensions;
using com.melnezo.garvibex.core.share;
using com.melnezo.garvibex.core.share.extensions;
using com.melnezo.garvibex.unity.common;
using com.melnezo.garvibex.unity.widgets.input;
using com.melnezo.garvibex.unity.widgets.panel;
using com.melnezo.garvibex.unity.widgets.tooltip;
using DraviNex.ClientUnity.HSocket;
using UnityEngine;

namespace com.melnezo.garvibex.unity.widgets.dialog
{
	public class InputBodyDialog : DialogBody
	{
		public UILabel DescriptionLabel;
		public UIInput BodySingleTextBox;
		public UIInput BodyMultiTextBox;
		public GameObject FooterSeparator;
		public GameObject FooterCancelButton;

		public delegate string ValidatorFunction(string text);
		private ValidatorFunction _validator;
		private Boolean _isSingleInput = true;

		/// <summary>
		/// Width is half the screen width, and height is 40 % of the screen height for single-line
		/// input or 50 % for multi-line. For example, a 1280 by 720 screen with single input gives
		/// 640 by 288. The visible input receives focus.
		/// </summary>
		public void SetData(string description, String bodyText, String bodyTextHolder, Boolean isSingleInput, Boolean useCancelButton, Int32 maxLength, ValidatorFunction validator)
		{
			try
			{
				this._validator = validator;
				this._isSingleInput = isSingleInput;
				this.DefaultCancelResult = (Int32)DialogResult.Cancel;

				this.DescriptionLabel.text = description;
				this.BodySingleTextBox.value = bodyText;
				this.BodySingleTextBox.label.text = bodyTextHolder;
				this.BodySingleTextBox.characterLimit = maxLength;
				this.BodyMultiTextBox.value = bodyText;
				this.BodyMultiTextBox.label.text = bodyTextHolder;
				this.BodyMultiTextBox.characterLimit = maxLength;
				NGUITools.SetActive(BodySingleTextBox.gameObject, isSingleInput);
				NGUITools.SetActive(BodyMultiTextBox.gameObject, !isSingleInput);
				NGUITools.SetActive(this.FooterSeparator, useCancelButton);
				NGUITools.SetActive(this.FooterCancelButton, useCancelButton);
				UIWidget widget = this.GetComponent<UIWidget>();
				widget.width = Mathf.RoundToInt(Definition.ScreenWidth * 0.5f);
				widget.height = Mathf.RoundToInt(Definition.ScreenHeight * (isSingleInput ? 0.4f : 0.5f));
				Definition.SetFocus((isSingleInput ? BodySingleTextBox.gameObject : BodyMultiTextBox.gameObject));
			}
			catch (Exception err) { ExceptionManager.ProcessException(err); }
		}

		/// <summary>
		/// The value is read from InputValueManager by the input's name. A null validator message
		/// accepts the value. Any other message keeps the dialog open and refocuses the input, and
		/// an empty message does so without a tooltip. A non-empty message appears as a tooltip 20
		/// units above the input, drawn 500 depths above the panel, wrapped at a third of the
		/// screen width and faded in.
		/// </summary>
		public void OnOKButtonClicked()
		{
			try
			{
				var input = (_isSingleInput) ? BodySingleTextBox : BodyMultiTextBox;
				var value = InputValueManager.Get(input.name).ConvertString();
				if (_validator != null)
				{
					var message = _validator(value);
					if (message != null)
					{
						GameObject goTarget = (_isSingleInput ? BodySingleTextBox.gameObject : BodyMultiTextBox.gameObject);
						Definition.SetFocus(goTarget);
						if (message != string.Empty)
						{
							UIPanel uiPanel = NGUITools.FindInParents<UIPanel>(this.gameObject);
							var tt = TooltipManager.CreateTooltipLabel(uiPanel.gameObject)
											.SetChildrenPivot(UIWidget.Pivot.Bottom)
											.SetText(message, Definition.ScreenWidth / 3)
											;
							NormalizeDepth.Normalize(tt.gameObject, uiPanel.depth + 500);
							Vector3 posTop = TooltipManager.GetLocalPosition(goTarget, UIWidget.Pivot.Top);
							posTop = new Vector3(posTop.x, posTop.y + 20f, posTop.z);
							tt.Move(posTop, posTop, 0, false).Alpha(0, 1, 250);
						}
						return;
					}
				}
				Close((Int32)DialogResult.OK, value);
			}
			catch (Exception err) { ExceptionManager.ProcessException(err); }
		}

		/// <summary>
		/// Closes with Cancel and null data, the same result SetData sets as DefaultCancelResult.
		/// </summary>
		public void OnCancelButtonClicked()
		{
			try
			{
				Close((Int32)DialogResult.Cancel, null);
			}
			catch (Exception err) { ExceptionManager.ProcessException(err); }
		}
	}
}
