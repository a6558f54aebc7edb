using System;
using System.Diagnostics;
using System.Threading.Tasks;
using GPSBackgroundTask;
using Windows.ApplicationModel.Background;

namespace GPSTaskHost
{
    /// <summary>
    /// Does the host's part on the stand-in: registers the task, runs it once for each fix given
    /// on the command line (lat,lon[,alt[,accuracy]]; empty or "off" for location turned off),
    /// lists the stored positions and unregisters the task.
    /// </summary>
    public static class Program
    {
        public static async Task Main(string[] args)
        {
            new BackgroundTaskBuilder { Name = "ezGPS_GPSBackgroundTask", TaskEntryPoint = "GPSBackgroundTask.GPSTask" }.Register();
            Console.WriteLine("Registered: " + GPSTask.IsTaskRegistered());

            foreach (var fix in args)
            {
                Environment.SetEnvironmentVariable("WINRT_GEOLOCATION_FIX", fix == "off" ? null : fix);
                var stored = (await DataManager.RetrieveDataAsync()).Count;

                var instance = new BackgroundTaskInstance();
                new GPSTask().Run(instance);
                await instance.Deferral.Completion;

                // The save is fire-and-forget: keep the process alive until it lands, 2 s at most.
                var watch = Stopwatch.StartNew();
                while ((await DataManager.RetrieveDataAsync()).Count == stored && watch.ElapsedMilliseconds < 2000)
                {
                    await Task.Delay(20);
                }
                Console.WriteLine("Ran with fix '" + fix + "'");
            }

            Console.WriteLine("Data file read: " + await DataManager.ReadDataAsync());
            foreach (var position in await DataManager.RetrieveDataAsync())
            {
                Console.WriteLine(position.Timestamp + "  lat " + position.Latitude + "  lon " + position.Longitude
                    + "  alt " + position.Altitude + "  accuracy " + position.Accuracy + "  source " + position.PositionStatus);
            }

            GPSTask.Unregister();
            Console.WriteLine("Registered: " + GPSTask.IsTaskRegistered());
        }
    }
}
