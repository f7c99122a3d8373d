// Stand-in for the host's settings and registry queries (the CAD/CAM host is not here). The
// host's shared folder comes from MCAM_SHARED_DIR, its version from MCAM_VERSION.
using System;
using System.IO;

namespace Mastercam.IO
{
    public static class SettingsManager
    {
        /// <summary>MCAM_SHARED_DIR, else the folder "mcam-shared" in the user's home.</summary>
        public static string SharedDirectory
        {
            get
            {
                string dir = Environment.GetEnvironmentVariable("MCAM_SHARED_DIR");
                if (string.IsNullOrEmpty(dir))
                    dir = Path.Combine(Environment.GetFolderPath(Environment.SpecialFolder.UserProfile), "mcam-shared");
                return dir;
            }
        }
    }
}

namespace Mastercam.Support
{
    public static class RegistryManager
    {
        /// <summary>The host's key below HKEY_CURRENT_USER, one per host version (MCAM_VERSION).</summary>
        public static string MastercamKey()
        {
            string version = Environment.GetEnvironmentVariable("MCAM_VERSION");
            return @"Software\Host Stand-in\" + (string.IsNullOrEmpty(version) ? "2300" : version);
        }
    }
}
