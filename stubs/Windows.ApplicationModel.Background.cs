// Stand-in for Windows.ApplicationModel.Background, the host's side of background tasks:
// registrations are a list in memory for the life of the process; BackgroundTaskInstance is what
// the host hands to Run, and the host awaits its Deferral.Completion.
using System;
using System.Collections.Generic;
using System.Threading.Tasks;

namespace Windows.ApplicationModel.Background
{
    public interface IBackgroundTask
    {
        void Run(IBackgroundTaskInstance taskInstance);
    }

    public interface IBackgroundTaskInstance
    {
        BackgroundTaskDeferral GetDeferral();
    }

    public interface IBackgroundTaskRegistration
    {
        string Name { get; }
    }

    public sealed class BackgroundTaskDeferral
    {
        private readonly TaskCompletionSource<bool> completion = new TaskCompletionSource<bool>();

        public Task Completion { get { return completion.Task; } }

        public void Complete()
        {
            completion.TrySetResult(true);
        }
    }

    public sealed class BackgroundTaskInstance : IBackgroundTaskInstance
    {
        public BackgroundTaskDeferral Deferral { get; private set; }

        public BackgroundTaskDeferral GetDeferral()
        {
            return Deferral = new BackgroundTaskDeferral();
        }
    }

    public sealed class BackgroundTaskRegistration : IBackgroundTaskRegistration
    {
        private static readonly Dictionary<Guid, IBackgroundTaskRegistration> registrations = new Dictionary<Guid, IBackgroundTaskRegistration>();
        private readonly Guid taskId = Guid.NewGuid();

        public static IReadOnlyDictionary<Guid, IBackgroundTaskRegistration> AllTasks { get { return registrations; } }

        public string Name { get; internal set; }

        // The stand-in starts no instance of its own, so there is none to cancel.
        public void Unregister(bool cancelTask)
        {
            registrations.Remove(taskId);
        }

        internal BackgroundTaskRegistration Add()
        {
            registrations.Add(taskId, this);
            return this;
        }
    }

    public sealed class BackgroundTaskBuilder
    {
        public string Name { get; set; }
        public string TaskEntryPoint { get; set; }

        public BackgroundTaskRegistration Register()
        {
            return new BackgroundTaskRegistration { Name = Name }.Add();
        }
    }
}
