/*
 * Drives one seat's on-screen widgets from the game actions that reach BaseAnimator's overrides.
 * Most handlers first check that the action's seat number equals ActiveSeatNo, then update the
 * blood or magic slider, the name, the seat's visibility or the requested character state, and
 * return the base class's AnimationTask. Character animation runs separately: handlers only record
 * a requested state through ChangeCharacterState, and a 150 ms repeating timer in AnimateCharacter
 * loads and shows the sprites for that state and CharacterID. A one-second search timer counts
 * down after a match starts or after this seat attacks, and at zero it dispatches
 * MatchTimeSearchSignalArgs. A change in damage or special ratio shows a floating multiplier label
 * driven by LeanTween.
 */
using System;
using com.melnezo.garvibex.core.client.collections.generic;
using com.melnezo.garvibex.core.client.unity.threading;
using com.melnezo.garvibex.core.share;
using com.melnezo.garvibex.core.share.extensions;
using com.melnezo.garvibex.core.share.signal;
using com.melnezo.garvibex.core.share.thread;
using com.melnezo.garvibex.unity.common;
using com.melnezo.garvibex.unity.play.signal;
using UnityEngine;

namespace com.melnezo.garvibex.unity.play
{
    public class SeatView : BaseAnimator
    {
        /// <summary>
        /// Starts at int.MinValue as a not-yet-assigned value. Every seat-filtered handler compares
        /// action seat numbers against it, so it must be set to this view's seat before actions
        /// arrive.
        /// </summary>
        public int ActiveSeatNo = int.MinValue;
        public UIWidget Container;
        public GameObject BloodSliderContainer;
        public MyProgressBar BloodSlider;
        public GameObject MagicSliderContainer;
        public MyProgressBar MagicSlider;
        public GameObject NameLabelContainer;
        public UILabel NameLabel;
        public UILabel ScoreLabel;
        public UISprite Character;
        public GameObject WaitContainer;

        /// <summary>
        /// Chooses which character's sprite set AnimateCharacter loads. A new value only takes
        /// effect when the next sprite list is fetched.
        /// </summary>
        public long CharacterID;

        /// <summary>
        /// These hold LeanTween ids so that running tweens can be cancelled. A value of -1 means no
        /// tween has started yet.
        /// </summary>
        private int _scoreLabelAnimationID = -1;
        private int _magicSliderAnimationID = -1;
        private readonly NumberFormatter _formatterRatio = new NumberFormatter(0, false, NumberFormatter.DECIMAL_DIGITS_INFINITE, false);
        /// <summary>
        /// Holds the state requested by handlers but not yet applied. AnimateCharacter consumes it
        /// and resets it to NONE.
        /// </summary>
        private ECharacterState _nextCharacterState;
        /// <summary>
        /// Holds the ID of the last attack this seat caused, so a repeated delivery of the same
        /// attack is ignored. The value -100 is simply the starting value.
        /// </summary>
        private int _attackId = -100;
        /// <summary>
        /// These local copies of the ratios are compared with incoming actions, so the score popup
        /// only appears when a value actually changes.
        /// </summary>
        private float _damageRatio = 1;
        private float _specialRatio = 1;
        private bool _LT = true;

        /// <summary>
        /// Holds the sprite names for the current state. When its head is null or empty,
        /// AnimateCharacter loads the next state.
        /// </summary>
        private MyLinkList<string> _currentCharacterSprites = null;
        private UnityTimer _timerCharacterAnimation = null;
        private ECharacterState _currentCharacterState = ECharacterState.IDLE;
        /// <summary>
        /// This is the state AnimateCharacter falls back to when nothing is pending. Only IDLE and
        /// WALK are stored here, so ATTACK, DEFEND and DEAD play once instead of looping as the
        /// default.
        /// </summary>
        private ECharacterState _defaultCharacterState = ECharacterState.IDLE;
        /// <summary>
        /// Captured once in InitStart, and it supplies the y and z values of the popup's first move
        /// in AnimateScoreLabel.
        /// </summary>
        private Vector3 ScoreLabelPos;

