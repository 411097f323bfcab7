namespace verify
{
    /// <summary>
    /// The licence files, in the program's folder beside its other files (ProgramData\wk): the
    /// local licence the user installs, and the online one the server last granted.
    /// </summary>
    public class LicenseStore
    {
        private static readonly string folder = Path.Combine(Environment.GetFolderPath(Environment.SpecialFolder.CommonApplicationData), "wk");
        private static readonly string localFile = Path.Combine(folder, "license.lic");
        private static readonly string onlineFile = Path.Combine(folder, "online.lic");

        /// <summary>
        /// Null when no licence is installed.
        /// </summary>
        public string LoadLocalLicense() => Load(localFile);

        public string LoadOnLineLicense() => Load(onlineFile);

        public void SaveOnLineLicense(string license)
        {
            Directory.CreateDirectory(folder);
            File.WriteAllText(onlineFile, license);
        }

        public void RemoveOnLineLicense()
        {
            File.Delete(onlineFile);
        }

        private static string Load(string file) => File.Exists(file) ? File.ReadAllText(file).Trim() : null;
    }
}
