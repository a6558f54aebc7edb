// Stand-in for the Windows Runtime's Windows.Foundation and its .NET bridge
// (System.WindowsRuntimeSystemExtensions), which do not exist off Windows: an
// IAsyncOperation<T> is a Task<T> that can be awaited as the task's files await it.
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
            return new TaskOperation<TResult>(source);
        }

        private sealed class TaskOperation<TResult> : IAsyncOperation<TResult>
        {
            private readonly Task<TResult> task;

            public TaskOperation(Task<TResult> task)
            {
                this.task = task;
            }

            public TaskAwaiter<TResult> GetAwaiter()
            {
                return task.GetAwaiter();
            }
        }
    }
}

// Namespaces that the task's files name in using lines but use nothing from.
namespace Windows.Foundation.Collections { }
namespace Windows.Data.Json { }
namespace Windows.Networking.PushNotifications { }
