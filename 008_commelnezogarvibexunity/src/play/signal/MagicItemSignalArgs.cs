namespace com.melnezo.garvibex.unity.play.signal
{
    /// <summary>
    /// A click on a magic item: its row, the item and the cell that shows it.
    /// </summary>
    public class MagicItemSignalArgs
    {
        public MagicItemRowTemplate.MagicItemRowInfo RowInfo;

        public MagicItemTemplate.MagicItemInfo ItemInfo;

        public MagicItemTemplate Item;
    }
}
