/*
 * Renders one enemy seat: its blood and magic bars, name, a floating ratio label and a
 * sprite-frame character animation. Most action overrides act only when the action's SeatNo equals
 * ActiveSeatNo, while match start, match end and seat fixing apply to every instance. Character
 * animation is split in two: ChangeCharacterState only records the requested and default states.
 * The repeating timer started in InitStart then calls AnimateCharacter, which switches to a new
 * frame list only when the current one yields no frame name. Tween ids are kept so match end and
 * Destroy can stop the ratio label and magic bar animations.
 */
using System;
using com.melnezo.garvibex.core.client.collections.generic;
using com.melnezo.garvibex.core.client.unity.extensions;
using com.melnezo.garvibex.core.client.unity.threading;
using com.melnezo.garvibex.core.share;
using com.melnezo.garvibex.core.share.extensions;
using com.melnezo.garvibex.core.share.signal;
using com.melnezo.garvibex.core.share.thread;
using com.melnezo.garvibex.unity.play.signal;

namespace com.melnezo.garvibex.unity.play
{
    public class SeatViewEnemy : BaseAnimator
    {
        public UIWidget Container;
        public UnityEngine.GameObject BloodSliderContainer;
        public MyProgressBar BloodSlider;
        public UnityEngine.GameObject MagicSliderContainer;
        public MyProgressBar MagicSlider;
        public UnityEngine.GameObject NameLabelContainer;
        public UILabel NameLabel;
        public UILabel ScoreLabel;
        public UISprite Character;

        /// <summary>
        /// Seat number this view represents. Seat-filtered actions compare against it, so it must
        /// be assigned before actions arrive; the timer name also captures its value at InitStart.
        /// </summary>
        public int ActiveSeatNo = Int32.MinValue;

        /// <summary>
        /// Formats the product of the two ratios for ScoreLabel.
        /// </summary>
        private readonly NumberFormatter _formatterRatio = new NumberFormatter(0, false, 1, false, ",", ".");

        /// <summary>
        /// Ids of the current LeanTween animations, -1 until one is started; cancelling by id lets
        /// a new animation replace the old one.
        /// </summary>
        private int _scoreLabelAnimationID = -1;
        private int _magicSliderAnimationID = -1;

        /// <summary>
        /// Both ratios start at 1 and the label shows their product; for example, damage 1.5 and
        /// special 2 display as x 3 in the formatter's style.
        /// </summary>
        private float _damageRatio = 1.0f;
        private float _specialRatio = 1.0f;

        /// <summary>
        /// _nextCharacterState is a one-shot request (NONE when empty), and _currentCharacterState
        /// is the state whose frames are playing. _defaultCharacterState, which only ever holds
        /// IDLE or WALK, is used whenever no request is pending.
        /// </summary>
        private ECharacterState _nextCharacterState = ECharacterState.NONE;
        private ECharacterState _currentCharacterState = ECharacterState.IDLE;
        private ECharacterState _defaultCharacterState = ECharacterState.IDLE;
        /// <summary>
        /// Frame names of the playing state; null until AnimateCharacter first picks a state.
        /// </summary>
        private MyLinkList<string> _currentCharacterSprites;
        private UnityTimer _timerCharacterAnimation;

        /// <summary>
        /// World position of ScoreLabel captured at start, restored before each ratio animation.
        /// </summary>
        private UnityEngine.Vector3 ScoreLabelPos;

        protected override void InitStart()
        {
            // base.InitStart runs first so the table number and processor are set up before this
            // view's own setup.
            base.InitStart();
            try
            {
                // Only queues IDLE; the sprite changes on the first timer tick.
                ChangeCharacterState(ECharacterState.IDLE);

                // The timer is created once and reused if InitStart runs again; Repeat schedules
                // AnimateCharacter with an interval of 100.
                if (_timerCharacterAnimation == null)
                {
                    _timerCharacterAnimation = new UnityTimer("Character-Animation_Timer for seat={0}".FormatWith(ActiveSeatNo), false);
                }
                _timerCharacterAnimation.Repeat(100, AnimateCharacter);

                ScoreLabelPos = this.ScoreLabel.gameObject.transform.position;
            }
            catch (Exception ex)
            {
                ExceptionManager.ProcessException(ex);
            }
        }

        /// <summary>
        /// Stops the timer and both tweens before base.Destroy. base.Destroy runs outside the try,
        /// so base cleanup happens even if a step here throws.
        /// </summary>
        protected override void Destroy()
        {
            try
            {
                if (_timerCharacterAnimation != null)
                {
                    _timerCharacterAnimation.Cancel(true);
                }
                _timerCharacterAnimation = null;

                StopScoreLabelAnimation();
                LeanTween.cancel(_magicSliderAnimationID);
                ClearMagicSlider();
            }
            catch (Exception ex)
            {
                ExceptionManager.ProcessException(ex);
            }
            base.Destroy();
        }

