/*
 * Holds a typed view reference for one presenter and runs its lifecycle. SetView links or clears
 * the view. InitAwake and OnRevealed only log, and InitAwake also clears IsDestroyed. Destroy
 * drops the view, removes queued Unity-thread work and marks the presenter destroyed. Work is
 * queued through RunOnUnityThread under one private key object, which Destroy later passes to
 * RemoveAllTasks. The lifecycle methods and RunOnUnityThread catch their own exceptions and hand
 * them to ExceptionManager instead of rethrowing.
 */
using com.melnezo.garvibex.core.share;
using com.melnezo.garvibex.core.client.unity.threading;
using System;

namespace com.melnezo.garvibex.core.client.unity.model
{
    public class BasePresenter<V>: IPresenter where V : IView
    {
        /// <summary>
        /// Key object passed to both UnityThread.Run and UnityThread.RemoveAllTasks, so Destroy's
        /// removal call targets the work this presenter queued.
        /// </summary>
        private readonly System.Object _srcBasePresenterObject = new object();

        private V _view = default(V);

        public V View
        {
            get
            {
                return _view;
            }
        }

        public bool HasView
        {
            get;
            private set;
        }

        public bool IsDestroyed
        {
            get;
            private set;
        }

        public void SetView(IView view)
        {
            try
            {

                if (view == null)
                {
                    _view = default(V);
                    HasView = false;
                }
                else
                {
                    DebugManager.Assert(view is V);
                    _view = (V)view;
                    HasView = true;
                }

            }
            catch (Exception e)
            {
                ExceptionManager.ProcessException(e);
                // _view is not reset here, so after a failed cast it still holds the previous view
                // while HasView is false.
                HasView = false;
            }
        }

        public IView GetView()
        {
            return View;
        }

        public virtual void InitAwake(Object sceneData)
        {
            try
            {
                LogManager.LogDebug("init awake {0} with data={1}", GetType().Name, sceneData);
                IsDestroyed = false;
            }catch(Exception e)
            {
                ExceptionManager.ProcessException(e);
            }
        }

        public virtual void OnRevealed(Object sceneData)
        {
            try
            {
                LogManager.LogDebug("onRevealed {0} with data={1}", GetType().Name, sceneData);
            }catch(Exception e)
            {
                ExceptionManager.ProcessException(e);
            }
        }

        public virtual void Destroy()
        {
            try
            {
                LogManager.LogDebug("destroy {0}", GetType().Name);

                _view = default(V);
                UnityThread.RemoveAllTasks(_srcBasePresenterObject);

                // Set last, so if clearing or task removal throws, IsDestroyed keeps its previous
                // value.
                IsDestroyed = true;
            }
            catch (Exception e)
            {
                ExceptionManager.ProcessException(e);
            }
        }

        public void RunOnUnityThread(Action action)
        {
            try
            {
                // A null action is ignored rather than queued.
                if (action == null)
                    return;

                UnityThread.Run(_srcBasePresenterObject, action, true);
            }catch(Exception e)
            {
                ExceptionManager.ProcessException(e);
            }
        }
    }
}
