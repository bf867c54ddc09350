/*
 * Declares the presenter contract of an MVP setup. IPresenter receives scene data in InitAwake and
 * OnRevealed, pairs with an IView, and offers Destroy and RunOnUnityThread. ICommandPresenter adds
 * two process ids and a multi-thread flag.
 */
using MovementEffects;
using System;
using com.melnezo.garvibex.core.share;

namespace com.melnezo.garvibex.core.client.unity.model
{
    /// <summary>
    /// Provide implementation of Presenter part in MVP pattern
    /// </summary>
    public interface IPresenter
    {
        void InitAwake(object sceneData);

        void OnRevealed(object sceneData);

        void Destroy();

        void RunOnUnityThread(Action action);

        void SetView(IView view);

        IView GetView();
    }

    public interface ICommandPresenter : IPresenter
    {
        int CoreProcessID { get; set; }

        int ExtProcessID { get; set; }

        bool IsMultiThreadModel { get; set; }
    }
}
