/*
 * Registers the background task, then for each argument sets or clears the location fix in the
 * environment variable and runs one task instance on it. Each run is awaited before the next
 * starts. Afterward it prints the stored positions and unregisters the task, so the second
 * registration line can be checked against the first.
 */
using System;
using System.Threading.Tasks;
using GPSBackgroundTask;
using Windows.ApplicationModel.Background;

namespace GPSTaskHost
{
    /// <summary>
    /// Does the host's part on the stand-in for each fix given (lat,lon[,alt[,accuracy]], or off)
    /// </summary>
    public static class Program
    {
        public static async Task Main(string[] args)
        {
            new BackgroundTaskBuilder { Name = "ezGPS_GPSBackgroundTask", TaskEntryPoint = "GPSBackgroundTask.GPSTask" }.Register();
            Console.WriteLine("Registered: " + GPSTask.IsTaskRegistered());

            foreach (var fix in args)
            {
                // "off" clears the variable, so the location call throws and that run stores
                // nothing.
                Environment.SetEnvironmentVariable("WINRT_GEOLOCATION_FIX", fix == "off" ? null : fix);
                var instance = new BackgroundTaskInstance();
                new GPSTask().Run(instance);
                // Deferral is set only once Run has called GetDeferral, and awaiting its
                // Completion makes each run finish before the next fix replaces this one.
                await instance.Deferral.Completion;
            }

            Console.WriteLine("Data file read: " + await DataManager.ReadDataAsync());
            foreach (var p in await DataManager.RetrieveDataAsync())
            {
                Console.WriteLine($"{p.Timestamp}  lat {p.Latitude}  lon {p.Longitude}  alt {p.Altitude}  accuracy {p.Accuracy}  source {p.PositionStatus}");
            }

            GPSTask.Unregister();
            Console.WriteLine("Registered: " + GPSTask.IsTaskRegistered());
        }
    }
}