        private UnityTimer _searchTimer = new UnityTimer("Timer for search");
        /// <summary>
        /// Holds the seconds left before the item-search signal fires. It is reloaded from
        /// CMyGlobalData.Client_nSecWait_GoiY each time the countdown restarts.
        /// </summary>
        private long _remainingsearchTimeInSecond;

        /// <summary>
        /// Requests IDLE before the timer starts, so the first tick has a state to load. The
        /// animation timer is created only if none exists yet, so running this again reuses the
        /// existing timer.
        /// </summary>
        protected override void InitStart()
        {
            base.InitStart();
            try
            {
                ChangeCharacterState(ECharacterState.IDLE);
                if (_timerCharacterAnimation == null)
                {
                    _timerCharacterAnimation = new UnityTimer("Character-Animation_Timer for seat={0}".FormatWith(ActiveSeatNo));
                }
                // This interval sets how often AnimateCharacter checks and refreshes the character
                // sprite.
                _timerCharacterAnimation.Repeat(150, AnimateCharacter);

                // ScoreLabel must be assigned before this point. If it is missing, the exception
                // goes to ExceptionManager after the timer has already started.
                ScoreLabelPos = ScoreLabel.gameObject.transform.position;
            }
            catch (Exception ex)
            {
                ExceptionManager.ProcessException(ex);
            }
        }

        /// <summary>
        /// Cancels both timers and the score and magic tweens before the base teardown, so no
        /// callback touches widgets after the view is gone. _searchTimer is set to null here, so
        /// none of the search-timer handlers can run after Destroy.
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

                _searchTimer.Cancel(true);
                _searchTimer = null;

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
        /// Cancels only the tween whose id was stored and hides the label at once, whatever stage
        /// the popup has reached.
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
        /// Runs for every seat, not just ActiveSeatNo. It clears any leftover popup, requests WALK,
        /// which also becomes the looping default, and restarts the search countdown from its full
        /// value.
        /// </summary>
        public override AnimationTask BatDauVan(StartMatchGameAction action)
        {
            StopScoreLabelAnimation();
            ChangeCharacterState(ECharacterState.WALK);

            _remainingsearchTimeInSecond = CMyGlobalData.Client_nSecWait_GoiY;
            _searchTimer.Cancel(false);
            _searchTimer.Repeat(1000, OnSearchTimer);

            return base.BatDauVan(action);
        }

        /// <summary>
        /// Stops everything tied to the match that is ending: the popup, the magic countdown tween
        /// and the search timer. Character state is left unchanged.
        /// </summary>
        public override AnimationTask KetThucVan(EndMatchGameAction action)
        {
            try
            {
                StopScoreLabelAnimation();
                LeanTween.cancel(_magicSliderAnimationID);
                ClearMagicSlider();

                _searchTimer.Cancel(true);
            }
            catch (Exception ex)
            {
                ExceptionManager.ProcessException(ex);
            }
            return base.KetThucVan(action);
        }

        /// <summary>
        /// Returns null without calling the base class when the same attack ID arrives twice. For
        /// example, if this seat causes attack 7, a second attack 7 is ignored, while attack 8
        /// plays normally.
        /// </summary>
        public override AnimationTask TanCong(AttackGameAction action)
        {
            if (action.ID == _attackId)
            {
                return null;
            }
            // Only an attack caused by this seat updates the stored attack ID, plays ATTACK and
            // restarts the search countdown. Attacks from other seats pass straight to the base
            // class.
            if (action.CausedSeatNo == ActiveSeatNo)
            {
                _attackId = action.ID;
                ChangeCharacterState(ECharacterState.ATTACK);

                //Notify to show item search
                _remainingsearchTimeInSecond = CMyGlobalData.Client_nSecWait_GoiY;

                _searchTimer.Cancel(false);
                _searchTimer.Repeat(1000, OnSearchTimer);
            }

            return base.TanCong(action);
        }

