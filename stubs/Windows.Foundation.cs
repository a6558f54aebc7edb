// Stand-in for Windows.Foundation and its .NET bridge: an IAsyncOperation<T> is a Task<T> and an
// IAsyncAction a Task, awaitable as the task's files await them.
using System.Runtime.CompilerServices;
using System.Threading.Tasks;
using Windows.Foundation;

namespace Windows.Foundation
{
    public interface IAsyncOperation<TResult>
    {
        TaskAwaiter<TResult> GetAwaiter();
    }

    public interface IAsyncAction
    {
        TaskAwaiter GetAwaiter();
    }
}

namespace System
{
    public static class WindowsRuntimeSystemExtensions
    {
        public static IAsyncOperation<TResult> AsAsyncOperation<TResult>(this Task<TResult> source)
        {
            return new TaskOperation<TResult> { Task = source };
        }

        public static IAsyncAction AsAsyncAction(this Task source)
        {
            return new TaskAction { Task = source };
        }

        private sealed class TaskAction : IAsyncAction
        {
            public Task Task;

            public TaskAwaiter GetAwaiter()
            {
                return Task.GetAwaiter();
            }
        }

        private sealed class TaskOperation<TResult> : IAsyncOperation<TResult>
        {
            public Task<TResult> Task;

            public TaskAwaiter<TResult> GetAwaiter()
            {
                return Task.GetAwaiter();
            }
        }
    }
}

// Namespaces that the task's files name in using lines but use nothing from.
namespace Windows.Foundation.Collections { }
namespace Windows.Data.Json { }
namespace Windows.Networking.PushNotifications { }
