/*
 * Unity component that owns one presenter of type P and forwards Unity lifecycle events to it.
 * Awake fetches the current scene's data and calls InitAwake, which creates the presenter once,
 * links it to this view and initialises it. Start then calls OnRevealed once with the stored data,
 * and OnDestroy tears the presenter down and stops coroutines. The scene data sits in _sceneData
 * between Awake and Start. The scene navigation helpers wrap SceneManagerUtils.
 */
using com.melnezo.garvibex.core.share;
using System;
using UnityEngine;

namespace com.melnezo.garvibex.core.client.unity.model
{
    public class BaseView<P> : MonoBehaviour, IView where P : IPresenter, new()
    {
        private bool _isRevealed = false;
        private object _sceneData = null;
        private P _presenter = default(P);


        protected virtual void InitAwake(object sceneData)
        {
            try
            {
                LogManager.LogDebug("init awake {0} with data={1}", GetType().Name, sceneData);

                // The null check keeps repeated InitAwake calls from creating a second presenter.
                if (_presenter == null)
                {
                    _presenter = CreatePresenter();
                    DebugManager.Assert(Presenter != null, "MY ERROR: cannot create presenter {0}", typeof(P).Name);
                    // SetView runs before the presenter's InitAwake, so the presenter already has
                    // its view during initialisation.
                    _presenter.SetView(this);
                    _presenter.InitAwake(sceneData);
                    _sceneData = sceneData;
                }

            }catch(Exception e)
            {
                ExceptionManager.ProcessException(e);
            }
        }

        protected virtual void OnRevealed(object sceneData)
        {
            try
            {
                LogManager.LogDebug("onRevealed {0} with data={1}", GetType().Name, sceneData);

                Presenter.OnRevealed(sceneData);
                _sceneData = null;
            }catch(Exception e)
            {
                ExceptionManager.ProcessException(e);
            }
        }
        protected virtual void Destroy()
        {
            try
            {
                LogManager.LogDebug("destroy {0}", GetType().Name);

                // Presenter.Destroy runs before the reference is dropped. The null check covers a
                // view whose presenter was never created.
                if (Presenter != null)
                    Presenter.Destroy();
                _presenter = default(P);
                _sceneData = null;

                StopAllCoroutines();
            }
            catch (Exception e)
            {
                ExceptionManager.ProcessException(e);
            }
        }

        protected virtual void OnScreenSizeChanged()
        {
        }


        /// <summary>
        /// Passes the arguments to SceneManagerUtils.GotoScene in a different order: there,
        /// loadScene and clearHistory come before data.
        /// </summary>
        protected void GotoScene(string sceneName, object data=null, bool clearHistory=false, bool loadScene=true)
        {
            SceneManagerUtils.GotoScene(sceneName, loadScene, clearHistory, data);
        }

        protected virtual void GoBack()
        {
            SceneManagerUtils.GoBack();
        }

        protected string GetCurrentSceneName()
        {
            return SceneManagerUtils.CurrentSceneName;
        }

        protected P Presenter {
            get
            {
                return _presenter;
            }
        }

        /// <summary>
        /// The default builds P through the parameterless constructor required by the new()
        /// constraint. Subclasses can override this to supply a configured presenter.
        /// </summary>
        protected virtual P CreatePresenter()
        {
            DebugManager.Assert(Presenter == null);

            return new P();
        }

        protected void OnDestroy()
        {
            try
            {
                Destroy();
            }
            catch (Exception e)
            {
                ExceptionManager.ProcessException(e);
            }
        }

        protected virtual void Awake()
        {
            try
            {

                InitAwake(SceneManagerUtils.GetSceneData(SceneManagerUtils.CurrentSceneName));

            }catch(Exception e)
            {
                ExceptionManager.ProcessException(e);
            }
        }

        protected virtual void Start()
        {
            try
            {
                // The flag makes OnRevealed run at most once, even if Start is called again.
                if (_isRevealed)
                    return;
                _isRevealed = true;

                OnRevealed(_sceneData);
                _sceneData = null;

            }catch(Exception e)
            {
                ExceptionManager.ProcessException(e);
            }
        }

    }
}
