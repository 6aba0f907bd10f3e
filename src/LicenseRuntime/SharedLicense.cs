using IntelliLock.Licensing;

namespace LicenseRuntime
{
    /// <summary>
    /// The one licence state of the process: the provider sets it up, the trials update it, and
    /// GetLicense grants or refuses from its status.
    /// </summary>
    internal class SharedLicense
    {
        private static readonly SharedLicense instance = new SharedLicense();

        private LicenseStatus status;
        private LicenseLocation location;
        private byte[] licenseData;
        private string licensePath;
        private int daysUsed;
        private int runsUsed;

        private SharedLicense()
        {
        }

        internal static SharedLicense GetInstance()
        {
            return instance;
        }

        internal LicenseStatus GetStatus()
        {
            return status;
        }

        internal void SetStatus(LicenseStatus value)
        {
            status = value;
        }

        internal LicenseLocation GetLocation()
        {
            return location;
        }

        internal byte[] GetLicenseData()
        {
            return licenseData;
        }

        /// <summary>
        /// Records where the licence data was read from, so the saves below can write it back.
        /// </summary>
        internal void SetLicense(LicenseLocation from, byte[] data, string path)
        {
            location = from;
            licenseData = data;
            licensePath = path;
        }

        internal void SetDaysUsed(int value)
        {
            daysUsed = value;
        }

        internal void SetRunsUsed(int value)
        {
            runsUsed = value;
        }

        /// <summary>
        /// Writes data over the licence file it was read from; without a file or data nothing is
        /// written.
        /// </summary>
        internal void SaveToDisk(byte[] data)
        {
            if (licensePath != null && data != null)
            {
                System.IO.File.WriteAllBytes(licensePath, data);
            }
        }

        /// <summary>
        /// The licence of an external assembly is kept in a file too, so it is written back the
        /// same way.
        /// </summary>
        internal void SaveToAssembly(byte[] data)
        {
            SaveToDisk(data);
        }
    }
}
