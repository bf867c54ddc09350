/*
 * Dialog body for creating a table. SetData builds the allowed small-blind steps for the player's
 * money and positions the slider. The slider and the +/- buttons move between those steps, and OK
 * closes the dialog with a TableInfo carrying the chosen step and password. Positions and step
 * indices convert through value = (index + 1) / count and index = round(value × count − 1), so the
 * first step sits at 1/count rather than 0. _gameType stays null until SetData stores it and is
 * cleared by Destroy, and OK falls back to cancel while it is null.
 */
using System.Collections.Generic;

using dorlavex.share;

using com.melnezo.garvibex.unity.common;
using com.melnezo.garvibex.unity.widgets.dialog;
using com.melnezo.garvibex.unity.common.data;
using System;
using com.melnezo.garvibex.core.share;
using com.melnezo.garvibex.core.share.extensions;
using UnityEngine;
using com.melnezo.garvibex.unity.widgets.input;


namespace com.melnezo.garvibex.unity.table
{
    public class TablesCreator : DialogBody
    {
        public UILabel _lblMinMoney; // 최저 가능 금액
        public UILabel _lblMaxMoney; // 최고 가능 금액
        public UILabel _lblMoney; // 슬라이더로 설정하는 테이블의 기본 칩
        public UISlider _sliderMoney; 
        public GameObject _txtPassword; // password text

        private EGameType _gameType;
        private byte _roomID;
        /// <summary>
        /// Chosen small blind; written only by OnMoneySliderValueChanged and read by
        /// OnOkButtonClick.
        /// </summary>
        private int _money; //설정되는 기본칩

        /// <summary>
        /// Definition.MONEY_STEPS up to the first step above the player's maximum; slider indices
        /// address this list.
        /// </summary>
        private readonly List<int> _moneySteps = new List<int>();

        public TablesCreator()
            : base()
        {

        }

        protected override void Destroy()
        {
            try
            {
                _lblMinMoney = null;
                _lblMaxMoney = null;
                _lblMoney = null;
                _sliderMoney = null;
                _txtPassword = null;
                _moneySteps.Clear();
                _gameType = null;

            }
            catch ( Exception ex ) { ExceptionManager.ProcessException( ex ); }

            // Runs outside the try, so the base teardown happens even if clearing throws.
            base.Destroy();
        }


        // gameType, roomID
        public bool SetData( EGameType gameType, byte roomID, long myMoney, long defaultMoney, bool isSolo, Language language )
        {
            try
            {
                // 내가 선택할 수 있는 슬라이더의 최고값.
                long maxMoney = Definition.GetMaxTableSmallBlind( gameType, myMoney, true );
                // A non-positive maximum means no table can be created, so the caller gets false
                // before any field changes.
                if ( maxMoney <= 0 )
                {
                    return false;
                }

                if ( defaultMoney > maxMoney )
                {
                    defaultMoney = maxMoney;
                }

                // defaultStep counts the kept steps below defaultMoney. Example: steps 100, 200,
                // 500, 1000 with max 600 and default 200 keep 100, 200, 500 and give defaultStep
                // 1.
                int defaultStep = 0;
                _moneySteps.Clear();
                _gameType = gameType;
                 _roomID = roomID;

                // 슬라이더의 값.. 정해진 스텝들
                for ( int index = 0; index < Definition.MONEY_STEPS.Length; index++ )
                {
                    // Stops at the first step above maxMoney, so every later step is dropped too.
                    if ( Definition.MONEY_STEPS[index] > maxMoney )
                    {
                        break;
                    }

                    if ( Definition.MONEY_STEPS[index] < defaultMoney )
                    {
                        defaultStep++;
                    }

                    _moneySteps.Add( Definition.MONEY_STEPS[index] );
                }

                if ( _moneySteps.Count <= 0 )
                {
                    return false;
                }

                // Resets the password field: placeholder text on its label and an empty input
                // value.
                _txtPassword.GetComponentInChildren<UILabel>().text = CMyLanguage.GetMsg( CMyLanguage.ST06_TABLE_CREATION_PLACEHOLDER_PASSWORD );
                _txtPassword.GetComponent<UIInput>().value = null;

                _lblMinMoney.text = Definition.FormatMoney( _moneySteps[0] );
                _lblMaxMoney.text = Definition.FormatMoney( _moneySteps[_moneySteps.Count - 1] );

                // Continuing the example, index 1 of 3 steps gives slider 2/3, and the label shows
                // 200.
                _sliderMoney.Set( (float)( defaultStep + 1 ) / _moneySteps.Count );
                _lblMoney.text = Definition.FormatMoney( _moneySteps[defaultStep] );

                return true;
            }
            catch ( Exception ex )
            {
                ExceptionManager.ProcessException( ex );
                return false;
            }
        }

