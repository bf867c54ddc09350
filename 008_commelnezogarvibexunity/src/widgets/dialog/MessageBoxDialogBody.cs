/*
 * Fills a message-box dialog: callers chain SetTitle, SetMessage, SetTextColor, SetTextAlignment
 * and SetButtons on the same instance. SetButtons stores the button set in _buttons, hides all
 * three buttons, then shows and labels the ones that set needs and links them for left/right key
 * navigation. Button clicks and Escape or Enter in Update are turned into a MessageBoxDialogResult
 * through _buttons and passed to Close. On LateReposition, Setup sizes the label, body, header,
 * footer and window from the printed text, and then the scroll view is reset. Most methods send
 * exceptions to ExceptionManager.ProcessException instead of letting them escape.
 */
using System;
using com.melnezo.garvibex.core.client.unity.threading;
using com.melnezo.garvibex.core.share;
using com.melnezo.garvibex.unity.common;
using UnityEngine;

namespace com.melnezo.garvibex.unity.widgets.dialog
{
	public class MessageBoxDialogBody : DialogBody
	{
		/// <summary>
		/// Shared by every message box: SetUpButtons falls back to it when SetButtons gets no
		/// localize function. The default returns the text unchanged, so buttons read "OK",
		/// "Cancel" and so on.
		/// </summary>
		[Tooltip("Set this to a custom function that will be used to localize the button texts.")]
		public static Func<string, string> Localize = (string sourcestring) => sourcestring;

		/// <summary>
		/// Button set chosen by the last SetButtons call; the three click handlers read it to
		/// decide which result a button or key stands for.
		/// </summary>
		private MessageBoxButtons _buttons;
		public UIScrollView ScrollView;
		public UIWidget	Header;
		public UIWidget Body;
		public UIWidget Footer;
		public UILabel	lblBody;
		public UILabel	lblHeader;
		public UIWidget SpriteHeader;

		public UIButton	Button1;
		public UIButton	Button2;
		public UIButton	Button3;

		protected override void InitStart()
		{
		  try
		  {
			base.InitStart();
	
			// Starting width of two thirds of the screen, so the text wraps before it is measured;
			// Setup later narrows it to the printed width plus 10 (for example, 1200 wide gives
			// 800).
			lblBody.width = Definition.ScreenWidth * 2 / 3;
		  }
		  catch (Exception ex)
		  {
			ExceptionManager.ProcessException(ex);
		  }
		}

		protected override void Update()
		{
		  try
		  {
			  base.Update();
			  // Escape is checked first, so if both keys go down in the same frame the cancel
			  // result wins.
			  if (Input.GetKeyDown( KeyCode.Escape))
				OnButtonClickToCancel();
				else if( Input.GetKeyDown( KeyCode.Return) || Input.GetKeyDown( KeyCode.KeypadEnter))
				OnButtonClickToOK();
				} catch( Exception ex)
				{
						ExceptionManager.ProcessException( ex);
			        }
		}

		protected override void LateReposition()
		{
			try
			{
				base.LateReposition();
				// Setup runs after the base layout, so the sizes it sets are the final ones for
				// this pass.
				Setup();

				// Queued after Setup so the scroll view reset works from the sizes that were just
				// set.
				UnityThread.Run(new object(), () => ScrollView.ResetPosition());
			}
			catch (Exception ex)
			{
				ExceptionManager.ProcessException(ex);
			}
		}

		public MessageBoxDialogBody SetTextAlignment( NGUIText.Alignment align)
	{
	  lblBody.alignment = align;
			return this;
	}

		public MessageBoxDialogBody SetTextColor( Color color)
	{
	  lblBody.color = color;
			return this;
	}

		public MessageBoxDialogBody SetTitle(string title)
		{
			lblHeader.text = title;
			return this;
		}

		public MessageBoxDialogBody SetMessage(string message)
		{
			// Prepends an NGUI color tag, so the message starts in that color whatever text is
			// passed.
			lblBody.text = string.Format( "[000000FF]{0}", message);
			return this;
		}

