using System.Security.Cryptography;
using System.Text;

namespace verify
{
    /// <summary>
    /// This machine's code, shown to the user as 机器码 and named by its licence.
    /// </summary>
    public class Fingerprint
    {
        public static readonly Fingerprint instance = new Fingerprint();

        private static string Identity => $"{Environment.MachineName}|{Environment.ProcessorCount}|{Environment.Is64BitOperatingSystem}";

        /// <summary>
        /// The raw identity, encoded with Crypter.
        /// </summary>
        public string ComputeMachineHashRaw => Crypter.Encode(Identity);

        /// <summary>
        /// Twenty hex digits of the identity's SHA-256, in groups of four joined by '-' when
        /// grouped.
        /// </summary>
        public string ComputeMachineHash(bool grouped)
        {
            using var sha = SHA256.Create();
            string hex = BitConverter.ToString(sha.ComputeHash(Encoding.UTF8.GetBytes(Identity))).Replace("-", "").Substring(0, 20);
            return grouped ? string.Join("-", Enumerable.Range(0, 5).Select(i => hex.Substring(i * 4, 4))) : hex;
        }
    }
}
