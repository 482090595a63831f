// Stand-in for Firebase's Firebase.Extensions: runs a task's continuation on the main thread, at the
// start of the frame after the task is done.
using System;
using System.Threading.Tasks;
using UnityEngine;

namespace Firebase.Extensions
{
    public static class TaskExtension
    {
        public static void ContinueWithOnMainThread(this Task task, Action<Task> continuation) =>
            task.ContinueWith(t => Engine.NextFrame(() => continuation(t)), TaskContinuationOptions.ExecuteSynchronously);

        public static void ContinueWithOnMainThread<T>(this Task<T> task, Action<Task<T>> continuation) =>
            task.ContinueWith(t => Engine.NextFrame(() => continuation(t)), TaskContinuationOptions.ExecuteSynchronously);
    }
}
