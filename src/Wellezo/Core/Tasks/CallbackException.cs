using System;
using System.Threading.Tasks;

namespace Wellezo.Core.Tasks
{
    /// <summary>
    /// A failure in a task callback; its message carries the callback trace of the task the callback was
    /// attached to, taken when the failure is wrapped, so it tells how the failing callback was reached.
    /// </summary>
    public class CallbackException : Exception
    {
        public CallbackException(Task task, Exception innerException)
            : base(innerException.Message + "\n" + task.GetCallbackTrace(), innerException)
        {
        }
    }
}
