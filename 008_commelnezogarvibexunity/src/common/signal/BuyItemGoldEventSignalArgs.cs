/*
 * Purchase result: item id, transaction info, success flag and failure reason.
 */
using UnityEngine.Purchasing;

namespace com.melnezo.garvibex.unity.common.signal
{
	public class BuyItemGoldEventSignalArgs
	{
		public string ItemId;
		public string IAP_TransactionInfo;
		public bool IsSuccess;
        public PurchaseFailureReason FailReason;
	}
}