		public MessageBoxDialogBody SetButtons( MessageBoxButtons buttons = MessageBoxButtons.OK, Func<string, string> localize = null)
		{
			_buttons = buttons;

      // All three are hidden first, so buttons left over from an earlier SetButtons call don't
      // stay visible.
      NGUITools.SetActive( Button1.gameObject, false);
      NGUITools.SetActive( Button2.gameObject, false);
      NGUITools.SetActive( Button3.gameObject, false);

      SetUpButtons( buttons, localize);

			// Gives keyboard focus to Button1, which is the first visible button in every set the
			// switch handles.
			UICamera.selectedObject = Button1.gameObject;

			return this;
		}

		private void Setup()
		{
	  try
	  {
		if (Application.isEditor && !Application.isPlaying) // skip this function when Editor is not playing (i don't why it is call but this logic is added to skip)
		  return;

				// Trace for a 1200x800 screen: width 800, height 400, minWidth 600; a printed size
				// of 500x120 shrinks these to 500 and 120, and the floor then raises the width
				// back to 600.
				var width = Definition.ScreenWidth * 2 / 3;
				var height = Definition.ScreenHeight / 2;
				var minWidth = Definition.ScreenWidth / 2;
				var printedSize = lblBody.printedSize;

				// The body shrinks to fit short text but never grows past two thirds of the screen
				// width or half of its height.
				if (width > Mathf.RoundToInt(printedSize.x))
					width = Mathf.RoundToInt(printedSize.x);

				if (height > Mathf.RoundToInt(printedSize.y))
					height = Mathf.RoundToInt(printedSize.y);

				if (width < minWidth)
					width = minWidth;

				var margin = 20;

				////////////////////////////////////////////////
				// Body
				lblBody.width = width + 10;
				// Continuing the trace: lblBody 610 wide, Body 660x160, and the window 680 wide
				// and 160 plus the footer and header heights tall.
				Body.width = (width + margin * 3);
				Body.height = (height + margin * 2);

				////////////////////////////////////////////////
				// FOOTER
				Footer.width = Body.width;

				////////////////////////////////////////////////
				// HEADER
				Header.width = Body.width;

				////////////////////////////////////////////////
				// WINDOW
				const int bgMargin = 10;
				// The window is this object's own UIWidget; it is 10 wider than the body on each
				// side and as tall as the header, body and footer together.
				var window = GetComponent<UIWidget>();
		window.width = Body.width + bgMargin * 2;
		window.height = Body.height + Footer.height + Header.height;

		var printedSize1 = lblHeader.printedSize;
				// The header sprite is 1.4 times as wide as the printed title and twice as tall,
				// so it follows the title's length.
				SpriteHeader.width = Mathf.RoundToInt(printedSize1.x * 1.4f);
				SpriteHeader.height = Mathf.RoundToInt(printedSize1.y * 2);
		}
	  catch (Exception ex)
	  {
		ExceptionManager.ProcessException(ex);
	  }
		}

