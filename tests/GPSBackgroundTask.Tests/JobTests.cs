using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.IO;
using System.Threading.Tasks;
using Windows.ApplicationModel.Background;
using Windows.Devices.Geolocation;
using Xunit;

// The tests share the process-wide local folder and location fix.
[assembly: CollectionBehavior(DisableTestParallelization = true)]

namespace GPSBackgroundTask.Tests
{
    public abstract class LocalFolderTest
    {
        protected readonly string folder = Path.Combine(Path.GetTempPath(), "gps-tests-" + Guid.NewGuid());

        protected LocalFolderTest()
        {
            Environment.SetEnvironmentVariable("WINRT_LOCAL_FOLDER", folder);
        }

        protected static void GiveFix(string fix)
        {
            Environment.SetEnvironmentVariable("WINRT_GEOLOCATION_FIX", fix);
        }

        // The save is fire-and-forget: polls until count positions are stored, 5 s at most.
        protected static async Task<IList<GPSElement>> WaitForPositions(int count)
        {
            var watch = Stopwatch.StartNew();
            var positions = await DataManager.RetrieveDataAsync();
            while (positions.Count < count && watch.ElapsedMilliseconds < 5000)
            {
                await Task.Delay(20);
                positions = await DataManager.RetrieveDataAsync();
            }
            return positions;
        }
    }

    public class GPSTaskTests : LocalFolderTest
    {
        private static async Task RunTask(string fix)
        {
            GiveFix(fix);
            var instance = new BackgroundTaskInstance();
            new GPSTask().Run(instance);
            await instance.Deferral.Completion.WaitAsync(TimeSpan.FromSeconds(15));
        }

        [Fact]
        public async Task Run_stores_the_fix_of_the_location_device()
        {
            await RunTask("47.62,-122.35,56,5");

            var stored = Assert.Single(await WaitForPositions(1));
            Assert.Equal(new[] { 47.62, -122.35, 56, 5 }, new[] { stored.Latitude, stored.Longitude, stored.Altitude, stored.Accuracy });
        }

        [Fact]
        public async Task Run_with_location_off_stores_nothing_and_completes_the_deferral()
        {
            await RunTask(null);

            Assert.Empty(await DataManager.RetrieveDataAsync());
        }

        [Fact]
        public async Task Register_appends_each_position_in_order()
        {
            GiveFix("47.62,-122.35");
            GPSTask.Register(await new Geolocator().GetGeopositionAsync(TimeSpan.Zero, TimeSpan.Zero));
            await WaitForPositions(1);
            GiveFix("48.85,2.29");
            GPSTask.Register(await new Geolocator().GetGeopositionAsync(TimeSpan.Zero, TimeSpan.Zero));

            var positions = await WaitForPositions(2);
            Assert.Equal(new[] { 47.62, -122.35, 48.85, 2.29 }, new[] { positions[0].Latitude, positions[0].Longitude, positions[1].Latitude, positions[1].Longitude });
        }

        [Fact]
        public void IsTaskRegistered_follows_registration_and_Unregister()
        {
            Assert.False(GPSTask.IsTaskRegistered());
            new BackgroundTaskBuilder { Name = "ezGPS_GPSBackgroundTask", TaskEntryPoint = "GPSBackgroundTask.GPSTask" }.Register();
            Assert.True(GPSTask.IsTaskRegistered());

            GPSTask.Unregister();

            Assert.False(GPSTask.IsTaskRegistered());
        }
    }

    public class DataManagerTests : LocalFolderTest
    {
        [Fact]
        public async Task SaveDataAsync_then_RetrieveDataAsync_returns_the_positions()
        {
            await DataManager.SaveDataAsync(new List<GPSElement> { new GPSElement { Latitude = 1 }, new GPSElement { Latitude = 2 } });

            var positions = await WaitForPositions(2);
            Assert.Equal(new[] { 1.0, 2.0 }, new[] { positions[0].Latitude, positions[1].Latitude });
        }

        [Fact]
        public async Task RetrieveDataAsync_on_an_unreadable_file_returns_an_empty_list()
        {
            Directory.CreateDirectory(folder);
            File.WriteAllText(Path.Combine(folder, Constants.GPS_FILE_NAME), "not json");

            Assert.Empty(await DataManager.RetrieveDataAsync());
        }

        [Fact]
        public async Task ReadDataAsync_is_true_when_the_file_can_be_read()
        {
            Assert.True(await DataManager.ReadDataAsync());
        }
    }
}
