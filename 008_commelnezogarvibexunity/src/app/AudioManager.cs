/*
 * Plays background loops and one-shot sound effects through one AudioSource, caching clips loaded
 * from Resources by path. The constructor subscribes to PlayAudioSignalArgs, so other code can
 * request sounds by signal, and OnPlayAudioSignalHandle routes each request to a PlayOnce
 * overload. Every public method that touches the source first checks that it still exists. When
 * called off the Unity thread, those methods re-post themselves there, because Unity objects must
 * be used on the main thread. Destroy unsubscribes, stops playback, nulls the source and unloads
 * each cached clip, so later playback calls return early.
 */
using com.melnezo.garvibex.core.client.unity.threading;
using com.melnezo.garvibex.core.share;
using com.melnezo.garvibex.core.share.extensions;
using com.melnezo.garvibex.core.share.signal;
using com.melnezo.garvibex.unity.common;
using com.melnezo.garvibex.unity.common.signal;
using System;
using System.Collections.Concurrent;
using UnityEngine;

namespace com.melnezo.garvibex.unity.app
{
    public class AudioManager
    {
        AudioSource _audioSource;
        /// <summary>
        /// Path last passed to PlayLoop; a repeat call with the same path replays the current clip
        /// instead of reloading.
        /// </summary>
        string _currentLoopPlayingPath;
        /// <summary>
        /// PlayLoop keys clips by the path as given, while PlayOnce lowercases and trims it first,
        /// so one asset can end up cached under two keys.
        /// </summary>
        readonly ConcurrentDictionary<string, AudioClip> _dicClips = new ConcurrentDictionary<string, AudioClip>();

