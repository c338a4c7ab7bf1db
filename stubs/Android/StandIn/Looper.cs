// Stand-in for Android's main looper (android.os.Looper / Handler): the app's main thread and
// its queue. The phone (stubs/Device) runs Loop on a thread of its own; Post queues work on it.
// The SynchronizationContext installed there counts the async operations the app starts (every
// async void method tells it when it starts and ends), so the phone can tell when the app has
// settled: the queue is empty and no such operation is outstanding, except those waiting for an
// open alert's answer.
using System;
using System.Collections.Generic;
using System.Threading;

namespace StandIn
{
    internal static class Looper
    {
        static readonly object gate = new object();
        static readonly Queue<Action> queue = new Queue<Action>();
        static bool running;
        static bool quit;
        static int operations;
        static int dialogs;

        internal static Thread MainThread { get; private set; }

        internal static bool IsMainThread => Thread.CurrentThread == MainThread;

        internal static void Post(Action action)
        {
            lock (gate)
            {
                queue.Enqueue(action);
                Monitor.PulseAll(gate);
            }
        }

        // Runs the queue on the calling thread, which becomes the main thread, until Quit.
        internal static void Loop()
        {
            MainThread = Thread.CurrentThread;
            SynchronizationContext.SetSynchronizationContext(new MainContext());
            while (true)
            {
                Action action;
                lock (gate)
                {
                    while (queue.Count == 0 && !quit)
                        Monitor.Wait(gate);
                    if (quit)
                        return;
                    action = queue.Dequeue();
                    running = true;
                }
                try
                {
                    action();
                }
                catch (Exception e)
                {
                    Console.WriteLine("!! the app threw: " + e);
                }
                finally
                {
                    lock (gate)
                    {
                        running = false;
                        Monitor.PulseAll(gate);
                    }
                }
            }
        }

        internal static void Quit()
        {
            lock (gate)
            {
                quit = true;
                Monitor.PulseAll(gate);
            }
        }

        // Open alerts: the operations awaiting their answers do not keep the app unsettled.
        internal static void DialogOpened() => Change(ref dialogs, 1);

        internal static void DialogClosed() => Change(ref dialogs, -1);

        // Waits until the queue is empty, the main thread idle and no operation outstanding.
        internal static bool WaitSettled(TimeSpan timeout)
        {
            var deadline = DateTime.UtcNow + timeout;
            lock (gate)
            {
                while (queue.Count > 0 || running || operations > dialogs)
                {
                    var left = deadline - DateTime.UtcNow;
                    if (left <= TimeSpan.Zero)
                        return false;
                    Monitor.Wait(gate, left);
                }
                return true;
            }
        }

        // Runs func on the main thread and waits for its result.
        internal static T Invoke<T>(Func<T> func, TimeSpan timeout)
        {
            if (IsMainThread)
                return func();
            var done = new ManualResetEventSlim();
            T result = default;
            Exception error = null;
            Post(() =>
            {
                try { result = func(); }
                catch (Exception e) { error = e; }
                finally { done.Set(); }
            });
            if (!done.Wait(timeout))
                throw new TimeoutException("the main thread is busy");
            if (error != null)
                throw new InvalidOperationException(error.Message, error);
            return result;
        }

        static void Change(ref int counter, int by)
        {
            lock (gate)
            {
                counter += by;
                Monitor.PulseAll(gate);
            }
        }

        sealed class MainContext : SynchronizationContext
        {
            public override void Post(SendOrPostCallback d, object state) => Looper.Post(() => d(state));

            public override void Send(SendOrPostCallback d, object state) => Invoke(() => { d(state); return 0; }, Timeout.InfiniteTimeSpan);

            public override void OperationStarted() => Change(ref operations, 1);

            public override void OperationCompleted() => Change(ref operations, -1);

            public override SynchronizationContext CreateCopy() => this;
        }
    }
}
