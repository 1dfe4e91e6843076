// Stands in for Android.OS: the bundle, the build version and the main looper (the app's UI thread).
using System;
using System.Collections.Concurrent;
using System.Collections.Generic;
using System.Threading;
using System.Threading.Tasks;

namespace Android.OS
{
    public class Bundle : Java.Lang.Object
    {
    }

    public enum BuildVersionCodes
    {
        O = 26,
        Q = 29,
    }

    public static class Build
    {
        public static class VERSION
        {
            // The stand-in phone runs Android 10.
            public static BuildVersionCodes SdkInt => BuildVersionCodes.Q;
        }
    }

    /// <summary>
    /// The main thread and its message queue. Posted actions run one at a time on it; its
    /// SynchronizationContext brings async continuations back to it. Uncaught exceptions are kept
    /// in Errors (read them on the main thread) instead of ending the process.
    /// </summary>
    public sealed class Looper
    {
        private readonly BlockingCollection<(Action Action, bool Tick)> queue = new BlockingCollection<(Action, bool)>();
        private readonly Thread thread;
        private int pending;
        private long lastActivity = Environment.TickCount64;

        private Looper()
        {
            thread = new Thread(Loop) { IsBackground = true, Name = "main" };
            thread.Start();
        }

        public static Looper MainLooper { get; private set; }

        public List<Exception> Errors { get; } = new List<Exception>();

        /// <summary>Runs on the main thread each time the queue runs empty (the frame pass).</summary>
        public event Action Idle;

        public bool IsCurrentThread => Thread.CurrentThread == thread;

        /// <summary>True while nothing is queued or running.</summary>
        private bool IsIdle => Volatile.Read(ref pending) == 0;

        /// <summary>Milliseconds since the main thread last ran something.</summary>
        public long IdleMilliseconds => IsIdle ? Environment.TickCount64 - Interlocked.Read(ref lastActivity) : 0;

        /// <summary>Starts a new main thread, ending the previous one.</summary>
        public static Looper PrepareMainLooper()
        {
            MainLooper?.Quit();
            MainLooper = new Looper();
            return MainLooper;
        }

        /// <summary>Queues the action; false once the looper has quit.</summary>
        public bool Post(Action action) => Post(action, false);

        /// <summary>Queues a timer's periodic tick: it runs like any post, but it is not work that
        /// keeps the main thread from being idle (IsIdle, IdleMilliseconds).</summary>
        public bool PostTick(Action action) => Post(action, true);

        private bool Post(Action action, bool tick)
        {
            if (!tick)
                Interlocked.Increment(ref pending);
            try
            {
                queue.Add((action, tick));
                return true;
            }
            catch (InvalidOperationException)
            {
                if (!tick)
                    Interlocked.Decrement(ref pending);
                return false;
            }
        }

        /// <summary>Runs the function on the main thread and waits for its result.</summary>
        public T Send<T>(Func<T> function)
        {
            if (IsCurrentThread)
                return function();
            var done = new TaskCompletionSource<T>(TaskCreationOptions.RunContinuationsAsynchronously);
            var posted = Post(() =>
            {
                try
                {
                    done.SetResult(function());
                }
                catch (Exception e)
                {
                    done.SetException(e);
                }
            });
            if (!posted)
                throw new InvalidOperationException("The main thread has ended.");
            return done.Task.GetAwaiter().GetResult();
        }

        public void Quit() => queue.CompleteAdding();

        private void Loop()
        {
            SynchronizationContext.SetSynchronizationContext(new MainContext(this));
            foreach (var (action, tick) in queue.GetConsumingEnumerable())
            {
                Run(action);
                if (queue.Count == 0 && Idle != null)
                    Run(() => Idle());
                if (tick)
                    continue;
                Interlocked.Exchange(ref lastActivity, Environment.TickCount64);
                Interlocked.Decrement(ref pending);
            }
        }

        private void Run(Action action)
        {
            try
            {
                action();
            }
            catch (Exception e)
            {
                Errors.Add(e);
            }
        }

        private sealed class MainContext : SynchronizationContext
        {
            private readonly Looper looper;

            public MainContext(Looper looper)
            {
                this.looper = looper;
            }

            public override void Post(SendOrPostCallback d, object state) => looper.Post(() => d(state));

            public override void Send(SendOrPostCallback d, object state) => looper.Send(() =>
            {
                d(state);
                return true;
            });

            public override SynchronizationContext CreateCopy() => this;
        }
    }
}
