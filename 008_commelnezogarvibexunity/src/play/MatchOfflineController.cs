/*
 * Runs a single-player match against a computer-controlled dragon by feeding game actions into
 * GameActionProcessor.INSTANCE. StartMatch queues a bracketed setup batch: it seats the player at
 * seat 0 and the dragon at seat 1 with per-map item counts and blood, starts the match, and
 * shuffles a random map. It then launches a coroutine that has the dragon attack at random
 * intervals. Signal handlers react only to the "__Offline" table and end the match through
 * StopMatch, which stops the dragon and queues an end action. Init must run before play to
 * subscribe the handlers, and Destroy unsubscribes them and stops the coroutine.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using com.melnezo.garvibex.core.client.unity.threading;
using com.melnezo.garvibex.core.share;
using com.melnezo.garvibex.core.share.signal;
using com.melnezo.garvibex.unity.common;
using com.melnezo.garvibex.unity.play.signal;
using DraviNex.ClientUnity.GamePolyline;
using UnityEngine;
using Random = System.Random;
namespace com.melnezo.garvibex.unity.play
{
    public class MatchOfflineController
    {
        /// <summary>
        /// Set by StartMatch and stamped on every queued action; both stay null until a Normal
        /// match has started.
        /// </summary>
        string _tableNo = null;
        string _matchNo = null;
        /// <summary>
        /// Handle of the running DragonAttack coroutine, kept so StopDragonAttack can stop it.
        /// </summary>
        Coroutine _coroutineDragonAttack = null;

        /// <summary>
        /// Checked by the coroutine before and after each wait, so it stops queuing attacks even
        /// when StopCoroutineNow is deferred to the Unity thread.
        /// </summary>
        bool _stopCoroutineDragonAttack = false;

        /// <summary>
        /// Static, so it is shared by all instances; each StartMatch resets it, and the attack
        /// damage grows with the time elapsed since then.
        /// </summary>
        static DateTime _StartTime;

        public MatchOfflineController()
        {
       
        }

        public void Init()
        {
            // Removing each handler before adding it keeps a repeated Init call from subscribing
            // the same handler twice.
            SignalManager.GetSignal<MatchMapEmptySignalArgs>().RemoveListener(OnMatchMapEmptySignaled);
            SignalManager.GetSignal<MatchMapEmptySignalArgs>().AddListener(OnMatchMapEmptySignaled);
            SignalManager.GetSignal<MatchTimeoutSignalArgs>().RemoveListener(OnMatchTimeoutSignaled);
            SignalManager.GetSignal<MatchTimeoutSignalArgs>().AddListener(OnMatchTimeoutSignaled);
            SignalManager.GetSignal<SeatBloodEmptySignalArgs>().RemoveListener(OnSeatBloodEmptySignaled);
            SignalManager.GetSignal<SeatBloodEmptySignalArgs>().AddListener(OnSeatBloodEmptySignaled);
        }

        public void Destroy()
        {
           SignalManager.GetSignal<MatchMapEmptySignalArgs>().RemoveListener(OnMatchMapEmptySignaled);
           SignalManager.GetSignal<MatchTimeoutSignalArgs>().RemoveListener(OnMatchTimeoutSignaled);
           SignalManager.GetSignal<SeatBloodEmptySignalArgs>().RemoveListener(OnSeatBloodEmptySignaled);
           // Also ends any dragon coroutine, so no attack actions are queued after teardown.
           StopDragonAttack();
        }

        #region 매치 시작
        /// <summary>
        /// 매치 시작
        /// </summary>
        public void StartMatch(string tableNo,EMatchType matchType,int mapType, string accountName)
        {
            try
            {
                // Only Normal matches are set up; any other type returns without queuing actions
                // or setting the table and match numbers.
                if (matchType == EMatchType.Normal)
                {
                    // The beginner guide is shown once per Normal start while the counter is
                    // positive. The message box is marshalled to the Unity thread because
                    // StartMatch may run on another thread.
                    if (CMyGlobalData.Client_nCountShowGuideForBeginner > 0)
                    {
                        CMyGlobalData.Client_nCountShowGuideForBeginner--;

                        UnityThread.Run(new object(), () =>
                        {
                            string strTitle = CMyLanguage.GetMsgWithFormat(CMyLanguage.MT01_Title_GuideForBeginner);
                            string strMsg = CMyLanguage.GetMsgWithFormat(CMyLanguage.M001_Msg_GuildForUsingSpecialItem);
                            CMyUtils.ShowMsgBox(strMsg, strTitle);
                        });
                    }

                    _tableNo = tableNo;
                    // The "N" format gives 32 hex digits without hyphens, so every match gets a
                    // fresh id.
                    _matchNo = Guid.NewGuid().ToString("N");
                    int nSeatNo = 0;
                    // BeginProcess opens the setup batch that EndProcess closes after the shuffle.
                    // The actions in between are queued in this order and should stay inside that
                    // bracket.
                    AddGameAction(new BeginProcessGameAction(AbstractGameAction.GenerateID(5), true, _tableNo, _matchNo, -1, DateTime.Now));


                    AddGameAction(new FixSeatGameAction(AbstractGameAction.GenerateID(5), true, _tableNo, _matchNo, -1, DateTime.Now));

                    int nExperience = 0;
                    int nGrowUp = 0;
                    int nBlood = 0;
                    long lScore = 100;
                    long lCredit = 100000;
                    int nLevel = 15;



                    // Player seat: seat 0 with 1500 current and maximum blood, score 100, credit
                    // 100000 and level 15. The account name serves as both id and display name.
                    SeatData seat = new SeatData().Set(nSeatNo, ESeatStatus.PLAYING, accountName, accountName, nExperience, nGrowUp, nBlood, 1500, 1500, lScore, lCredit, nLevel);
                    // Item counts come from GetitemMatchCount. For example, map 0 gives one
                    // BALLP_SINGLE and zero of each other item.
                    seat.MagicItems[EMagicItemType.BALLP_SINGLE] = new MagicItemData() { MagicItemType = EMagicItemType.BALLP_SINGLE, RemainCount = GetitemMatchCount(mapType, EMagicItemType.BALLP_SINGLE), IsInEffect = false, EndEffectTime = DateTime.MaxValue };
                    seat.MagicItems[EMagicItemType.BLOOD_SINGLE] = new MagicItemData() { MagicItemType = EMagicItemType.BLOOD_SINGLE, RemainCount = GetitemMatchCount(mapType, EMagicItemType.BLOOD_SINGLE), IsInEffect = false, EndEffectTime = DateTime.MaxValue };
                    seat.MagicItems[EMagicItemType.POWER_SINGLE] = new MagicItemData() { MagicItemType = EMagicItemType.POWER_SINGLE, RemainCount = GetitemMatchCount(mapType, EMagicItemType.POWER_SINGLE), IsInEffect = false, EndEffectTime = DateTime.MaxValue };
                    seat.MagicItems[EMagicItemType.CROSS_SINGLE] = new MagicItemData() { MagicItemType = EMagicItemType.CROSS_SINGLE, RemainCount = GetitemMatchCount(mapType, EMagicItemType.CROSS_SINGLE), IsInEffect = false, EndEffectTime = DateTime.MaxValue };
                    AddGameAction(new TakeSeatGameAction(AbstractGameAction.GenerateID(5), true, _tableNo, _matchNo, -1, DateTime.Now, seat.SeatNo, seat, 1));
                  
                    // The dragon gets a random id and uses GetDragonBlood for both its current and
                    // maximum blood, so map 5 gives 4500/4500.
                    seat = new SeatData().Set(GetDragonSeatNo(), ESeatStatus.PLAYING, Guid.NewGuid().ToString("N"), "Red Dragon", 0, 0, 0, GetDragonBlood(mapType), GetDragonBlood(mapType), 0, 0, 0);
                    seat.MagicItems[EMagicItemType.BALLP_SINGLE] = new MagicItemData() { MagicItemType = EMagicItemType.BALLP_SINGLE, RemainCount = GetitemMatchCount(mapType, EMagicItemType.BALLP_SINGLE), IsInEffect = false, EndEffectTime = DateTime.MaxValue };
                    seat.MagicItems[EMagicItemType.BLOOD_SINGLE] = new MagicItemData() { MagicItemType = EMagicItemType.BLOOD_SINGLE, RemainCount = GetitemMatchCount(mapType, EMagicItemType.BLOOD_SINGLE), IsInEffect = false, EndEffectTime = DateTime.MaxValue};
                    seat.MagicItems[EMagicItemType.POWER_SINGLE] = new MagicItemData() { MagicItemType = EMagicItemType.POWER_SINGLE, RemainCount = GetitemMatchCount(mapType, EMagicItemType.POWER_SINGLE), IsInEffect = false, EndEffectTime = DateTime.MaxValue };
                    seat.MagicItems[EMagicItemType.CROSS_SINGLE] = new MagicItemData() { MagicItemType = EMagicItemType.CROSS_SINGLE, RemainCount = GetitemMatchCount(mapType, EMagicItemType.CROSS_SINGLE), IsInEffect = false, EndEffectTime = DateTime.MaxValue };
                    AddGameAction(new TakeSeatGameAction(AbstractGameAction.GenerateID(5), true, _tableNo, _matchNo, -1, DateTime.Now, seat.SeatNo, seat, 1));

                    // Marks seat 0 as the local player's seat, matching nSeatNo used for the
                    // player and the shuffle.
                    AddGameAction(new MySeatGameAction(AbstractGameAction.GenerateID(5), false, _tableNo, _matchNo, -1, DateTime.Now, 0));
                    AddGameAction(new StartMatchGameAction(AbstractGameAction.GenerateID(5), true, _tableNo, _matchNo, -1, DateTime.Now, 0, null, 0, null, 0, 100, DateTime.Now, 480, matchType));

          
                    CMyMapManager mapMgr = new CMyMapManager(mapType);
                    byte[] byteMapXYS = null;
                    int nMapCount = 0;
                    // Fills the map byte array and its count, which are passed unchanged to the
                    // shuffle action.
                    mapMgr.Map_InitRandom(out byteMapXYS, out nMapCount);
                
                    Random random = new Random();
                    // Next has an exclusive upper bound, so the value is 0 to 59.
                    int decisionMinute = random.Next(0, 60);
                    AddGameAction(new ShuffleGameAction(AbstractGameAction.GenerateID(5), true, _tableNo, _matchNo, -1, DateTime.Now, nSeatNo, decisionMinute, nMapCount, byteMapXYS, mapType));
                    AddGameAction(new EndProcessGameAction(AbstractGameAction.GenerateID(5), true, _tableNo, _matchNo, -1, DateTime.Now));

                    // Stops any dragon from a previous match before resetting the start time, so
                    // two coroutines never attack at once.
                    StopDragonAttack();
                    _StartTime = DateTime.Now;
                    UnityThread.Run(new object(), () =>
                    {
                        // The flag is cleared on the Unity thread immediately before the new
                        // coroutine starts, after any deferred stop queued above.
                        _stopCoroutineDragonAttack = false;
                        _coroutineDragonAttack = UnityThread.StartCoroutineNow(DragonAttack(mapType));
                    });
                }
            }
            catch (Exception e)
            {
                ExceptionManager.ProcessException(e);
            }
        }
        #endregion

        #region 드래곤 행동 시작 중지
        void StopDragonAttack()
        {
            try
            {
                // Nothing to stop if no coroutine has been started.
                if (_coroutineDragonAttack != null)
                {
                    // Set first so the coroutine exits at its next check, even if the actual stop
                    // runs later.
                    _stopCoroutineDragonAttack = true;

                    // The lambda captures this local copy rather than the field. A later
                    // StartMatch that replaces the field will not have its new coroutine stopped
                    // by this deferred call.
                    Coroutine tempCoroutine = _coroutineDragonAttack;
                    // StopCoroutineNow is called directly when already on the Unity thread and is
                    // otherwise posted there.
                    if (UnityThread.IsOnUnityThread())
                    {
                        UnityThread.StopCoroutineNow(tempCoroutine);                        
                    }
                    else
                    {
                        UnityThread.Run(new object(), () =>
                        {
                            if (tempCoroutine != null)
                            {
                                UnityThread.StopCoroutineNow(tempCoroutine);
                            }
                        });
                    }
                }
            }
            catch (Exception)
            {
            }
        }
        #endregion

        #region 매치 종료
        /// <summary>
        /// 매치 종료
        /// </summary>
        public void StopMatch(bool win)
        {
            try
            {
                // The dragon is stopped first, so no attack is queued after the end action.
                StopDragonAttack();

                //게임 중 비정상 종료된 경우 처리(신호등이 QUIT이거나 시간 초과되었으나 제때 받지 못함)
                PolyDataManager polyDataManager = GameActionProcessor.INSTANCE.GetLatestDataManager<PolyDataManager>(_tableNo);
                // If the latest data already shows FINISH, a second EndMatch is not queued. This
                // matters because several signals can each call StopMatch.
                if (polyDataManager != null && polyDataManager.MatchStatus == EMatchStatus.FINISH)
                {
                    return;   
                }                
                   
                List<MatchResult> matchResults = new List<MatchResult>();
                // A single result is sent: PrizeMoney is 1 on a win and 0 on a loss.
                matchResults.Add(new MatchResult() { PrizeMoney = win ? 1 : 0, ExperienceScore = 0 });

                AddGameAction(new EndMatchGameAction(AbstractGameAction.GenerateID(5), true, _tableNo, _matchNo, -1, DateTime.Now, matchResults, DateTime.Now));
            }
            catch (Exception e)
            {
                ExceptionManager.ProcessException(e);
            }
        }
        #endregion

        #region 게임 액션 추가
        void AddGameAction(AbstractGameAction action)
        {
            GameActionProcessor.INSTANCE.Put(action);
        }
        #endregion

        #region 드래곤 행동하기
        /// <summary>
        /// Each loop waits 10 to 15 whole seconds, since the upper bound of Next is exclusive, then
        /// queues one attack from the dragon seat. The flag is checked on both sides of the wait so
        /// a stop during the wait prevents the next attack.
        /// </summary>
        IEnumerator DragonAttack(int mapType)
        {
            Random rand = new Random();
            while (true)
            {
                if (_stopCoroutineDragonAttack)
                {                     
                    break;
                }

                yield return new WaitForSeconds(rand.Next(10, 16));
                if (_stopCoroutineDragonAttack)
                {
                    break;
                }
                // Damage is recomputed for every attack, so later attacks in a long match hit
                // harder.
                AddGameAction(new AttackGameAction(AbstractGameAction.GenerateID(5), false, _tableNo, _matchNo, -1, DateTime.Now, false, GetDragonSeatNo(), -1, -1, -1, -1, GetDragonAttackDamageScore(mapType), 1.0f, 1.0f, 0, null, null, null));
            }
            yield return null;
        }
        #endregion

        #region 드래곤 공격 점수
        int GetDragonAttackDamageScore(int mapType)
        {
            switch (mapType)
            {
                // The cast applies to TotalSeconds before the integer division, so the bonus is
                // whole elapsed minutes times 5×mapType. For map 0 the multiplier is 0 and damage
                // stays 60. For map 3 after 150 s, 150/60 = 2, 2×15 = 30, giving 110 + 30 = 140.
                case 0: return 60 + (int)(DateTime.Now - _StartTime).TotalSeconds / 60 * (5 * mapType);
                case 1:
                case 2: return 100 + (int)(DateTime.Now - _StartTime).TotalSeconds / 60 * (5 * mapType);
                case 3:
                case 4: return 110 + (int)(DateTime.Now - _StartTime).TotalSeconds / 60 * (5 * mapType);
                case 5:
                case 6: return 130 + (int)(DateTime.Now - _StartTime).TotalSeconds / 60 * (5 * mapType);
                case 7:
                case 8: return 160 + (int)(DateTime.Now - _StartTime).TotalSeconds / 60 * (5 * mapType);
                case 9:
                case 10: return 180 + (int)(DateTime.Now - _StartTime).TotalSeconds / 60 * (5 * mapType);
                case 11:
                case 12: return 200 + (int)(DateTime.Now - _StartTime).TotalSeconds / 60 * (5 * mapType);
                case 13: return 240 + (int)(DateTime.Now - _StartTime).TotalSeconds / 60 * (5 * mapType);
                case 14: return 250 + (int)(DateTime.Now - _StartTime).TotalSeconds / 60 * (5 * mapType);
                // Unlisted map types get a flat 60 with no time scaling.
                default: return 60;

            }
        }
        #endregion

        #region 드래곤 혈액
        /// <summary>
        /// Base blood for the dragon by map type, rising from 3000 to 5500. Unlisted map types fall
        /// back to 3000, the same as map 0.
        /// </summary>
        int GetDragonBlood(int mapType)
        {
            switch (mapType)
            {
                case 0: return 3000;
               
                case 1:
                case 2:
                case 3:
                case 4: return 4000;
                   
                case 5:
                case 6: return 4500;
                    
                case 7:
                case 8: return 4800;
                    
                case 9:
                case 10:
                case 11:
                case 12: return 5000;
                   
                case 13: return 5200;
                   
                case 14: return 5500;
                   
                default: return 3000;

            }
        }
        #endregion

        #region 맵별 아이템보유 케릭터 수
        /// <summary>
        /// Returns how many of each magic item a seat starts with. Map 0 gives only one
        /// BALLP_SINGLE, maps 1–12 give one of each item, maps 13 and 14 give one BALLP_SINGLE and
        /// two of each other item, and unlisted maps give none.
        /// </summary>
        int GetitemMatchCount(int mapType, EMagicItemType Itemtype)
        {

            switch (mapType)
            {
                case 0: 
                    {
                        if (Itemtype == EMagicItemType.BALLP_SINGLE)
                            return 1;                        
                        else
                            return 0;
                    }
                case 1:
                case 2:
                case 3:
                case 4:
                case 5:
                case 6:
                case 7:
                case 8:
                case 9:
                case 10:
                case 11:
                case 12:
                    return 1;
                case 13:
                    {
                        if (Itemtype == EMagicItemType.BALLP_SINGLE)
                            return 1;
                        else
                            return 2;
                    }
                case 14:
                    {
                        if (Itemtype == EMagicItemType.BALLP_SINGLE)
                            return 1;
                        else
                            return 2;
                    }
                default: return 0;
               

            }
        }
        #endregion

        #region 드래곤이 앉을 좌석번호
        int GetDragonSeatNo()
        {            
            // Used both when seating the dragon and as the attacker of every dragon attack, so
            // changing it changes both.
            return 1;
        }
        #endregion

        #region 시그널_SeatBloodEmpty
        void OnSeatBloodEmptySignaled(SeatBloodEmptySignalArgs[] args)
        {
            // Returns on a null or empty argument array or a null first entry; only the first
            // entry is used.
            if(args == null || args.Length <= 0 || args[0] == null)
            {
                return;
            }         

            // Only events for the offline table are handled, so signals from other tables are
            // ignored.
            if (args[0].TableNo == "__Offline")
            {
                // The death is queued before StopMatch, so it precedes the EndMatch action in the
                // queue.
                AddGameAction(new DeadGameAction(AbstractGameAction.GenerateID(5), true, _tableNo, _matchNo, -1, DateTime.Now, args[0].SeatNo, EDeadReason.BLOOD_EMPTY));
                // The player sits at seat 0, so any other seat running out of blood means the
                // dragon died and the player wins.
                StopMatch(args[0].SeatNo != 0 ? true : false);
            }
        }      
        #endregion

        #region 매치 타임오버
        void OnMatchTimeoutSignaled(MatchTimeoutSignalArgs[] args)
        {
            // A timeout always counts as a loss for the player.
            if (args[0].TableNo == "__Offline")
            {
                StopMatch(false);                
            }
        }
        #endregion

        #region 시그널_MatchMapEmpty
        void OnMatchMapEmptySignaled(MatchMapEmptySignalArgs[] args)
        {
            if (args[0].TableNo == "__Offline")
            {
                // An empty map reported for seat 0 counts as a player win; any other seat counts
                // as a loss.
                StopMatch(args[0].SeatNo == 0 ? true : false);
            }
        }
        #endregion
    }
}
