/*
 * Renders one row of a wrapped list as two MagicItemTemplate cells and turns a click on either
 * cell into a MagicItemSignalArgs dispatch. SetData pulls a MagicItemRowInfo from the data the
 * list supplies and passes each half to its cell. When the row has no second item, the second cell
 * is hidden.
 */
using com.melnezo.garvibex.core.share;
using com.melnezo.garvibex.core.share.signal;
using com.melnezo.garvibex.unity.play.signal;
using com.melnezo.garvibex.unity.widgets;
using System;
using UnityEngine;

namespace com.melnezo.garvibex.unity.play
{
    public class MagicItemRowTemplate : MyUIWrapContentItem
    {
        public class MagicItemRowInfo
        {
            public MagicItemTemplate.MagicItemInfo Item0;
            public MagicItemTemplate.MagicItemInfo Item1;
        }

        public MagicItemTemplate Item0;
        public MagicItemTemplate Item1;

        private MagicItemRowInfo _info;

        private void Awake()
        {
            // Both cells share one handler, and OnDestroy clears the delegates again.
            Item0.OnClicked = OnClicked;
            Item1.OnClicked = OnClicked;
        }

        private void OnDestroy()
        {
            Item0.OnClicked = null;
            Item1.OnClicked = null;
        }

        public override MyUIWrapContentItem SetData(object data, int index)
        {
            try
            {
                base.SetData(data, index);
                this._info = this.GetData<MagicItemRowInfo>();
                if (_info == null) return this;
                Item0.SetData(_info.Item0);
                Item1.SetData(_info.Item1);
                // A null Item1 means the row holds a single item, so its cell is deactivated; a
                // later row with two items turns it back on.
                NGUITools.SetActive(Item1.gameObject, _info.Item1 != null);
            }
            catch (Exception ex) { ExceptionManager.ProcessException(ex); }
            return this;
        }

        private void OnClicked(MagicItemTemplate.MagicItemInfo info)
        {
            // The clicked cell is picked by the parity of the item's Index: an even Index such as
            // 4 maps to Item0, and an odd one such as 5 maps to Item1.
            SignalManager.GetSignal<MagicItemSignalArgs>().Dispatch(new MagicItemSignalArgs 
            {
                RowInfo = this._info,
                ItemInfo = info,
                Item = info.Index % 2 == 0 ? Item0 : Item1
            });
        }
    }
}
