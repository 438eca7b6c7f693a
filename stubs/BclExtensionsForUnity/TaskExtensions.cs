// Stand-in for the services SDK's BclExtensionsForUnity task extensions.
using System;
using System.Threading.Tasks;

namespace BclExtensionsForUnity
{
    public static class TaskExtensions
    {
        // A typed continuation; hands on to Task.ContinueWith.
        public static Task<TNew> ContinueWithGeneric<T, TNew>(this Task<T> task, Func<Task<T>, TNew> continuation, TaskContinuationOptions options)
        {
            return task.ContinueWith(continuation, options);
        }
    }
}
