/*
 * Base class for per-table game logic. The constructor builds two data managers, latest and
 * current, and registers itself with GameActionProcessor.INSTANCE. That processor then passes each
 * incoming action for the table through PreProcesss, and later calls PostProcesss from the table's
 * sub-processor. The typed getters cast the stored managers.
 */
using System;
using System.Collections.Generic;

namespace com.melnezo.garvibex.unity.play
{
    public abstract class AbstractGamePlayManager
    {
        private AbstractDataManager _latestDataManager;
        private AbstractDataManager _currentDataManager;

        protected readonly string _tableNo;

        public AbstractGamePlayManager(string tableNo)
        {
            this._tableNo = tableNo;
            // These are virtual calls made from the base constructor, so they run before the
            // subclass constructor body and cannot rely on fields that body sets.
            this._latestDataManager = CreateLatestDataManager(tableNo);
            this._currentDataManager = CreateCurrentDataManager(tableNo);
            GameActionProcessor.INSTANCE.Register(tableNo, this);
        }

        /// <summary>
        /// Returning null makes the processor queue the original action alone. A returned list
        /// replaces the action, so one action can become several, or none with an empty list.
        /// </summary>
        public abstract List<AbstractGameAction> PreProcesss(AbstractGameAction action);

        protected abstract AbstractDataManager CreateLatestDataManager(string tableNo);

        protected abstract AbstractDataManager CreateCurrentDataManager(string tableNo);

        public virtual void Destroy()
        {
            try
            {
                if (this._latestDataManager != null)
                {
                    this._latestDataManager.Destroy();
                }
                if (this._currentDataManager != null)
                {
                    this._currentDataManager.Destroy();
                }
                this._latestDataManager = null;
                this._currentDataManager = null;
            }
            catch (Exception ex)
            {
                core.share.ExceptionManager.ProcessException(ex);
            }
        }

        public virtual void PostProcesss(AbstractGameAction action)
        {
        }

        public TData GetLatestDataManager<TData>() where TData : AbstractDataManager
        {
            return this._latestDataManager as TData;
        }

        public TData GetCurrentDataManager<TData>() where TData : AbstractDataManager
        {
            return this._currentDataManager as TData;
        }
    }
}
