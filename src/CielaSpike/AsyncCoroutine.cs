/*
 * Supplies two marker objects and MonoBehaviour extension methods that wrap a routine in a Task
 * and start that Task as an ordinary Unity coroutine, so Task must itself be an enumerator that
 * StartCoroutine accepts.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;



namespace CielaSpike
{
    public static class Ninja
    {
        /// <summary>
        /// Each marker is a fresh object that only matters by reference identity, so it never
        /// equals any other yielded value.
        /// </summary>
        public static readonly object JumpToUnity;
        public static readonly object JumpBack;
        
        static Ninja()
        {
            JumpToUnity = new object();
            JumpBack = new object();
        }
    }

    public static class ThreadNinjaMonoBehaviourExtensions
    {
        public static Coroutine StartCoroutineAsync(this MonoBehaviour behaviour, IEnumerator routine, out Task task)
        {
            task = new Task(routine);
            return behaviour.StartCoroutine(task);
        }

        /// <summary>
        /// Overload for callers that don't need the Task handle.
        /// </summary>
        public static Coroutine StartCoroutineAsync(this MonoBehaviour behaviour, IEnumerator routine)
        {
            Task task;
            return StartCoroutineAsync(behaviour, routine, out task);
        }
    }
}
