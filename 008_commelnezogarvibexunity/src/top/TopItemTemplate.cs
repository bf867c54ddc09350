/*
 * Fills one leaderboard row from an ItemData: rank label and top-three icon, name, level,
 * experience, match counts and avatar, with the row background tinted to mark the viewing player's
 * own entry. The own-entry check reads the account code through the static TopPresenter.Intance,
 * so a presenter must have run InitAwake before rows are filled.
 */
using System;

namespace com.melnezo.garvibex.unity.top
{
    using com.melnezo.garvibex.core.share;
    using com.melnezo.garvibex.core.share.extensions;
    using com.melnezo.garvibex.unity.common;
    using com.melnezo.garvibex.unity.widgets;
    using UnityEngine;

    public class TopItemTemplate : MonoBehaviour
    {
        public UILabel  lbRank;
        public UISprite IconRank;
        public TextureWidget Avatar;
        public UILabel lbName;
        public UILabel lbLevel;
        public UILabel lbExp;
        public UILabel lbMatchCount;
        public UILabel lbMatchCountWin;
        public UISprite background;

        /// <summary>
        /// Background for every row that is not the player's own; _color below is used for the
        /// player's own row.
        /// </summary>
        private Color _Mycolor = new Color(0.23500000f, 0.23500000f, 0.23500000f, 0.06f);
        private Color _color   = new Color(0.1f, 0.66f, 0.24f, 0.5f);

        void Awake()
        {
            try
            {
            }
            catch (Exception e)
            {
                ExceptionManager.ProcessException(e);
            }
        }

        void OnDestroy()
        {
        }


        public void SetData(ItemData data)
        {
            try
            {
                if (data == null)
                    return;

                // Rank arrives zero-based, so an entry with rank 0 is displayed as 1 and gets the
                // first icon; ranks past 3 hide the icon.
                int rank = data.Rank.ToInt32() + 1;

                if (rank == 1)
                {
                    IconRank.spriteName = "icon_top1";
                    NGUITools.SetActive(IconRank.gameObject, true);
                }
                else if (rank == 2)
                {
                    IconRank.spriteName = "icon_top2";
                    NGUITools.SetActive(IconRank.gameObject, true);
                }
                else if (rank == 3)
                {
                    IconRank.spriteName = "icon_top3";
                    NGUITools.SetActive(IconRank.gameObject, true);
                }
                else
                {
                    NGUITools.SetActive(IconRank.gameObject, false);
                }

                // If Intance or its profile is null the access throws and the catch below logs it,
                // leaving the icon set but the labels and avatar unfilled.
                if (data.AccCode == TopPresenter.Intance.MyProfile.MyAccountCode)
                {
                    background.color = _color;
                }
                else
                {
                    background.color = _Mycolor;
                }

                lbRank.text = rank.ToString();
                lbName.text = data.AccName;
                lbLevel.text = data.Level;
                lbExp.text = data.EXP;
                lbMatchCount.text = data.MatchCount;
                lbMatchCountWin.text = data.MatchCountWin;

                Avatar.Url =  CharacterManager.GetAvatarURL(data.AvatarIdex.ToInt64());
            }
            catch (Exception e)
            {
                ExceptionManager.ProcessException(e);
            }
        }
    }
}
