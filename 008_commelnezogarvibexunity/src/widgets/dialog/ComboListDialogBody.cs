/*
 * A dialog body whose scroll list closes the dialog when an item is picked and returns that item's
 * string.
 */
namespace com.melnezo.garvibex.unity.widgets.dialog
{
	using System;

	using com.melnezo.garvibex.core.share;
	using com.melnezo.garvibex.unity.widgets.list;

	using UnityEngine;

	public class ComboListDialogBody : DialogBody
	{
		public ScrollList ComboList;

		protected override void InitStart()
		{
			try
			{
				base.InitStart();

				ComboList.OnClicked = OnItemClicked;
			}
			catch (Exception e)
			{
				ExceptionManager.ProcessException(e);
			}
		}

		private void OnItemClicked(MyUIWrapContentItem arg)
		{
			try
			{
				if (arg == null)
				{
					// A missing item or an empty string closes with -1. Otherwise the dialog
					// closes with 3, the OK result, and passes the string as data.
					Close(-1);
					return;
				}

				var s = arg.GetData<string>();
				if (string.IsNullOrEmpty(s))
				{
					Close(-1);
					return;
				}

				// return the selected item
				Close(3, s);
			}
			catch (Exception e)
			{
				ExceptionManager.ProcessException(e);
			}
		}
	}
}
