using System;
using System.Collections.Generic;
using System.Reflection;
using System.Text;
using System.Threading;
using System.Threading.Tasks;

using BclExtensionsForUnity;

namespace Wellezo.Core.Tasks
{
    public static class ZTaskExtensions
    {
        #region Callbacks
        /// <summary>
        /// When false, no trace entries are recorded and callback exceptions pass through
        /// unwrapped. Changing it while callbacks are pending can leave trace entries that are
        /// never removed, since removal is skipped while it is false.
        /// </summary>
        public static bool EnableCallbackException
        {
            get;
            set;
        }

        /// <summary>
        /// One trace entry: the readable name of the callback method and the task that callback
        /// produces, used to walk the chain further.
        /// </summary>
        public class CallbackInfo
        {
            public CallbackInfo(string method, Task task)
            {
                this.Method = method;
                this.Task = task;
            }

            public string Method
            {
                get;
                private set;
            }
            public Task Task
            {
                get;
                private set;
            }
        }
        /// <summary>
        /// Keyed by the antecedent task; each value lists the callbacks waiting on it, and each
        /// entry's Task is itself a key when further callbacks were chained on it. It is read and
        /// changed only under a lock on itself, since tasks complete on other threads.
        /// </summary>
        public static Dictionary<Task, List<CallbackInfo>> callbackInfos = new Dictionary<Task, List<CallbackInfo>>();

        /// <summary>
        /// Attaches a callback that will be executed when the Task<T> completes. When EnableCallbackException is set, exceptions that occur in the callback
        /// are wrapped in a CallbackException, which contains a readable trace of how the callback was reached.
        /// 
        /// NOTE: Completion includes cancellation or failure in addition to successful execution.
        /// 
        /// To retrieve the trace of callbacks attached to a task, call GetCallbackTrace() e.g. Debug.Log(task.GetCallbackTrace());.
        /// 
        /// Two versions of this callback are supported: one that returns void and one that takes a Task or Task<T> as a paremeter and returns a Task or Task<U>
        /// The latter, which support continuations, are unwrapped so that no nested Task<Task<U>> is returned.
        /// </summary>
        /// <param name="task">The Task<T> to attach the callback to.</param>
        /// <param name="action">The callback function to execute upon completion</param>
        public static Task Callback(this Task task, Action<Task> action)
        {
            MethodInfo originalCallback = action.Method;
            return task.CallbackCommon(action, originalCallback);
        }

        /// <summary>
        /// <see cref="Callback(Task, Action{Task})"/>
        /// </summary>
        /// <typeparam name="T">Any.</typeparam>
        /// <param name="task"><see cref="Callback(Task, Action{Task})"/>.</param>
        /// <param name="action"><see cref="Callback(Task, Action{Task})"/>.</param>
        public static Task Callback<T>(this Task<T> task, Action<Task<T>> action)
        {
            return task.CallbackCommon((Task antecedent) =>
            {
                // The typed task is captured from the closure rather than casting the antecedent,
                // since both refer to the same completed task.
                action(task);
            }, action.Method);
        }

        /// <summary>
        /// <see cref="Callback(Task, Action{Task})"/>
        /// </summary>
        /// <typeparam name="U">Any.</typeparam>
        /// <param name="task"><see cref="Callback(Task, Action{Task})"/>.</param>
        /// <param name="function"><see cref="Callback(Task, Action{Task})"/>.</param>
        public static Task<U> Callback<U>(this Task task, Func<Task, U> function)
        {
            MethodInfo originalCallback = function.Method;
            return task.CallbackCommon<U>(function, originalCallback);
        }

        /// <summary>
        /// <see cref="Callback(Task, Action{Task})"/>
        /// </summary>
        /// <typeparam name="T">Any.</typeparam>
        /// <typeparam name="U">Any.</typeparam>
        /// <param name="task"><see cref="Callback(Task, Action{Task})"/>.</param>
        /// <param name="function"><see cref="Callback(Task, Action{Task})"/>.</param>
        public static Task<U> Callback<T, U>(this Task<T> task, Func<Task<T>, U> function)
        {
            MethodInfo originalCallback = function.Method;
            return task.CallbackCommon<T, U>(function, originalCallback);
        }

        /// <summary>
        /// Attaches a callback that is executed when the Task<T> completes. The callback receives the source Task<T> as an argument and has the opportunity to
        /// initate a continuation. One possibility is to subsequently launch a task as the result of the first task succeeding; the two are then unwrapped into
        /// a single task.
        /// </summary>
        /// <param name="task">The Task<T> to attach the callback to.</param>
        /// <param name="function">The callback function to execute upon completion</param>
        public static Task Callback(this Task task, Func<Task, Task> function)
        {
            MethodInfo originalCallback = function.Method;
            // The callback produces a Task that is itself a Task; Unwrap flattens it so the
            // returned task completes only when the inner task does.
            return task.CallbackCommon<Task>(function, originalCallback).Unwrap();
        }

