// Part of the small working replacement for the ET framework: ETTask, ETTask<T>, ETVoid awaitables (single-threaded: continuations run where a task completes).
using System;
using System.Runtime.CompilerServices;
using System.Runtime.ExceptionServices;

namespace ETModel
{
    [AsyncMethodBuilder(typeof(ETTaskMethodBuilder))]
    public class ETTask : ICriticalNotifyCompletion
    {
        public static ETTask CompletedTask { get; } = Completed();

        private bool completed;
        private Exception exception;
        private Action continuation;

        public bool IsCompleted => completed;

        public ETTask GetAwaiter()
        {
            return this;
        }

        public void GetResult()
        {
            if (!completed)
            {
                throw new InvalidOperationException("ETTask not completed yet");
            }
            if (exception != null)
            {
                ExceptionDispatchInfo.Capture(exception).Throw();
            }
        }

        public void OnCompleted(Action next)
        {
            if (completed)
            {
                next();
                return;
            }
            continuation += next;
        }

        public void UnsafeOnCompleted(Action next)
        {
            OnCompleted(next);
        }

        /// <summary>
        /// Runs the task to its end without awaiting it; an exception is reported, not lost.
        /// </summary>
        public void Coroutine()
        {
            Observe(this).Coroutine();
        }

        internal void SetResult()
        {
            Complete(null);
        }

        internal void SetException(Exception e)
        {
            Complete(e);
        }

        private void Complete(Exception e)
        {
            if (completed)
            {
                throw new InvalidOperationException("ETTask already completed");
            }
            completed = true;
            exception = e;
            Action next = continuation;
            continuation = null;
            next?.Invoke();
        }

        private static ETTask Completed()
        {
            ETTask task = new ETTask();
            task.SetResult();
            return task;
        }

        private static async ETVoid Observe(ETTask task)
        {
            await task;
        }
    }

    /// <summary>
    /// An ETTask with a result: completion, continuations and the exception are the base's.
    /// </summary>
    [AsyncMethodBuilder(typeof(ETTaskMethodBuilder<>))]
    public class ETTask<T> : ETTask
    {
        private T result;

        public new ETTask<T> GetAwaiter()
        {
            return this;
        }

        public new T GetResult()
        {
            base.GetResult();
            return result;
        }

        internal void SetResult(T value)
        {
            result = value;
            SetResult();
        }
    }

    /// <summary>
    /// Return type of a fire-and-forget async method: it starts when called, and an exception it ends with is
    /// written to the error output.
    /// </summary>
    [AsyncMethodBuilder(typeof(ETVoidMethodBuilder))]
    public struct ETVoid
    {
        public void Coroutine()
        {
        }
    }

    public struct ETTaskMethodBuilder
    {
        private ETTask task;

        public static ETTaskMethodBuilder Create()
        {
            return new ETTaskMethodBuilder { task = new ETTask() };
        }

        public ETTask Task => task;

        public void Start<TStateMachine>(ref TStateMachine stateMachine) where TStateMachine : IAsyncStateMachine
        {
            stateMachine.MoveNext();
        }

        public void SetStateMachine(IAsyncStateMachine stateMachine)
        {
        }

        public void SetResult()
        {
            task.SetResult();
        }

        public void SetException(Exception e)
        {
            task.SetException(e);
        }

        public void AwaitOnCompleted<TAwaiter, TStateMachine>(ref TAwaiter awaiter, ref TStateMachine stateMachine)
            where TAwaiter : INotifyCompletion where TStateMachine : IAsyncStateMachine
        {
            awaiter.OnCompleted(MethodBuilders.Resume(stateMachine));
        }

        public void AwaitUnsafeOnCompleted<TAwaiter, TStateMachine>(ref TAwaiter awaiter, ref TStateMachine stateMachine)
            where TAwaiter : ICriticalNotifyCompletion where TStateMachine : IAsyncStateMachine
        {
            awaiter.UnsafeOnCompleted(MethodBuilders.Resume(stateMachine));
        }
    }

    public struct ETTaskMethodBuilder<T>
    {
        private ETTask<T> task;

        public static ETTaskMethodBuilder<T> Create()
        {
            return new ETTaskMethodBuilder<T> { task = new ETTask<T>() };
        }

        public ETTask<T> Task => task;

        public void Start<TStateMachine>(ref TStateMachine stateMachine) where TStateMachine : IAsyncStateMachine
        {
            stateMachine.MoveNext();
        }

        public void SetStateMachine(IAsyncStateMachine stateMachine)
        {
        }

        public void SetResult(T value)
        {
            task.SetResult(value);
        }

        public void SetException(Exception e)
        {
            task.SetException(e);
        }

        public void AwaitOnCompleted<TAwaiter, TStateMachine>(ref TAwaiter awaiter, ref TStateMachine stateMachine)
            where TAwaiter : INotifyCompletion where TStateMachine : IAsyncStateMachine
        {
            awaiter.OnCompleted(MethodBuilders.Resume(stateMachine));
        }

        public void AwaitUnsafeOnCompleted<TAwaiter, TStateMachine>(ref TAwaiter awaiter, ref TStateMachine stateMachine)
            where TAwaiter : ICriticalNotifyCompletion where TStateMachine : IAsyncStateMachine
        {
            awaiter.UnsafeOnCompleted(MethodBuilders.Resume(stateMachine));
        }
    }

    public struct ETVoidMethodBuilder
    {
        public static ETVoidMethodBuilder Create()
        {
            return new ETVoidMethodBuilder();
        }

        public ETVoid Task => default;

        public void Start<TStateMachine>(ref TStateMachine stateMachine) where TStateMachine : IAsyncStateMachine
        {
            stateMachine.MoveNext();
        }

        public void SetStateMachine(IAsyncStateMachine stateMachine)
        {
        }

        public void SetResult()
        {
        }

        public void SetException(Exception e)
        {
            Console.Error.WriteLine(e);
        }

        public void AwaitOnCompleted<TAwaiter, TStateMachine>(ref TAwaiter awaiter, ref TStateMachine stateMachine)
            where TAwaiter : INotifyCompletion where TStateMachine : IAsyncStateMachine
        {
            awaiter.OnCompleted(MethodBuilders.Resume(stateMachine));
        }

        public void AwaitUnsafeOnCompleted<TAwaiter, TStateMachine>(ref TAwaiter awaiter, ref TStateMachine stateMachine)
            where TAwaiter : ICriticalNotifyCompletion where TStateMachine : IAsyncStateMachine
        {
            awaiter.UnsafeOnCompleted(MethodBuilders.Resume(stateMachine));
        }
    }

    internal static class MethodBuilders
    {
        /// <summary>
        /// The step that resumes the method. A struct state machine is boxed as it stands at this await, so the
        /// resumed copy carries every local; the builder inside shares the same task object.
        /// </summary>
        internal static Action Resume(IAsyncStateMachine stateMachine)
        {
            return stateMachine.MoveNext;
        }
    }
}
