/*
 * Turns a game action into an AnimationTask by looking up its ActionCode in a static dictionary of
 * handlers and forwarding the action to the matching IBaseAnimator method. Parse filters out null
 * input and actions for another table, fills the dictionary on first use, then runs the handler.
 * Most handlers cast the action to one concrete class with as and return null when the cast fails,
 * so a code paired with an unexpected class yields null instead of an exception. Each exception is
 * passed to ExceptionManager.ProcessException and becomes a null result, so callers see either a
 * task or null.
 */
using System;
using System.Collections.Generic;
using System.Linq;

using com.melnezo.garvibex.core.share;
using com.melnezo.garvibex.core.share.extensions;

namespace com.melnezo.garvibex.unity.play
{
public static class PolyGameActionParser
{
	/// <summary>
	/// Maps each action code to its handler. It stays empty until the first Parse call that passes
	/// the guards fills it, and nothing here removes entries afterwards.
	/// </summary>
	private static readonly Dictionary<string, Func<AbstractGameAction, IBaseAnimator, AnimationTask>> _dicActionFunctions = new Dictionary<string, Func<AbstractGameAction, IBaseAnimator, AnimationTask>> ();

	/// <summary>
	/// Returns null when action or callback is null, when the action's TableNo differs from
	/// tableNo, or when anything fails. String != is an ordinal comparison, so a null TableNo only
	/// matches a null tableNo. Otherwise it returns whatever the handler returns, which may itself
	/// be null.
	/// </summary>
	public static AnimationTask Parse (AbstractGameAction action, string tableNo, IBaseAnimator callback)
	{
		try {
			if (action == null || callback == null) {
				return null;
			}
			if (action.TableNo != tableNo) {
				return null;
			}
			// The check runs on every call, but setup adds entries, so the map is filled only by
			// the first call that gets this far.
			if (_dicActionFunctions.Count <= 0) {
				SetupActionFunctionMap ();
			}
			// When the lookup yields no handler, the ArgumentException below is caught a few lines
			// later, so an unknown code is reported to ExceptionManager and Parse returns null.
			var func = _dicActionFunctions.GetValue (action.ActionCode);
			if (func == null) {
				throw new ArgumentException ("MY ERROR: cannot find function to process GameActionCode={0}".FormatWith (action.ActionCode));
			}
			return func (action, callback);
		}
		catch (Exception e) {
			ExceptionManager.ProcessException (e);
		}
		return null;
	}

	/// <summary>
	/// Handlers share one shape: guard against null, downcast with as to the class the animator
	/// method expects, then call that method. A failed cast returns null without reaching the
	/// animator, and an exception from the animator is reported and turned into null. Here the
	/// class is FixSeatGameAction, registered under "F".
	/// </summary>
	private static AnimationTask ChotDanhSachGhe (AbstractGameAction action, IBaseAnimator callback)
	{
		try {
			if (action == null) {
				return null;
			}
			FixSeatGameAction typedAction = action as FixSeatGameAction;
			if (typedAction == null) {
				return null;
			}
			return callback.ChotDanhSachGhe (typedAction);
		}
		catch (Exception e) {
			ExceptionManager.ProcessException (e);
		}
		return null;
	}

	/// <summary>
	/// Registered under "__98". Only a MySeatGameAction reaches the animator.
	/// </summary>
	private static AnimationTask ChotGheCuaToi (AbstractGameAction action, IBaseAnimator callback)
	{
		try {
			if (action == null) {
				return null;
			}
			MySeatGameAction typedAction = action as MySeatGameAction;
			if (typedAction == null) {
				return null;
			}
			return callback.ChotGheCuaToi (typedAction);
		}
		catch (Exception e) {
			ExceptionManager.ProcessException (e);
		}
		return null;
	}

