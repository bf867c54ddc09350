/*
 * Holds a shop item's id, price and gold amount, which change only through Set; Set returns the
 * same object, and Clone returns a new object with the same three values.
 */
using System;

namespace com.melnezo.garvibex.unity.shop
{
    public class ItemData
    {
        public ItemData()
        {

        }
        public String ItemId { get; private set; }
        public long PriceGold { get; private set; }
        public long ByGold { get; private set; }

        public ItemData Clone()
        {
            ItemData item = new ItemData();
            item.Set(this.ItemId, this.PriceGold, this.ByGold);
            return item;
        }

        public ItemData Set(string itemId,long priceGold,long byGold)
        {
            this.ItemId = itemId;
            this.PriceGold = priceGold;
            this.ByGold = byGold;
            return this;
        }
        

    }
}
