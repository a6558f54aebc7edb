// Stand-in for the Windows Runtime's Windows.Storage and its .NET bridge
// (System.IO.WindowsRuntimeStorageExtensions): the app's local folder is a real folder on disk,
// the one named by the environment variable WINRT_LOCAL_FOLDER, else
// <local application data>/GPSBackgroundTask/LocalState. Files are opened with read/write
// sharing, as a reader and the fire-and-forget writer may have the same file open.
using System;
using System.IO;
using System.Threading.Tasks;
using Windows.Foundation;
using Windows.Storage;

namespace Windows.Storage
{
    public enum CreationCollisionOption
    {
        ReplaceExisting = 1,
        OpenIfExists = 3
    }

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
                Directory.CreateDirectory(path);
                return new StorageFolder(path);
            }
        }
    }

    public sealed class StorageFolder
    {
        internal StorageFolder(string path)
        {
            Path = path;
        }

        public string Path { get; }

        public IAsyncOperation<StorageFile> CreateFileAsync(string desiredName, CreationCollisionOption options)
        {
            var path = System.IO.Path.Combine(Path, desiredName);
            var mode = options == CreationCollisionOption.ReplaceExisting ? FileMode.Create : FileMode.OpenOrCreate;
            return Task.Run(() =>
            {
                new FileStream(path, mode, FileAccess.Write, FileShare.ReadWrite).Dispose();
                return new StorageFile(path);
            }).AsAsyncOperation();
        }

        public IAsyncOperation<StorageFile> GetFileAsync(string name)
        {
            var path = System.IO.Path.Combine(Path, name);
            return Task.Run(() =>
            {
                if (!File.Exists(path))
                {
                    throw new FileNotFoundException("The file does not exist in the local folder.", path);
                }
                return new StorageFile(path);
            }).AsAsyncOperation();
        }
    }

    public sealed class StorageFile
    {
        internal StorageFile(string path)
        {
            Path = path;
        }

        public string Path { get; }
    }

    public static class FileIO
    {
        public static IAsyncOperation<string> ReadTextAsync(StorageFile file)
        {
            return Task.Run(async () =>
            {
                using (var reader = new StreamReader(new FileStream(file.Path, FileMode.Open, FileAccess.Read, FileShare.ReadWrite)))
                {
                    return await reader.ReadToEndAsync();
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
            return Task.Run(() => (Stream)new FileStream(windowsRuntimeFile.Path, FileMode.Open, FileAccess.Write, FileShare.ReadWrite));
        }
    }
}