        /// <summary>
        /// Requests DEFEND only for the seat that was hit. ChangeCharacterState rejects the request
        /// if the seat is dead or about to die.
        /// </summary>
        public override AnimationTask BiTanCong(BeAttackedGameAction action)
        {
            if (action.SeatNo == ActiveSeatNo)
            {
                ChangeCharacterState(ECharacterState.DEFEND);
            }


            return base.BiTanCong(action);
        }

        /// <summary>
        /// Clears the magic slider along with requesting DEAD. From then on, ChangeCharacterState
        /// accepts only an IDLE request for this seat.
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
            catch (Exception ex)
            {
                ExceptionManager.ProcessException(ex);
            }

            return base.Chet(action);
        }

        /// <summary>
        /// Hides this seat whatever seats the action lists. A later take-seat action for
        /// ActiveSeatNo is what shows it again.
        /// </summary>
        public override AnimationTask ChotDanhSachGhe(FixSeatGameAction action)
        {

            SetSeatVisible(false);
            AnimationTask a = base.ChotDanhSachGhe(action);

            return a;
        }

        public override AnimationTask ChiemGheChoi(TakeSeatGameAction action)
        {
            // The base task is obtained before any filtering, so it is returned on every path,
            // including early exits and exceptions.
            AnimationTask a = base.ChiemGheChoi(action);
            try
            {
                if (action == null || action.SeatNo != ActiveSeatNo)
                {
                    return a;
                }

                // A take-seat action for this seat with no Data hides the seat instead of showing
                // an empty one.
                if (action.Data == null)
                {
                    SetSeatVisible(false);
                    return a;
                }

                SetSeatVisible(true);

                // State 0 shows the waiting container, and any other value hides it.
                // SetSeatVisible does not touch WaitContainer, so only this handler controls it.
                if (action.State == 0)
                {//Show container
                    NGUITools.SetActive(WaitContainer, true);
                }
                else
                {//Hide container
                    NGUITools.SetActive(WaitContainer, false);
                }
                // IDLE is requested even for a seat previously marked DEAD, because IDLE is the
                // one state that gets past the dead check.
                ChangeCharacterState(ECharacterState.IDLE);

                CharacterID = action.Data.AvatarIndex;

                BloodSlider.Max = action.Data.MaxBlood;
                BloodSlider.Min = 0;
                // The slider value is the fraction of blood left. For example, CurrentBlood 30 and
                // MaxBlood 120 give 0.25.
                BloodSlider.value = (1f * action.Data.CurrentBlood) / (1f * action.Data.MaxBlood);

                NameLabel.text = action.Data.AccountName;
            }
            catch (Exception ex)
            {
                ExceptionManager.ProcessException(ex);
            }

            return a;
        }

        /// <summary>
        /// Only the seat being left is hidden and has its magic slider cleared. The base handler
        /// still runs for every seat.
        /// </summary>
        public override AnimationTask RoiGheChoi(LeaveSeatGameAction action)
        {
            try
            {
                if (action != null && action.SeatNo == ActiveSeatNo)
                {
                    SetSeatVisible(false);
                    ClearMagicSlider();
                }
            }
            catch (Exception ex)
            {
                ExceptionManager.ProcessException(ex);
            }
            return base.RoiGheChoi(action);
        }

