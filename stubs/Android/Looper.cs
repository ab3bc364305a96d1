// Stand-in for Android's main Looper (android.os.Looper and its message queue): the app's one
// "main thread". Work posted to it runs in order on that thread, under a SynchronizationContext,
// so awaits in UI code come back to it. It also tells the device when the screen is still.
using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.Threading;
using Android.Util;

namespace Android.OS
{
    public sealed class Looper
    {
        private readonly Queue<Action> _queue = new Queue<Action>();
        private readonly Thread _thread;
        private readonly Stopwatch _clock = Stopwatch.StartNew();
        private long _lastActivity;
        // Async void operations started on the main thread, and pool threads running work from it.
        private int _asyncOperations;
        // Set on the main thread; work started from it (tasks, timers) carries it to pool threads.
        private readonly AsyncLocal<Looper> _origin;
        private bool _running;
        private bool _quit;

        private Looper()
        {
            _thread = new Thread(Loop) { IsBackground = true, Name = "main" };
            _origin = new AsyncLocal<Looper>(OnOriginChanged);
        }

        public static Looper MainLooper { get; private set; }

        /// <summary>Runs after each work item, on the main thread.</summary>
        public event Action ItemDone;

        public bool HasQuit => _quit;

        public bool IsCurrentThread => Thread.CurrentThread == _thread;

        public static Looper PrepareMainLooper()
        {
            MainLooper = new Looper();
            MainLooper._thread.Start();
            return MainLooper;
        }

        public bool Post(Action action)
        {
            lock (_queue)
            {
                if (_quit)
                {
                    return false;
                }
                _queue.Enqueue(action);
                _lastActivity = _clock.ElapsedMilliseconds;
                Monitor.PulseAll(_queue);
                return true;
            }
        }

        /// <summary>Runs the function on the main thread and returns its result (default once quit).</summary>
        public T Invoke<T>(Func<T> function)
        {
            if (IsCurrentThread)
            {
                return function();
            }
            var done = new System.Threading.Tasks.TaskCompletionSource<T>();
            if (!Post(() => done.SetResult(function())))
            {
                return default(T);
            }
            while (!done.Task.Wait(50))
            {
                if (_quit)
                {
                    return default(T);
                }
            }
            return done.Task.Result;
        }

        public void Quit()
        {
            lock (_queue)
            {
                _quit = true;
                Monitor.PulseAll(_queue);
            }
        }

        /// <summary>
        /// Waits until nothing is queued or running, no async void operation started on the main
        /// thread is still going, no pool thread runs work started from it and the pool has no
        /// work waiting for a thread, and nothing has happened for the settle time; or the loop quit.
        /// </summary>
        public bool WaitStill(TimeSpan settle, TimeSpan timeout)
        {
            var end = _clock.ElapsedMilliseconds + (long)timeout.TotalMilliseconds;
            while (_clock.ElapsedMilliseconds < end)
            {
                lock (_queue)
                {
                    if (_quit || (_queue.Count == 0 && !_running && _asyncOperations == 0
                        && ThreadPool.PendingWorkItemCount == 0
                        && _clock.ElapsedMilliseconds - _lastActivity >= settle.TotalMilliseconds))
                    {
                        return true;
                    }
                }
                Thread.Sleep(20);
            }
            return false;
        }

        private void Loop()
        {
            SynchronizationContext.SetSynchronizationContext(new MainThreadContext(this));
            _origin.Value = this;
            while (true)
            {
                Action action;
                lock (_queue)
                {
                    while (_queue.Count == 0 && !_quit)
                    {
                        Monitor.Wait(_queue);
                    }
                    if (_quit)
                    {
                        return;
                    }
                    action = _queue.Dequeue();
                    _running = true;
                }
                try
                {
                    action();
                    if (!_quit)
                    {
                        ItemDone?.Invoke();
                    }
                }
                catch (Exception e)
                {
                    // An exception nothing caught on the main thread ends the app, as on a phone.
                    Log.Print("CRASH " + e);
                    Quit();
                }
                lock (_queue)
                {
                    _running = false;
                    _lastActivity = _clock.ElapsedMilliseconds;
                }
            }
        }

        /// <summary>A pool thread starts or ends a piece of work that came from the main thread.</summary>
        private void OnOriginChanged(AsyncLocalValueChangedArgs<Looper> change)
        {
            if (change.ThreadContextChanged && Thread.CurrentThread.IsThreadPoolThread)
            {
                CountOperation(change.CurrentValue == this ? 1 : -1);
            }
        }

        private void CountOperation(int change)
        {
            lock (_queue)
            {
                _asyncOperations += change;
                _lastActivity = _clock.ElapsedMilliseconds;
            }
        }

        private sealed class MainThreadContext : SynchronizationContext
        {
            private readonly Looper _looper;

            public MainThreadContext(Looper looper)
            {
                _looper = looper;
            }

            public override void Post(SendOrPostCallback d, object state)
            {
                _looper.Post(() => d(state));
            }

            public override void Send(SendOrPostCallback d, object state)
            {
                _looper.Invoke(() => { d(state); return 0; });
            }

            public override void OperationStarted()
            {
                _looper.CountOperation(1);
            }

            public override void OperationCompleted()
            {
                _looper.CountOperation(-1);
            }

            public override SynchronizationContext CreateCopy()
            {
                return this;
            }
        }
    }
}