	/// <summary>
	/// Registered under "C". A StartMatchGameAction is forwarded to BatDauVan.
	/// </summary>
	private static AnimationTask BatDauVan (AbstractGameAction action, IBaseAnimator callback)
	{
		try {
			if (action == null) {
				return null;
			}
			StartMatchGameAction typedAction = action as StartMatchGameAction;
			if (typedAction == null) {
				return null;
			}
			return callback.BatDauVan (typedAction);
		}
		catch (Exception e) {
			ExceptionManager.ProcessException (e);
		}
		return null;
	}

	/// <summary>
	/// Registered under "PX". Only an EndMatchGameAction reaches KetThucVan.
	/// </summary>
	private static AnimationTask KetThucVan (AbstractGameAction action, IBaseAnimator callback)
	{
		try {
			if (action == null) {
				return null;
			}
			EndMatchGameAction typedAction = action as EndMatchGameAction;
			if (typedAction == null) {
				return null;
			}
			return callback.KetThucVan (typedAction);
		}
		catch (Exception e) {
			ExceptionManager.ProcessException (e);
		}
		return null;
	}

	/// <summary>
	/// Registered under "B" for TakeSeatGameAction, while RoiGheChoi below takes "J" with
	/// LeaveSeatGameAction.
	/// </summary>
	private static AnimationTask ChiemGheChoi (AbstractGameAction action, IBaseAnimator callback)
	{
		try {
			if (action == null) {
				return null;
			}
			TakeSeatGameAction typedAction = action as TakeSeatGameAction;
			if (typedAction == null) {
				return null;
			}
			return callback.ChiemGheChoi (typedAction);
		}
		catch (Exception e) {
			ExceptionManager.ProcessException (e);
		}
		return null;
	}

	private static AnimationTask RoiGheChoi (AbstractGameAction action, IBaseAnimator callback)
	{
		try {
			if (action == null) {
				return null;
			}
			LeaveSeatGameAction typedAction = action as LeaveSeatGameAction;
			if (typedAction == null) {
				return null;
			}
			return callback.RoiGheChoi (typedAction);
		}
		catch (Exception e) {
			ExceptionManager.ProcessException (e);
		}
		return null;
	}
	/// <summary>
	/// Registered under "CI". The as cast targets the class ChangeCharacterID, which shares this
	/// method's name.
	/// </summary>
	private static AnimationTask ChangeCharacterID(AbstractGameAction action, IBaseAnimator callback)
	{
		try {
			if (action == null) {
				return null;
			}
			ChangeCharacterID typedAction = action as ChangeCharacterID;
			if (typedAction == null) {
				return null;
			}
			return callback.ChangeCharacterID (typedAction);
		}
		catch (Exception e) {
			ExceptionManager.ProcessException (e);
		}
		return null;
	}

	/// <summary>
	/// "P0" and "PR" lead here and to ChiaLaiBai, with ShuffleGameAction and ReshuffleGameAction
	/// respectively.
	/// </summary>
	private static AnimationTask ChiaBai (AbstractGameAction action, IBaseAnimator callback)
	{
		try {
			if (action == null) {
				return null;
			}
			ShuffleGameAction typedAction = action as ShuffleGameAction;
			if (typedAction == null) {
				return null;
			}
			return callback.ChiaBai (typedAction);
		}
		catch (Exception e) {
			ExceptionManager.ProcessException (e);
		}
		return null;
	}

	private static AnimationTask ChiaLaiBai (AbstractGameAction action, IBaseAnimator callback)
	{
		try {
			if (action == null) {
				return null;
			}
			ReshuffleGameAction typedAction = action as ReshuffleGameAction;
			if (typedAction == null) {
				return null;
			}
			return callback.ChiaLaiBai (typedAction);
		}
		catch (Exception e) {
			ExceptionManager.ProcessException (e);
		}
		return null;
	}

	/// <summary>
	/// Registered under "PC". It has the same body as TanCongThuong ("PA"): both cast to
	/// AttackGameAction and call callback.TanCong, so the animator gets the same call for either
	/// code.
	/// </summary>
	private static AnimationTask TanCongCheo (AbstractGameAction action, IBaseAnimator callback)
	{
		try {
			if (action == null) {
				return null;
			}
			AttackGameAction typedAction = action as AttackGameAction;
			if (typedAction == null) {
				return null;
			}
			return callback.TanCong (typedAction);
		}
		catch (Exception e) {
			ExceptionManager.ProcessException (e);
		}
		return null;
	}