        /// <summary>
        /// Cancels the rise tween by id and hides the label; called before each new ratio
        /// animation, at match start, match end and destroy.
        /// </summary>
        private void StopScoreLabelAnimation()
        {
            try
            {
                LeanTween.cancel(_scoreLabelAnimationID);
                NGUITools.SetActive(ScoreLabel.gameObject, false);
            }
            catch (Exception ex)
            {
                ExceptionManager.ProcessException(ex);
            }
        }

        /// <summary>
        /// Applies to every seat view: hides any ratio label and makes WALK the default state, then
        /// lets base record the new table number.
        /// </summary>
        public override AnimationTask BatDauVan(StartMatchGameAction action)
        {
            this.StopScoreLabelAnimation();
            ChangeCharacterState(ECharacterState.WALK);
            return base.BatDauVan(action);
        }

        /// <summary>
        /// Stops the ratio label and magic bar for every seat view at match end; the character
        /// state is left as is.
        /// </summary>
        public override AnimationTask KetThucVan(EndMatchGameAction action)
        {
            try
            {
                StopScoreLabelAnimation();
                LeanTween.cancel(_magicSliderAnimationID);
                ClearMagicSlider();
            }
            catch (Exception e)
            {
                ExceptionManager.ProcessException(e);
            }
            return base.KetThucVan(action);
        }

        /// <summary>
        /// The attack frames play once the current frame list runs out. Afterwards the default
        /// state resumes, because ATTACK is never stored as the default.
        /// </summary>
        public override AnimationTask TanCong(AttackGameAction action)
        {
            if (action.SeatNo == ActiveSeatNo)
            {
                ChangeCharacterState(ECharacterState.ATTACK);
            }
            return base.TanCong(action);
        }

        public override AnimationTask BiTanCong(BeAttackedGameAction action)
        {
            if (action.SeatNo == ActiveSeatNo)
            {
                ChangeCharacterState(ECharacterState.DEFEND);
            }
            return base.BiTanCong(action);
        }

        /// <summary>
        /// Once DEAD is queued or playing, ChangeCharacterState accepts only IDLE, so later attack
        /// or hit actions leave the dead frames in place.
        /// </summary>
        public override AnimationTask Chet(DeadGameAction action)
        {
            try
            {
                if (action != null && action.SeatNo == ActiveSeatNo)
                {
                    ChangeCharacterState(ECharacterState.DEAD);
                    ClearMagicSlider();
                }
            }
            catch (Exception e)
            {
                ExceptionManager.ProcessException(e);
            }
            return base.Chet(action);
        }

        /// <summary>
        /// Hides this view whatever seat it holds; a matching ChiemGheChoi with data shows it
        /// again.
        /// </summary>
        public override AnimationTask ChotDanhSachGhe(FixSeatGameAction action)
        {
            this.SetSeatVisible(false);
            var task = base.ChotDanhSachGhe(action);
            return task;
        }

        public override AnimationTask ChiemGheChoi(TakeSeatGameAction action)
        {
            var task = base.ChiemGheChoi(action);
            try
            {
                if (action == null || action.SeatNo != ActiveSeatNo){
                    return task;
                }
                // A take-seat action with no data empties the seat.
                if (action.Data == null){
                    this.SetSeatVisible(false);
                    return task;
                }
                this.SetSeatVisible(true);

                ChangeCharacterState(ECharacterState.IDLE);

                BloodSlider.Max = action.Data.MaxBlood;
                BloodSlider.Min = 0;
                // The float factors avoid integer division: 30 current and 120 max blood give
                // 0.25, where int division would give 0.
                BloodSlider.value = 1.0f * action.Data.CurrentBlood / (1.0f * action.Data.MaxBlood);
                NameLabel.text = action.Data.AccountName;
            }
            catch (Exception e)
            {
                ExceptionManager.ProcessException(e);
            }
            return task;
        }

        public override AnimationTask RoiGheChoi(LeaveSeatGameAction action)
        {
            try
            {
                if (action != null && action.SeatNo == ActiveSeatNo)
                {
                    this.SetSeatVisible(false);
                    ClearMagicSlider();
                }
            }
            catch (Exception e)
            {
                ExceptionManager.ProcessException(e);
            }
            return base.RoiGheChoi(action);
        }