		private void SetUpButtons( MessageBoxButtons buttons, Func<string, string> localize = null)
		{
	  try
	  {
		// A localize function passed per call wins over the static Localize.
		if (localize == null)
		  localize = Localize;

                switch( buttons)
                {
                    case MessageBoxButtons.OK:

                        ShowButton( Button1, localize( "OK"));
                        // With a single button, left and right both point back at Button1, so
                        // navigation stays put.
                        Button1.GetComponent<UIKeyNavigation>().onLeft = Button1.gameObject;
                        Button1.GetComponent<UIKeyNavigation>().onRight = Button1.gameObject;
                        break;

                    case MessageBoxButtons.OKCancel:

                        ShowButton( Button1, localize( "OK"));
                        ShowButton( Button2, localize( "Cancel"));
                        // With two buttons, left and right both jump to the other button.
                        Button1.GetComponent<UIKeyNavigation>().onLeft = Button2.gameObject;
                        Button1.GetComponent<UIKeyNavigation>().onRight = Button2.gameObject;
                        Button2.GetComponent<UIKeyNavigation>().onRight = Button1.gameObject;
                        Button2.GetComponent<UIKeyNavigation>().onLeft = Button1.gameObject;
                        break;

                    case MessageBoxButtons.YesNo:						
				
                        ShowButton( Button1, localize( "Yes"));
                        ShowButton( Button2, localize( "No"));
                        Button1.GetComponent<UIKeyNavigation>().onLeft = Button2.gameObject;
                        Button1.GetComponent<UIKeyNavigation>().onRight = Button2.gameObject;
                        Button2.GetComponent<UIKeyNavigation>().onRight = Button1.gameObject;
                        Button2.GetComponent<UIKeyNavigation>().onLeft = Button1.gameObject;
                        break;

                    case MessageBoxButtons.RetryCancel:
						
                        ShowButton( Button1, localize( "Retry"));
                        ShowButton( Button2, localize( "Cancel"));
                        Button1.GetComponent<UIKeyNavigation>().onLeft = Button2.gameObject;
                        Button1.GetComponent<UIKeyNavigation>().onRight = Button2.gameObject;
                        Button2.GetComponent<UIKeyNavigation>().onRight = Button1.gameObject;
                        Button2.GetComponent<UIKeyNavigation>().onLeft = Button1.gameObject;
                        break;

                    case MessageBoxButtons.YesNoCancel:
						
                        ShowButton( Button1, localize( "Yes"));
                        ShowButton( Button2, localize( "No"));
                        ShowButton( Button3, localize( "Cancel"));
                        // With three buttons, moving right goes 1 to 2 to 3 and back to 1.
                        Button1.GetComponent<UIKeyNavigation>().onLeft = Button3.gameObject;
                        Button1.GetComponent<UIKeyNavigation>().onRight = Button2.gameObject;
                        Button2.GetComponent<UIKeyNavigation>().onLeft = Button1.gameObject;
                        Button2.GetComponent<UIKeyNavigation>().onRight = Button3.gameObject;
                        Button3.GetComponent<UIKeyNavigation>().onLeft = Button1.gameObject;
                        Button3.GetComponent<UIKeyNavigation>().onRight = Button1.gameObject;
                        break;

                    case MessageBoxButtons.AbortRetryIgnore:
						
                        ShowButton( Button1, localize( "Abort"));
                        ShowButton( Button2, localize( "Retry"));
                        ShowButton( Button3, localize( "Ignore"));
                        Button1.GetComponent<UIKeyNavigation>().onLeft = Button3.gameObject;
                        Button1.GetComponent<UIKeyNavigation>().onRight = Button2.gameObject;
                        Button2.GetComponent<UIKeyNavigation>().onLeft = Button1.gameObject;
                        Button2.GetComponent<UIKeyNavigation>().onRight = Button3.gameObject;
                        Button3.GetComponent<UIKeyNavigation>().onLeft = Button1.gameObject;
                        Button3.GetComponent<UIKeyNavigation>().onRight = Button1.gameObject;
                        break;
                }
		}
	  catch (Exception ex)
	  {
		ExceptionManager.ProcessException(ex);
	  }
		}

		/// <summary>
		/// Activates the button and writes the text into the first UILabel found in its children,
		/// so each button prefab must have one.
		/// </summary>
		private void ShowButton( UIButton button, string text)
		{
			NGUITools.SetActive( button.gameObject, true);
			button.GetComponentInChildren<UILabel>().text = text;
		}

