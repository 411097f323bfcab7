/*
 * These tests run the licence checks of the verify library against files in a "wk" folder under
 * the machine-wide common application data folder. Each file a test writes is wrapped in Keep, so
 * disposing it puts the file back as it was or deletes it if it was absent. The first test instead
 * requires that no licence file is installed on the machine.
 */
using System.Text;
using verify;
using static Tests.Harness;

namespace Tests
{
    /// <summary>
    /// The licence gate as InitClass and LicenseChecker apply it. The licence files are
    /// machine-wide, so each test puts them back as they were.
    /// </summary>
    public class LicenseTests
    {
        private static readonly string Folder = Path.Combine(Environment.GetFolderPath(Environment.SpecialFolder.CommonApplicationData), "wk");

        [Fact]
        public void WithoutALicenceTheProgramRunsRestricted()
        {
            // This is a precondition: on a machine that has a licence installed, the test fails
            // here before checking anything.
            Assert.False(File.Exists(Path.Combine(Folder, "license.lic")));
            Assert.False(new InitClass("").CheckLicense(out string message));
            Assert.Contains("机器码:" + Fingerprint.instance.ComputeMachineHash(true), message);
            Assert.Contains("授权码:免费试用版", message);
            Assert.Contains("未安装授权", message);

            var status = new LicenseChecker().CheckLicense();
            // The four status fields are compared as one tuple, so a single failure shows all of
            // them.
            Assert.Equal((false, LicenseType.Trial, false, (DateTime?)null), (status.IsValid, status.Type, status.IsInTrialPeriod, status.Expiry));
        }

        [Theory]
        [InlineData("not a licence")]
        [InlineData("eyJNYWNoaW5lQ29kZSI6IjAwMDAifQ==.AAAAAAAAAAAAAAAAAAAAAAAAAAAAAAAAAAAAAAAAAAA=")]
        public void MalformedOrWronglySignedLicenceIsRefused(string license)
        {
            string file = Path.Combine(Folder, "license.lic");
            using (Keep(file))
            {
                Directory.CreateDirectory(Folder);
                File.WriteAllText(file, license);
                Assert.False(new InitClass("").CheckLicense(out string message));
                var result = new LicenseVerifier(InitClass.secret).Verify(license);
                Assert.False(result.IsValid);
                Assert.False(result.IsLegalSig);
                // The message from InitClass must end with the verifier's own reason text.
                Assert.EndsWith(result.Reason, message);
            }
        }

        [Fact]
        public void AClockTurnedBackIsDetected()
        {
            var guard = new EnhancedTimeAntiTamper();
            using (Keep(guard._mainTimeFile))
            using (Keep(guard._backupTimeFile))
            {
                Assert.True(guard.VerifyTime());
                // Stamping the main time file one day ahead makes the current clock look turned
                // back against it. The file is written through reflection.
                Call(guard, "WriteTimeToFile", guard._mainTimeFile, DateTime.Now.AddDays(1));
                Assert.False(guard.VerifyTime());
            }
        }

        [Fact]
        public void DailyUsageIsCountedPerFeatureUntilTheDailyLimit()
        {
            using (Keep(Path.Combine(Folder, "daily_usage.dat")))
            {
                // With a daily limit of 2, the first two uses of A pass and the third is blocked.
                // B keeps its own count, and the reset clears counts left by earlier runs.
                var counter = new DailyUsageCounter(new LicenseChecker(), dailyLimit: 2, totalLimitAfterTrial: 10);
                counter.ResetDailyCounter();
                Assert.True(counter.CanUseFeature("A").CanUse);
                Assert.True(counter.CanUseFeature("A").CanUse);
                var blocked = counter.CanUseFeature("A");
                Assert.Equal((false, BlockReason.DailyLimitExceeded), (blocked.CanUse, blocked.BlockReason));
                Assert.True(counter.CanUseFeature("B").CanUse);
            }
        }
    }
}
