/*
 * Base for seat and table views that animate game actions. InitStart resolves the table number
 * from a parent or root provider and builds an AnimationProcessor. That processor's callback turns
 * each action into one deferred PolyGameActionParser call, with this view as the animator.
 * BeginProcessAction and EndProcessAction bracket each action, so the first processed action after
 * start runs with UseAnimation false. Every per-action virtual method returns null here;
 * subclasses override them and call base to keep its bookkeeping, such as BatDauVan updating the
 * table number.
 */
using System;
using System.Collections.Generic;
using com.melnezo.garvibex.core.client.unity.model;
using com.melnezo.garvibex.core.share;
using com.melnezo.garvibex.core.share.extensions;

namespace com.melnezo.garvibex.unity.play
{
    public class BaseAnimator : MyMonoBehaviour, IBaseAnimator
    {
        /// <summary>
        /// When true, UseAnimation stays false for every action. It is read in each
        /// BeginProcessAction and EndProcessAction, so a change takes effect from the next action.
        /// </summary>
        [UnityEngine.HideInInspector]
        public bool DisableAnimation = false;

        private AnimationProcessor _animationProcessor;

        /// <summary>
        /// If this is already non-empty before InitStart, the provider lookup is skipped; BatDauVan
        /// overwrites it with each match's table number.
        /// </summary>
        protected string _tableNo;

        #region UnityEngine.MonoBehaviour

        protected override void InitStart()
        {
            try
            {
                base.InitStart();
                this.IsFirstTimeUpdatePlayTable = true;
                this.UseAnimation = true;
                // The processor is built only once, so a repeated InitStart keeps the first one
                // and the table number it was given.
                if (this._animationProcessor == null)
                {
                    if (string.IsNullOrEmpty(_tableNo))
                    {
                        TableNoProviderMonoBehaviour tableNoProvider = this.GetComponentInParent<TableNoProviderMonoBehaviour>();

                        if (tableNoProvider == null)
                        {
                            // Fallback when no provider sits among the parents: the object tagged
                            // _myroot_ must carry one. Otherwise the thrown exception goes to
                            // ExceptionManager and no processor is created.
                            UnityEngine.GameObject root = UnityEngine.GameObject.FindGameObjectWithTag("_myroot_");
                            if (root != null)
                            {
                                tableNoProvider = root.GetComponent<TableNoProviderMonoBehaviour>();
                            }
                            if (tableNoProvider == null)
                            {
                                throw new Exception("MY ERROR: cannot find TableNoProviderMonoBehaviour in {0}={1}".FormatWith(this, this.gameObject.name));
                            }
                        }
                        _tableNo = tableNoProvider.TableNo;
                    }

                    this._animationProcessor = new AnimationProcessor("AnimationProcessor of {0}".FormatWith(this), this._tableNo, this.OnGameActioned);
                }
            }
            catch (Exception ex)
            {
                ExceptionManager.ProcessException(ex);
            }
        }

        #endregion

        protected bool IsFirstTimeUpdatePlayTable
        {
            get;
            private set;
        }
        protected bool UseAnimation
        {
            get;
            private set;
        }

        /// <summary>
        /// Returns a single task factory. The parse runs only when the factory is invoked and reads
        /// _tableNo at that moment, so a table change made by BatDauVan reaches actions parsed
        /// afterwards.
        /// </summary>
        private List<Func<AnimationTask>> OnGameActioned(AbstractGameAction action)
        {
            List<Func<AnimationTask>> tasks = new List<Func<AnimationTask>>();
            tasks.Add(() =>
            {
                return PolyGameActionParser.Parse(action, _tableNo, this);
            });
            return tasks;
        }
        public virtual AnimationTask BeginProcessAction(AbstractGameAction action)
        {
            try
            {
                // Example: the first action after InitStart gets UseAnimation false because
                // IsFirstTimeUpdatePlayTable is still true. EndProcessAction then clears the flag,
                // so later actions animate unless DisableAnimation is set.
                this.UseAnimation = !this.DisableAnimation && !this.IsFirstTimeUpdatePlayTable;
            }
            catch (Exception ex)
            {
                ExceptionManager.ProcessException(ex);
            }
            return null;
        }

        public virtual AnimationTask EndProcessAction(AbstractGameAction action)
        {
            try
            {
                this.UseAnimation = !this.DisableAnimation;
                this.IsFirstTimeUpdatePlayTable = false;
            }
            catch (Exception ex)
            {
                ExceptionManager.ProcessException(ex);
            }
            return null;
        }

        #region IBaseAnimator

        public virtual AnimationTask ChotDanhSachGhe(FixSeatGameAction action) { return null; }

        public virtual AnimationTask ChotGheCuaToi(MySeatGameAction act) { return null; }

        public virtual AnimationTask BatDauVan(StartMatchGameAction action)
        {
            this._tableNo = action.TableNo;
            return null;
        }

        public virtual AnimationTask KetThucVan(EndMatchGameAction action) { return null; }

        public virtual AnimationTask ChiemGheChoi(TakeSeatGameAction action){ return null; }

        public virtual AnimationTask RoiGheChoi(LeaveSeatGameAction action) { return null; }

        public virtual AnimationTask ChangeCharacterID(ChangeCharacterID action) { return null; }

        public virtual AnimationTask ChiaBai(ShuffleGameAction action)
        {
            return null;
        }

        public virtual AnimationTask ChiaLaiBai(ReshuffleGameAction action)
        {
            return null;
        }

        public virtual AnimationTask TanCong(AttackGameAction action) { return null; }

        public virtual AnimationTask BiTanCong(BeAttackedGameAction action) { return null; }

        public virtual AnimationTask DungBaoBoi(MagicGameAction action) { return null; }

        public virtual AnimationTask Chet(DeadGameAction action) { return null; }

        public virtual AnimationTask TruTien(DecreaseMoneyGameAction action) { return null; }

        public virtual AnimationTask CongTien(IncreaseMoneyGameAction action) { return null; }

        public virtual AnimationTask ChangeBloodOffset(ChangeBloodOffsetAction action) { return null; }

        public virtual AnimationTask ChangeBalBloodOffset(ChangeBalBloodOffsetAction action) { return null; }

        public virtual AnimationTask ChangeDamageRatio(ChangeDamageRatioAction action) { return null; }

        public virtual AnimationTask ChangeSpecialRatio(ChangeSpecialRatioAction action) { return null; }

        #endregion
    }
}