        /// <summary>
        /// Index 1 is the first (affirmative) button. For two-button sets any other index gives the
        /// second result, and for three-button sets index 2 gives the middle result and any other
        /// index gives the last. The OK set returns OK for any index, and an unknown set returns
        /// CANCEL.
        /// </summary>
        private void OnButtonClick( int index)
		{
	  try
	  {
		int dialogResult;

		switch (_buttons)
		{
		  case MessageBoxButtons.OK:
			dialogResult = (int)MessageBoxDialogResult.OK;
			break;

		  case MessageBoxButtons.OKCancel:

			switch (index)
			{
								case 1:
									dialogResult = (int)MessageBoxDialogResult.OK;
									break;
				default:
									dialogResult = (int)MessageBoxDialogResult.CANCEL;
									break;
							}
							break;

		  case MessageBoxButtons.YesNo:

			dialogResult = (int)(index == 1 ? MessageBoxDialogResult.YES : MessageBoxDialogResult.NO);
			break;

		  case MessageBoxButtons.RetryCancel:

			switch( index)
							{
								case 1:
									dialogResult = (int)MessageBoxDialogResult.RETRY;
									break;
				default:
									dialogResult = (int)MessageBoxDialogResult.CANCEL;
									break;
							}
							break;

		  case MessageBoxButtons.YesNoCancel:

						switch (index)
			{
								case 1:
									dialogResult = (int)MessageBoxDialogResult.YES;
									break;

								case 2:
									dialogResult = (int)MessageBoxDialogResult.NO;
									break;

								default:
									dialogResult = (int)MessageBoxDialogResult.CANCEL;
									break;
							}
				
						break;

		  case MessageBoxButtons.AbortRetryIgnore:
			switch( index)
							{
								case 1:
									dialogResult = (int)MessageBoxDialogResult.ABORT;
									break;

								case 2:
									dialogResult = (int)MessageBoxDialogResult.RETRY;
									break;

								default:
									dialogResult = (int)MessageBoxDialogResult.IGNORE;
									break;
							}

						break;

		  default:
			dialogResult = (int)MessageBoxDialogResult.CANCEL;
			break;
						}

						Close( dialogResult);
				} catch( Exception ex)
				{
						ExceptionManager.ProcessException( ex);
					}
		}

        /// <summary>
        /// Enter gives the same result as clicking the first button of the current set.
        /// </summary>
        private void OnButtonClickToOK()
		{
	  try
	  {
		int dialogResult;

		switch (_buttons)
		{
		  case MessageBoxButtons.OK:
			dialogResult = (int)MessageBoxDialogResult.OK;
			break;

		  case MessageBoxButtons.OKCancel:

			dialogResult = (int)MessageBoxDialogResult.OK;
			break;

		  case MessageBoxButtons.YesNo:
			dialogResult = (int)MessageBoxDialogResult.YES;
			break;

		  case MessageBoxButtons.RetryCancel:
			dialogResult = (int)MessageBoxDialogResult.RETRY;
			break;

		  case MessageBoxButtons.YesNoCancel:
			dialogResult = (int)MessageBoxDialogResult.YES;
			break;

		  case MessageBoxButtons.AbortRetryIgnore:
			dialogResult = (int)MessageBoxDialogResult.ABORT;
			break;

		  default:
			dialogResult = (int)MessageBoxDialogResult.CANCEL;
			break;
						}

						Close(dialogResult);
			  }
	  catch (Exception ex)
	  {
		ExceptionManager.ProcessException(ex);
	  }
		}

		/// <summary>
		/// Escape gives the result of the set's last button. The OK-only set returns OK, since it
		/// has nothing else to offer.
		/// </summary>
		private void OnButtonClickToCancel()
		{
	  try
	  {
		int dialogResult;

		switch (_buttons)
		{
		  case MessageBoxButtons.OK:
			dialogResult = (int)MessageBoxDialogResult.OK;
			break;

		  case MessageBoxButtons.OKCancel:
			dialogResult = (int)MessageBoxDialogResult.CANCEL;
			break;

		  case MessageBoxButtons.YesNo:
			dialogResult = (int)MessageBoxDialogResult.NO;
			break;

		  case MessageBoxButtons.RetryCancel:
			dialogResult = (int)MessageBoxDialogResult.CANCEL;
			break;

		  case MessageBoxButtons.YesNoCancel:
			dialogResult = (int)MessageBoxDialogResult.CANCEL;
			break;

		  case MessageBoxButtons.AbortRetryIgnore:
			dialogResult = (int)MessageBoxDialogResult.IGNORE;
			break;

		  default:
			dialogResult = (int)MessageBoxDialogResult.CANCEL;
			break;
						}

						Close(dialogResult);
			  }
	  catch (Exception ex)
	  {
		ExceptionManager.ProcessException(ex);
	  }
		}

		/// <summary>
		/// Public so button click events can call them; the number is the button's position in
		/// Button1..Button3.
		/// </summary>
		public void OnButton1Click() { OnButtonClick(1); }
		public void OnButton2Click() { OnButtonClick(2); }
		public void OnButton3Click() { OnButtonClick(3); }
	}
}
