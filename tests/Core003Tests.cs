using System.Collections.Generic;
using System.Threading;
using com.melnezo.garvibex.core.client.unity;
using com.melnezo.garvibex.core.client.unity.model;
using com.melnezo.garvibex.core.client.unity.threading;
using UnityEngine;
using Xunit;

namespace Tests
{
    /// <summary>Tests that drive the Unity stand-in's frame loop share its static state, so they run one at a time.</summary>
    [CollectionDefinition("UnityEngine stand-in", DisableParallelization = true)]
    public class UnityEngineCollection { }

    /// <summary>
    /// Appends a tag plus the scene data after each base lifecycle call, so a test can check both
    /// their order and the data passed in.
    /// </summary>
    public class RecordingPresenter : BasePresenter<RecordingView>
    {
        public readonly List<string> Calls = new List<string>();

        public override void InitAwake(object sceneData)
        {
            base.InitAwake(sceneData);
            Calls.Add("init:" + sceneData);
        }

        public override void OnRevealed(object sceneData)
        {
            base.OnRevealed(sceneData);
            Calls.Add("revealed:" + sceneData);
        }
    }

    public class RecordingView : BaseView<RecordingPresenter>
    {
        public RecordingPresenter Current { get { return Presenter; } }
    }

    [Collection("UnityEngine stand-in")]
    public class Core003Tests
    {
        public Core003Tests()
        {
            StubEngine.Reset();
            StubEngine.BuildScene = null;
            // Test one shows this component running queued work on the test thread during
            // RunFrame.
            new GameObject("UnityThread").AddComponent<UnityThread>();
        }

        [Fact]
        public void UnityThreadRunsWorkQueuedFromAnotherThreadOnTheNextFrame()
        {
            int mainThread = Thread.CurrentThread.ManagedThreadId, ranOn = -1;
            var other = new Thread(() => UnityThread.Run(this, () => ranOn = Thread.CurrentThread.ManagedThreadId));
            other.Start();
            other.Join();

            // Join has returned yet the work has not run, because Run only queues it until the
            // next frame.
            Assert.Equal(-1, ranOn);
            StubEngine.RunFrame();
            Assert.Equal(mainThread, ranOn);

            // A task that throws does not drop the ones queued after it.
            bool ranAfter = false;
            UnityThread.Run(this, () => { throw new System.InvalidOperationException(); });
            UnityThread.Run(this, () => ranAfter = true);
            StubEngine.RunFrame();
            Assert.True(ranAfter);
        }

        [Fact]
        public void UnityTimerScheduleFiresOnceAndRepeatUntilCancelled()
        {
            var timer = new UnityTimer("test");
            int scheduled = 0, repeated = 0;

            timer.Schedule(100, token => scheduled++);
            // Three frames of 0.03 s add up to 0.09 s, short of 100. Ten more frames pass it, and
            // the one-shot fires just once.
            StubEngine.RunFrames(3, 0.03f);
            Assert.Equal(0, scheduled);
            StubEngine.RunFrames(10, 0.03f);
            Assert.Equal(1, scheduled);

            timer.Repeat(100, token => repeated++);
            StubEngine.RunFrames(10, 0.05f);
            // Ten frames of 0.05 s make 0.5 s, or five periods of 100. The range allows for where
            // each period ends against the frame edges.
            Assert.InRange(repeated, 4, 7);
            timer.Cancel();
            int atCancel = repeated;
            StubEngine.RunFrames(10, 0.05f);
            Assert.Equal(atCancel, repeated);
        }

        [Fact]
        public void BaseViewAwakeCreatesPresenterAndStartRevealsItWithTheScenesData()
        {
            RecordingView view = null;
            StubEngine.BuildScene = name =>
            {
                if (name == "Lobby") view = new GameObject("LobbyView").AddComponent<RecordingView>();
            };

            SceneManagerUtils.GotoScene("Lobby", true, true, "table-7");
            // The scene is only built on the next frame, so the BuildScene callback has not run
            // yet.
            Assert.Null(view);
            StubEngine.RunFrame();

            Assert.NotNull(view.Current);
            Assert.Same(view, view.Current.View);
            Assert.Equal(new[] { "init:table-7", "revealed:table-7" }, view.Current.Calls);
            Assert.Equal("Lobby", UnityEngine.SceneManagement.SceneManager.GetActiveScene().name);

            var presenter = view.Current;
            SceneManagerUtils.GotoScene("Elsewhere", true, false, null);
            StubEngine.RunFrame();
            Assert.True(presenter.IsDestroyed);
            // The reference is still held, so Unity's overloaded == is used to see that the object
            // was destroyed.
            Assert.True(view == null);
        }
    }
}
