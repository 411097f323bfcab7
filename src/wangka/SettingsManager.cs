/*
 * Persists disclaimer acceptance as indented JSON under the user's local application data folder.
 * HasAgreedToDisclaimer returns false when the file is absent, unreadable or malformed.
 * SaveAgreementStatus creates the folder, then overwrites the file with the flag, current time and
 * product version, and reports failures only to the console.
 */
using System;
using System.IO;
using System.Text.Json;
using System.Windows.Forms;

namespace wangka
{
    public static class SettingsManager
    {
        private static readonly string SettingsFilePath = Path.Combine(
            Environment.GetFolderPath(Environment.SpecialFolder.LocalApplicationData),
            "DualNICAssistant", "settings.json");

        public static bool HasAgreedToDisclaimer()
        {
            try
            {
                if (File.Exists(SettingsFilePath))
                {
                    var settings = JsonSerializer.Deserialize<AppSettings>(File.ReadAllText(SettingsFilePath));
                    // A JSON literal null deserializes to null, which the ?? turns into false.
                    return settings?.HasAgreedToDisclaimer ?? false;
                }
            }
            catch { }
            return false;
        }

        public static void SaveAgreementStatus(bool hasAgreed)
        {
            try
            {
                string directory = Path.GetDirectoryName(SettingsFilePath);
                if (!Directory.Exists(directory))
                {
                    // Creates the DualNICAssistant folder along with any missing parents.
                    Directory.CreateDirectory(directory);
                }

                var settings = new AppSettings
                {
                    HasAgreedToDisclaimer = hasAgreed,
                    AgreementDate = DateTime.Now,
                    SoftwareVersion = Application.ProductVersion
                };

                // The whole file is replaced on each call, so only the latest agreement date is
                // kept.
                string json = JsonSerializer.Serialize(settings, new JsonSerializerOptions { WriteIndented = true });
                File.WriteAllText(SettingsFilePath, json);
            }
            catch (Exception ex)
            {
                Console.WriteLine("保存设置失败: " + ex.Message);
            }
        }

        public class AppSettings
        {
            public bool HasAgreedToDisclaimer { get; set; }
            public DateTime AgreementDate { get; set; }
            public string SoftwareVersion { get; set; }
        }
    }
}
