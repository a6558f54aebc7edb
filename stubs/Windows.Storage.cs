// Stand-in for Windows.Storage and its .NET bridge: the local folder is a real folder,
// $WINRT_LOCAL_FOLDER or <local app data>/GPSBackgroundTask/LocalState.
using System;
using System.IO;
using System.Threading.Tasks;
using Windows.Foundation;
using Windows.Storage;

namespace Windows.Storage
{
    /// <summary>
    /// Only two of the platform's collision options exist here, while the platform also defines
    /// GenerateUniqueName (0) and FailIfExists (2).
    /// </summary>
    public enum CreationCollisionOption { ReplaceExisting = 1, OpenIfExists = 3 }

    public sealed class ApplicationData
    {
        public static ApplicationData Current { get; } = new ApplicationData();

        public StorageFolder LocalFolder
        {
            get
            {
                var path = Environment.GetEnvironmentVariable("WINRT_LOCAL_FOLDER");
                if (string.IsNullOrEmpty(path))
                {
                    path = Path.Combine(Environment.GetFolderPath(Environment.SpecialFolder.LocalApplicationData), "GPSBackgroundTask", "LocalState");
                }
                return new StorageFolder { Path = Directory.CreateDirectory(path).FullName };
            }
        }
    }

    public sealed class StorageFolder
    {
        internal string Path { get; set; }

        public IAsyncOperation<StorageFile> CreateFileAsync(string desiredName, CreationCollisionOption options)
        {
            var file = new StorageFile { Path = System.IO.Path.Combine(Path, desiredName) };
            var mode = options == CreationCollisionOption.ReplaceExisting ? FileMode.Create : FileMode.OpenOrCreate;
            return Task.Run(() => { file.Open(mode, FileAccess.Write).Dispose(); return file; }).AsAsyncOperation();
        }

        public IAsyncOperation<StorageFile> GetFileAsync(string name)
        {
            var file = new StorageFile { Path = System.IO.Path.Combine(Path, name) };
            return Task.Run(() => File.Exists(file.Path) ? file : throw new FileNotFoundException(file.Path)).AsAsyncOperation();
        }
    }

    public sealed class StorageFile
    {
        internal string Path { get; set; }

        internal Stream Open(FileMode mode, FileAccess access)
        {
            return new FileStream(Path, mode, access);
        }
    }

    public static class FileIO
    {
        public static IAsyncOperation<string> ReadTextAsync(StorageFile file)
        {
            return Task.Run(() =>
            {
                using (var reader = new StreamReader(file.Open(FileMode.Open, FileAccess.Read)))
                {
                    return reader.ReadToEnd();
                }
            }).AsAsyncOperation();
        }
    }
}

namespace System.IO
{
    public static class WindowsRuntimeStorageExtensions
    {
        public static Task<Stream> OpenStreamForWriteAsync(this StorageFile windowsRuntimeFile)
        {
            return Task.Run(() => windowsRuntimeFile.Open(FileMode.Open, FileAccess.Write));
        }
    }
}