        public void OnMoneySliderValueChanged()
        {
            try
            {
                if ( _moneySteps.Count <= 0 || _gameType == null )
                {
                    _lblMoney.text = String.Empty;
                    return;
                }

                // 스텝 값이랑 slider 값이랑 매핑
                var sliderValue = _sliderMoney.value;
                // With 3 steps, a value of 2/3 gives round(1.0) = 1. A value of 0 gives -1, which
                // is clamped to step 0.
                var idxMoneyStep = Mathf.RoundToInt( sliderValue * _moneySteps.Count - 1 );
                if ( idxMoneyStep < 0 )
                {
                    idxMoneyStep = 0;
                }

                _money = _moneySteps[idxMoneyStep];
                _lblMoney.text = Definition.FormatMoney( _money );
            }
            catch ( Exception ex )
            {
                ExceptionManager.ProcessException( ex );
            }
        }

        public void OnMoneyIncreaseButtonClicked()
        {
            try
            {
                var sliderValue = _sliderMoney.value;
                var idxMoneyStep = Mathf.RoundToInt( sliderValue * _moneySteps.Count - 1 );
                if ( idxMoneyStep < 0 )
                {
                    idxMoneyStep = 0;
                }

                // Moves one step up; at the last step nothing changes.
                idxMoneyStep++;
                if ( idxMoneyStep >= _moneySteps.Count )
                {
                    return;
                }

                // Moves the slider to the next step's position. In this class, the label and
                // _money are updated only by OnMoneySliderValueChanged.
                _sliderMoney.Set( (float)( idxMoneyStep + 1 ) / _moneySteps.Count, true );
            }
            catch ( Exception ex )
            {
                ExceptionManager.ProcessException( ex );
            }
        }

        public void OnMoneyDecreaseButtonClicked()
        {
            try
            {
                var sliderValue = _sliderMoney.value;
                var idxMoneyStep = Mathf.RoundToInt( sliderValue * _moneySteps.Count - 1 );
                // Step 0, or a slider below the first step, is already the minimum.
                if ( idxMoneyStep <= 0 )
                {
                    return;
                }

                idxMoneyStep--;
                _sliderMoney.Set( (float)( idxMoneyStep + 1 ) / _moneySteps.Count, true );
            }
            catch ( Exception ex )
            {
                ExceptionManager.ProcessException( ex );
            }
        }



        public void OnCancelButtonClick()
        {
            try
            {
                // Closes with the cancel id and no payload.
                Close( (int)DialogBody.EndType.BUTTON_CANCEL_ID, null );
            }
            catch ( Exception ex )
            {
                ExceptionManager.ProcessException( ex );
            }
        }


        public void OnOkButtonClick()
        {
            try
            {
                if ( _gameType == null )
                {
                    OnCancelButtonClick();
                    return;
                }

                // Fixed table settings; only the small blind and password come from the dialog.
                byte maxPlayers = 0; // 언제나 Max  
                short tableTurnTime = 2;
                byte tableTimeBank = 2;
                byte tableSeatType = 4;

                // 입력텍스트에 넣었던 팟스워드 적용.
                var password = Utils.ConvertString( InputValueManager.Get( _txtPassword.name ) );

                // The OK payload carries the stored game type and room, the fixed settings, _money
                // and the password.
                Close( (int)DialogBody.EndType.BUTTON_OK_ID, new TableListSubscription.TableInfo( _gameType, _roomID, 0, false, tableTimeBank, tableSeatType, 0, maxPlayers, _money, tableTurnTime, false, password ) );
            }
            catch ( Exception ex )
            {
                ExceptionManager.ProcessException( ex );
            }
        }
    }
}