        public override AnimationTask DungBaoBoi(MagicGameAction action)
        {
            try
            {
                // Only single power magic for this seat drives the magic bar; EndTime is compared
                // with the local clock DateTime.Now.
                if (action != null && action.SeatNo == ActiveSeatNo && action.MagicItemType == EMagicItemType.POWER_SINGLE)
                {
                    DateTime et = action.EndTime;
                    DateTime now = DateTime.Now;
                    // Already expired: the bar is cleared and the end signal is dispatched at
                    // once.
                    if (et <= now)
                    {
                        ClearMagicSlider();
                        SignalManager.GetSignal<SeatPowerMagicEndEffectSignalArgs>().Dispatch(new SeatPowerMagicEndEffectSignalArgs() { SeatNo = ActiveSeatNo });
                    }
                    else
                    {
                        ClearMagicSlider();
                        LeanTween.cancel(_magicSliderAnimationID);
                        // The bar fills from 0 to 1 over the remaining time: an EndTime 8 seconds
                        // ahead fills it over 8 seconds, then clears it and dispatches the end
                        // signal. The stored id lets a new magic action, match end or Destroy
                        // cancel it.
                        double maxTime = (et - now).TotalSeconds;
                        _magicSliderAnimationID = LeanTween.value(0.0f, 1.0f, (float)maxTime).setOnUpdate((float v) =>
                        {
                            MagicSlider.value = v;
                        }).setOnComplete(() =>
                        {
                            ClearMagicSlider();
                            SignalManager.GetSignal<SeatPowerMagicEndEffectSignalArgs>().Dispatch(new SeatPowerMagicEndEffectSignalArgs() { SeatNo = ActiveSeatNo });
                        }).id;
                    }
                }
            }
            catch (Exception e)
            {
                ExceptionManager.ProcessException(e);
            }
            return base.DungBaoBoi(action);
        }

        public override AnimationTask ChangeBloodOffset(ChangeBloodOffsetAction action)
        {
            AnimationTask task = base.ChangeBloodOffset(action);
            try
            {
                // A zero offset or another seat leaves the bar untouched. Otherwise the value is
                // read back from the table's PolyDataManager rather than computed from
                // BloodOffset.
                if (action.SeatNo != ActiveSeatNo || action.BloodOffset == 0) {
                    return task;
                }
                var data = GameActionProcessor.INSTANCE.GetCurrentDataManager<PolyDataManager>(action.TableNo).GetSeatData(action.SeatNo);
                BloodSlider.value = 1.0f * data.CurrentBlood / data.MaxBlood;
            }
            catch (Exception ex)
            {
                ExceptionManager.ProcessException(ex);
            }
            return task;
        }

        public override AnimationTask ChangeBalBloodOffset(ChangeBalBloodOffsetAction action)
        {
            AnimationTask task = base.ChangeBalBloodOffset(action);
            try
            {
                if (action.SeatNo != this.ActiveSeatNo || action.BloodOffset == 0) {
                    return task;
                }
                var data = GameActionProcessor.INSTANCE.GetCurrentDataManager<PolyDataManager>(action.TableNo).GetSeatData(action.SeatNo);
                // Max and Min are refreshed here as well, so the bar follows the seat's current
                // maximum blood.
                BloodSlider.Max = data.MaxBlood;
                BloodSlider.Min = 0;
                BloodSlider.value = 1.0f * data.CurrentBlood / data.MaxBlood;
            }
            catch (Exception ex)
            {
                ExceptionManager.ProcessException(ex);
            }
            return task;
        }

        public override AnimationTask ChangeDamageRatio(ChangeDamageRatioAction action)
        {
            // The label animates only when the ratio actually changes, so repeating the same value
            // shows nothing new.
            if (action.SeatNo == ActiveSeatNo && _damageRatio != action.DamageRatio) {
                this._damageRatio = action.DamageRatio;
                this.AnimateScoreLabel();
            }
            return base.ChangeDamageRatio(action);
        }

        public override AnimationTask ChangeSpecialRatio(ChangeSpecialRatioAction action)
        {
            if (action.SeatNo == ActiveSeatNo && _specialRatio != action.SpecialRatio) {
                this._specialRatio = action.SpecialRatio;
                this.AnimateScoreLabel();
            }
            return base.ChangeSpecialRatio(action);
        }

