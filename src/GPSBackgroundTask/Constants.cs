namespace GPSBackgroundTask
{
    /// <summary>
    /// Names shared by the task's classes
    /// </summary>
    public static class Constants
    {
        /// <summary>
        /// The positions file in the app's local folder
        /// </summary>
        public const string GPS_FILE_NAME = "positions.json";
    }
}