        public override AnimationTask DungBaoBoi(MagicGameAction action)
        {
            try
            {

                // Only POWER_SINGLE magic on this seat drives the slider. Other item types fall
                // through to the base class untouched.
                if (action != null && action.SeatNo == ActiveSeatNo && action.MagicItemType == EMagicItemType.POWER_SINGLE)
                {
                    DateTime dest = action.EndTime;
                    DateTime now = DateTime.Now;

                    // EndTime is compared with the local DateTime.Now, so it must be expressed on
                    // the same local clock. An end time already reached clears the slider and
                    // sends the end signal at once, without starting a tween.
                    if (dest <= now)
                    {
                        ClearMagicSlider();

                        SignalManager
                            .GetSignal<SeatPowerMagicEndEffectSignalArgs>()
                            .Dispatch(new SeatPowerMagicEndEffectSignalArgs()
                            {
                                SeatNo = ActiveSeatNo,
                            });
                    }
                    else
                    {
                        ClearMagicSlider();
                        // The previous countdown is cancelled first, so an earlier tween's
                        // completion can't clear the slider or send a second end signal in the
                        // middle of this one.
                        LeanTween.cancel(_magicSliderAnimationID);
                        TimeSpan duration = dest - now;
                        double timeInSecond = duration.TotalSeconds;
                        // The slider runs from full to empty over the time remaining. For example,
                        // an end time 8 s ahead tweens 1 to 0 across 8 seconds, then clears the
                        // slider and dispatches SeatPowerMagicEndEffectSignalArgs.
                        LTDescr descr = LeanTween.value(1f, 0f, (float)timeInSecond);
                        descr.setOnUpdate(v =>
                        {
                            MagicSlider.value = v;
                        });

                        descr.setOnComplete(() =>
                        {
                            ClearMagicSlider();
                            SignalManager
                                .GetSignal<SeatPowerMagicEndEffectSignalArgs>()
                                .Dispatch(new SeatPowerMagicEndEffectSignalArgs()
                                {
                                    SeatNo = ActiveSeatNo,
                                });
                        });

                        // The tween id is stored so that KetThucVan, Destroy or the next magic
                        // action can cancel this countdown.
                        _magicSliderAnimationID = descr.id;
                    }
                }
            }
            catch (Exception ex)
            {
                ExceptionManager.ProcessException(ex);
            }
            return base.DungBaoBoi(action);
        }

        public override AnimationTask ChangeCharacterID(ChangeCharacterID action)
        {
            try
            {
                // The new CharacterID is used when the WALK state requested here loads its sprites
                // on the next empty-list tick.
                if (action != null && action.SeatNo == ActiveSeatNo)
                {
                    CharacterID = action.CharacterID;
                    ChangeCharacterState(ECharacterState.WALK);
                }
            }
            catch (Exception ex)
            {
                ExceptionManager.ProcessException(ex);
            }
            return base.ChangeCharacterID(action);
        }

        public override AnimationTask ChangeBloodOffset(ChangeBloodOffsetAction action)
        {
            AnimationTask a = base.ChangeBloodOffset(action);
            try
            {
                // Offsets of zero are skipped. The slider is rebuilt from the table's SeatData
                // instead of from the action's offset, so it shows whatever blood value SeatData
                // holds when this runs.
                if (action.SeatNo != ActiveSeatNo || action.BloodOffset == 0)
                {
                    return a;
                }
                // The base handler has already been called at this point, so the seat data is read
                // after it.
                PolyDataManager dataManager = GameActionProcessor.INSTANCE.GetCurrentDataManager<PolyDataManager>(action.TableNo);
                SeatData seatData = dataManager.GetSeatData(action.SeatNo);

                BloodSlider.value = (1f * seatData.CurrentBlood) / seatData.MaxBlood;
            }
            catch (Exception ex)
            {
                ExceptionManager.ProcessException(ex);
            }
            return a;
        }

        public override AnimationTask ChangeBalBloodOffset(ChangeBalBloodOffsetAction action)
        {
            // Same flow as ChangeBloodOffset, but it also resets the slider's Max and Min, so a
            // changed MaxBlood is taken into account.
            AnimationTask a = base.ChangeBalBloodOffset(action);
            try
            {
                if (action.SeatNo != ActiveSeatNo || action.BloodOffset == 0)
                {
                    return a;
                }
                PolyDataManager dataManager = GameActionProcessor.INSTANCE.GetCurrentDataManager<PolyDataManager>(action.TableNo);
                SeatData seatData = dataManager.GetSeatData(action.SeatNo);

                BloodSlider.Max = seatData.MaxBlood;
                BloodSlider.Min = 0;
                BloodSlider.value = (1f * seatData.CurrentBlood) / seatData.MaxBlood;
            }
            catch (Exception ex)
            {
                ExceptionManager.ProcessException(ex);
            }
            return a;
        }

