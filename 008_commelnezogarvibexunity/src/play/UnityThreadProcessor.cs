/*
 * Passes work from any thread to Unity's main loop. Put adds an action and its data to a static
 * concurrent queue. A coroutine started by StartProcess drains that queue each frame, running the
 * actions in order, then yields until the next frame. StopProcess stops the coroutines and, when
 * asked, empties the queue; OnDestroy makes that call with emptying on.
 */
using System.Collections;
using System.Collections.Concurrent;
using System.Collections.Generic;
using System.Diagnostics;
using com.melnezo.garvibex.core.share.extensions;
using UnityEngine;
namespace com.melnezo.garvibex.unity.play
{
    public class UnityThreadProcessor<T> : MonoBehaviour
    {
        private class Info
        {
            public System.Action<T> Action;
            public T Data;
        }

        public UnityThreadProcessor()
        {

        }

        /// <summary>
        /// Static, so there is one queue per closed type T, shared by all instances. Items put
        /// before StartProcess wait in it, and clearing it from one instance empties it for all of
        /// them.
        /// </summary>
        private static readonly ConcurrentQueue<Info> _queue = new ConcurrentQueue<Info>();
   
        private void OnDestroy()
        {
            StopProcess(true);
        }
        public void StartProcess()
        {
            StartCoroutine(Process());
        }

        public void StopProcess(bool destroy)
        {
            StopAllCoroutines();

            if (destroy)
            {
                _queue.TryClear();
            }
        }

        public static void Put(System.Action<T> action, T data)
        {
            _queue.Enqueue(new Info
            {
                Action = action,
                Data = data
            });
        }

        private IEnumerator Process()
        {
            while (true)
            {
                // Items added while the queue is draining also run in the same frame.
                while (_queue.Count > 0)
                {
                    Info command;
                    if (_queue.TryDequeue(out command))
                    {
                        // An action that throws ends the coroutine, and later items stay queued
                        // until StartProcess is called again.
                        command.Action(command.Data);
                    }

                    else
                    {
                        break;
                    }
                }

                yield return null;

            }
        }
    }
}
