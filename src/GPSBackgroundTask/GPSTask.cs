/*
 * A background task that takes one location reading on each run and adds it to the saved position
 * list. Run takes a deferral and asks Geolocator for a position. It passes the position to
 * Register, which loads the list through DataManager, adds a GPSElement built from the coordinate,
 * and saves the list back. The deferral is completed last. IsTaskRegistered and Unregister look up
 * the registration by the fixed name ezGPS_GPSBackgroundTask.
 */
using System;
using Windows.ApplicationModel.Background;
using Windows.Devices.Geolocation;
using System.Diagnostics;
using System.Threading.Tasks;
using Windows.Storage;
using Windows.Foundation;
using Windows.Networking.PushNotifications;

namespace GPSBackgroundTask
{
    public sealed class GPSTask:IBackgroundTask
    {
        public GPSTask()
        { 
        }
        public static bool IsTaskRegistered()
        {
            bool taskRegistered = false;
            var taskName = "ezGPS_GPSBackgroundTask";

            // Registrations are keyed by id, so the name is read from each value. The loop stops
            // at the first match.
            foreach (var task in BackgroundTaskRegistration.AllTasks)
            {
                if (task.Value.Name == taskName)
                {
                    taskRegistered = true;
                    break;
                }
            }

            return taskRegistered;
        }

        /// <summary>
        /// Completes when the save is done, so Run can await it before completing its deferral.
        /// </summary>
        public static IAsyncAction Register(Geoposition position)
        {
            return Task.Run(async () =>
            {
                var positions = await DataManager.RetrieveDataAsync();

                GPSElement element = new GPSElement()
                {
                    PositionStatus = position.Coordinate.PositionSource,
                    Longitude = position.Coordinate.Longitude,
                    Latitude = position.Coordinate.Latitude,
                    Altitude = position.Coordinate.Altitude ?? 0,
                    Accuracy = position.Coordinate.Accuracy,
                    Timestamp = position.Coordinate.Timestamp
                };

                // Add the element to the collection
                positions.Add(element);

                // A failed save is only logged. The returned action still completes normally, so
                // Run cannot tell a failed save from a successful one.
                if (!await DataManager.SaveDataAsync(positions))
                {
                    Debug.WriteLine("GPSBackgroundTask: Could not save the positions");

                    // Return since this operation did not succeed
                    return;
                }

            }).AsAsyncAction();
        }
        public static void Unregister()
        {
            BackgroundTaskRegistration task = null;
            var taskName = "ezGPS_GPSBackgroundTask";

            // Scans every registration, so if several share the name, the last one seen is the one
            // removed.
            foreach (var currentTask in BackgroundTaskRegistration.AllTasks)
            {
                if (currentTask.Value.Name == taskName)
                {
                    task = (BackgroundTaskRegistration)currentTask.Value;
                }
            }
            if (task != null)
            {
                // Passing true also cancels any instance of this task that is running now.
                task.Unregister(true);
            }
        }
        public async void Run(IBackgroundTaskInstance taskInstance)
        {
            // Run is async void, so the deferral keeps the task alive until the awaits finish. It
            // is completed in finally, even when something fails.
            BackgroundTaskDeferral _deferral = taskInstance.GetDeferral();
            try
            {
                var geolocator = new Geolocator() { DesiredAccuracyInMeters = 10};
                // Takes a cached reading up to five minutes old, or waits up to ten seconds for a
                // new one. A failure throws and is swallowed below, so nothing is recorded for
                // that run.
                Geoposition position = await geolocator.GetGeopositionAsync(TimeSpan.FromMinutes(5), TimeSpan.FromSeconds(10));
                if (position != null)
                {
                    await GPSTask.Register(position);
                }
            }
            catch (Exception)
            {

            }
            finally
            {
                _deferral.Complete();
            }
        }
    }
}
