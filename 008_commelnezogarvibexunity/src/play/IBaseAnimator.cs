/*
 * Each member takes one kind of game action and returns an AnimationTask, so a router can pick the
 * member by the action's type. BeginProcessAction and EndProcessAction take the base
 * AbstractGameAction rather than a specific one.
 */
namespace com.melnezo.garvibex.unity.play
{
    /// <summary>
    /// One handler per game action, as PolyGameActionParser routes them: the table views
    /// (BaseAnimator) and the table data (PolyDataManager) both take every action through it.
    /// </summary>
    public interface IBaseAnimator
    {
        AnimationTask BeginProcessAction(AbstractGameAction action);

        AnimationTask EndProcessAction(AbstractGameAction action);

        AnimationTask ChotDanhSachGhe(FixSeatGameAction action);

        /// <summary>
        /// This action is made on the client by PolySubscriptionDataProcessor, right after the
        /// take-seat action of this account's code, with no seat data from the server.
        /// </summary>
        AnimationTask ChotGheCuaToi(MySeatGameAction act);

        AnimationTask BatDauVan(StartMatchGameAction action);

        AnimationTask KetThucVan(EndMatchGameAction action);

        AnimationTask ChiemGheChoi(TakeSeatGameAction action);

        AnimationTask RoiGheChoi(LeaveSeatGameAction action);

        AnimationTask ChangeCharacterID(ChangeCharacterID action);

        AnimationTask ChiaBai(ShuffleGameAction action);

        AnimationTask ChiaLaiBai(ReshuffleGameAction action);

        /// <summary>
        /// One action type serves both feed codes PA and PC, with a flag set true for PC.
        /// </summary>
        AnimationTask TanCong(AttackGameAction action);

        AnimationTask BiTanCong(BeAttackedGameAction action);

        AnimationTask DungBaoBoi(MagicGameAction action);

        AnimationTask Chet(DeadGameAction action);

        AnimationTask TruTien(DecreaseMoneyGameAction action);

        AnimationTask CongTien(IncreaseMoneyGameAction action);

        AnimationTask ChangeBloodOffset(ChangeBloodOffsetAction action);

        AnimationTask ChangeBalBloodOffset(ChangeBalBloodOffsetAction action);

        AnimationTask ChangeDamageRatio(ChangeDamageRatioAction action);

        AnimationTask ChangeSpecialRatio(ChangeSpecialRatioAction action);
    }
}
