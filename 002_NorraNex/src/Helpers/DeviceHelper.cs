using System.Collections.Generic;
using Xamarin.Essentials;

namespace NorraNex.Helpers
{
    public class DeviceHelper
    {
        /// <summary>
        /// Device info is read once when the class is first used and then cached.
        /// </summary>
        private static readonly string manufacturer = DeviceInfo.Manufacturer;
        private static readonly string model = DeviceInfo.Model;
        private static readonly string deviceName = DeviceInfo.Name;
        private static readonly string version = DeviceInfo.VersionString;
        private static readonly DeviceType deviceType = DeviceInfo.DeviceType;

        private static readonly List<string> supportedLaserModels = new List<string>() { "PA760", "PA730", "PA720" };
        private static readonly List<string> supportedManufacturers = new List<string>() { "Unitech" };

        // indicates whether the current device has a scanner we know how to communicate with
        // if not will default back to camera scanning
        public static bool SupportsScannerModel
        {
            get
            {
                // An exact, case-sensitive model match.
                return supportedLaserModels.Contains(Model);
            }
        }

        // Starts a software scan with the laser of a supported handheld; the code comes back as the
        // "ScanBarcode" message. False on any other phone, which scans with the camera page.
        public static bool StartLaserScan()
        {
            var scanner = SupportsScannerModel ? Xamarin.Forms.DependencyService.Get<IScanner>() : null;
            scanner?.Scan(true);
            return scanner != null;
        }

        // indicates whether the current device has a scanner we know how to communicate with
        // regardless of the model.  if the model number is supported, this will be overriden as true
        public static bool SupportsScannerBrand
        {
            get
            {
                var brandSupported = false; 
                foreach (var support in supportedManufacturers)
                {
                    if (Manufacturer.ToUpper().Contains(support.ToUpper()))
                    {
                        brandSupported = true;
                        break;
                    }
                }

                return brandSupported;
            }
        }

        public static string Manufacturer
        {
            get
            {
                return manufacturer;
            }
        }

        public static string Model
        {
            get
            {
                return model;
            }
        }
        public static string DeviceName
        {
            get
            {
                return deviceName;
            }
        }

        public static string Version
        {
            get
            {
                return version;
            }
        }

        public static DeviceType TypeOfDevice
        {
            get
            {
                return deviceType;
            }
        }
    }
}
