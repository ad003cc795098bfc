// Stands in for Android's main thread and its looper: one queue of UI work that the host (the device stand-in or a
// test) drains on the thread it drives the app from. RunOnUiThread, fragment commits from other threads and the
// continuations of awaits started on the UI thread all go through it. What a timer of the app posts (the player's
// progress clock) runs there too, but does not count as work still to finish when the host waits for idle.
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading;

namespace Android.Host
{
    public static class UiThread
    {
        static readonly object gate = new object();
        static readonly Queue<Action> queue = new Queue<Action>();
        static readonly HashSet<Action> ticks = new HashSet<Action>();
        static readonly UiSynchronizationContext context = new UiSynchronizationContext();
        static readonly AsyncLocal<int> process = new AsyncLocal<int>();
        static int generation;
        static int threadId = -1;
        static int pendingOperations;
        static DateTime lastActivity = DateTime.UtcNow;

        public static event EventHandler<Exception> UnhandledException;

        public static bool IsCurrent
        {
            get { return Thread.CurrentThread.ManagedThreadId == threadId; }
        }

        public static int PendingOperations
        {
            get { return pendingOperations; }
        }

        /// <summary>Makes the calling thread the UI thread (the host calls it before driving the app).</summary>
        public static void Enter()
        {
            threadId = Thread.CurrentThread.ManagedThreadId;
            process.Value = generation;
            SynchronizationContext.SetSynchronizationContext(context);
        }

        /// <summary>Forgets queued work and starts a new process: what the threads and timers of the previous one post is dropped.</summary>
        public static void Clear()
        {
            lock (gate)
            {
                queue.Clear();
                ticks.Clear();
                pendingOperations = 0;
                process.Value = ++generation;
            }
        }

        public static void Post(Action action)
        {
            if (process.Value == generation)
            {
                Enqueue(action);
            }
        }

        // Await continuations are posted by whichever thread completed the task, whatever process it ran for.
        static void Enqueue(Action action)
        {
            var tick = !IsCurrent && new System.Diagnostics.StackTrace().GetFrames().Any(f => f.GetMethod()?.DeclaringType == typeof(System.Timers.Timer));
            lock (gate)
            {
                queue.Enqueue(action);
                if (tick)
                {
                    ticks.Add(action);
                }
                else
                {
                    lastActivity = DateTime.UtcNow;
                }
                Monitor.PulseAll(gate);
            }
        }

        /// <summary>Runs the action now when called on the UI thread, otherwise queues it.</summary>
        public static void Run(Action action)
        {
            if (IsCurrent)
            {
                Invoke(action);
            }
            else
            {
                Post(action);
            }
        }

        /// <summary>Runs everything queued so far (and what that queues), returns the number of items run.</summary>
        public static int Drain()
        {
            Enter();
            var count = 0;
            while (true)
            {
                Action next;
                bool tick;
                lock (gate)
                {
                    if (queue.Count == 0)
                    {
                        return count;
                    }
                    next = queue.Dequeue();
                    tick = ticks.Remove(next);
                }
                Invoke(next);
                if (!tick)
                {
                    lastActivity = DateTime.UtcNow;
                }
                count++;
            }
        }

        /// <summary>Drains the queue until it stays empty and no async UI operation is pending for the quiet period.</summary>
        public static bool WaitIdle(TimeSpan timeout, TimeSpan quiet)
        {
            var start = DateTime.UtcNow;
            var end = start + timeout;
            while (DateTime.UtcNow < end)
            {
                if (Drain() > 0)
                {
                    continue;
                }
                lock (gate)
                {
                    if (queue.Count == 0 && pendingOperations == 0 && ThreadPool.PendingWorkItemCount == 0 && DateTime.UtcNow - (lastActivity > start ? lastActivity : start) >= quiet)
                    {
                        return true;
                    }
                    Monitor.Wait(gate, TimeSpan.FromMilliseconds(20));
                }
            }
            Drain();
            return false;
        }

        static void Invoke(Action action)
        {
            try
            {
                action();
            }
            catch (Exception e)
            {
                var handler = UnhandledException;
                if (handler == null)
                {
                    throw;
                }
                handler(null, e);
            }
        }

        class UiSynchronizationContext : SynchronizationContext
        {
            public override void Post(SendOrPostCallback d, object state)
            {
                Enqueue(() => d(state));
            }

            public override void Send(SendOrPostCallback d, object state)
            {
                if (UiThread.IsCurrent)
                {
                    d(state);
                    return;
                }
                using (var done = new ManualResetEventSlim())
                {
                    UiThread.Post(() =>
                    {
                        try
                        {
                            d(state);
                        }
                        finally
                        {
                            done.Set();
                        }
                    });
                    done.Wait();
                }
            }

            public override void OperationStarted()
            {
                lock (gate)
                {
                    pendingOperations++;
                    lastActivity = DateTime.UtcNow;
                }
            }

            public override void OperationCompleted()
            {
                if (process.Value != generation)
                {
                    return;
                }
                lock (gate)
                {
                    pendingOperations--;
                    lastActivity = DateTime.UtcNow;
                    Monitor.PulseAll(gate);
                }
            }

            public override SynchronizationContext CreateCopy()
            {
                return this;
            }
        }
    }
}
