/*
 * List row that shows its string data in a label. SetData returns this row even when filling the
 * label fails.
 */
namespace com.melnezo.garvibex.unity.widgets.dialog
{
	using System;

	using com.melnezo.garvibex.core.share;
	using com.melnezo.garvibex.unity.widgets.list;

	using UnityEngine;

	public class ComboListItemTemplate : MyUIWrapContentItem
	{
		public UILabel Label;

		public override MyUIWrapContentItem SetData(object data, int index)
		{
			try
			{
				base.SetData(data, index);

				var d = GetData<string>();
				Label.text = d;
			}
			catch (Exception e)
			{
				ExceptionManager.ProcessException(e);
			}

			return this;
		}
	}
}
