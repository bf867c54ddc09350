/*
 * Runs a rewarded-ad chip bonus kept in local storage under "LSto_GgAdmob_BonusAccumChip".
 * GgAdmob_FuncCm_RewardVideoRewarded adds a fixed amount to the stored count, capped at
 * CMyGgAdmob.RewardVideo_nMaxBonus. GgAdmob_GetAdBonus_ClaimGold sends that count to the server
 * once it reaches 100. GgAdmob_GetAdBonus_CheckAndShowVideo puts the caller's callbacks on the
 * shared CMyGlobalData.GgAdmob_Handler before asking it to show a video. Exceptions in the first
 * three methods go to ExceptionManager, not to the caller.
 */
using System;

using com.melnezo.garvibex.core.client.collections.generic;
using com.melnezo.garvibex.core.client.network;
using com.melnezo.garvibex.core.share;
using com.melnezo.garvibex.core.share.extensions;
using com.melnezo.garvibex.unity.common.command;
using com.melnezo.garvibex.unity.widgets.dialog;

using UnityEngine;

namespace com.melnezo.garvibex.unity.common {
    public class BizUtils {
        public BizUtils() {
        }

        /// <summary>
        /// Returns true once the command has been handed to the network manager, not when the
        /// server grants it. A count under 100 or any exception gives false, and nothing here
        /// resets the stored count.
        /// </summary>
        public static bool GgAdmob_GetAdBonus_ClaimGold(AbstractNetworkManager netmng, OnServerResponseHandler funccbOnGetAdBonusResponse) {
            try {
                int nBonusAccumChip = LocalStorage.GetInt32("LSto_GgAdmob_BonusAccumChip", 0);
                if (nBonusAccumChip < 100) return false;

                // The payload is the server time to the second, a bar, then the count: a count of
                // 5000 gives the time followed by "|5000". The hash is built over that exact
                // string.
                var strDate = netmng.ServerTime.Value.ToString("yyyy-MM-dd HH:mm:ss")+"|"+nBonusAccumChip;
                string strHash = strDate.GetSimpleHash();
                
                var getAdBonusCmd = new GetAdBonusCommand(strDate, strHash);
                netmng.Execute(getAdBonusCmd, funccbOnGetAdBonusResponse);

                return true;
            }
            catch (Exception ex) {
                ExceptionManager.ProcessException(ex);
                return false;
            }
        }

        public static void GgAdmob_GetAdBonus_CheckAndShowVideo(Action actcbRewardVideoClosed, Action<string, double> actcbRewardVideoRewarded) {
            try {
                if (CMyGlobalData.GgAdmob_Handler.IsRewardVideoEnableToShow() == false) {
                    string strTile = CMyLanguage.GetMsgWithFormat(CMyLanguage.Cm_Sys_Inform);
                    string strMsg = CMyLanguage.GetMsgWithFormat(CMyLanguage.M123_AdsBonus_CannotLoadAds);
                    CMyUtils.ShowMsgBox(strMsg, strTile);
                    return;
                }

                // Callbacks are set before the show call so the handler already holds them when
                // the video ends. Each call replaces the previous pair.
                CMyGlobalData.GgAdmob_Handler._actcbRewardVideoClosed = actcbRewardVideoClosed;
                CMyGlobalData.GgAdmob_Handler._actcbRewardVideoRewarded = actcbRewardVideoRewarded;
                CMyGlobalData.GgAdmob_Handler.ShowRewardVideoAd();
            }
            catch (Exception ex) {
                ExceptionManager.ProcessException(ex);
            }
        }

        public   static void    GgAdmob_FuncCm_RewardVideoRewarded(string strType, double dblAmount)
        {
            try {
                // Example: a stored 0 becomes 5000, which is then cut down to
                // RewardVideo_nMaxBonus if that is lower.
                int nBonusAmountEachTime = 5000;

                int nBonusAccumChip = LocalStorage.GetInt32("LSto_GgAdmob_BonusAccumChip", 0) + nBonusAmountEachTime;
                // A negative sum, from a negative stored value or int wraparound, is reset to 0
                // before the upper cap is applied.
                if (nBonusAccumChip < 0) {
                    nBonusAccumChip = 0;
                }

                if (nBonusAccumChip > CMyGgAdmob.RewardVideo_nMaxBonus) {
                    nBonusAccumChip = CMyGgAdmob.RewardVideo_nMaxBonus;
                }
                LocalStorage.SetInt32("LSto_GgAdmob_BonusAccumChip", nBonusAccumChip, true);
            }
            catch (Exception ex) {
                ExceptionManager.ProcessException(ex);
            }
        }

        
        public   static string   GgAdmob_Debug_ShowContents(bool bIsCleanContents) {
            string strContents = CMyGlobalData.GgAdmob_Handler.RewardVideo_strbdDebug.ToString();
            MessageBox.Show(strContents, "MyInform", MessageBoxButtons.OK, null);

            if (bIsCleanContents) {
                // Clearing happens after the read, so the returned text still holds what was
                // shown.
                CMyGlobalData.GgAdmob_Handler.RewardVideo_strbdDebug.Length = 0;
            }

            return strContents;
        }
    }
}