        /// <summary>
        /// Toggles the five parts of the seat together; the ratio label is handled separately by
        /// StopScoreLabelAnimation.
        /// </summary>
        private void SetSeatVisible(bool show)
        {
            try {
                NGUITools.SetActive(Container.gameObject, show);
                NGUITools.SetActive(BloodSliderContainer, show);
                NGUITools.SetActive(MagicSliderContainer, show);
                NGUITools.SetActive(NameLabelContainer, show);
                NGUITools.SetActive(Character.gameObject, show);
            }
            catch (Exception ex){
                ExceptionManager.ProcessException(ex);
            }
        }

        private void ChangeCharacterState(ECharacterState state)
        {
            // Example: with DEAD queued, a DEFEND request is dropped. IDLE still gets through and
            // also becomes the default, so a seat can leave the dead pose when it is filled again.
            if ((_currentCharacterState == ECharacterState.DEAD || _nextCharacterState == ECharacterState.DEAD) && state != ECharacterState.IDLE)
            {
                return;
            }
            if (state == ECharacterState.IDLE || state == ECharacterState.WALK)
            {
                _defaultCharacterState = state;
            }
            _nextCharacterState = state;
        }

        /// <summary>
        /// Empties the magic bar; called on death, seat leave, expiry, match end and destroy, among
        /// others.
        /// </summary>
        private void ClearMagicSlider()
        {
            MagicSlider.value = 0.0f;
        }

        /// <summary>
        /// Runs on each timer tick and shows the head of the current frame list. Only when that is
        /// null or empty does it pick the queued state, or the default if none, build its frames
        /// and clear the request.
        /// </summary>
        private void AnimateCharacter(MyCancellationToken token)
        {
            try {
                String spriteName = _currentCharacterSprites == null? null : _currentCharacterSprites.PeekHead();
                if (String.IsNullOrEmpty(spriteName)){
                    // With DEAD playing and no request pending, the method returns and the last
                    // shown frame stays on screen instead of looping.
                    if (_currentCharacterState == ECharacterState.DEAD && _nextCharacterState == ECharacterState.NONE)
                    {
                        return;
                    }
                    ECharacterState state = _nextCharacterState == ECharacterState.NONE ? _defaultCharacterState : _nextCharacterState;
                    _nextCharacterState = ECharacterState.NONE;
                    _currentCharacterSprites = this.GetCharacterSpriteNames(state);
                    spriteName = _currentCharacterSprites.PeekHead();
                    _currentCharacterState = state;
                }
                Character.spriteName = spriteName;
            }
            catch(Exception ex) {
                ExceptionManager.ProcessException(ex);
            }
        }