        /// <summary>
        /// <see cref="Callback(Task, Func{Task, Task})"/>
        /// </summary>
        /// <typeparam name="U">Any.</typeparam>
        /// <param name="task"><see cref="Callback(Task, Func{Task, Task})"/>.</param>
        /// <param name="function"><see cref="Callback(Task, Func{Task, Task})"/>.</param>
        /// <returns></returns>
        public static Task<U> Callback<U>(this Task task, Func<Task, Task<U>> function)
        {
            MethodInfo originalCallback = function.Method;
            return task.CallbackCommon<Task<U>>(function, originalCallback).Unwrap();
        }

        /// <summary>
        /// <see cref="Callback(Task, Func{Task, Task})"/>
        /// </summary>
        /// <typeparam name="T">Any.</typeparam>
        /// <param name="task"><see cref="Callback(Task, Func{Task, Task})"/>.</param>
        /// <param name="function"><see cref="Callback(Task, Func{Task, Task})"/>.</param>
        public static Task Callback<T>(this Task<T> task, Func<Task<T>, Task> function)
        {
            MethodInfo originalCallback = function.Method;
            return task.CallbackCommon<T, Task>(function, originalCallback).Unwrap();
        }

        /// <summary>
        /// <see cref="Callback(Task, Func{Task, Task})"/>
        /// </summary>
        /// <typeparam name="T">Any.</typeparam>
        /// <typeparam name="U">Any.</typeparam>
        /// <param name="task"><see cref="Callback(Task, Func{Task, Task})"/>.</param>
        /// <param name="function"><see cref="Callback(Task, Func{Task, Task})"/>.</param>
        public static Task<U> Callback<T, U>(this Task<T> task, Func<Task<T>, Task<U>> function)
        {
            MethodInfo originalCallback = function.Method;
            return task.CallbackCommon<T, Task<U>>(function, originalCallback).Unwrap();
        }


        private static Task CallbackCommon(this Task task, Action<Task> action, MethodInfo originalCallback)
        {
            // The void callback is adapted to return a dummy true so that one generic path handles
            // both forms.
            return task.CallbackCommon<bool>((Task antecedent) =>
            {
                action(antecedent);
                return true;
            }, originalCallback);
        }

        private static Task<U> CallbackCommon<T, U>(this Task<T> task, Func<Task<T>, U> function, MethodInfo originalCallback)
        {
            // Keeps the caller's method for the trace so that the wrapping lambda below is not
            // reported instead.
            originalCallback = originalCallback ?? function.Method;
            return task.CallbackCommon((Task antecedent) =>
            {
                // The cast is sound because the antecedent handed to the continuation is always
                // the Task<T> it was attached to.
                return function((Task<T>)antecedent);
            }, originalCallback);
        }

        public static string GetCallbackTrace(this Task task)
        {
            StringBuilder callbackTrace = new StringBuilder("Callback trace:\n");
            GetCallbackTrace(task, callbackTrace, "\t");
            return callbackTrace.ToString();
        }

        /// <summary>
        /// Recurses depth first, adding one tab per level, so a callback chained on another
        /// callback's task appears indented beneath it. A task with no pending callbacks adds
        /// nothing.
        /// </summary>
        public static void GetCallbackTrace(Task task, StringBuilder sb, string indent)
        {
            List<CallbackInfo> infos;
            lock (callbackInfos)
            {
                if (callbackInfos.TryGetValue(task, out infos))
                {
                    foreach (CallbackInfo info in infos)
                    {
                        sb.Append(indent).Append(info.Method).Append("\n");
                        GetCallbackTrace(info.Task, sb, indent + "\t");
                    }
                }
            }
        }

        private static CallbackInfo AddCallbackTrace(Task task, MethodInfo originalCallback, Task callbackTask)
        {
            if (!EnableCallbackException)
            {
                return null;
            }
            List<CallbackInfo> infos;
            lock (callbackInfos)
            {
                if (!callbackInfos.TryGetValue(task, out infos))
                {
                    infos = new List<CallbackInfo>();
                    callbackInfos[task] = infos;
                }
                // Lambdas report their compiler-generated method name here, so the trace names the
                // declaring type plus that name rather than the source lambda.
                string methodString = originalCallback.DeclaringType.FullName + "." + originalCallback.Name;
                CallbackInfo info = new CallbackInfo(methodString, callbackTask);
                infos.Add(info);
                return info;
            }
        }

        private static void RemoveCallbackTrace(Task task, CallbackInfo callbackInfo)
        {
            if (!EnableCallbackException)
            {
                return;
            }
            List<CallbackInfo> infos;
            lock (callbackInfos)
            {
                if (callbackInfos.TryGetValue(task, out infos))
                {
                    infos.Remove(callbackInfo);
                    if (infos.Count == 0)
                    {
                        callbackInfos.Remove(task);
                    }
                }
            }
        }

