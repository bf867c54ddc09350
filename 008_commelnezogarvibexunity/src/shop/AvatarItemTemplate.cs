/*
 * Backs an avatar shop item: SetData copies an item's id, price and gold into inspector-visible
 * fields. A click rebuilds a shop ItemData from those fields and dispatches it on the
 * ItemClickEventSignalArgs signal.
 */
using UnityEngine;

namespace com.melnezo.garvibex.unity.shop
{
    public class AvatarItemTemplate : MonoBehaviour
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
        /// A null item leaves the fields from any earlier call unchanged.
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
        /// ItemData here is the shop type, not the server one, because this class sits in the shop
        /// namespace; the payload is a new object, not the one given to SetData.
        /// </summary>
        public void OnClicked()
        {
            ItemData itemdat = new ItemData();
            itemdat.Set(ItemID, PriceGold, Gold);
            
            com.melnezo.garvibex.core.share.signal.SignalManager.GetSignal<ItemClickEventSignalArgs>()
                    .Dispatch(new ItemClickEventSignalArgs { Itemdata = itemdat });
        }
    }
}
