/*
 * These extension methods wrap a plain IEnumerator in a CustomCoroutine through
 * CustomCoroutine.Wrap and then attach a typed catch handler, a finally or completion callback, or
 * a timeout. OnTimeout chains SetTimeout and TryCatch so that a CoroutineTimeoutException reaches
 * the given callback. CoroutineStack records a coroutine chain for error reports by walking Child
 * links down to the deepest coroutine and then Parent links back up. CoroutineTimeoutException
 * carries the coroutine that timed out.
 */
using System;
using System.Collections;
using System.Text;
using System.Collections.Generic;
using System.Threading.Tasks;
using Wellezo.Core.Tasks;

namespace Wellezo.Core.CustomCoroutines
{
    public static class CoroutineExtensions
    {
        public static CustomCoroutine TryCatch<E>(this IEnumerator coroutine, Action<E> catchCallback)
			where E : Exception
        {
            return CustomCoroutine.Wrap(coroutine).TryCatch(catchCallback);
        }

        public static CustomCoroutine OnTimeout(this IEnumerator coroutine, float time, Action<CoroutineTimeoutException> callback)
        {
            // The timeout is set on the wrapper before the catch handler is attached, and the
            // callback's parameter type makes E a CoroutineTimeoutException.
            return coroutine.SetTimeout(time).TryCatch(callback);
        }

        public static CustomCoroutine TryCatch<E>(this IEnumerator coroutine, Action<E, CoroutineStack> catchCallback)
			where E : Exception
        {
            return CustomCoroutine.Wrap(coroutine).TryCatch(catchCallback);
        }

        public static CustomCoroutine Finally(this IEnumerator coroutine, Action callback)
        {
            return CustomCoroutine.Wrap(coroutine).Finally(callback);
        }

        public static CustomCoroutine OnFinished(this IEnumerator coroutine, Action<Exception> callback)
        {
            return CustomCoroutine.Wrap(coroutine).OnFinished(callback);
        }

        public static CustomCoroutine SetTimeout(this IEnumerator coroutine, float time)
        {
            var retVal = CustomCoroutine.Wrap(coroutine);
            retVal.Timeout = time;
            return retVal;
        }

		public static Task IgnoreExceptions(this Task task)
		{
			// The returned task completes with true once Callback runs the delegate. The
			// antecedent's status is never inspected, so a fault or cancellation on it is not
			// passed on.
			var tcs = new TaskCompletionSource<bool>();
			
			task.Callback(delegate(Task antecedent){
				tcs.SetResult(true);
			});
			
			return tcs.Task;
		}
	}

    // This is for appending to exceptions
    public class CoroutineStack
    {
        public CoroutineStack(CustomCoroutine coroutine)
        {
            this.coroutine = coroutine;

            Frames = new List<CustomCoroutine>();

            // Frames end up ordered from the deepest child to the outermost parent. For a chain A,
            // B, C, where A is the parent of B, building from B walks down to C and then adds C,
            // B, A.
            var current = coroutine.Child;
            var last = coroutine;

            // find the last child
            while (current != null)
            {
                last = current;
                current = current.Child;
            }

            current = last;

            // Let's take our parent's stack trace
            while (current != null)
            {
                Frames.Add(current);
                current = current.Parent;
            }

        }
        public List<CustomCoroutine> Frames { get; private set; }

        CustomCoroutine coroutine;
        public override string ToString()
        {
            var sb = new StringBuilder();

            sb.AppendLine("Coroutine stack trace:");
            foreach (var frame in Frames)
            {
                if (frame == coroutine)
                {
                    // Marks the frame of the coroutine this stack was built for, so it stands out
                    // among its children and parents.
                    sb.Append(" **");
                }
                sb.Append('\t').Append(frame.ToString()); // Coroutine frame
                sb.Append('\n');
            }

            return sb.ToString();
        }
    }

    /// <summary>
    /// Exception that's thrown by Continuations when one that has a timeout is timed out.
    /// </summary>
    public class CoroutineTimeoutException : Exception
    {
        /// <summary>
        /// Constructor for the CoroutineTimeoutException.
        /// </summary>
        /// <param name="enumerator">
        /// The custom enumerator that was created by the CustomCoroutine.
        /// </param>
        public CoroutineTimeoutException(CustomCoroutine enumerator)
            : base("Coroutine has timed out: " + enumerator.WrappedEnum.GetType().FullName)
        {
            TimedOutCoroutine = enumerator;
        }

        /// <summary>
        /// A quick look at the custom enumerator that was created by the CustomCoroutine.
        /// </summary>
        public CustomCoroutine TimedOutCoroutine { get; private set; }
	}
}