        private static Task<U> CallbackCommon<U>(this Task task, Func<Task, U> function, MethodInfo originalCallback)
        {
            var source = new TaskCompletionSource<U>();
            originalCallback = originalCallback ?? function.Method;
            // The trace entry is registered before ContinueWith, because an already completed task
            // runs the continuation inline and would otherwise try to remove an entry not yet
            // added.
            CallbackInfo info = AddCallbackTrace(task, originalCallback, source.Task);
            task.ContinueWith((Task antecedent) =>
                {
                    try
                    {
                        U retVal = function(antecedent);
                        source.SetResult(retVal);
                    }
                    catch (CallbackException exception)
                    {
                        source.SetException(exception);
                    }
                    catch (Exception exception)
                    {
                        // A callback that already threw CallbackException is passed through
                        // unwrapped, so a chain of callbacks yields one wrapper per failure, not a
                        // nested one per hop.
                        source.SetException(EnableCallbackException ? new CallbackException(task, exception) : exception);
                    }
                    // Removing the entry after completion keeps the dictionary from holding
                    // finished tasks; a task stays as a key only while it has pending callbacks.
                    RemoveCallbackTrace(task, info);
                }, TaskContinuationOptions.ExecuteSynchronously);
            return source.Task;
        }
        #endregion

        #region CallbackWithTimeout
        public static Task CallbackWithTimeout(this Task task, Action<Task, bool> action, float timeoutSeconds)
        {
            // A zero or negative timeout means no time limit: the action runs on completion with
            // timedOut always false.
            if (timeoutSeconds <= 0)
            {
                return task.Callback(t => action(t, false));
            }
            var proxyTaskSource = new TaskCompletionSource<bool>();

            // Seconds become whole milliseconds, truncated, e.g. 1.5f gives 1500 and 0.0004f gives
            // 0, which Task.Delay completes at once.
            int duration = (int)(timeoutSeconds * 1000.0f);
            var delayCancel = new CancellationTokenSource();
            var delayTask = Task.Delay(duration, delayCancel.Token);

            Task.WhenAny(task, delayTask).ContinueWith(first =>
            {
                // WhenAny yields whichever task finished first; if the delay won, the primary task
                // may still be running when the action sees it.
                bool timedOut = first.Result == delayTask;

                // invoke original callback; an exception it throws fails the proxy
                try
                {
                    action(task, timedOut);
                }
                catch (Exception exception)
                {
                    proxyTaskSource.SetException(exception);
                    return;
                }

                // resolve proxy source
                if (timedOut)
                {
                    // the trailing callback on the primary task is not executed when cancelled
                    proxyTaskSource.SetCanceled();
                }
                else
                {
                    // Cancelling the delay ends its timer once the primary task won, so it does
                    // not keep running for the full duration.
                    delayCancel.Cancel();
                    // The proxy mirrors the primary task's fault, cancellation or success; it
                    // carries no value of the primary task, only a bool.
                    proxyTaskSource.MarshalResults(task);
                }
            }, TaskContinuationOptions.ExecuteSynchronously);
            return proxyTaskSource.Task;
        }

        public static Task CallbackWithTimeout<T>(this Task<T> task, Action<Task<T>, bool> action, float timeoutSeconds)
        {
            if (timeoutSeconds <= 0)
            {
                return task.Callback<T>(t => action(t, false));
            }
            var proxyTaskSource = new TaskCompletionSource<bool>();

            // Same conversion as the untyped overload, e.g. 2.25f seconds gives 2250 milliseconds.
            int duration = (int)(timeoutSeconds * 1000.0f);
            var delayCancel = new CancellationTokenSource();
            var delayTask = Task.Delay(duration, delayCancel.Token);

            Task.WhenAny(task, delayTask).ContinueWith(first =>
            {
                bool timedOut = first.Result == delayTask;

                // invoke original callback; an exception it throws fails the proxy
                try
                {
                    action(task, timedOut);
                }
                catch (Exception exception)
                {
                    proxyTaskSource.SetException(exception);
                    return;
                }

                // resolve proxy source
                if (timedOut)
                {
                    // the trailing callback on the primary task is not executed when cancelled
                    proxyTaskSource.SetCanceled();
                }
                else
                {
                    delayCancel.Cancel();
                    proxyTaskSource.MarshalResults(task);
                }
            }, TaskContinuationOptions.ExecuteSynchronously);
            return proxyTaskSource.Task;
        }
        #endregion


        #region CallbackAndForwardErrors

        /// <summary>
        /// Attaches a typed callback that will be executed when the Task<T> completes. If the task is cancelled or thrown an exception, these will be forwarded to
        /// the child task returned by this function.
        /// 
        /// NOTE: The callback does not execute if your task is cancelled (unless you're using a custom task continuation extension that passes on the cancellation)
        /// </summary>
        /// <param name="task">The Task<T> to attach the callback to.</param>
        /// <param name="successAction">The callback function to execute upon completion if the task was successful. Failures and cancellations will be forwarded
        /// to the task returned by this function</param>
        public static Task CallbackAndForwardErrors(this Task task, Action<Task> successAction)
        {
            if (task == null)
            {
                throw new ArgumentNullException("task");
            }
            if (successAction == null)
            {
                throw new ArgumentNullException("successAction");
            }
            return task.CallbackAndForwardErrorsCommon(successAction, successAction.Method);
        }

