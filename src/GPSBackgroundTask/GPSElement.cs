/*
 * Holds one recorded position as a plain data object with public get/set properties and a
 * parameterless constructor, which is the shape DataContractJsonSerializer needs to write and read
 * the saved list. ToString shows the Coordinates text.
 */
using System;
using Windows.Storage;

using ezGPS.Serializer;

using Windows.Networking.PushNotifications;

using Windows.Data.Json;
using System.Runtime.Serialization.Json;

using Windows.Devices.Geolocation;

using Windows.ApplicationModel.Background;
using Windows.Foundation.Collections;
using Windows.Foundation;

namespace GPSBackgroundTask
{
    public sealed class GPSElement
    {
        public GPSElement()
        {            
        }
        public override string ToString()
        {
            return Coordinates;
        }
        public string Coordinates { get; set; }
        public PositionSource PositionStatus { get; set; }
        public double Longitude { get; set; }
        public double Latitude { get; set; }
        /// <summary>
        /// Register stores 0 here when the reading has no altitude.
        /// </summary>
        public double Altitude { get; set; }
        public double Accuracy { get; set; }
        public DateTimeOffset Timestamp { get; set; }
    }
}
