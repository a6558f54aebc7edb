// Stand-in for Windows.Foundation and its .NET bridge: an IAsyncOperation<T> is a Task<T>,
// awaitable as the task's files await it.
using System.Runtime.CompilerServices;
using System.Threading.Tasks;
using Windows.Foundation;

namespace Windows.Foundation
{
    public interface IAsyncOperation<TResult>
    {
        TaskAwaiter<TResult> GetAwaiter();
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
