// Stand-in for the background-thread coroutine plugin's Task: a coroutine whose part after
// Ninja.JumpBack runs on a background thread, and after Ninja.JumpToUnity on the frame loop again.
using System;
using System.Collections;
using System.Threading;
using UnityEngine;

namespace CielaSpike
{
    public enum TaskState
    {
        Init,
        Running,
        RunningAsync,
        Done,
        Cancelled,
        Error
    }

    public class Task : IEnumerator
    {
        readonly IEnumerator _routine;
        readonly object _lock = new object();
        volatile TaskState _state = TaskState.Init;
        object _current;
        bool _started;

        public Task(IEnumerator routine)
        {
            _routine = routine;
        }

        public object Current { get { return _current; } }

        /// <summary>
        /// Called by the frame loop: the background part starts on the call after Ninja.JumpBack,
        /// and while it runs this yields null.
        /// </summary>
        public bool MoveNext()
        {
            _current = null;
            if (_state == TaskState.RunningAsync)
            {
                if (!_started)
                {
                    _started = true;
                    new Thread(RunInBackground) { IsBackground = true }.Start();
                }
                return true;
            }
            SetState(TaskState.Running);
            while (Advance())
            {
                object yielded = _routine.Current;
                if (yielded == Ninja.JumpToUnity)
                    continue;
                if (yielded == Ninja.JumpBack)
                {
                    _started = false;
                    SetState(TaskState.RunningAsync);
                    return true;
                }
                _current = yielded;
                return true;
            }
            return false;
        }

        public void Reset()
        {
            throw new NotSupportedException();
        }

        public void Cancel()
        {
            SetState(TaskState.Cancelled);
        }

        void RunInBackground(object unused)
        {
            while (Advance())
            {
                if (_routine.Current == Ninja.JumpToUnity)
                {
                    SetState(TaskState.Running);
                    return;
                }
            }
        }

        /// <summary>
        /// Moves the routine one step; false once it has ended, failed or was cancelled.
        /// </summary>
        bool Advance()
        {
            if (_state > TaskState.RunningAsync)
                return false;
            try
            {
                if (_routine.MoveNext())
                    return _state <= TaskState.RunningAsync;
                SetState(TaskState.Done);
            }
            catch (Exception e)
            {
                SetState(TaskState.Error);
                Debug.LogError(e.ToString());
            }
            return false;
        }

        /// <summary>
        /// An ended task keeps its state.
        /// </summary>
        void SetState(TaskState state)
        {
            lock (_lock)
            {
                if (_state <= TaskState.RunningAsync)
                    _state = state;
            }
        }
    }
}