        /// <summary>
        /// <see cref="CallbackAndForwardErrors(Task, Action{Task})"/>
        /// </summary>
        /// <typeparam name="T">Any.</typeparam>
        /// <param name="task"><see cref="CallbackAndForwardErrors(Task, Action{Task})"/>.</param>
        /// <param name="successAction"><see cref="CallbackAndForwardErrors(Task, Action{Task})"/>.</param>
        public static Task CallbackAndForwardErrors<T>(this Task<T> task, Action<Task<T>> successAction)
        {
            if (task == null)
            {
                throw new ArgumentNullException("task");
            }
            if (successAction == null)
            {
                throw new ArgumentNullException("successAction");
            }
            return task.CallbackAndForwardErrorsCommon(
                (Task antecedent) =>
                {
                    successAction(task);
                },
                successAction.Method);
        }

        /// <summary>
        /// <see cref="CallbackAndForwardErrors(Task, Action{Task})"/>
        /// </summary>
        /// <param name="task"><see cref="CallbackAndForwardErrors(Task, Action{Task})"/>.</param>
        /// <param name="targetCompletionSource">Target completion source to use to complete the task in case of success or failure completion on the source task. Useful
        /// for resolving a higher level task (e.g. one returned by a swap)</param>
        /// <param name="successAction"><see cref="CallbackAndForwardErrors(Task, Action{Task})"/>.</param>
        public static Task CallbackAndForwardErrors(this Task task, TaskCompletionSource<bool> targetCompletionSource, Action<Task> successAction)
        {
            if (task == null)
            {
                throw new ArgumentNullException("task");
            }
            if (successAction == null)
            {
                throw new ArgumentNullException("successAction");
            }
            if (targetCompletionSource == null)
            {
                throw new ArgumentNullException("targetCompletionSource");
            }
            // The intermediate task's outcome, whether the success action's failure or the
            // forwarded fault or cancellation, is copied into the caller's completion source.
            task.CallbackAndForwardErrorsCommon(successAction, successAction.Method).Callback(delegate(Task antecedent)
            {
                // The target may already have been completed elsewhere; the check avoids the
                // exception SetException or SetResult would throw on a completed source. It does
                // not guard a race between two threads completing it at once.
                if (!targetCompletionSource.Task.IsCompleted)
                {
                    targetCompletionSource.MarshalResults(antecedent);
                }
            });
            return targetCompletionSource.Task;
        }

        /// <summary>
        /// <see cref="CallbackAndForwardErrors(Task, Action{Task})"/>
        /// </summary>
        /// <typeparam name="T">Any.</typeparam>
        /// <param name="task"><see cref="CallbackAndForwardErrors(Task, Action{Task})"/>.</param>
        /// <param name="targetCompletionSource">Target completion source to use to complete the task in case of success or failure completion on the source task. Useful
        /// for resolving a higher level task (e.g. one returned by a swap)</param>
        /// <param name="successAction"><see cref="CallbackAndForwardErrors(Task, Action{Task})"/>.</param>
        public static Task CallbackAndForwardErrors<T>(this Task<T> task, TaskCompletionSource<bool> targetCompletionSource, Action<Task<T>> successAction)
        {
            if (task == null)
            {
                throw new ArgumentNullException("task");
            }
            if (successAction == null)
            {
                throw new ArgumentNullException("successAction");
            }
            if (targetCompletionSource == null)
            {
                throw new ArgumentNullException("targetCompletionSource");
            }
            task.CallbackAndForwardErrorsCommon((Task antecedent) =>
                {
                    successAction(task);
                }, successAction.Method).Callback(delegate(Task antecedent)
            {
                if (!targetCompletionSource.Task.IsCompleted)
                {
                    targetCompletionSource.MarshalResults(antecedent);
                }
            });
            return targetCompletionSource.Task;
        }

        /// <summary>
        /// <see cref="CallbackAndForwardErrors(Task, Action{Task})"/>
        /// </summary>
        /// <typeparam name="U">Any.</typeparam>
        /// <param name="task"><see cref="CallbackAndForwardErrors(Task, Action{Task})"/>.</param>
        /// <param name="successFunction"><see cref="CallbackAndForwardErrors(Task, Action{Task})"/>.</param>
        public static Task<U> CallbackAndForwardErrors<U>(this Task task, Func<Task, U> successFunction)
        {
            if (task == null)
            {
                throw new ArgumentNullException("task");
            }
            if (successFunction == null)
            {
                throw new ArgumentNullException("successFunction");
            }
            return task.CallbackAndForwardErrorsCommon(successFunction, successFunction.Method);
        }

