/*
 * Stores the recorded positions as one JSON file in the app's local folder, named by
 * Constants.GPS_FILE_NAME, and reads them back. Each method runs on Task.Run and is exposed as a
 * Windows Runtime async operation. Loading returns the whole list and saving rewrites the whole
 * list, so adding a position takes three steps: retrieve, add, then save. Errors are caught inside
 * each method and come back as false or an empty list; none are thrown.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Windows.Storage;
using System.Threading.Tasks;
using ezGPS.Serializer;

using Windows.Networking.PushNotifications;

using Windows.Data.Json;
using System.Runtime.Serialization.Json;

using Windows.Devices.Geolocation;
using System.Diagnostics;

using Windows.ApplicationModel.Background;
using Windows.Foundation.Collections;
using Windows.Foundation;

namespace GPSBackgroundTask
{
    /// <summary>
    /// This class handles saving and retrieving the positions
    /// </summary>
    public sealed class DataManager
    {
        /// <summary>
        /// Saves the positions to a file in local appdata
        /// </summary>
        /// <param name="positions">Positions to store</param>
        /// <returns>True on success, false on failure</returns>
        public static IAsyncOperation<bool> SaveDataAsync(IList<GPSElement> positions)
        {
            return Task.Run(async () =>
            {
                Debug.WriteLine("Serializing to " + Constants.GPS_FILE_NAME);

                // Any exception from the serializer, such as a failed file write, becomes a false
                // result, and the caller sees only the bool.
                try
                {
                    // Serialize to file
                    await GPSDataSerializer.SaveToJsonFile(positions, Constants.GPS_FILE_NAME);
                }
                catch (System.Exception)
                {
                    return false;
                }

                Debug.WriteLine("Locations were saved to file");

                return true;
            }).AsAsyncOperation();
        }

        /// <summary>
        /// Reads the data from the Json file
        /// </summary>
        /// <returns>True if the file could be read, false otherwise</returns>
        public static IAsyncOperation<bool> ReadDataAsync()
        {
            return Task.Run(async () =>
            {
                var datafilefound = false;
                try
                {
                    StorageFolder folder = ApplicationData.Current.LocalFolder;

                    // OpenIfExists creates an empty file when none exists, so a missing file does
                    // not by itself give false. False comes only from an exception while opening
                    // or reading.
                    StorageFile storageFile = await folder.CreateFileAsync(Constants.GPS_FILE_NAME, CreationCollisionOption.OpenIfExists);

                    // The text is read and thrown away; this call only shows that the file can be
                    // read.
                    await FileIO.ReadTextAsync(storageFile);

                    datafilefound = true;
                }
                catch (System.Exception)
                {
                }
                return datafilefound;
            }).AsAsyncOperation();

        }

        public static IAsyncOperation<IList<GPSElement>> RetrieveDataAsync()
        {
            return Task.Run(async () =>
            {
                IList<GPSElement> positions =new System.Collections.Generic.List<GPSElement>();

                try
                {
                    StorageFolder folder = ApplicationData.Current.LocalFolder;

                    // Creating the file first lets the serializer's GetFileAsync find it. If
                    // deserializing then throws, as it can for a new empty file, the catch keeps
                    // the empty list made above.
                    await folder.CreateFileAsync(Constants.GPS_FILE_NAME, CreationCollisionOption.OpenIfExists);

                    positions = await GPSDataSerializer.DeserializeFromJsonFile<List<GPSElement>>(Constants.GPS_FILE_NAME);
                }
                catch (System.Exception)
                {
                }
                return positions;
            }).AsAsyncOperation();

        }

    }
}
