// Stand-in for the phone's UI thread (Android's main looper): one thread that runs the UI work
// queued to it, one item at a time. It is the SynchronizationContext of that thread, so awaits
// in app code come back to it, as they do on a phone.
using System;
using System.Collections.Concurrent;
using System.Runtime.ExceptionServices;
using System.Threading;

namespace DeviceStandIn
{
    sealed class MainLoop : SynchronizationContext
    {
        readonly BlockingCollection<(SendOrPostCallback Callback, object State)> queue = new();
        readonly Thread thread;
        int pending;

        /// <summary>Runs after each item (the platform's look at what changed).</summary>
        public Action AfterEachItem;
        public Action<Exception> Unhandled;

        public MainLoop()
        {
            thread = new Thread(Run) { IsBackground = true, Name = "main" };
            thread.Start();
        }

        public bool IsMainThread => Thread.CurrentThread == thread;
        public bool IsIdle => Volatile.Read(ref pending) == 0;

        void Run()
        {
            SetSynchronizationContext(this);
            foreach (var item in queue.GetConsumingEnumerable())
            {
                try { item.Callback(item.State); }
                catch (Exception e) { Unhandled?.Invoke(e); }
                try { AfterEachItem?.Invoke(); }
                catch (Exception e) { Unhandled?.Invoke(e); }
                Interlocked.Decrement(ref pending);
            }
        }

        public override void Post(SendOrPostCallback d, object state)
        {
            Interlocked.Increment(ref pending);
            queue.Add((d, state));
        }

        public override void Send(SendOrPostCallback d, object state)
        {
            if (IsMainThread)
            {
                d(state);
                return;
            }
            using var done = new ManualResetEventSlim();
            ExceptionDispatchInfo error = null;
            Post(_ =>
            {
                try { d(state); }
                catch (Exception e) { error = ExceptionDispatchInfo.Capture(e); }
                finally { done.Set(); }
            }, null);
            done.Wait();
            error?.Throw();
        }

        public override SynchronizationContext CreateCopy() => this;

        public void Invoke(Action action) => Send(_ => action(), null);

        public T Invoke<T>(Func<T> func)
        {
            T result = default;
            Send(_ => result = func(), null);
            return result;
        }

        public void BeginInvoke(Action action) => Post(_ => action(), null);
    }
}