        /// <summary>
        /// <see cref="CallbackAndForwardErrors(Task, Action{Task})"/>
        /// </summary>
        /// <typeparam name="T">Any.</typeparam>
        /// <typeparam name="U">Any.</typeparam>
        /// <param name="task"><see cref="CallbackAndForwardErrors(Task, Action{Task})"/>.</param>
        /// <param name="successFunction"><see cref="CallbackAndForwardErrors(Task, Action{Task})"/>.</param>
        public static Task<U> CallbackAndForwardErrors<T, U>(this Task<T> task, Func<Task<T>, U> successFunction)
        {
            if (task == null)
            {
                throw new ArgumentNullException("task");
            }
            if (successFunction == null)
            {
                throw new ArgumentNullException("successFunction");
            }

            return task.CallbackAndForwardErrorsCommon<T, U>(
                (Task<T> antecedent) =>
                {
                    return successFunction(task);
                },
                successFunction.Method);
        }

        /// <summary>
        /// <see cref="CallbackAndForwardErrors(Task, Action{Task})"/>
        /// </summary>
        /// <typeparam name="U">Any.</typeparam>
        /// <param name="task"><see cref="CallbackAndForwardErrors(Task, Action{Task})"/>.</param>
        /// <param name="targetCompletionSource"><see cref="CallbackAndForwardErrors(Task, TaskCompletionSource{bool}, Action{Task})"/>.</param>
        /// <param name="successFunction"><see cref="CallbackAndForwardErrors(Task, Action{Task})"/>.</param>
        public static Task<U> CallbackAndForwardErrors<U>(this Task task, TaskCompletionSource<U> targetCompletionSource, Func<Task, U> successFunction)
        {
            if (task == null)
            {
                throw new ArgumentNullException("task");
            }
            if (successFunction == null)
            {
                throw new ArgumentNullException("successFunction");
            }
            if (targetCompletionSource == null)
            {
                throw new ArgumentNullException("targetCompletionSource");
            }

            // The returned task is the caller's source, not the callback task, so a result set on
            // it elsewhere first wins and the callback's own result is discarded.
            task.CallbackAndForwardErrorsCommon(successFunction, successFunction.Method)
                .Callback(delegate(Task<U> antecedent)
                {
                    if (!targetCompletionSource.Task.IsCompleted)
                    {
                        targetCompletionSource.MarshalResults(antecedent);
                    }
                });
            return targetCompletionSource.Task;
        }

        /// <summary>
        /// <see cref="CallbackAndForwardErrors(Task, Action{Task})"/>
        /// </summary>
        /// <typeparam name="T">Any.</typeparam>
        /// <typeparam name="U">Any.</typeparam>
        /// <param name="task"><see cref="CallbackAndForwardErrors(Task, Action{Task})"/>.</param>
        /// <param name="targetCompletionSource"><see cref="CallbackAndForwardErrors(Task, TaskCompletionSource{bool}, Action{Task})"/>.</param>
        /// <param name="successFunction"><see cref="CallbackAndForwardErrors(Task, Action{Task})"/>.</param>
        public static Task<U> CallbackAndForwardErrors<T, U>(this Task<T> task, TaskCompletionSource<U> targetCompletionSource, Func<Task<T>, U> successFunction)
        {
            if (task == null)
            {
                throw new ArgumentNullException("task");
            }
            if (successFunction == null)
            {
                throw new ArgumentNullException("successFunction");
            }
            if (targetCompletionSource == null)
            {
                throw new ArgumentNullException("targetCompletionSource");
            }

            task.CallbackAndForwardErrorsCommon<T, U>((Task<T> antecedent) =>
                {
                    return successFunction(task);
                }, successFunction.Method)
                .Callback(delegate(Task<U> antecedent)
                {
                    if (!targetCompletionSource.Task.IsCompleted)
                    {
                        targetCompletionSource.MarshalResults(antecedent);
                    }
                });
            return targetCompletionSource.Task;
        }


        /// <summary>
        /// <see cref="CallbackAndForwardErrors(Task, Action{Task})"/>
        /// </summary>
        /// <param name="task"><see cref="CallbackAndForwardErrors(Task, Action{Task})"/>.</param>
        /// <param name="successFunction"><see cref="CallbackAndForwardErrors(Task, Action{Task})"/>.</param>
        public static Task CallbackAndForwardErrors(this Task task, Func<Task, Task> successFunction)
        {
            if (task == null)
            {
                throw new ArgumentNullException("task");
            }
            if (successFunction == null)
            {
                throw new ArgumentNullException("successFunction");
            }

            return task.CallbackAndForwardErrorsCommon(successFunction, successFunction.Method).Unwrap();
        }

        /// <summary>
        /// <see cref="CallbackAndForwardErrors(Task, Action{Task})"/>
        /// </summary>
        /// <typeparam name="T">Any.</typeparam>
        /// <param name="task"><see cref="CallbackAndForwardErrors(Task, Action{Task})"/>.</param>
        /// <param name="successFunction"><see cref="CallbackAndForwardErrors(Task, Action{Task})"/>.</param>
        public static Task CallbackAndForwardErrors<T>(this Task<T> task, Func<Task<T>, Task> successFunction)
        {
            if (task == null)
            {
                throw new ArgumentNullException("task");
            }
            if (successFunction == null)
            {
                throw new ArgumentNullException("successFunction");
            }

            return task.CallbackAndForwardErrorsCommon(successFunction, successFunction.Method).Unwrap();
        }