        public override AnimationTask ChangeDamageRatio(ChangeDamageRatioAction action)
        {
            // Only an actual change in this seat's damage ratio triggers the popup. Repeating the
            // same value doesn't replay it.
            if (action.SeatNo == ActiveSeatNo && this._damageRatio != action.DamageRatio)
            {
                this._damageRatio = action.DamageRatio;
                AnimateScoreLabel();
            }

            return base.ChangeDamageRatio(action);
        }
        public override AnimationTask ChangeSpecialRatio(ChangeSpecialRatioAction action)
        {
            // This mirrors ChangeDamageRatio for the special ratio. Both values feed the single
            // popup in AnimateScoreLabel.
            if (action.SeatNo == ActiveSeatNo && this._specialRatio != action.SpecialRatio)
            {
                this._specialRatio = action.SpecialRatio;
                AnimateScoreLabel();
            }

            return base.ChangeSpecialRatio(action);
        }



        /// <summary>
        /// Toggles the five widget groups together, so a seat is never half shown. WaitContainer
        /// and ScoreLabel are managed elsewhere.
        /// </summary>
        private void SetSeatVisible(bool show)
        {
            try
            {
                NGUITools.SetActive(Container.gameObject, show);
                NGUITools.SetActive(BloodSliderContainer, show);
                NGUITools.SetActive(MagicSliderContainer, show);
                NGUITools.SetActive(NameLabelContainer, show);
                NGUITools.SetActive(Character.gameObject, show);
            }
            catch (Exception ex)
            {
                ExceptionManager.ProcessException(ex);
            }
        }

        /// <summary>
        /// Only records a request, and AnimateCharacter applies it on a later tick. For example, if
        /// the current state is DEAD and ATTACK is requested, the request is dropped, while an IDLE
        /// request is stored and loads on the next tick whose sprite list is empty.
        /// </summary>
        private void ChangeCharacterState(ECharacterState state)
        {
            // The check covers a DEAD state that is pending as well as one already applied, so a
            // DEAD request can't be overwritten by a later non-IDLE request before it plays.
            if ((_currentCharacterState == ECharacterState.DEAD || _nextCharacterState == ECharacterState.DEAD) && (state != ECharacterState.IDLE))
            {
                return;
            }

            // IDLE and WALK also become the looping default, so the character returns to the last
            // of them after a one-off state finishes.
            if (state == ECharacterState.IDLE || state == ECharacterState.WALK)
            {
                _defaultCharacterState = state;
            }
            _nextCharacterState = state;
        }

        private void ClearMagicSlider()
        {
            MagicSlider.value = 0;
        }

        /// <summary>
        /// Runs on each timer tick. While the current sprite list still has a head entry, it only
        /// reapplies that sprite. When the head is null or empty, it switches to the pending state,
        /// or to the default state if none is pending.
        /// </summary>
        private void AnimateCharacter(MyCancellationToken token)
        {
            try
            {
                string currentCharacterSprite = null;
                if (_currentCharacterSprites != null)
                {
                    currentCharacterSprite = this._currentCharacterSprites.PeekHead();
                }
                if (string.IsNullOrEmpty(currentCharacterSprite))
                {
                    // A dead character with nothing pending keeps its last sprite instead of
                    // falling back to the idle or walk default.
                    if ((_currentCharacterState == ECharacterState.DEAD) && (_nextCharacterState == ECharacterState.NONE))
                    {
                        return;
                    }

                    ECharacterState newState = _nextCharacterState == ECharacterState.NONE ? _defaultCharacterState : _nextCharacterState;

                    // The request is consumed before loading, so each requested state is loaded
                    // once.
                    _nextCharacterState = ECharacterState.NONE;
                    // The list depends on both the state and CharacterID, so a character change
                    // takes effect when the next list is loaded.
                    this._currentCharacterSprites = CharacterManager.GetCharacterSpriteNames(newState, CharacterID);
                    currentCharacterSprite = this._currentCharacterSprites.PeekHead();
                    _currentCharacterState = newState;
                }
                Character.spriteName = currentCharacterSprite;
            }
            catch (Exception ex)
            {
                ExceptionManager.ProcessException(ex);
            }
        }

