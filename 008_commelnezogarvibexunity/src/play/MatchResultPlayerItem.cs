/*
 * Fills one row of the match result list with a player's name, level, experience change, money and
 * booty, and tints the row background. The player's own seat gets one colour. A positive booty
 * gets another colour that replaces it. OnDestroy sets the background to a third colour.
 */
using System;
using com.melnezo.garvibex.core.share;
using com.melnezo.garvibex.core.share.signal;
using com.melnezo.garvibex.unity.common;
using com.melnezo.garvibex.unity.play.signal;
using UnityEngine;

namespace com.melnezo.garvibex.unity.play
{
    public class MatchResultPlayerItem : MonoBehaviour
    {
        #region Attributes

        public UILabel Name;
        public UILabel Exp;
        public UILabel Level;
        public UILabel WarFree;
        public UILabel Booty;
        public UISprite bgSprite;

        /// <summary>
        /// Colours are RGBA, with each component between 0 and 1.
        /// </summary>
        private Color _colorNew = new Color(0.3f, 0.6f, 0.2f, 1);
        private Color _colorWin = new Color(0.7f, 0.44f, 0.01f, 1);
        private Color _colorOld = new Color(0.5f, 0.32f, 0.26f, 1);

        public void SetData(string name, long exp, int level, long warFree, long booty, bool isMySeat)
        {
            try
            {
                if (isMySeat)
                {
                    bgSprite.color = _colorNew;
                }
                Name.text = name;
                Level.text = level.ToString();
                // Experience always shows a sign: 25 shows as "+25" and -25 shows as "-25".
                if (exp >= 0)
                {
                    Exp.text = "+" + exp;
                }
                else
                {
                    Exp.text = "-" + (-exp);
                }

                if (warFree >= 0)
                {
                    WarFree.text = Definition.FormatMoney(warFree);
                }
                else
                {
                    WarFree.text = Definition.FormatMoney(warFree);
                }

                // The win colour is applied after the seat colour, so the player's own winning row
                // shows the win colour. A booty of 0 or less is written with a leading minus and
                // without money formatting, so -1500 shows as "-1500".
                if (booty > 0)
                {
                    Booty.text = "+" + Definition.FormatMoney(booty);
                    bgSprite.color = _colorWin;
                }
                else
                {
                    Booty.text = "-" + (-booty);
                }
            }
            catch (Exception ex)
            {
                ExceptionManager.ProcessException(ex);
            }
        }

        private void OnDestroy()
        {
            try
            {
                bgSprite.color = _colorOld;
            }
            catch (Exception ex)
            {
                ExceptionManager.ProcessException(ex);
            }
        }

        #endregion
    }
}