        /// <summary>
        /// <see cref="CallbackAndForwardErrors(Task, Action{Task})"/>
        /// </summary>
        /// <typeparam name="U">Any.</typeparam>
        /// <param name="task"><see cref="CallbackAndForwardErrors(Task, Action{Task})"/>.</param>
        /// <param name="successFunction"><see cref="CallbackAndForwardErrors(Task, Action{Task})"/>.</param>
        public static Task<U> CallbackAndForwardErrors<U>(this Task task, Func<Task, Task<U>> successFunction)
        {
            if (task == null)
            {
                throw new ArgumentNullException("task");
            }
            if (successFunction == null)
            {
                throw new ArgumentNullException("successFunction");
            }

            return task.CallbackAndForwardErrorsCommon(successFunction, successFunction.Method).Unwrap();
        }

        /// <summary>
        /// <see cref="CallbackAndForwardErrors(Task, Action{Task})"/>
        /// </summary>
        /// <typeparam name="T">Any.</typeparam>
        /// <typeparam name="U">Any.</typeparam>
        /// <param name="task"><see cref="CallbackAndForwardErrors(Task, Action{Task})"/>.</param>
        /// <param name="successFunction"><see cref="CallbackAndForwardErrors(Task, Action{Task})"/>.</param>
        public static Task<U> CallbackAndForwardErrors<T, U>(this Task<T> task, Func<Task<T>, Task<U>> successFunction)
        {
            if (task == null)
            {
                throw new ArgumentNullException("task");
            }
            if (successFunction == null)
            {
                throw new ArgumentNullException("successFunction");
            }

            return task.CallbackAndForwardErrorsCommon(successFunction, successFunction.Method).Unwrap();
        }

        /// <summary>
        /// <see cref="CallbackAndForwardErrors(Task, Action{Task})"/>
        /// </summary>
        /// <param name="task"><see cref="CallbackAndForwardErrors(Task, Action{Task})"/>.</param>
        /// <param name="targetCompletionSource"><see cref="CallbackAndForwardErrors(Task, TaskCompletionSource{bool}, Action{Task})"/>.</param>
        /// <param name="successFunction"><see cref="CallbackAndForwardErrors(Task, Action{Task})"/>.</param>
        public static Task CallbackAndForwardErrors(this Task task, TaskCompletionSource<bool> targetCompletionSource, Func<Task, Task> successFunction)
        {
            if (task == null)
            {
                throw new ArgumentNullException("task");
            }
            if (successFunction == null)
            {
                throw new ArgumentNullException("successFunction");
            }
            if (targetCompletionSource == null)
            {
                throw new ArgumentNullException("targetCompletionSource");
            }

            // Unwrap comes before copying so the target reflects the inner task returned by the
            // success function, not merely its creation.
            task.CallbackAndForwardErrorsCommon(successFunction, successFunction.Method).Unwrap().Callback(delegate(Task antecedent)
                {
                    if (!targetCompletionSource.Task.IsCompleted)
                    {
                        targetCompletionSource.MarshalResults(antecedent);
                    }
                });
            return targetCompletionSource.Task;
        }

        /// <summary>
        /// <see cref="CallbackAndForwardErrors(Task, Action{Task})"/>
        /// </summary>
        /// <typeparam name="T">Any.</typeparam>
        /// <param name="task"><see cref="CallbackAndForwardErrors(Task, Action{Task})"/>.</param>
        /// <param name="targetCompletionSource"><see cref="CallbackAndForwardErrors(Task, TaskCompletionSource{bool}, Action{Task})"/>.</param>
        /// <param name="successFunction"><see cref="CallbackAndForwardErrors(Task, Action{Task})"/>.</param>
        public static Task CallbackAndForwardErrors<T>(this Task<T> task, TaskCompletionSource<bool> targetCompletionSource, Func<Task<T>, Task> successFunction)
        {
            if (task == null)
            {
                throw new ArgumentNullException("task");
            }
            if (successFunction == null)
            {
                throw new ArgumentNullException("successFunction");
            }
            if (targetCompletionSource == null)
            {
                throw new ArgumentNullException("targetCompletionSource");
            }

            task.CallbackAndForwardErrorsCommon(successFunction, successFunction.Method).Unwrap().Callback(delegate(Task antecedent)
            {
                if (!targetCompletionSource.Task.IsCompleted)
                {
                    targetCompletionSource.MarshalResults(antecedent);
                }
            });
            return targetCompletionSource.Task;
        }

