/*
 * xUnit tests run GPSTask and DataManager against the local folder and location fix that the stubs
 * read from environment variables. Each test class inherits LocalFolderTest, whose constructor
 * points the folder variable at a new temporary path. xUnit builds a new instance per test, so
 * every test starts with no positions file. Fixes are fed through the process-wide variable, and a
 * run counts as ended when its deferral completes.
 */
using System;
using System.Collections.Generic;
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
        /// <summary>
        /// The Guid makes the path unique per test; nothing creates the directory here, since
        /// LocalFolder creates it when first read.
        /// </summary>
        protected readonly string folder = Path.Combine(Path.GetTempPath(), "gps-tests-" + Guid.NewGuid());

        protected LocalFolderTest()
        {
            Environment.SetEnvironmentVariable("WINRT_LOCAL_FOLDER", folder);
        }

        /// <summary>
        /// Passing null removes the variable, which the location stub treats as location turned
        /// off.
        /// </summary>
        protected static void GiveFix(string fix)
        {
            Environment.SetEnvironmentVariable("WINRT_GEOLOCATION_FIX", fix);
        }
    }

    public class GPSTaskTests : LocalFolderTest
    {
        private static async Task RunTask(string fix)
        {
            GiveFix(fix);
            var instance = new BackgroundTaskInstance();
            new GPSTask().Run(instance);
            // If the deferral is never completed, WaitAsync throws TimeoutException after 15
            // seconds instead of hanging the run.
            await instance.Deferral.Completion.WaitAsync(TimeSpan.FromSeconds(15));
        }

        [Fact]
        public async Task Run_stores_the_fix_of_the_location_device()
        {
            // Four parts give altitude 56 and accuracy 5; having an altitude also makes the stub
            // report a satellite source.
            await RunTask("47.62,-122.35,56,5");

            var stored = Assert.Single(await DataManager.RetrieveDataAsync());
            Assert.Equal(new[] { 47.62, -122.35, 56, 5 }, new[] { stored.Latitude, stored.Longitude, stored.Altitude, stored.Accuracy });
        }

        [Fact]
        public async Task Run_with_location_off_stores_nothing_and_completes_the_deferral()
        {
            // With no fix, GetGeopositionAsync throws UnauthorizedAccessException, so this passes
            // only if Run handles it and still completes the deferral; otherwise RunTask times
            // out.
            await RunTask(null);

            Assert.Empty(await DataManager.RetrieveDataAsync());
        }

        [Fact]
        public async Task Register_appends_each_position_in_order()
        {
            GiveFix("47.62,-122.35");
            // The stub ignores the zero maximum age and timeout and reads the fix from the
            // variable at the time of the call.
            await GPSTask.Register(await new Geolocator().GetGeopositionAsync(TimeSpan.Zero, TimeSpan.Zero));
            GiveFix("48.85,2.29");
            await GPSTask.Register(await new Geolocator().GetGeopositionAsync(TimeSpan.Zero, TimeSpan.Zero));

            var positions = await DataManager.RetrieveDataAsync();
            Assert.Equal(new[] { 47.62, -122.35, 48.85, 2.29 }, new[] { positions[0].Latitude, positions[0].Longitude, positions[1].Latitude, positions[1].Longitude });
        }

        [Fact]
        public void IsTaskRegistered_follows_registration_and_Unregister()
        {
            // Registrations sit in a static dictionary for the whole test process, so this holds
            // only while no other test leaves one behind.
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

            var positions = await DataManager.RetrieveDataAsync();
            Assert.Equal(new[] { 1.0, 2.0 }, new[] { positions[0].Latitude, positions[1].Latitude });
        }

        [Fact]
        public async Task SaveDataAsync_is_false_when_the_file_cannot_be_written()
        {
            // A directory under the file's name makes opening the file for writing fail, and
            // SaveDataAsync must report that as false rather than throw.
            Directory.CreateDirectory(Path.Combine(folder, Constants.GPS_FILE_NAME));

            Assert.False(await DataManager.SaveDataAsync(new List<GPSElement> { new GPSElement() }));
        }

        [Fact]
        public async Task RetrieveDataAsync_on_an_unreadable_file_returns_an_empty_list()
        {
            // The folder is created by hand because the file is written directly, before anything
            // reads LocalFolder.
            Directory.CreateDirectory(folder);
            File.WriteAllText(Path.Combine(folder, Constants.GPS_FILE_NAME), "not json");

            Assert.Empty(await DataManager.RetrieveDataAsync());
        }

        [Fact]
        public async Task ReadDataAsync_is_true_when_the_file_can_be_read()
        {
            // Runs on a fresh, empty folder, so the true result cannot come from positions saved
            // by another test.
            Assert.True(await DataManager.ReadDataAsync());
        }
    }
}
