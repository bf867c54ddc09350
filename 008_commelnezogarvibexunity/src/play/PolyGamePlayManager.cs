/*
 * Processes game actions for one table against two PolyDataManager instances, a latest one and a
 * current one, and expands some actions into derived actions before they are applied. PreProcesss
 * works on the latest data and passes the original action plus every derived action to
 * PolyGameActionParser, with the data manager as animator. PostProcesss works on the current data
 * and applies only the original action. Each side keeps its own set of already-seen actions, but
 * the attack ID guard is shared by both. A signal listener, added in the constructor and removed
 * in Destroy, queues a damage-ratio reset when a seat's power magic effect ends.
 */
using System;
using System.Collections.Generic;

using com.melnezo.garvibex.core.share;
using com.melnezo.garvibex.core.share.extensions;
using com.melnezo.garvibex.core.share.signal;
using com.melnezo.garvibex.unity.play.signal;

namespace com.melnezo.garvibex.unity.play
{

	public class PolyGamePlayManager : AbstractGamePlayManager
	{
		/// <summary>
		/// Actions already handled on the latest and current sides. Membership uses
		/// AbstractGameAction's equality, and the sets are emptied only by an "F" action during
		/// PLAY_WAIT or by Destroy.
		/// </summary>
		private readonly HashSet<AbstractGameAction> _setLatestFakeGameActions = new HashSet<AbstractGameAction>();
		private readonly HashSet<AbstractGameAction> _setCurrentFakeGameActions = new HashSet<AbstractGameAction>();
		/// <summary>
		/// ID of the last attack whose ratio actions were emitted, starting at -1. Both sides share
		/// it, so once the latest side has handled an attack, the current side sees the same ID and
		/// skips those ratio actions.
		/// </summary>
		private int _attact_id = -1;

		public PolyGamePlayManager (string tableNo) : base (tableNo)
		{
			SignalManager.GetSignal<SeatPowerMagicEndEffectSignalArgs> ().AddListener (OnSeatPowerMagicEndEffected);
		}

		/// <summary>
		/// Cleanup errors are reported but do not stop base.Destroy from running. Removing the
		/// listener here pairs with the registration in the constructor.
		/// </summary>
		public override void Destroy ()
		{
			try {
				_setLatestFakeGameActions.Clear ();
				_setCurrentFakeGameActions.Clear ();
				SignalManager.GetSignal<SeatPowerMagicEndEffectSignalArgs> ().RemoveListener (OnSeatPowerMagicEndEffected);
			} catch (Exception e) {
				ExceptionManager.ProcessException (e);
			}
			base.Destroy ();
		}

		public override List<AbstractGameAction> PreProcesss (AbstractGameAction action)
		{
			return Processs (action, GetLatestDataManager<PolyDataManager> (), _setLatestFakeGameActions, true);
		}

		public override void PostProcesss (AbstractGameAction action)
		{
			Processs (action, GetCurrentDataManager<PolyDataManager> (), _setCurrentFakeGameActions, false);
		}

		protected override AbstractDataManager CreateLatestDataManager (string tableNo)
		{
			return new PolyDataManager ("Latest_DataManager", _tableNo);
		}

		protected override AbstractDataManager CreateCurrentDataManager (string tableNo)
		{
			return new PolyDataManager ("Current_DataManager", _tableNo);
		}

		/// <summary>
		/// Builds the list in order: the original action first, if this side's set has not seen it,
		/// then anything PostProcess derives. Derived actions are built unless the action is fake
		/// and already seen. Example: a non-fake attack arriving twice on one side gives [attack,
		/// ratio actions, offsets and hits] the first time. The second time it gives only offsets
		/// and hits, since the attack is not re-added and its ID already matches _attact_id. Any
		/// failure returns null.
		/// </summary>
		private List<AbstractGameAction> Processs (AbstractGameAction action, PolyDataManager data, HashSet<AbstractGameAction> setFakeGameActions, bool updateDataForAllSubActions)
		{
			try {
				var finalActions = new List<AbstractGameAction> ();
				PreProcesss (action, finalActions, data, setFakeGameActions);
				var foundFakeAction = setFakeGameActions.Contains (action);
				if (!foundFakeAction) {
					setFakeGameActions.Add (action);
					finalActions.Add (action);
				}
				if (!action.IsFakeAction || !foundFakeAction) {
					PostProcess (action, finalActions, data, setFakeGameActions);
				}
				// On the current side only the original action is parsed. The derived actions are
				// built but dropped, because PostProcesss ignores the returned list.
				if (updateDataForAllSubActions) {
					foreach (var subAction in finalActions) {
						PolyGameActionParser.Parse (subAction, _tableNo, data);
					}
				} else {
					PolyGameActionParser.Parse (action, _tableNo, data);
				}
				return finalActions;
			} catch (Exception e) {
				ExceptionManager.ProcessException (e);
			}
			return null;
		}

