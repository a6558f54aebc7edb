/*
 * Converts objects to and from JSON with DataContractJsonSerializer and keeps the text as a UTF-8
 * file in the app's local folder. Saving serializes in memory first and then overwrites the file.
 * Loading reads the full text and deserializes it to the requested type.
 */
using System;
using System.Linq;
using System.IO;
using System.Runtime.Serialization.Json;
using System.Text;
using System.Threading.Tasks;
using Windows.Storage;

namespace ezGPS.Serializer
{
    internal class GPSDataSerializer
    {
        /// <summary>
        /// Completes when the file is written; a failed write faults the returned task.
        /// </summary>
        public async static Task SaveToJsonFile(object obj, string filename)
        {
            string json = Serialize(obj);

            StorageFolder storageFolder = ApplicationData.Current.LocalFolder;

            // ReplaceExisting drops the old contents, so each save writes the complete list; it
            // does not append.
            StorageFile file = await storageFolder.CreateFileAsync(filename, CreationCollisionOption.ReplaceExisting);

            using (var writer = new StreamWriter(await file.OpenStreamForWriteAsync()))
            {
                writer.Write(json);
            }
        }

        public async static Task<T> DeserializeFromJsonFile<T>(string filename) where T : class
        {
            StorageFolder storageFolder = ApplicationData.Current.LocalFolder;
            // GetFileAsync throws when the file is missing, which is why DataManager creates the
            // file before calling this method.
            StorageFile file = await storageFolder.GetFileAsync(filename);
            string jsonText = await FileIO.ReadTextAsync(file);

            return Deserialize<T>(jsonText);
        }

        private static string Serialize(object obj)
        {
            // Uses the runtime type, so a List<GPSElement> passed in as object is written with its
            // element members.
            var serializer = new DataContractJsonSerializer(obj.GetType());

            using (var stream = new MemoryStream())
            {
                serializer.WriteObject(stream, obj);
                byte[] bytes = stream.ToArray();
                return Encoding.UTF8.GetString(bytes, 0, bytes.Length);
            }
        }

        private static T Deserialize<T>(string json) where T : class
        {
            var serializer = new DataContractJsonSerializer(typeof(T));

            using (var stream = new MemoryStream(Encoding.UTF8.GetBytes(json)))
            {
                return (T)serializer.ReadObject(stream);
            }
        }
    }
}