        /// <summary>
        /// <see cref="CallbackAndForwardErrors(Task, Action{Task})"/>
        /// </summary>
        /// <typeparam name="U">Any.</typeparam>
        /// <param name="task"><see cref="CallbackAndForwardErrors(Task, Action{Task})"/>.</param>
        /// <param name="targetCompletionSource"><see cref="CallbackAndForwardErrors(Task, TaskCompletionSource{bool}, Action{Task})"/>.</param>
        /// <param name="successFunction"><see cref="CallbackAndForwardErrors(Task, Action{Task})"/>.</param>
        public static Task<U> CallbackAndForwardErrors<U>(this Task task, TaskCompletionSource<U> targetCompletionSource, Func<Task, Task<U>> successFunction)
        {
            if (task == null)
            {
                throw new ArgumentNullException("task");
            }
            if (successFunction == null)
            {
                throw new ArgumentNullException("successFunction");
            }
            if (targetCompletionSource == null)
            {
                throw new ArgumentNullException("targetCompletionSource");
            }
            
            task.CallbackAndForwardErrorsCommon(successFunction, successFunction.Method).Unwrap().Callback(delegate(Task<U> antecedent)
                {
                    if (!targetCompletionSource.Task.IsCompleted)
                    {
                        targetCompletionSource.MarshalResults(antecedent);
                    }
                });
            return targetCompletionSource.Task;
        }
        
        /// <summary>
        /// <see cref="CallbackAndForwardErrors(Task, Action{Task})"/>
        /// </summary>
        /// <typeparam name="T">Any.</typeparam>
        /// <typeparam name="U">Any.</typeparam>
        /// <param name="task"><see cref="CallbackAndForwardErrors(Task, Action{Task})"/>.</param>
        /// <param name="targetCompletionSource"><see cref="CallbackAndForwardErrors(Task, TaskCompletionSource{bool}, Action{Task})"/>.</param>
        /// <param name="successFunction"><see cref="CallbackAndForwardErrors(Task, Action{Task})"/>.</param>
        public static Task<U> CallbackAndForwardErrors<T, U>(this Task<T> task, TaskCompletionSource<U> targetCompletionSource, Func<Task<T>, Task<U>> successFunction)
        {
            if (task == null)
            {
                throw new ArgumentNullException("task");
            }
            if (successFunction == null)
            {
                throw new ArgumentNullException("successFunction");
            }
            if (targetCompletionSource == null)
            {
                throw new ArgumentNullException("targetCompletionSource");
            }
            
            task.CallbackAndForwardErrorsCommon(successFunction, successFunction.Method).Unwrap().Callback(delegate(Task<U> antecedent)
                {
                    if (!targetCompletionSource.Task.IsCompleted)
                    {
                        targetCompletionSource.MarshalResults(antecedent);
                    }
                });
            return targetCompletionSource.Task;
        }
        

        private static Task CallbackAndForwardErrorsCommon(this Task task, Action<Task> successAction, MethodInfo originalCallback)
        {
            return task.CallbackAndForwardErrorsCommon<bool>((Task antecedent) =>
            {
                successAction(antecedent);
                return true;
            },
            originalCallback);
        }

        private static Task<U> CallbackAndForwardErrorsCommon<T, U>(this Task<T> task, Func<Task<T>, U> successFunction, MethodInfo originalCallback)
        {
            originalCallback = originalCallback ?? successFunction.Method;
            return task.CallbackAndForwardErrorsCommon((Task antecedent) =>
            {
                return successFunction((Task<T>)antecedent);
            },
            originalCallback);
        }

        private static Task<U> CallbackAndForwardErrorsCommon<U>(this Task task, Func<Task, U> successFunction, MethodInfo originalCallback)
        {
            var source = new TaskCompletionSource<U>();
            CallbackInfo info = AddCallbackTrace(task, originalCallback, source.Task);
            task.ContinueWith((Task antecedent) =>
                {
                    // Cancellation is checked before fault, so a cancelled antecedent never runs
                    // the success function and the returned task is cancelled as well.
                    if (antecedent.IsCanceled)
                    {
                        source.SetCanceled();
                    }
                    else if (antecedent.IsFaulted)
                    {
                        // Only the first inner exception of the antecedent is forwarded, so any
                        // further exceptions in a multi-exception AggregateException are dropped
                        // here.
                        if (!EnableCallbackException || antecedent.Exception.InnerException is CallbackException)
                        {
                            source.SetException(antecedent.Exception.InnerException);
                        }
                        else
                        {
                            // The antecedent's own failure is wrapped with the source task so its
                            // callback trace can be read from the exception when tracing is
                            // enabled.
                            source.SetException(new CallbackException(task, antecedent.Exception.InnerException));
                        }
                    }
                    else
                    {
                        try
                        {
                            U retVal = successFunction(antecedent);
                            source.SetResult(retVal);
                        }
                        catch (CallbackException exception)
                        {
                            source.SetException(exception);
                        }
                        catch (Exception exception)
                        {
                            source.SetException(EnableCallbackException ? new CallbackException(task, exception) : exception);
                        }
                    }
                    // The trace entry is removed only after the result is set, so a continuation
                    // that runs synchronously off the source task can still see this entry in the
                    // trace.
                    RemoveCallbackTrace(task, info);
                }, TaskContinuationOptions.ExecuteSynchronously);
            return source.Task;
        }
        #endregion

        #region TaskTimeout

