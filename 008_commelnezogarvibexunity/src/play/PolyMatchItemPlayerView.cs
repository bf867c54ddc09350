/*
 * Shows one seat in a Poly match: a player's name, level, experience, gold, avatar and blood bar,
 * or an add button for a free seat. SetData fills the fields and SetState picks which parts are
 * visible. A click sends a take-seat signal for SeatActive. Blood changes arrive through the two
 * animator overrides. Each override lets the base build the animation task, then, for this seat
 * only, reads the seat's stored blood and sets the bar's fill.
 */
using com.melnezo.garvibex.unity.common;
using System;
using UnityEngine;

namespace com.melnezo.garvibex.unity.play
{
    public class PolyMatchItemPlayerView : BaseAnimator
    {
        public UILabel Name;
        public UILabel Level;
        public UILabel EXP;
        public UILabel Gold;
        public MyProgressBar BloodSlider;
        public UIWidget Main;
        public UIWidget Add;
        public UIWidget Wait;
        public com.melnezo.garvibex.unity.widgets.TextureWidget AvatarTexture;
        /// <summary>
        /// Seat number this view stands for; it filters incoming blood actions and is the seat sent
        /// in the take-seat signal.
        /// </summary>
        public int SeatActive;


        public void SetData(SeatData seatData)
        {
            try
            {
                Name.text = seatData.AccountName + "";
                Level.text = seatData.ExperienceLevel.ToString();
                EXP.text = Definition.FormatMoney(seatData.ExperienceScore);
                Gold.text = Definition.FormatMoney(seatData.CurrentMoney);
                BloodSlider.Max = seatData.MaxBlood;
                // The bar starts full: Max holds the raw maximum, while value is the filled
                // fraction, as the blood handlers set it to CurrentBlood / MaxBlood.
                BloodSlider.value = 1.0f;
                AvatarTexture.Url = CharacterManager.GetAvatarURL(seatData.AvatarIndex);
                // The URL must be set before StartDownload so the texture loads for this avatar
                // index.
                AvatarTexture.StartDownload();
            }
            catch(Exception ex) {
                core.share.ExceptionManager.ProcessException(ex);
            }
        }
       

        
        private void SetActiveMain(bool isActive)
        {
            try
            {
                // Hides by alpha rather than deactivating, so the main panel's objects stay active
                // while unseen.
                Main.alpha = isActive ? 1 : 0;
            }
            catch(Exception ex) 
            {
                core.share.ExceptionManager.ProcessException(ex);
            }
        }
        private void SetActiveAdd(bool isActive)
        {
            try
            {
                NGUITools.SetActive(Add.gameObject, isActive);
            }
            catch (Exception ex)
            {
                core.share.ExceptionManager.ProcessException(ex);
            }
        }
        private void SetActiveWait(bool isActive)
        {
            try
            {
                NGUITools.SetActive(Wait.gameObject, isActive);
            }
            catch (Exception ex)
            {
                core.share.ExceptionManager.ProcessException(ex);
            }
        }

        /// <summary>
        /// State 0 shows the player panel with the wait marker, 1 and 2 show the panel alone, and
        /// any other value hides the panel and shows only the add button.
        /// </summary>
        public void SetState(int State)
        {

            try
            {
                switch (State)
                {
                    case 0:
                        SetActiveMain(true);
                        SetActiveAdd(false);
                        SetActiveWait(true);
                        break;

                    case 2:
                    case 1:
                        SetActiveMain(true);
                        SetActiveAdd(false);
                        SetActiveWait(false);
                        break;
                    default:
                        SetActiveMain(false);
                        SetActiveAdd(true);
                        SetActiveWait(false);
                        break;
                }
            }
            catch (Exception ex)
            {
                core.share.ExceptionManager.ProcessException(ex);
            }
        }

       
        public void OnClicked()
        {
            // Listeners of TakeseatEventSignalArgs decide what to do with this seat number.
            core.share.signal.SignalManager.GetSignal<TakeseatEventSignalArgs>().Dispatch(new TakeseatEventSignalArgs { nSeatNo = SeatActive });
        }

        public override AnimationTask ChangeBloodOffset(ChangeBloodOffsetAction action)
        {
            // The base animation is built first, and its task is returned on every path, including
            // early returns and caught exceptions; only the bar update depends on the checks
            // below.
            AnimationTask ret = base.ChangeBloodOffset(action);
            try
            {
  
                // Actions for other seats and zero offsets leave the bar unchanged.
                if (action.SeatNo != SeatActive)
                    return ret;
                if (action.BloodOffset == 0)
                    return ret;
                var sd = GameActionProcessor.INSTANCE.GetCurrentDataManager<PolyDataManager>(action.TableNo).GetSeatData(action.SeatNo);
                // Uses the seat's stored blood rather than applying the offset: for CurrentBlood
                // 30 and MaxBlood 120 the fill becomes 30 / 120 = 0.25.
                BloodSlider.value = (1.0f * sd.CurrentBlood) / ((float)sd.MaxBlood);
            }
            catch (Exception ex)
            {
                core.share.ExceptionManager.ProcessException(ex);
            }

            return ret;
        }
        public override AnimationTask ChangeBalBloodOffset(ChangeBalBloodOffsetAction action)
        {
            AnimationTask ret = base.ChangeBalBloodOffset(action);
            try
            {
                if (action.SeatNo != SeatActive)
                    return ret;
                if (action.BloodOffset == 0)
                    return ret;
                var sd = GameActionProcessor.INSTANCE.GetCurrentDataManager<PolyDataManager>(action.TableNo).GetSeatData(action.SeatNo);
                // Unlike ChangeBloodOffset, this also resets the bar's bounds from the freshly
                // read seat maximum before setting the fill.
                BloodSlider.Max = sd.MaxBlood;
                BloodSlider.Min = 0;
                BloodSlider.value = (1.0f * sd.CurrentBlood) / ((float)sd.MaxBlood);
            }
            catch (Exception ex)
            {
                core.share.ExceptionManager.ProcessException(ex);
            }

            return ret;
        }
    }
}