        public AudioManager(AudioSource src)
        {
            _audioSource = src;
            _audioSource.mute = false;
            src.Stop();
            // Destroy removes this same handler; without that, later signals would still reach
            // this instance after teardown.
            SignalManager.GetSignal<PlayAudioSignalArgs>().AddListener(OnPlayAudioSignalHandle);
        }
        public void Destroy()
        {
            try
            {
                SignalManager.GetSignal<PlayAudioSignalArgs>().RemoveListener(OnPlayAudioSignalHandle);
                if (_audioSource.isPlaying) _audioSource.Stop();
                _audioSource = null;
                // Each clip is released in its own try, so one failure does not stop the rest from
                // being unloaded.
                foreach (var entry in _dicClips)
                {
                    try
                    {
                        entry.Value.UnloadAudioData();
                        Resources.UnloadAsset(entry.Value);
                    }
                    catch (Exception)
                    {
                    }
                }
                _dicClips.Clear();
            }
            catch (Exception ex)
            {
                ExceptionManager.ProcessException(ex);
            }
        }
        public void PlayLoop(string path)
        {
            try
            {
                if (_audioSource == null) return;
                // With background music off, loop requests are dropped, not queued; a later
                // PlayLoop or Resume call is needed to start sound.
                if (!Options.isBGMusicOn()) return;
                if (string.IsNullOrEmpty(path)) return;
                // Off the Unity thread, the same call is queued to run there with the same path,
                // and this call returns at once.
                if (!UnityThread.IsOnUnityThread())
                {
                    UnityThread.Run(new object(), () => { PlayLoop(path); }, true);
                    return;
                }
                // Same loop as before, for example after Pause stopped it: play it again, and
                // leave it alone if it is already playing.
                if (path == _currentLoopPlayingPath)
                {
                    if (!_audioSource.isPlaying) _audioSource.Play();
                    return;
                }
                // Load once per path; Resources.Load yields null for a missing asset, and that
                // null is cached too, so the path is not looked up again.
                if (!_dicClips.ContainsKey(path))
                {
                    var clip = Resources.Load<AudioClip>(path);
                    _dicClips.TryAdd(path, clip);
                }
                var assetClip = _dicClips.TryGetValue(path, null);
                if (assetClip != null)
                {
                    // Stop before swapping the clip so the old loop ends and the new one starts
                    // cleanly.
                    _audioSource.Stop();
                    _audioSource.clip = assetClip;
                    _audioSource.Play();
                }
                _currentLoopPlayingPath = path;
            }
            catch (Exception ex)
            {
                ExceptionManager.ProcessException(ex);
            }
        }
        /// <summary>
        /// Plays each named clip with PlayOneShot, so effects overlap each other and the loop.
        /// Empty entries are skipped, and " Click " and "click" share one cache entry.
        /// </summary>
        public void PlayOnce(params string[] paths)
        {
            try
            {
                if (_audioSource == null) return;
                if (!Options.isBGMusicOn()) return;
                if (paths == null || paths.Length <= 0) return;
                if (!UnityThread.IsOnUnityThread())
                {
                    UnityThread.Run(new object(), () => { PlayOnce(paths); }, true);
                    return;
                }
                foreach (var entry in paths)
                {
                    if (string.IsNullOrEmpty(entry))
                    {
                        continue;
                    }
                    var path = entry.ToLower().Trim();
                    if (!_dicClips.ContainsKey(path))
                    {
                        _dicClips.TryAdd(path, (AudioClip)Resources.Load(path));
                    }
                    var assetClip = _dicClips.TryGetValue(path, null);
                    if (assetClip != null) _audioSource.PlayOneShot(assetClip);
                }
            }
            catch (Exception ex)
            {
                ExceptionManager.ProcessException(ex);
            }
        }
        /// <summary>
        /// Defers the plain PlayOnce by delayMs through UnityThread.Run; these checks run now and
        /// again when the delayed call fires.
        /// </summary>
        public void PlayOnce(int delayMs, params string[] paths)
        {
            try
            {
                if (_audioSource == null) return;
                if (!Options.isBGMusicOn()) return;
                if (paths == null || paths.Length <= 0) return;
                UnityThread.Run(delayMs, new object(), () => { PlayOnce(paths); }, true);
            }
            catch (Exception ex)
            {
                ExceptionManager.ProcessException(ex);
            }
        }
        /// <summary>
        /// Uses Stop rather than pausing, so Resume plays the clip again from its start.
        /// </summary>
        public void Pause()
        {
            try
            {
                if (_audioSource == null) return;
                if (!UnityThread.IsOnUnityThread())
                {
                    UnityThread.Run(new object(), () => { Pause(); }, true);
                    return;
                }
                _audioSource.Stop();
            }
            catch (Exception ex)
            {
                ExceptionManager.ProcessException(ex);
            }
        }
        /// <summary>
        /// Unlike Pause, this does nothing while background music is off.
        /// </summary>
        public void Resume()
        {
            try
            {
                if (_audioSource == null) return;
                if (!Options.isBGMusicOn()) return;
                if (!UnityThread.IsOnUnityThread())
                {
                    UnityThread.Run(new object(), () => { Resume(); }, true);
                    return;
                }
                _audioSource.Play();
            }
            catch (Exception ex)
            {
                ExceptionManager.ProcessException(ex);
            }
        }
        public void Mute(bool mute)
        {
            try
            {
                if (_audioSource == null) return;
                if (!UnityThread.IsOnUnityThread())
                {
                    UnityThread.Run(new object(), () => { Mute(mute); }, true);
                    return;
                }
                _audioSource.mute = mute;
            }
            catch (Exception ex)
            {
                ExceptionManager.ProcessException(ex);
            }
        }

        /// <summary>
        /// Null entries are skipped; a positive DelayMs goes to the delayed overload, while zero or
        /// negative plays immediately.
        /// </summary>
        private void OnPlayAudioSignalHandle(PlayAudioSignalArgs[] args)
        {
            if (args == null) return;
            foreach (var arg in args)
            {
                if (arg == null) continue;
                if (arg.DelayMs > 0) PlayOnce(arg.DelayMs, arg.Paths);
                else PlayOnce(arg.Paths);
            }
        }
    }
}