        /// <summary>
        /// Returns a task that is completed when the task completes or the given time has elapsed. The return value can be used to determine whether
        /// the task completed or timed out, and also to call continuations on the original task e.g. task.Timeout(TimeSpan.FromSeconds(5)).Callback(timeoutTask => timeoutTask.Result.Callback(task => TaskHandler(task)));
        /// 
        /// NOTE: If the timeout task is cancelled, the original task may still complete at a later point
        /// </summary>
        /// <param name="task">The task to add a timeout to</param>
        /// <param name="duration">The duration after which the task should time out and return</param>
        public static Task<Task> Timeout(this Task task, TimeSpan duration)
        {
            var taskSource = new TaskCompletionSource<Task>();
            var delayCancelSource = new CancellationTokenSource();
            var delayTask = Task.Delay(duration, delayCancelSource.Token);
            Task.WhenAny(task, delayTask).ContinueWithGeneric(first =>
            {
                bool timedOut = first.Result == delayTask;
                if (timedOut)
                {
                    // On timeout the returned task is cancelled, so a continuation on it must
                    // check for cancellation before reading Result.
                    taskSource.SetCanceled();
                }
                else
                {
                    // cancel the cancellation token even if the task completed or faulted after the delay task completed
                    delayCancelSource.Cancel();
                    // The result is the original task itself, already completed, so the caller can
                    // inspect its status or attach further callbacks.
                    taskSource.SetResult(task);
                }
                // This return value only satisfies the generic continuation signature; the caller
                // sees the outcome through taskSource alone.
                return task;
            },
            TaskContinuationOptions.ExecuteSynchronously);
            return taskSource.Task;
        }

        /// <summary>
        /// <see cref="Timeout(Task, TimeSpan)"/>
        /// </summary>
        /// <typeparam name="U">Any.</typeparam>
        /// <param name="task"><see cref="Timeout(Task, TimeSpan)"/>.</param>
        /// <param name="duration"><see cref="Timeout(Task, TimeSpan)"/>.</param>
        public static Task<Task<U>> Timeout<U>(this Task<U> task, TimeSpan duration)
        {
            var taskSource = new TaskCompletionSource<Task<U>>();
            var delayCancelSource = new CancellationTokenSource();
            var delayTask = Task.Delay(duration, delayCancelSource.Token);
            Task.WhenAny(task, delayTask).ContinueWithGeneric(first =>
            {
                bool timedOut = first.Result == delayTask;
                if (timedOut)
                {
                    taskSource.SetCanceled();
                }
                else
                {
                    // cancel the cancellation token even if the task completed or faulted after the delay task completed
                    delayCancelSource.Cancel();
                    taskSource.SetResult(task);
                }
                return task;
            },
            TaskContinuationOptions.ExecuteSynchronously);
            return taskSource.Task;
        }

        #endregion TaskTimeout

        #region Utilities

        /// <summary>
        /// Waits on the task until the parameter time duration has passed, fails silently on the breach
        /// </summary>
        /// <param name="task">The task we intend to wait on</param>
        /// <param name="timeout">The duration after which the wait terminates</param>
        public static void SafeWait(this Task task, TimeSpan timeout)
        {
            try
            {
                // The bool from Wait is discarded, so the caller cannot tell whether the wait
                // ended by completion or by timeout.
                task.Wait(timeout);
            }
            catch (Exception)
            {
            }
        }

        /// <summary>
        /// Waits on the task for the specified number of milliseconds, breach in wait fails silently
        /// </summary>
        /// <param name="task">The task we would like to wait on</param>
        /// <param name="millisecondsTimeout">The wait duration after which the function stops waiting</param>
        public static void SafeWait(this Task task, int millisecondsTimeout)
        {
            try
            {
                // Task.Wait treats -1 as an infinite wait, and other negative values throw, which
                // is swallowed here.
                task.Wait(millisecondsTimeout);
            }
            catch (Exception)
            {
            }
        }
        
        #endregion

        /// <summary>
        /// Complete one TaskCompletionSource with the completion results of another task. Useful in advanced task management scenarios.
        /// </summary>
        /// <param name="targetCompletionSource">The target completion source to transfer results to</param>
        /// <param name="srcTask">The source task to transfer results from</param>
        public static void MarshalResults<T>(this TaskCompletionSource<T> targetCompletionSource, Task srcTask)
        {
            // The source must already be finished; a still running task throws
            // InvalidOperationException rather than blocking.
            switch (srcTask.Status)
            {
                case TaskStatus.Faulted:
                    // Only the first inner exception is copied, so a task faulted with several
                    // exceptions forwards just one of them.
                    targetCompletionSource.SetException(srcTask.Exception.InnerException);
                    break;
                case TaskStatus.Canceled:
                    targetCompletionSource.SetCanceled();
                    break;
                case TaskStatus.RanToCompletion:
                    // A source that is not a Task<T>, such as a plain Task or one of another
                    // result type, completes the target with default(T), e.g. false for bool.
                    var sourceAsT = srcTask as Task<T>;
                    targetCompletionSource.SetResult(sourceAsT != null ? sourceAsT.Result : default(T));
                    break;
                default:
                    throw new InvalidOperationException("The source task was not completed");
            }
        }
    }
}