        /// <summary>
        /// Restarts the popup from scratch. It places the label to the right of the character at
        /// 30% of the character's width, raises it by half the character's height over 0.5 s, then
        /// fades it out over 2 s and hides it. For example, a character 100 wide and 80 high gives
        /// an x offset of 30 and a rise of 40.
        /// </summary>
        private void AnimateScoreLabel()
        {
            try
            {
                StopScoreLabelAnimation();
                Vector3 scorePos = Character.transform.localPosition;

                GameObject scoreObj = ScoreLabel.gameObject;
                NGUITools.SetActive(scoreObj, true);
                LTDescr descr = LeanTween.moveLocal(scoreObj, new Vector3(scorePos.x + Character.width * 0.3f, ScoreLabelPos.y, ScoreLabelPos.z), 0);
                // Any damage ratio other than 2 counts as 0 here, so the popup shows only the
                // special ratio unless the damage ratio is doubled.
                float ratio = (_damageRatio != 2 ? 0 : _damageRatio) + _specialRatio;

                // For example, damage 2 and special 1 give "x 3". Damage 2 and special 9 give 11,
                // which shows as "x Max1".
                string strRatio = ratio > 10 ? "Max" + (ratio - 10) : ratio.ToString();
                ScoreLabel.text = "x {0}".FormatWith(strRatio);
                ScoreLabel.alpha = 1;
                ScoreLabel.transform.localPosition = new Vector3(scorePos.x + Character.width * 0.3f, scorePos.y, scorePos.z);

                descr = LeanTween.moveLocal(scoreObj, new Vector3(scorePos.x + Character.width * 0.3f, scorePos.y + Character.height * 0.5f, scorePos.z), 0.5f);
                descr.setOnComplete(() =>
                {
                    LeanTween.alpha(scoreObj, 0, 2f).setOnComplete(() =>
                    {
                        NGUITools.SetActive(scoreObj, false);
                    });
                });

                // Only the rising tween's id is kept. The fade started in its completion handler
                // is a separate tween, and StopScoreLabelAnimation hides the label instead of
                // cancelling that fade.
                _scoreLabelAnimationID = descr.id;
            }
            catch (Exception ex)
            {
                ExceptionManager.ProcessException(ex);
            }
        }

        /// <summary>
        /// Counts down by one each second. When the count reaches zero or below, it shows the item
        /// search once and stops the timer. For example, a count of 5 fires on the fifth tick, and
        /// a count of 0 or less fires on the first tick.
        /// </summary>
        private void OnSearchTimer(MyCancellationToken token)
        {
            try
            {
                // A missing or cancelled token ends the tick without counting, so a timer
                // cancelled by a restart doesn't take a second off the new countdown.
                if (token == null || token.IsCancellationRequested)
                {
                    return;
                }

                _remainingsearchTimeInSecond--;

                if (_remainingsearchTimeInSecond <= 0)
                {
                    ShowItemSearch();
                    _searchTimer.Cancel(true);
                    return;
                }
            }
            catch (Exception ex)
            {
                ExceptionManager.ProcessException(ex);
            }
        }

        /// <summary>
        /// Dispatches MatchTimeSearchSignalArgs tagged with this view's seat number.
        /// </summary>
        private void ShowItemSearch()
        {
            SignalManager
                .GetSignal<MatchTimeSearchSignalArgs>()
                .Dispatch(false, new MatchTimeSearchSignalArgs()
                {
                    SeatNo = ActiveSeatNo
                });
        }
        private string GetLinksCharacterID(long CharacterID)
        {
            string link = "Player";
            return link;
        }
    }
}