		private void PreProcesss (AbstractGameAction action, List<AbstractGameAction> ret, PolyDataManager data, HashSet<AbstractGameAction> setFakeGameActions)
		{
			try {
				switch (action.ActionCode) {
				case "F":
					// An "F" action while the match is in PLAY_WAIT empties this side's seen set,
					// so actions seen earlier can be accepted again.
					if (data.MatchStatus == EMatchStatus.PLAY_WAIT) {
						setFakeGameActions.Clear ();
					}
					break;
				}
			} catch (Exception e) {
				ExceptionManager.ProcessException (e);
			}
		}

		private void PostProcess (AbstractGameAction action, List<AbstractGameAction> ret, PolyDataManager data, HashSet<AbstractGameAction> setFakeGameActions)
		{
			try {
				switch (action.ActionCode) {
				case "PI":	// Thả bảo bối
					MagicGameAction typedAction = action as MagicGameAction;
					// Non-fake single blood magic yields one blood offset action that copies the
					// magic's values. Its last argument is true unless the table is "__Offline".
					if (!typedAction.IsFakeAction && typedAction.MagicItemType == EMagicItemType.BLOOD_SINGLE) {
						ret.Add (new ChangeBloodOffsetAction (AbstractGameAction.GenerateID (typedAction.SeatNo), false, _tableNo, typedAction.MatchNo, typedAction.CausedSeatNo, typedAction.ActionTime, typedAction.SeatNo, typedAction.AddedBlood, typedAction.CurrentBlood, typedAction.MaxBlood, action.TableNo != "__Offline"));
					} else if (!typedAction.IsFakeAction && typedAction.MagicItemType == EMagicItemType.BALLP_SINGLE) {
						bool fluctuateOnline = action.TableNo != "__Offline";
						long addedBlood = 0;
						long maxBlood = 0;
						// Offline, the added blood is computed from GameActionProcessor's current
						// data manager, not from data. It is the gap between the CausedSeatNo
						// seat's MaxBlood and the highest MaxBlood at the table. Example: 800
						// against others of 1000 and 900 gives maxBlood 1000 and addedBlood 200; a
						// seat that is already highest gets 0.
						if (!fluctuateOnline) {
							var dataManager = GameActionProcessor.INSTANCE.GetCurrentDataManager<PolyDataManager> (action.TableNo);
							var seatNoList = dataManager.GetSeatNoList ();
							SeatData seatData = dataManager.GetSeatData (action.CausedSeatNo);
							maxBlood = seatData.MaxBlood;
							foreach (var seatNo in seatNoList) {
								SeatData tmpSeatData = dataManager.GetSeatData (seatNo);
								if (tmpSeatData == null) {
									continue;
								}
								if (maxBlood < tmpSeatData.MaxBlood) {
									maxBlood = tmpSeatData.MaxBlood;
								}
							}
							if (seatData.MaxBlood < maxBlood) {
								addedBlood = maxBlood - seatData.MaxBlood;
							}
						} else {
							addedBlood = typedAction.AddedBlood;
						}
						ret.Add (new ChangeBalBloodOffsetAction (AbstractGameAction.GenerateID (typedAction.SeatNo), false, _tableNo, typedAction.MatchNo, typedAction.CausedSeatNo, typedAction.ActionTime, typedAction.SeatNo, addedBlood, typedAction.CurrentBlood, fluctuateOnline ? typedAction.MaxBlood : maxBlood, fluctuateOnline));

					} else if (typedAction.MagicItemType == EMagicItemType.POWER_SINGLE) {
						// Power magic is handled for fake actions too. Once EndTime has passed,
						// the damage ratio is reset to 1.0f; otherwise the magic's DamageRatio is
						// applied.
						if (typedAction.EndTime <= System.DateTime.Now) {
							ret.Add (new ChangeDamageRatioAction (AbstractGameAction.GenerateID (typedAction.SeatNo), typedAction.IsFakeAction, _tableNo, typedAction.MatchNo, typedAction.CausedSeatNo, typedAction.ActionTime, typedAction.SeatNo, 1.0f));
						} else {
							ret.Add (new ChangeDamageRatioAction (AbstractGameAction.GenerateID (typedAction.SeatNo), typedAction.IsFakeAction, _tableNo, typedAction.MatchNo, typedAction.CausedSeatNo, typedAction.ActionTime, typedAction.SeatNo, typedAction.DamageRatio));
						}
					}
					break;
				case "PC":	// Tấn công chéo
				case "PA":	// Tấn công thường
					AttackGameAction typedAttackAction = action as AttackGameAction;
					// Ratio actions are emitted once per attack ID, however many times the attack
					// passes through.
					if (typedAttackAction.ID != _attact_id) {
						ret.Add (new ChangeDamageRatioAction (AbstractGameAction.GenerateID (typedAttackAction.SeatNo), false, _tableNo, typedAttackAction.MatchNo, typedAttackAction.CausedSeatNo, typedAttackAction.ActionTime, typedAttackAction.SeatNo, typedAttackAction.DamageRatio));
						ret.Add (new ChangeSpecialRatioAction (AbstractGameAction.GenerateID (typedAttackAction.SeatNo), false, _tableNo, typedAttackAction.MatchNo, typedAttackAction.CausedSeatNo, typedAttackAction.ActionTime, typedAttackAction.SeatNo, typedAttackAction.SpecialRatio));
						_attact_id = typedAttackAction.ID;
					}
					long damageScoreOnlyForHost = 0;
					int damagedByCrossSeatCount = 0;
					// Only a DamageRatio of 2 or more adds 2 to the offline multiplier.
					if (typedAttackAction.DamageRatio >= 2) {
						damagedByCrossSeatCount = 2;
					}
					// Online, a non-fake attack uses the negated DamageScore as is. Offline, the
					// score is scaled by a multiplier capped at 10: DamageScore 50, DamageRatio 2
					// and SpecialRatio 1.5 give min(10, 3.5) = 3.5, so the offset is -175. Fake
					// attacks leave the offset at 0.
					if (typedAttackAction.TableNo != "__Offline") {
						if (!typedAttackAction.IsFakeAction) {
							damageScoreOnlyForHost = -typedAttackAction.DamageScore;
						}
					} else if (!typedAttackAction.IsFakeAction) {
						damageScoreOnlyForHost = -(long)Math.Round ((double)(typedAttackAction.DamageScore * Math.Min (10f, damagedByCrossSeatCount + typedAttackAction.SpecialRatio)));
					}

					// Targets exclude the attacker's seat and seats that are not PLAYING. In
					// SIDE_BY_SIDE matches, seats with the attacker's SeatNo parity are skipped
					// too, so among seats 0 to 3 an attacker in seat 1 hits 0 and 2. Each target
					// gets a blood offset followed by a BeAttackedGameAction, and the parser
					// applies them in that order.
					foreach (var playerSeatData in data.GetAllSeatData()) {
						if (playerSeatData.SeatNo == typedAttackAction.SeatNo || playerSeatData.Status != ESeatStatus.PLAYING) {
							continue;
						}

						if (data.MatchType == EMatchType.SIDE_BY_SIDE &&  playerSeatData.SeatNo % 2 == typedAttackAction.SeatNo % 2) {
							continue;
						}
						ret.Add (new ChangeBloodOffsetAction (AbstractGameAction.GenerateID (typedAttackAction.SeatNo), false, _tableNo, typedAttackAction.MatchNo, typedAttackAction.CausedSeatNo, typedAttackAction.ActionTime, playerSeatData.SeatNo, damageScoreOnlyForHost, 0, 0, false));
						ret.Add (new BeAttackedGameAction (AbstractGameAction.GenerateID (typedAttackAction.SeatNo), false, _tableNo, typedAttackAction.MatchNo, typedAttackAction.CausedSeatNo, typedAttackAction.ActionTime, playerSeatData.SeatNo, typedAttackAction.IsCrossAttack, typedAttackAction.DamageScore, typedAttackAction.DamageRatio, typedAttackAction.SpecialRatio));
					}
					break;
				}
			} catch (Exception e) {
				ExceptionManager.ProcessException (e);
			}
		}

		/// <summary>
		/// For each seat in the signal, queues a fake ChangeDamageRatioAction through
		/// GameActionProcessor.Put. It carries ratio 1.0f, causing seat -1, the current match
		/// number and the present time, so the reset passes through normal action processing.
		/// </summary>
		private void OnSeatPowerMagicEndEffected (SeatPowerMagicEndEffectSignalArgs[] args)
		{
			try {
				var currentDataManager = GameActionProcessor.INSTANCE.GetCurrentDataManager<PolyDataManager> (_tableNo);
				foreach (var typedArgs in args) {
					GameActionProcessor.INSTANCE.Put (new ChangeDamageRatioAction (AbstractGameAction.GenerateID (typedArgs.SeatNo), true, _tableNo, currentDataManager.MatchNo, -1, System.DateTime.Now, typedArgs.SeatNo, 1.0f));
				}
			} catch (Exception e) {
				ExceptionManager.ProcessException (e);
			}
		}
	}

}
