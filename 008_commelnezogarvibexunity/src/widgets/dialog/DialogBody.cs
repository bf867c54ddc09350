/*
 * Base for dialog content. It raises OnClosed at most once per subscription set, so the host's
 * close logic fires a single time. It can also push data to the host through
 * SetResultDataCallback, and it carries two static helpers for time differences and m:ss.fff
 * formatting.
 */
using System;
using com.melnezo.garvibex.core.client.unity.model;
using com.melnezo.garvibex.core.share;
using System.Text;
using UnityEngine;

namespace com.melnezo.garvibex.unity.widgets.dialog
{
	public class DialogBody : MyMonoBehaviour
	{
		public event Action<int, object> OnClosed;

		/// <summary>
		/// Button close codes; OK is the DialogBase.ResultType.OK the dialog's owner checks for.
		/// </summary>
		public enum EndType
		{
			BUTTON_OK_ID = (int)DialogBase.ResultType.OK,

			BUTTON_CANCEL_ID = 4
		}

		public void Close(int result)
		{
			Close(result, null);
		}

		/// <summary>
		/// Subscribers are cleared after raising, so later Close calls notify nobody.
		/// </summary>
		public virtual void Close(int result, object data)
		{
			try
			{
				if (OnClosed != null) { OnClosed(result, data); }
				OnClosed = null;
			}
			catch (Exception err) { ExceptionManager.ProcessException(err); }
		}

		public Action<object> SetResultDataCallback;
		/// <summary>
		/// The result the host seeds before closing and the one DialogManager uses when back is
		/// pressed.
		/// </summary>
		public Int32 DefaultCancelResult = -1;
		protected virtual void SetResultData(object data)
		{
			if (SetResultDataCallback != null)
			{
				SetResultDataCallback(data);
			}
		}

		public static double MyGetDiffTimeMs(DateTime dtimeFuture, DateTime dtimePast)
		{
			var dblRet = (dtimeFuture - dtimePast).TotalMilliseconds;
			return dblRet;
		}

		/// <summary>
		/// Example: 125500 ms gives iMin 2 and dblSec 5.5, formatted as "2:05.500".
		/// </summary>
		public static string MyFormatMs2Time(double dblMilliseconds)
		{
			int iMin = (int)(dblMilliseconds / 60 / 1000);
			var dblSec = (dblMilliseconds - iMin * 60 * 1000) / 1000;

			var szRet = new StringBuilder(32);
			szRet.Append(iMin)
				.Append(":")
				.AppendFormat("{0:00.000}", dblSec);
			return szRet.ToString();
		}
	}
}
