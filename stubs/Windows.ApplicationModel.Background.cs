// Stand-in for the Windows Runtime's Windows.ApplicationModel.Background, the host's side of
// background tasks: registrations are kept in a list in memory for the life of the process, and
// BackgroundTaskInstance is what the host hands to IBackgroundTask.Run, its deferral awaitable.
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

        /// <summary>
        /// Completes when the task calls Complete; the host awaits it.
        /// </summary>
        public Task Completion { get { return completion.Task; } }

        public void Complete()
        {
            completion.TrySetResult(true);
        }
    }

    public sealed class BackgroundTaskInstance : IBackgroundTaskInstance
    {
        /// <summary>
        /// The deferral the task took, null until it takes one.
        /// </summary>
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

        internal BackgroundTaskRegistration(string name)
        {
            Name = name;
            registrations.Add(taskId, this);
        }

        public static IReadOnlyDictionary<Guid, IBackgroundTaskRegistration> AllTasks { get { return registrations; } }

        public string Name { get; }

        /// <summary>
        /// Removes the registration. The stand-in runs no instance on its own, so cancelTask has
        /// nothing to cancel.
        /// </summary>
        public void Unregister(bool cancelTask)
        {
            registrations.Remove(taskId);
        }
    }

    public sealed class BackgroundTaskBuilder
    {
        public string Name { get; set; }
        public string TaskEntryPoint { get; set; }

        public BackgroundTaskRegistration Register()
        {
            return new BackgroundTaskRegistration(Name);
        }
    }
}
