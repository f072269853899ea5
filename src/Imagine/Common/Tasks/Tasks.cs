/*
 * A small single-threaded task model. Task keeps a list of continuations that Complete runs in
 * order, and each ContinueWith hands back a new Task that completes right after its action runs.
 * Task<T> adds a result set together with completion, and TaskCompletionSource<T> is the public
 * way to set it. TaskQueue counts the tasks added to it and completes once collection is declared
 * done and the count has dropped to zero.
 */
using System;
using System.Collections.Generic;

namespace Imagine.Common.Tasks
{
    public enum TaskContinuationOptions
    {
        None,
        ExecuteSynchronously
    }

    /// <summary>
    /// Completes once; continuations added before then run when it completes, later ones at once,
    /// always on the thread that completes it, whatever the options.
    /// </summary>
    public class Task
    {
        private readonly List<Action> _continuations = new List<Action>();

        public bool IsCompleted { get; private set; }

        protected void Complete()
        {
            // IsCompleted is set before the loop, so a continuation that calls ContinueWith on
            // this same task runs at once instead of being added to the list being enumerated.
            IsCompleted = true;
            foreach (var continuation in _continuations)
            {
                continuation();
            }
            // After clearing, a second Complete runs nothing again.
            _continuations.Clear();
        }

        public Task ContinueWith(Action<Task> action, TaskContinuationOptions options)
        {
            // options is ignored; the action always runs on whichever thread completes this task,
            // or at once if the task is already done.
            return Then(() => action(this));
        }

        protected Task Then(Action action)
        {
            var next = new Task();
            Action run = () =>
            {
                // If the action throws, next is never completed and any continuations after it
                // never run.
                action();
                next.Complete();
            };
            if (IsCompleted)
            {
                run();
            }
            else
            {
                _continuations.Add(run);
            }
            return next;
        }
    }

    public class Task<T> : Task
    {
        public T Result { get; private set; }

        /// <summary>
        /// Internal, so outside this assembly a result can only be set through
        /// TaskCompletionSource.
        /// </summary>
        internal void SetResult(T result)
        {
            Result = result;
            Complete();
        }

        public Task ContinueWith(Action<Task<T>> action, TaskContinuationOptions options)
        {
            return Then(() => action(this));
        }
    }

    public class TaskCompletionSource<T>
    {
        private readonly Task<T> _task = new Task<T>();

        public Task<T> Task
        {
            get { return _task; }
        }

        public void SetResult(T result)
        {
            _task.SetResult(result);
        }
    }

    /// <summary>
    /// Completes once DoneCollectingTasks has been called and every added task has completed.
    /// </summary>
    public class TaskQueue : Task
    {
        private int _pending;
        private bool _doneCollecting;

        public void Add(Task task)
        {
            // The count goes up before the continuation is attached, because an already-completed
            // task runs it at once: adding a done task takes the count from 0 to 1 and back to 0.
            _pending++;
            task.ContinueWith(x =>
            {
                _pending--;
                CompleteIfDone();
            }, TaskContinuationOptions.ExecuteSynchronously);
        }

        public void DoneCollectingTasks()
        {
            _doneCollecting = true;
            // With no tasks added, this completes the queue at once.
            CompleteIfDone();
        }

        private void CompleteIfDone()
        {
            // The IsCompleted check keeps a task added after completion from completing the queue
            // a second time.
            if (_doneCollecting && _pending == 0 && !IsCompleted)
            {
                Complete();
            }
        }
    }
}