        /// <summary>
        /// Restarts the ratio label: stops any running rise and shows x and the ratio product
        /// beside the character, offset by 30% of its width. It then moves up by half the character
        /// height over 1 second. mytime follows with a 3-second move to the same point, a
        /// 0.3-second fade and deactivation.
        /// </summary>
        private void AnimateScoreLabel()
        {
            try
            {
                this.StopScoreLabelAnimation();
                var go = this.ScoreLabel.gameObject;
                go.transform.position = ScoreLabelPos;
                NGUITools.SetActive(go, true);
                ScoreLabel.text = "x {0}".FormatWith(_formatterRatio.Format(_damageRatio * _specialRatio));
                ScoreLabel.alpha = 1;
                var pos= this.Character.transform.localPosition;
                // Example: a 200 by 100 character at local (0,0,0) puts the label at (60,0,0),
                // rising to (60,50,0).
                ScoreLabel.transform.localPosition = new UnityEngine.Vector3(pos.x + Character.width*0.3f, pos.y, pos.z);
                LTDescr tween1 = LeanTween.moveLocal(go, new UnityEngine.Vector3(pos.x + Character.width*0.3f, pos.y + Character.height*0.5f, pos.z), 1);
                tween1.setOnComplete(() =>
                {
                    mytime(go, pos);
                });
                // Only the rising tween's id is stored; the hold and fade tweens started by mytime
                // are not tracked by it.
                this._scoreLabelAnimationID = tween1.id;
            }
            catch (Exception ex)
            {
                ExceptionManager.ProcessException(ex);
            }
        }
        void mytime(UnityEngine.GameObject go, UnityEngine.Vector3 pos)
        {
            // Moving to the point the label has already reached keeps it still for 3 seconds
            // before the fade.
            LTDescr tween22 = LeanTween.moveLocal(go, new UnityEngine.Vector3(pos.x + Character.width * 0.3f, pos.y + Character.height * 0.5f, pos.z), 3);
            tween22.setOnComplete(() =>
            {
                LeanTween.alpha(go, 0.0f, 0.3f).setOnComplete(() =>
                {
                    NGUITools.SetActive(go, false);
                });
            });
        }
        /// <summary>
        /// Returns a new frame list on each call: ATTACK has 27 names, DEAD 13, DEFEND 24, IDLE 15,
        /// WALK and RUN share 15, and JUMP 18. Any other state yields null.
        /// </summary>
        private MyLinkList<string> GetCharacterSpriteNames(ECharacterState state)
        {
            switch (state)
            {
                case ECharacterState.ATTACK:
                    return new MyLinkList<string>().AddRange(new string[] {
                        "EnemyAttack0",
                        "EnemyAttack1",
                        "EnemyAttack2",
                        "EnemyAttack3",
                        "EnemyAttack4",
                        "EnemyAttack5",
                        "EnemyAttack6",
                        "EnemyAttack7",
                        "EnemyAttack8",
                        "EnemyAttack9",
                        "EnemyAttack10",
                        "EnemyAttack11",
                        "EnemyAttack12",
                        "EnemyAttack13",
                        "EnemyAttack14",
                        "EnemyAttack15",
                        "EnemyAttack16",
                        "EnemyAttack17",
                        "EnemyAttack18",
                        "EnemyAttack19",
                        "EnemyAttack20",
                        "EnemyAttack21",
                        "EnemyAttack22",
                        "EnemyAttack23",
                        "EnemyAttack24",
                        "EnemyAttack25",
                        "EnemyAttack26"
                    });
                case ECharacterState.DEAD:
                    return new MyLinkList<string>().AddRange(new string[] {
                        "EnemyDie0",
                        "EnemyDie1",
                        "EnemyDie2",
                        "EnemyDie3",
                        "EnemyDie4",
                        "EnemyDie5",
                        "EnemyDie6",
                        "EnemyDie7",
                        "EnemyDie8",
                        "EnemyDie9",
                        "EnemyDie10",
                        "EnemyDie11",
                        "EnemyDie12"
                    });
                case ECharacterState.DEFEND:
                    return new MyLinkList<string>().AddRange(new string[] {
                        "EnemyHurt0",
                        "EnemyHurt1",
                        "EnemyHurt2",
                        "EnemyHurt3",
                        "EnemyHurt4",
                        "EnemyHurt5",
                        "EnemyHurt6",
                        "EnemyHurt7",
                        "EnemyHurt8",
                        "EnemyHurt9",
                        "EnemyHurt10",
                        "EnemyHurt11",
                        "EnemyHurt12",
                        "EnemyHurt13",
                        "EnemyHurt14",
                        "EnemyHurt15",
                        "EnemyHurt16",
                        "EnemyHurt17",
                        "EnemyHurt18",
                        "EnemyHurt19",
                        "EnemyHurt20",
                        "EnemyHurt21",
                        "EnemyHurt22",
                        "EnemyHurt23"
                    });
                case ECharacterState.IDLE:
                    return new MyLinkList<string>().AddRange(new string[] {
                        "EnemyIdle0",
                        "EnemyIdle1",
                        "EnemyIdle2",
                        "EnemyIdle3",
                        "EnemyIdle4",
                        "EnemyIdle5",
                        "EnemyIdle6",
                        "EnemyIdle7",
                        "EnemyIdle8",
                        "EnemyIdle9",
                        "EnemyIdle10",
                        "EnemyIdle11",
                        "EnemyIdle12",
                        "EnemyIdle13",
                        "EnemyIdle14"
                    });
                case ECharacterState.WALK:
                case ECharacterState.RUN:
                    return new MyLinkList<string>().AddRange(new string[] {
                        "EnemyWalk0",
                        "EnemyWalk1",
                        "EnemyWalk2",
                        "EnemyWalk3",
                        "EnemyWalk4",
                        "EnemyWalk5",
                        "EnemyWalk6",
                        "EnemyWalk7",
                        "EnemyWalk8",
                        "EnemyWalk9",
                        "EnemyWalk10",
                        "EnemyWalk11",
                        "EnemyWalk12",
                        "EnemyWalk13",
                        "EnemyWalk13"
                    });
                case ECharacterState.JUMP:
                    return new MyLinkList<string>().AddRange(new string[] {
                        "EnemyJump0",
                        "EnemyJump1",
                        "EnemyJump2",
                        "EnemyJump3",
                        "EnemyJump4",
                        "EnemyJump5",
                        "EnemyJump6",
                        "EnemyJump7",
                        "EnemyJump8",
                        "EnemyJump9",
                        "EnemyJump10",
                        "EnemyJump11",
                        "EnemyJump12",
                        "EnemyJump13",
                        "EnemyJump14",
                        "EnemyJump15",
                        "EnemyJump16",
                        "EnemyJump17"
                    });
                default:
                    return null;
            }
        }
    }
}
