/*
 * Backs a gold shop item the same way as the avatar item: SetData stores id, price and gold from a
 * shop ItemData, and OnClicked sends a fresh copy built from those fields on the
 * ItemClickEventSignalArgs signal.
 */
using com.melnezo.garvibex.core.share.signal;
using UnityEngine;

namespace com.melnezo.garvibex.unity.shop
{
    public class GoldItemTemplate : MonoBehaviour
    {
        public string ItemID;
        public long PriceGold;
        public long Gold;

        private void Awake()
        {
            try
            {
                
            }
            catch (System.Exception ex)
            {
                com.melnezo.garvibex.core.share.ExceptionManager.ProcessException(ex, null);
            }
        }

        private void OnDestroy()
        {
        }

        /// <summary>
        /// Returns early on null and keeps whatever values the fields already had.
        /// </summary>
        public void SetData(ItemData data)
        {
            try
            {
                if (data == null)
                {
                    return;
                }
                this.ItemID = data.ItemId;
                this.PriceGold = data.PriceGold;
                this.Gold = data.ByGold;
            }
            catch (System.Exception ex)
            {
                com.melnezo.garvibex.core.share.ExceptionManager.ProcessException(ex, null);
            }
        }

       
        /// <summary>
        /// A new ItemData is built from the fields, so any values edited in the inspector after
        /// SetData are the ones dispatched.
        /// </summary>
        public void OnClicked()
        {
            ItemData itemdat = new ItemData();
            itemdat.Set(ItemID, PriceGold, Gold);
            SignalManager.GetSignal<ItemClickEventSignalArgs>()
                    .Dispatch(new ItemClickEventSignalArgs { Itemdata = itemdat});
        }
    }
}