	private static AnimationTask TanCongThuong (AbstractGameAction action, IBaseAnimator callback)
	{
		try {
			if (action == null) {
				return null;
			}
			AttackGameAction typedAction = action as AttackGameAction;
			if (typedAction == null) {
				return null;
			}
			return callback.TanCong (typedAction);
		}
		catch (Exception e) {
			ExceptionManager.ProcessException (e);
		}
		return null;
	}

	/// <summary>
	/// Registered under "__97". PolyGamePlayManager.PostProcess builds one BeAttackedGameAction for
	/// each target of an attack.
	/// </summary>
	private static AnimationTask BiTanCong (AbstractGameAction action, IBaseAnimator callback)
	{
		try {
			if (action == null) {
				return null;
			}
			BeAttackedGameAction typedAction = action as BeAttackedGameAction;
			if (typedAction == null) {
				return null;
			}
			return callback.BiTanCong (typedAction);
		}
		catch (Exception e) {
			ExceptionManager.ProcessException (e);
		}
		return null;
	}

	private static AnimationTask DungBaoBoi (AbstractGameAction action, IBaseAnimator callback)
	{
		try {
			if (action == null) {
				return null;
			}
			MagicGameAction typedAction = action as MagicGameAction;
			if (typedAction == null) {
				return null;
			}
			return callback.DungBaoBoi (typedAction);
		}
		catch (Exception e) {
			ExceptionManager.ProcessException (e);
		}
		return null;
	}

	private static AnimationTask Chet (AbstractGameAction action, IBaseAnimator callback)
	{
		try {
			if (action == null) {
				return null;
			}
			DeadGameAction typedAction = action as DeadGameAction;
			if (typedAction == null) {
				return null;
			}
			return callback.Chet (typedAction);
		}
		catch (Exception e) {
			ExceptionManager.ProcessException (e);
		}
		return null;
	}

	/// <summary>
	/// "P8" and "P9" route money decreases and increases here and to CongTien.
	/// </summary>
	private static AnimationTask TruTien (AbstractGameAction action, IBaseAnimator callback)
	{
		try {
			if (action == null) {
				return null;
			}
			DecreaseMoneyGameAction typedAction = action as DecreaseMoneyGameAction;
			if (typedAction == null) {
				return null;
			}
			return callback.TruTien (typedAction);
		}
		catch (Exception e) {
			ExceptionManager.ProcessException (e);
		}
		return null;
	}

	private static AnimationTask CongTien (AbstractGameAction action, IBaseAnimator callback)
	{
		try {
			if (action == null) {
				return null;
			}
			IncreaseMoneyGameAction typedAction = action as IncreaseMoneyGameAction;
			if (typedAction == null) {
				return null;
			}
			return callback.CongTien (typedAction);
		}
		catch (Exception e) {
			ExceptionManager.ProcessException (e);
		}
		return null;
	}

	/// <summary>
	/// These four handlers take the ratio and offset action classes that
	/// PolyGamePlayManager.PostProcess and OnSeatPowerMagicEndEffected construct.
	/// </summary>
	private static AnimationTask ChangeDamageRatio (AbstractGameAction action, IBaseAnimator callback)
	{
		try {
			if (action == null) {
				return null;
			}
			ChangeDamageRatioAction typedAction = action as ChangeDamageRatioAction;
			if (typedAction == null) {
				return null;
			}
			return callback.ChangeDamageRatio (typedAction);
		}
		catch (Exception e) {
			ExceptionManager.ProcessException (e);
		}
		return null;
	}

