/*
 * Keeps one table's per-seat state, keyed by seat number, and updates it as game actions arrive
 * through the IBaseAnimator handlers; every handler returns null rather than an animation task.
 * Seats enter through ChiemGheChoi, get their maps from ChiaBai and ChiaLaiBai, and are changed by
 * the attack, money, blood, ratio and magic handlers. ProcessUserConnect checks a local connection
 * on the seat's map, builds an AttackGameAction and records it in _setProcessedConnections. When
 * that same action later reaches TanCong, the map work is not run again. BatDauVan clears that set
 * and the combo timer at the start of each match.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using DraviNex.ClientUnity.GamePolyline;
using com.melnezo.garvibex.core.share;
using com.melnezo.garvibex.core.share.extensions;
using com.melnezo.garvibex.core.share.signal;
using com.melnezo.garvibex.unity.play.signal;

namespace com.melnezo.garvibex.unity.play
{
    /// <summary>
    /// Holds seat state and applies actions to it. GameActionProcessor can give out a latest and a
    /// current instance per table, and this code looks up seats in both.
    /// </summary>
    public class PolyDataManager : AbstractDataManager, IBaseAnimator
    {
        #region data
        private readonly String _name;
        /// <summary>
        /// The field is readonly, so the dictionary object itself is never replaced, but handlers
        /// add, overwrite, remove and clear its entries throughout a match.
        /// </summary>
        public readonly Dictionary<Int32, SeatData> _dicSeatDatas = new Dictionary<Int32, SeatData>();
        /// <summary>
        /// Window for the special-ratio combo. Two connections less than 5000 ms apart raise the
        /// ratio, and a longer gap resets it to 1.
        /// </summary>
        public const Int32 MAX_SPAN_TIME_IN_MS_FOR_SPECIAL_RATIO = 5000;
        private const float INCREASE_STEP_FOR_SPECIAL_RATIO = 1f;
        /// <summary>
        /// MinValue makes the first connection of a match fall outside the window, so the combo
        /// always starts at 1.
        /// </summary>
        private DateTime _lastUserConnectTime = DateTime.MinValue;
        /// <summary>
        /// Attack actions whose map connection has already been applied here, matched by the
        /// action's own equality. ProcessUserConnect adds to it, TanCong checks and adds to it, and
        /// BatDauVan and Destroy clear it.
        /// </summary>
        private readonly HashSet<AbstractGameAction> _setProcessedConnections = new HashSet<AbstractGameAction>();
        #endregion

        public PolyDataManager(String name, String tableNo)
        :
            base(tableNo)
        {
            _name = name;
        }

        /// <summary>
        /// Clears both collections before the base teardown. If clearing throws, the error is
        /// reported and base.Destroy still runs.
        /// </summary>
        public override void Destroy()
        {
            try
            {
                _dicSeatDatas.Clear();
                _setProcessedConnections.Clear();
            }
            catch (Exception ex)
            {
                ExceptionManager.ProcessException(ex);
            }
            base.Destroy();
        }

        /// <summary>
        /// Passes null as the fallback, and callers such as ProcessUserConnect, ChiaLaiBai and
        /// TanCong test for null to skip missing seats.
        /// </summary>
        public SeatData GetSeatData(Int32 seatNo)
        {
            return _dicSeatDatas.GetValue(seatNo, (SeatData)null);
        }

        /// <summary>
        /// Builds a new list on each call, so callers can change the list without touching the seat
        /// dictionary.
        /// </summary>
        public List<SeatData> GetAllSeatData()
        {

            List<SeatData> tmp = new List<SeatData>();

            foreach (KeyValuePair<Int32, SeatData> keyValuePair in _dicSeatDatas)
            {
                tmp.Add(keyValuePair.Value);

            }

            return tmp;
        }

        /// <summary>
        /// Returns the dictionary's live key collection rather than a copy. Enumerating it while a
        /// handler adds or removes a seat throws InvalidOperationException.
        /// </summary>
        public IEnumerable<Int32> GetSeatNoList()
        {
            return _dicSeatDatas.Keys;
        }

        /// <summary>
        /// Return true if connection can finish, callback that function before start any animation process and don't send that action
        /// </summary>
        public bool ProcessUserConnect(String tableNo, Int32 seatNo, Int32 row1, Int32 col1, Int32 row2, Int32 col2, out AttackGameAction attackAction)
        {
            // Set first so that every false return, including the early and catch paths, leaves
            // the out value null.
            attackAction = null;
            try
            {
                SeatData seatData = GetSeatData(seatNo);
                if (seatData == null)                
                    return false;

                CMyCell cell1 = seatData.MapManager.GetMapCells()[row1][col1];
                CMyCell cell2 = seatData.MapManager.GetMapCells()[row2][col2];

                CMyCell cell12 = GameActionProcessor.INSTANCE.GetLatestDataManager<PolyDataManager>(tableNo).GetSeatData(seatNo).MapManager.GetMapCells()[row1][col1];
                CMyCell cell22 = GameActionProcessor.INSTANCE.GetLatestDataManager<PolyDataManager>(tableNo).GetSeatData(seatNo).MapManager.GetMapCells()[row2][col2];

                CMyCell cell13 = GameActionProcessor.INSTANCE.GetCurrentDataManager<PolyDataManager>(tableNo).GetSeatData(seatNo).MapManager.GetMapCells()[row1][col1];
                CMyCell cell23 = GameActionProcessor.INSTANCE.GetCurrentDataManager<PolyDataManager>(tableNo).GetSeatData(seatNo).MapManager.GetMapCells()[row2][col2];


                Boolean sameDataManager = GameActionProcessor.INSTANCE.GetLatestDataManager<PolyDataManager>(tableNo) == GameActionProcessor.INSTANCE.GetCurrentDataManager<PolyDataManager>(tableNo);

                Boolean sameSeatData = GameActionProcessor.INSTANCE.GetLatestDataManager<PolyDataManager>(tableNo).GetSeatData(seatNo) == GameActionProcessor.INSTANCE.GetCurrentDataManager<PolyDataManager>(tableNo).GetSeatData(seatNo);


                CMyPConnect shortestConnect = null;
                List<Int32> connectedPath = null;
                List<Int32> movedCells = null;
                Byte[] mapClone = null;
                Int32 mapClonePlayerID = 0;
                try
                {
                    // Runs the connection on this seat's map using its current cross-connect flag.
                    // Any throw means the pair cannot connect, so the method returns before the
                    // combo ratio or timestamp are touched.
                    seatData.MapManager.Map_ConnectCreate(cell1, cell2, seatData.CanCrossConnect,
                        out shortestConnect, out connectedPath, out movedCells,
                        out mapClone, out mapClonePlayerID);
                }
                catch (Exception ex)
                {
                    String str = ex.Message;
                    // neu cho nay la exception thi chac chan la ko the tan cong (co the la tan cong sai len hang rao)
                    return false;
                }
            
                // tinh toan ty le damage va special
                DateTime utcNow = DateTime.Now;
                // Example: the ratio is 1, a connection comes 3 s after the last one and the ratio
                // becomes 2. The next comes 6 s later, which is not under 5000 ms, so it resets to
                // 1. The time is local, from DateTime.Now.
                if((utcNow - _lastUserConnectTime).TotalMilliseconds < MAX_SPAN_TIME_IN_MS_FOR_SPECIAL_RATIO)
                {
                    seatData.SetCurrentSpecialRatio(seatData.CurrentSpecialRatio + INCREASE_STEP_FOR_SPECIAL_RATIO);
                }
                else
                {
                    seatData.SetCurrentSpecialRatio(1f);
                }
                // Updated only after a successful connection, so failed attempts do not extend or
                // break the combo window.
                _lastUserConnectTime = utcNow;
                // Damage is a base of 30 plus the distance CalcDistance reports for the shortest
                // path. For example, a distance of 4 gives 34.
                Int32 damage = 30 + CMyMapManager.CalcDistance(shortestConnect.ListCellsPath);

                // The action is flagged fake in any match type other than OFFLINE. It carries the
                // map snapshot and player id from Map_ConnectCreate as changedData and hashCheck,
                // along with the current damage and special ratios.
                attackAction = new AttackGameAction(id: AbstractGameAction.GenerateID(seatNo), isFakeAction: MatchType != EMatchType.OFFLINE, tableNo : TableNo, matchNo: MatchNo, causedSeatNo: seatNo, actionTime: utcNow, isCrossAttack: seatData.CanCrossConnect, seatNo: seatNo, row1: cell1.Row, col1: cell1.Col, row2: cell2.Row, col2: cell2.Col, damageScore: damage, damageRatio: seatData.CurrentDamageRatio, specialRatio: seatData.CurrentSpecialRatio,
                    hashCheck: mapClonePlayerID, changedData: mapClone, connectedPath: connectedPath, movedCells: movedCells);

                // Recording the action here is what lets TanCong skip running Map_ConnectCreate a
                // second time when this same action comes back.
                _setProcessedConnections.Add(attackAction);

                return true;
            }
            catch (Exception exc)
            {
                ExceptionManager.ProcessException(exc);
                return false;
            }
        }

        #region IBaseAnimator
        public AnimationTask ChotDanhSachGhe(FixSeatGameAction action)
        {
            // Drops every seat. Seats are filled again only by later ChiemGheChoi actions.
            _dicSeatDatas.Clear();
            return null;
        }

        public AnimationTask ChotGheCuaToi(MySeatGameAction action)
        {
            MySeatNo = action.MySeatNo;
            return null;
        }

        /// <summary>
        /// Starts a match. It resets the combo timer and forgets processed attacks, so nothing from
        /// an earlier match is treated as already applied.
        /// </summary>
        public AnimationTask BatDauVan(StartMatchGameAction action)
        {
            MatchStatus = EMatchStatus.ONGOING;
            MatchType = action.MatchType;
            MatchNo = action.MatchNo;
            MatchSmallBlind = action.SmallBlind;

            _lastUserConnectTime = DateTime.MinValue; // reset connect time

            _setProcessedConnections.Clear();

            return null;
        }

        /// <summary>
        /// Seats are kept after the match closes and are only switched to VIEWING. MatchNo goes
        /// back to null.
        /// </summary>
        public AnimationTask KetThucVan(EndMatchGameAction action)
        {
            MatchStatus = EMatchStatus.CLOSED;
            MatchNo = null;

            foreach (KeyValuePair<Int32, SeatData> keyValuePair in _dicSeatDatas)
            {
                keyValuePair.Value.SetStatus(ESeatStatus.VIEWING);
            }

            return null;
        }

        public AnimationTask ChiemGheChoi(TakeSeatGameAction action)
        {
            try
            {
                if (action == null || action.Data == null) return null;
                // Stores the result of action.Data.Clone() rather than action.Data itself, and the
                // indexer overwrites any seat already at that number.
                _dicSeatDatas[action.SeatNo] = action.Data.Clone();
            }
            catch (Exception ex)
            {
                ExceptionManager.ProcessException(ex);
            }
            return null;
        }

        public AnimationTask RoiGheChoi(LeaveSeatGameAction action)
        {
            try
            {
                if (action == null) return null;
                // Removing a seat number that is not present simply returns false, with no error.
                _dicSeatDatas.Remove(action.SeatNo);
            }
            catch (Exception ex)
            {
                ExceptionManager.ProcessException(ex);
            }
            return null;
        }

        public AnimationTask ChangeCharacterID(ChangeCharacterID action)
        {
            try
            {
                if (action == null) return null;
                // A missing seat makes the next call throw, and the catch block below reports it.
                SeatData seatData = _dicSeatDatas.GetValue(action.SeatNo, (SeatData)null);
                seatData.SetAvatarIndex(action.CharacterID);
            }
            catch (Exception ex)
            {
                ExceptionManager.ProcessException(ex);
            }
            return null;
        }

        public AnimationTask ChiaBai(ShuffleGameAction action)
        {
            try
            {
                if (action == null) return null;
                SeatData seatData = _dicSeatDatas.GetValue(action.SeatNo, (SeatData)null);
                // Maps are dealt only to seats whose status is PLAYING. Seats that are viewing or
                // dead ignore the action.
                if (seatData.Status != ESeatStatus.PLAYING)
                {
                    return null;
                }

                return ChiaBai(action.SeatNo, action.MapType, action.Map, action.HashCheck, action.Offset);
            }
            catch (Exception ex)
            {
                ExceptionManager.ProcessException(ex);
            }
            return null;
        }

        public AnimationTask ChiaLaiBai(ReshuffleGameAction action)
        {

            SeatData seatData = GetSeatData(action.SeatNo);
            if (seatData == null) return null;
            // Uses the seat's stored MapType and MapOffset rather than values from the action;
            // only the map bytes and hash come from the action.
            return ChiaLaiBai(action.SeatNo, seatData.MapType, action.Map, action.HashCheck, seatData.MapOffset);
        }

        /// <summary>
        /// Applies an attack to the attacker's own seat map, unless the action was already
        /// processed, then ends any cross-connect mode. It raises MatchMapEmptySignalArgs when no
        /// tags remain.
        /// </summary>
        public AnimationTask TanCong(AttackGameAction action)
        {
            AnimationTask animation = null;
            try
            {
                // sau magic cross single action thi tan cong la magic normal
                if (action == null || action.Row1 < 0) return animation;
                SeatData seatData = GetSeatData(action.SeatNo);
                if (seatData == null) return null;
                Int32 selfSeatNo = action.SeatNo;

                CMyCell cell1 = GameActionProcessor.INSTANCE.GetCurrentDataManager<PolyDataManager>(action.TableNo).GetSeatData(selfSeatNo).MapManager.GetMapCells()[action.Row1][action.Col1];
                CMyCell cell2 = GameActionProcessor.INSTANCE.GetLatestDataManager<PolyDataManager>(action.TableNo).GetSeatData(selfSeatNo).MapManager.GetMapCells()[action.Row2][action.Col2];

                CMyCell cell12 = GameActionProcessor.INSTANCE.GetCurrentDataManager<PolyDataManager>(action.TableNo).GetSeatData(selfSeatNo).MapManager.GetMapCells()[action.Row1][action.Col1];
                CMyCell cell22 = GameActionProcessor.INSTANCE.GetCurrentDataManager<PolyDataManager>(action.TableNo).GetSeatData(selfSeatNo).MapManager.GetMapCells()[action.Row2][action.Col2];


                Boolean sameDataManager = GameActionProcessor.INSTANCE.GetLatestDataManager<PolyDataManager>(action.TableNo) == GameActionProcessor.INSTANCE.GetCurrentDataManager<PolyDataManager>(action.TableNo);

                Boolean sameSeatData = GameActionProcessor.INSTANCE.GetLatestDataManager<PolyDataManager>(action.TableNo).GetSeatData(selfSeatNo) == GameActionProcessor.INSTANCE.GetCurrentDataManager<PolyDataManager>(action.TableNo).GetSeatData(selfSeatNo);

                // Actions not produced by ProcessUserConnect here, such as ones from another
                // player, are applied to this map now. Locally produced ones were applied already
                // and are skipped.
                if (!_setProcessedConnections.Contains(action))
                {
                    // Map va AttackManager chi chay 1 lan
                    CMyPConnect shortestConnect = null;
                    List<Int32> connectedPath = null;
                    List<Int32> movedCells = null;
                    Byte[] mapClone = null;
                    Int32 mapClonePlayerID = 0;
                    var cell11 = seatData.MapManager.GetMapCells()[action.Row1][action.Col1];
                    var cell21 = seatData.MapManager.GetMapCells()[action.Row2][action.Col2];
                    // If either cell slot is empty, the handler returns without marking the action
                    // processed or clearing cross-connect.
                    if (cell11 == null || cell21 == null)
                    {
                        return null;
                    }
                    seatData.MapManager.Map_ConnectCreate(cell11, cell21, action.IsCrossAttack,
                        out shortestConnect, out connectedPath, out movedCells,
                        out mapClone, out mapClonePlayerID);
                    // Marked only after Map_ConnectCreate succeeds. If it throws, the catch
                    // reports the error and the action is not recorded.
                    _setProcessedConnections.Add(action);

                    // The computed path and moved cells are written back onto the action object
                    // itself, so later readers of the action can use them.
                    action.ConnectedPath = connectedPath;
                    action.MovedCells = movedCells;
                }

                // Cross-connect is turned off after every attack that gets this far. DungBaoBoi
                // therefore enables it for a single connection only.
                seatData.EnableCrossConnect(false);

                // Signals that this seat's map has no tags left. The TableNo sent is this
                // manager's own, not the action's.
                if (seatData.MapManager.GetTagsCount() <= 0)
                {
                    SignalManager.GetSignal<MatchMapEmptySignalArgs>().Dispatch(false, new[]
                    {
                        new MatchMapEmptySignalArgs
                        {
                            SeatNo = action.SeatNo,
                            TableNo = TableNo
                        }
                    });
                }
            }
            catch (Exception ex)
            {
                ExceptionManager.ProcessException(ex);
            }
            return animation;
        }

        public AnimationTask Chet(DeadGameAction action)
        {
            try
            {
                if (action == null)
                {
                    return null;
                }


                // A missing seat throws on the next line and is reported by the catch. Otherwise
                // the seat is marked DEAD with blood forced to 0.
                SeatData seatData = _dicSeatDatas.GetValue(action.SeatNo, (SeatData)null);
                seatData.SetStatus(ESeatStatus.DEAD);
                seatData.SetCurrentBlood(0);
            }
            catch (Exception ex)
            {
                ExceptionManager.ProcessException(ex);
            }
            return null;
        }

        public AnimationTask TruTien(DecreaseMoneyGameAction action)
        {
            try
            {
                if (action == null) return null;
                SeatData seatData = _dicSeatDatas.GetValue(action.SeatNo, (SeatData)null);
                // Subtracts with no lower bound, so money can go below zero here.
                seatData.SetCurrentMoney(seatData.CurrentMoney - action.Money);
            }
            catch (Exception ex)
            {
                ExceptionManager.ProcessException(ex);
            }
            return null;
        }

        public AnimationTask CongTien(IncreaseMoneyGameAction action)
        {
            try
            {
                if (action == null) return null;
                SeatData seatData = _dicSeatDatas.GetValue(action.SeatNo, (SeatData)null);
                seatData.SetCurrentMoney(seatData.CurrentMoney + action.Money);
            }
            catch (Exception ex)
            {
                ExceptionManager.ProcessException(ex);
            }
            return null;
        }

        public AnimationTask DungBaoBoi(MagicGameAction action)
        {
            try
            {
                // Only CROSS_SINGLE magic is handled here. Any other magic type returns without
                // changing the seat.
                if (action == null || action.MagicItemType != EMagicItemType.CROSS_SINGLE) return null;
                SeatData seatData = _dicSeatDatas.GetValue(action.SeatNo, (SeatData)null);
                seatData.EnableCrossConnect(true);
            }
            catch (Exception ex)
            {
                ExceptionManager.ProcessException(ex);
            }
            return null;
        }

        public AnimationTask ChangeBloodOffset(ChangeBloodOffsetAction action)
        {
            try
            {
                SeatData seatData = _dicSeatDatas.GetValue(action.SeatNo, (SeatData)null);
                // When IsChange is set, the action supplies absolute current and maximum blood,
                // and BloodOffset is ignored.
                if (action.IsChange)
                {
                    seatData.SetCurrentBlood(action.CurentBlood);
                    seatData.SetMaxBlood(action.MaxBlood);
                }
                else
                {
                    // Example: the current value is 80 and the max is 100. An offset of +50 gives
                    // 130, capped at 100. An offset of -90 gives -10, raised to 0, which then
                    // sends SeatBloodEmptySignalArgs.
                    Int64 curHP = seatData.CurrentBlood + action.BloodOffset;
                    if (curHP < 0) curHP = 0;
                    if (curHP > seatData.MaxBlood) curHP = seatData.MaxBlood;
                    seatData.SetCurrentBlood(curHP);

                    if (curHP <= 0)
                    {
                        SignalManager.GetSignal<SeatBloodEmptySignalArgs>().Dispatch(false, new[]
                        {
                            new SeatBloodEmptySignalArgs
                            {
                                SeatNo = action.SeatNo,
                                TableNo = action.TableNo
                            }
                        });
                    }
                }
            }
            catch (Exception ex)
            {
                ExceptionManager.ProcessException(ex);
            }
            return null;
        }

        public AnimationTask ChangeBalBloodOffset(ChangeBalBloodOffsetAction action)
        {
            try
            {
                SeatData seatData = _dicSeatDatas.GetValue(action.SeatNo, (SeatData)null);
                if (action.IsChange)
                {
                    seatData.SetCurrentBlood(action.CurentBlood);
                    seatData.SetMaxBlood(action.MaxBlood);
                }
                else
                {
                    // The new max is set before the offset is applied, and the resulting blood is
                    // not limited to the range from 0 to the max, unlike ChangeBloodOffset.
                    seatData.SetMaxBlood(action.MaxBlood);

                    Int64 curHP = seatData.CurrentBlood + action.BloodOffset;

                    seatData.SetCurrentBlood(curHP);
                }
            }
            catch (Exception ex)
            {
                ExceptionManager.ProcessException(ex);
            }
            return null;
        }

        public AnimationTask ChangeDamageRatio(ChangeDamageRatioAction action)
        {
            try
            {
                SeatData seatData = _dicSeatDatas.GetValue(action.SeatNo, (SeatData)null);
                // Overwrites the ratio outright. ProcessUserConnect reads it into each new attack
                // action.
                seatData.SetCurrentDamageRatio(action.DamageRatio);
            }
            catch (Exception ex)
            {
                ExceptionManager.ProcessException(ex);
            }
            return null;
        }

        public AnimationTask ChangeSpecialRatio(ChangeSpecialRatioAction action)
        {
            try
            {
                SeatData seatData = _dicSeatDatas.GetValue(action.SeatNo, (SeatData)null);
                // Overwrites the special ratio. ProcessUserConnect then keeps raising or resetting
                // it from this value on later connections.
                seatData.SetCurrentSpecialRatio(action.SpecialRatio);
            }
            catch (Exception ex)
            {
                ExceptionManager.ProcessException(ex);
            }
            return null;
        }

        public Int32 GetTableSeatCount()
        {
            // Counts every stored seat, whatever its status, so viewing and dead seats are
            // included.
            return _dicSeatDatas.Count;
        }

        /// <summary>
        /// Makes no change to seat state.
        /// </summary>
        public AnimationTask BiTanCong(BeAttackedGameAction action)
        {
            return null;
        }

        // phải có trình tự:
        // + nhận action
        // + tạo animation
        // + gửi animation
        // + thực hiện
        // khi hoàn thành hoặc bị ngắt thì chuyển sang action tiếp theo hoặc chờ lượt nhận event
        public AnimationTask BeginProcessAction(AbstractGameAction action)
        {
            return null;
        }

        /// <summary>
        /// Makes no change; it only returns null.
        /// </summary>
        public AnimationTask EndProcessAction(AbstractGameAction action)
        {
            return null;
        }
        #endregion

        #region Internal functions
        /// <summary>
        /// Deals a new map for a seat. It builds a fresh CMyMapManager, imports the bytes with the
        /// hash, and rebuilds the tag-group cache and then the connection cache.
        /// </summary>
        private AnimationTask ChiaBai(Int32 seatNo, Int32 mapType, IList<Byte> map, Int32 hashCheck, Int32 mapOffset)
        {
            try
            {
                SeatData seatData = GetSeatData(seatNo);
                if (seatData == null) return null;

                CMyMapManager mapManager = new CMyMapManager(mapType);
                mapManager.Map_ImportForInit(map, hashCheck);
                mapManager.MapCache_ReBuildTagGroup();
                mapManager.MapCache_ReBuildPConnects();

                // The new manager is attached only after import and both rebuilds succeed. If any
                // step throws, the seat keeps its previous map.
                seatData.SetMap(mapManager, mapOffset, mapType);
            }
            catch (Exception ex)
            {
                ExceptionManager.ProcessException(ex);
            }

            return null;
        }

        /// <summary>
        /// Reshuffles a seat's map in place. It re-imports into the seat's existing manager and
        /// rebuilds both caches in the same order as ChiaBai.
        /// </summary>
        private AnimationTask ChiaLaiBai(Int32 seatNo, Int32 mapType, IList<Byte> map, Int32 hashCheck, Int32 mapOffset)
        {
            try
            {
                SeatData seatData = GetSeatData(seatNo);
                if (seatData == null) return null;

                // The seat is expected to already have a manager from an earlier ChiaBai. A null
                // one throws here, and the catch below reports it.
                seatData.MapManager.Map_ImportForShuffle(map, hashCheck);
                seatData.MapManager.MapCache_ReBuildTagGroup();
                seatData.MapManager.MapCache_ReBuildPConnects();
            }
            catch (Exception ex)
            {
                ExceptionManager.ProcessException(ex);
            }
            return null;
        }
        #endregion
    }
}
