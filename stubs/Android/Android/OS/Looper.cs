// Stands in for Android.OS.Looper and Handler: the main thread's message queue.
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading;

namespace Android.OS
{
    /// <summary>The thread that calls AndroidStandIn.Host or Ui is the main thread; Host.Idle runs what is due.</summary>
    public sealed class Looper : Java.Lang.Object
    {
        private readonly List<(long Due, long Seq, Action Action)> _queue = new List<(long, long, Action)>();
        private long _seq;
        private Thread _thread;

        public static Looper MainLooper { get; } = new Looper();

        internal static bool OnMainThread => Thread.CurrentThread == MainLooper._thread;

        internal void Post(Action action, long delayMs)
        {
            lock (_queue)
            {
                _queue.Add((Environment.TickCount64 + delayMs, _seq++, action));
                Monitor.PulseAll(_queue);
            }
        }

        /// <summary>Runs the action now on the main thread, else posts it.</summary>
        internal static void RunOnMain(Action action)
        {
            if (OnMainThread)
            {
                action();
            }
            else
            {
                MainLooper.Post(action, 0);
            }
        }

        /// <summary>Runs the earliest due message; false when none is due.</summary>
        internal bool RunOne()
        {
            (long Due, long Seq, Action Action) next;
            lock (_queue)
            {
                next = _queue.Where(m => m.Due <= Environment.TickCount64).OrderBy(m => m.Due).ThenBy(m => m.Seq).FirstOrDefault();
                _queue.Remove(next);
            }
            next.Action?.Invoke();
            return next.Action != null;
        }

        /// <summary>Sleeps until something is posted or the time is up.</summary>
        internal void Wait(int ms)
        {
            lock (_queue)
            {
                Monitor.Wait(_queue, ms);
            }
        }

        internal void Clear()
        {
            lock (_queue)
            {
                _queue.Clear();
            }
        }

        /// <summary>Makes the calling thread the main thread, with a SynchronizationContext that posts to
        /// the looper (so an await there resumes there), until the returned scope is disposed.</summary>
        internal static IDisposable Enter()
        {
            var scope = new Scope { Previous = SynchronizationContext.Current };
            MainLooper._thread = Thread.CurrentThread;
            SynchronizationContext.SetSynchronizationContext(new MainContext());
            return scope;
        }

        private sealed class Scope : IDisposable
        {
            public SynchronizationContext Previous;

            public void Dispose() => SynchronizationContext.SetSynchronizationContext(Previous);
        }

        private sealed class MainContext : SynchronizationContext
        {
            public override void Post(SendOrPostCallback d, object state) => MainLooper.Post(() => d(state), 0);
        }
    }

    public class Handler : Java.Lang.Object
    {
        private readonly Looper _looper;

        public Handler(Looper looper)
        {
            _looper = looper;
        }

        public bool Post(Action action) => PostDelayed(action, 0);

        public bool PostDelayed(Action action, long delayMillis)
        {
            _looper.Post(action, delayMillis);
            return true;
        }
    }
}