	private static AnimationTask ChangeSpecialRatio (AbstractGameAction action, IBaseAnimator callback)
	{
		try {
			if (action == null) {
				return null;
			}
			ChangeSpecialRatioAction typedAction = action as ChangeSpecialRatioAction;
			if (typedAction == null) {
				return null;
			}
			return callback.ChangeSpecialRatio (typedAction);
		}
		catch (Exception e) {
			ExceptionManager.ProcessException (e);
		}
		return null;
	}

	private static AnimationTask ChangeBloodOffset (AbstractGameAction action, IBaseAnimator callback)
	{
		try {
			if (action == null) {
				return null;
			}
			ChangeBloodOffsetAction typedAction = action as ChangeBloodOffsetAction;
			if (typedAction == null) {
				return null;
			}
			return callback.ChangeBloodOffset (typedAction);
		}
		catch (Exception e) {
			ExceptionManager.ProcessException (e);
		}
		return null;
	}

	private static AnimationTask ChangeBalBloodOffset (AbstractGameAction action, IBaseAnimator callback)
	{
		try {
			if (action == null) {
				return null;
			}
			ChangeBalBloodOffsetAction typedAction = action as ChangeBalBloodOffsetAction;
			if (typedAction == null) {
				return null;
			}
			return callback.ChangeBalBloodOffset (typedAction);
		}
		catch (Exception e) {
			ExceptionManager.ProcessException (e);
		}
		return null;
	}
	/// <summary>
	/// Unlike the other handlers, this one has no type check, because BeginProcessAction takes the
	/// base class. It always returns null, so Parse returns null for "__00" even when the animator
	/// call succeeds.
	/// </summary>
	private static AnimationTask BeginProcessAction (AbstractGameAction action, IBaseAnimator callback)
	{
		try {
			callback.BeginProcessAction (action);
		}
		catch (Exception e) {
			ExceptionManager.ProcessException (e);
		}
		return null;
	}

	/// <summary>
	/// Works like BeginProcessAction, but for "__99": the call runs only for its side effect, and
	/// the result is always null.
	/// </summary>
	private static AnimationTask EndProcessAction (AbstractGameAction action, IBaseAnimator callback)
	{
		try {
			callback.EndProcessAction (action);
		}
		catch (Exception e) {
			ExceptionManager.ProcessException (e);
		}
		return null;
	}

	/// <summary>
	/// Assigns through the indexer, so calling this again overwrites entries instead of throwing on
	/// duplicate keys. Each code maps to exactly one handler, while "PA" and "PC" end in the same
	/// animator call.
	/// </summary>
	private static void SetupActionFunctionMap ()
	{
		_dicActionFunctions ["__00"] = BeginProcessAction;
		_dicActionFunctions ["__99"] = EndProcessAction;
		_dicActionFunctions ["F"] = ChotDanhSachGhe;
		_dicActionFunctions ["C"] = BatDauVan;
		_dicActionFunctions ["PX"] = KetThucVan;
		_dicActionFunctions ["B"] = ChiemGheChoi;
		_dicActionFunctions ["J"] = RoiGheChoi;
		_dicActionFunctions ["P0"] = ChiaBai;
		_dicActionFunctions ["PR"] = ChiaLaiBai;
		_dicActionFunctions ["PT"] = Chet;
		_dicActionFunctions ["PA"] = TanCongThuong;
		_dicActionFunctions ["PC"] = TanCongCheo;
		_dicActionFunctions ["__97"] = BiTanCong;
		_dicActionFunctions ["PI"] = DungBaoBoi;
		_dicActionFunctions ["P8"] = TruTien;
		_dicActionFunctions ["P9"] = CongTien;
		_dicActionFunctions ["CI"] = ChangeCharacterID;
		_dicActionFunctions ["__98"] = ChotGheCuaToi;
		_dicActionFunctions ["__96"] = ChangeBloodOffset;
		_dicActionFunctions ["__95"] = ChangeDamageRatio;
		_dicActionFunctions ["__94"] = ChangeSpecialRatio;
		_dicActionFunctions ["__93"] = ChangeBalBloodOffset;
	}
}

}
